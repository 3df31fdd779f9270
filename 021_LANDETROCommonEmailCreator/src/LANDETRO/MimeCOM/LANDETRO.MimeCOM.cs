/*
 * Entry points to the native MIME library. Each public method sends the call to MimeLibrary when
 * MimeLibrary.InUse is true. Otherwise it calls the 32-bit or 64-bit DLL, chosen by pointer size.
 * The context that InitW returns is the value CreateMimeMessage and Uninit take.
 */
using System;
using System.Runtime.InteropServices;
using System.Timers;

namespace LANDETRO.MimeCOM
{
    public class MIMEFactory
    {
        /// <summary>
        /// PreserveSig = false turns a failing HRESULT into an exception and returns the interface
        /// as the method result.
        /// </summary>
        [DllImport("mimecom.dll", EntryPoint = "CreateMimeMessage", PreserveSig = false, CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        private static extern IMimeMessage CreateMimeMessage32(IntPtr context);

        /// <summary>
        /// CharSet.Unicode marshals the temp path as a UTF-16 string, matching the W entry point.
        /// </summary>
        [DllImport("mimecom.dll", EntryPoint = "InitW", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        private static extern void InitW32(string TempPath, out IntPtr context);

        [DllImport("mimecom.dll", EntryPoint = "Uninit", CallingConvention = CallingConvention.StdCall)]
        private static extern void Uninit32(IntPtr context);

        [DllImport("mimecom_x64.dll", EntryPoint = "CreateMimeMessage", PreserveSig = false, CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        private static extern IMimeMessage CreateMimeMessage64(IntPtr context);

        [DllImport("mimecom_x64.dll", EntryPoint = "InitW", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        private static extern void InitW64(string TempPath, out IntPtr context);

        [DllImport("mimecom_x64.dll", EntryPoint = "Uninit", CallingConvention = CallingConvention.StdCall)]
        private static extern void Uninit64(IntPtr context);

        public static IMimeMessage CreateMimeMessage(IntPtr context)
        {
            if (MimeLibrary.InUse) return MimeLibrary.CreateMimeMessage(context);
            // A 4-byte IntPtr means a 32-bit process, which loads mimecom.dll. An 8-byte IntPtr
            // loads mimecom_x64.dll.
            if (IntPtr.Size == 4)
            {
                return CreateMimeMessage32(context);
            }
            else
            {
                return CreateMimeMessage64(context);
            }
        }

        public static void InitW(string TempPath, out IntPtr context)
        {
            if (MimeLibrary.InUse) { MimeLibrary.InitW(TempPath, out context); return; }
            if (IntPtr.Size == 4)
            {
                InitW32(TempPath, out context);
            }
            else
            {
                InitW64(TempPath, out context);
            }
        }

        public static void Uninit(IntPtr context)
        {
            if (MimeLibrary.InUse) { MimeLibrary.Uninit(context); return; }
            if (IntPtr.Size == 4)
            {
                Uninit32(context);
            }
            else
            {
                Uninit64(context);
            }
        }
    }
}
