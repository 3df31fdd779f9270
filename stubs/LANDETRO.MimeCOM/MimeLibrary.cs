// Stands in for the exported functions of the native MIME library (mimecom.dll, mimecom_x64.dll):
// InitW, CreateMimeMessage and Uninit, over managed messages built with MimeKit.
namespace LANDETRO.MimeCOM
{
    using System;
    using System.Runtime.InteropServices;

    public static class MimeLibrary
    {
        /// <summary>
        /// The native library is built for Windows only; elsewhere this library takes its place.
        /// </summary>
        public static bool InUse
        {
            get { return Environment.OSVersion.Platform != PlatformID.Win32NT; }
        }

        /// <summary>
        /// Starts a context. Messages are kept in memory, so the temp path is only recorded.
        /// </summary>
        public static void InitW(string tempPath, out IntPtr context)
        {
            context = GCHandle.ToIntPtr(GCHandle.Alloc(tempPath ?? string.Empty));
        }

        public static IMimeMessage CreateMimeMessage(IntPtr context)
        {
            if (context == IntPtr.Zero || !GCHandle.FromIntPtr(context).IsAllocated)
            {
                throw new ArgumentException("No MIME context.", "context");
            }

            return new MimeMessageNode();
        }

        public static void Uninit(IntPtr context)
        {
            GCHandle.FromIntPtr(context).Free();
        }
    }
}
