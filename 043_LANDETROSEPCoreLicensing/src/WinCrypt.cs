/*
 * Declares crypt32.dll functions that read a file's embedded signed message: CryptQueryObject
 * opens the object and returns handles to its certificate store and message, and CryptMsgGetParam
 * reads parameters from that message.
 */
using System;
using System.Runtime.InteropServices;

// ReSharper disable CheckNamespace
namespace LANDETRO.SEP.Core.Licensing
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// The CryptoAPI functions that read the signed message embedded in a file.
    /// </summary>
    internal static class WinCrypt
    {
        [DllImport("crypt32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool CryptQueryObject(int dwObjectType, IntPtr pvObject, int dwExpectedContentTypeFlags,
            int dwExpectedFormatTypeFlags, int dwFlags, out int pdwMsgAndCertEncodingType, out int pdwContentType,
            out int pdwFormatType, ref IntPtr phCertStore, ref IntPtr phMsg, ref IntPtr ppvContext);

        [DllImport("crypt32.dll", SetLastError = true)]
        internal static extern bool CryptMsgGetParam(IntPtr hCryptMsg, int dwParamType, int dwIndex, IntPtr pvData, ref int pcbData);

        /// <summary>
        /// When pvData is null, CryptMsgGetParam only writes the needed size to pcbData, so the
        /// IntPtr overload given IntPtr.Zero can size the array that this overload then fills.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true)]
        internal static extern bool CryptMsgGetParam(IntPtr hCryptMsg, int dwParamType, int dwIndex, [In, Out] byte[] pvData, ref int pcbData);
    }
}
