/*
 * Checks Authenticode signatures on files through the native WinTrust and CryptoAPI functions.
 * IsTrusted copies a file-info structure and the action GUID into unmanaged memory, calls
 * WinVerifyTrust and counts only a zero result as trusted. GetDigitalCertificate instead reads the
 * signed message embedded in the file and returns its signer certificate without judging trust.
 * UnmanagedPointer and WINTRUST_FILE_INFO tie each native allocation to a using block, so the
 * memory is freed when the call returns.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

namespace LANDETRO.SEP.Core.Licensing
{
    /// <summary>
    /// Ported from Authenticode.cs, but the code was written differently.
    /// </summary>
    internal static class AuthenticodeTools
    {
        private const int CERT_QUERY_OBJECT_FILE = 1;
        private const int CERT_QUERY_CONTENT_FLAGS = 1792;
        private const int CERT_QUERY_FORMAT_FLAG_ALL = 14;
        private const int CMSG_ENCODED_MESSAGE = 29;

        [DllImport("Wintrust.dll", CharSet = CharSet.Unicode, PreserveSig = true, SetLastError = false)]
        private static extern uint WinVerifyTrust(
            IntPtr hWnd,
            IntPtr pgActionID,
        IntPtr pWinTrustData);

        /// <summary>
        /// The GUID and WINTRUST_DATA are copied into HGlobal blocks because the native function
        /// takes pointers. Both blocks and fileInfo are released when the using scope ends, after
        /// the call has returned.
        /// </summary>
        private static uint WinVerifyTrust(string fileName)
        {
            Guid WINTRUST_ACTION_GENERIC_VERIFY_V2 = new Guid("{00AAC56B-CD44-11d0-8CC2-00C04FC295EE}");
            uint result = 0x80004005; // GENERIC_E_FAIL    = 0x80004005

            using (WINTRUST_FILE_INFO fileInfo = new WINTRUST_FILE_INFO(fileName, Guid.Empty))
            using (UnmanagedPointer guidPtr = new UnmanagedPointer(Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Guid))), AllocMethod.HGlobal))
            using (UnmanagedPointer wvtDataPtr = new UnmanagedPointer(Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WINTRUST_DATA))), AllocMethod.HGlobal))
            {
                WINTRUST_DATA wvtData = new WINTRUST_DATA(fileInfo);
                IntPtr pGuid = guidPtr;
                IntPtr pWVTData = wvtDataPtr;
                Marshal.StructureToPtr(WINTRUST_ACTION_GENERIC_VERIFY_V2, pGuid, true);
                Marshal.StructureToPtr(wvtData, pWVTData, true);

                // The status code from the native call is returned unchanged, so IsTrusted sees
                // every error code.
                result = WinVerifyTrust(IntPtr.Zero, pGuid, pWVTData);
            }

            return result;
        }

        internal static bool IsTrusted(string fileName)
        {
            // Any nonzero status gives false, whatever the cause.
            return WinVerifyTrust(fileName) == 0;
        }

        /// <summary>
        /// Any failing native call throws Win32Exception with the last error code. Null is returned
        /// only when the decoded message has no signer, or when the first signer has no
        /// certificate. Trust is checked only by IsTrusted, not here.
        /// </summary>
        internal static X509Certificate2 GetDigitalCertificate(string filename)
        {
            // this method checks to see if the file pointed at in the constructor is digitally signed and returns the cert
            X509Certificate2 certificate = null;

            int encodingType;
            int contentType;
            int formatType;
            IntPtr certStore = IntPtr.Zero;
            IntPtr cryptMsg = IntPtr.Zero;
            IntPtr context = IntPtr.Zero;

            // get info about the file
            if (!WinCrypt.CryptQueryObject(CERT_QUERY_OBJECT_FILE, Marshal.StringToHGlobalUni(filename),
                    CERT_QUERY_CONTENT_FLAGS,
                    CERT_QUERY_FORMAT_FLAG_ALL, 0,
                    out encodingType, out contentType,
                    out formatType, ref certStore,
                    ref cryptMsg, ref context))
            {
                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
            }

            // CryptMsgGetParam is called twice. The first call, with a null buffer, fills
            // dataLength with the size needed; the second fills a buffer of that size.
            int dataLength = 0;

            // cryptmsg - get size of message so we can do the decoding of that message and extract the cert
            if (!WinCrypt.CryptMsgGetParam(cryptMsg, CMSG_ENCODED_MESSAGE, 0, IntPtr.Zero, ref dataLength))
            {
                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
            }

            byte[] buffer = new byte[dataLength];

            // cryptmsg - decode the message
            if (!WinCrypt.CryptMsgGetParam(cryptMsg, CMSG_ENCODED_MESSAGE, 0, buffer, ref dataLength))
            {
                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
            }

            // put the message into a signed CMS object
            SignedCms signedCms = new SignedCms();
            signedCms.Decode(buffer);

            // enumerate through signer infos, for our own purposes there should only be one which is the cert
            if (signedCms.SignerInfos.Count > 0)
            {
                SignerInfo signer = signedCms.SignerInfos[0];

                // extract the certificate
                if (signer.Certificate != null)
                {
                    certificate = signer.Certificate;
                }
            }

            return certificate;
        }
    }

    /// <summary>
    /// Laid out for the native call, so the fields must stay in this order. cbStruct records the
    /// size the native side expects.
    /// </summary>
    internal struct WINTRUST_FILE_INFO : IDisposable
    {
        // Size of the structure in bytes.
        public uint cbStruct;

        // Pointer to the file name to be verified.
        [MarshalAs(UnmanagedType.LPTStr)]  //LPCTSTR
        public string pcwszFilePath;

        // Handle to the file, if the file is already open by the calling process.
        public IntPtr hFile;

        // Pointer to the known subject GUID. This member may be set to NULL.
        public IntPtr pgKnownSubject;

        /// <summary>
        /// hFile stays zero, so the file is opened by its path. pgKnownSubject is allocated only
        /// for a non-empty subject and is freed by Dispose.
        /// </summary>
        public WINTRUST_FILE_INFO(string fileName, Guid subject)
        {
            cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_FILE_INFO));

            pcwszFilePath = fileName;

            if (subject != Guid.Empty)
            {
                pgKnownSubject = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Guid)));
                Marshal.StructureToPtr(subject, pgKnownSubject, true);
            }
            else
            {
                pgKnownSubject = IntPtr.Zero;
            }

            hFile = IntPtr.Zero;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            // Frees only what the constructor allocated. With Guid.Empty, which is what
            // WinVerifyTrust passes, there is nothing to free.
            if (pgKnownSubject != IntPtr.Zero)
            {
                Marshal.DestroyStructure(this.pgKnownSubject, typeof(Guid));
                Marshal.FreeHGlobal(this.pgKnownSubject);
            }
        }
    }


    /// <summary>
    /// a IntPtr returned with a proper implementation of IDisposable so that 'using' can be used to control scope of the object.
    /// </summary>
    internal sealed class UnmanagedPointer : IDisposable
    {

        /// <summary>
        /// m_meth picks which Marshal free function releases m_ptr, so it must match how the block
        /// was allocated.
        /// </summary>
        IntPtr m_ptr;
        AllocMethod m_meth;

        internal UnmanagedPointer(IntPtr ptr, AllocMethod method)
        {
            m_meth = method;
            m_ptr = ptr;
        }

        ~UnmanagedPointer()
        {
            Dispose(false);
        }

        private void Dispose(bool disposing)
        {
            // The pointer is zeroed after freeing, so a second Dispose or the finalizer frees
            // nothing. A method other than HGlobal or CoTaskMem frees nothing either.
            if (m_ptr != IntPtr.Zero)
            {
                if (m_meth == AllocMethod.HGlobal)
                {
                    Marshal.FreeHGlobal(m_ptr);
                }
                else if (m_meth == AllocMethod.CoTaskMem)
                {
                    Marshal.FreeCoTaskMem(m_ptr);
                }

                m_ptr = IntPtr.Zero;
            }
            if (disposing)
            {
                GC.SuppressFinalize(this);
            }
        }
        #region IDisposable Members
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
        /// <summary>
        /// Lets the wrapper be passed wherever an IntPtr is expected. After Dispose it yields
        /// IntPtr.Zero.
        /// </summary>
        public static implicit operator IntPtr(UnmanagedPointer ptr)
        {
            return ptr.m_ptr;
        }
    }
}
