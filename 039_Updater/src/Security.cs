/*
 * Wraps the native string and file encryption in updaterapi.dll behind instance methods that throw
 * on failure. The string methods ask for the size first: one call with no buffer and a zero size,
 * then, only if that returns E_INVALIDARG with the needed size written back, a second call with a
 * buffer of that size. The file methods pass both paths straight through.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;


/// <summary>
///     Security support in updater
/// </summary>
/// 
namespace Updater
{
    public class Security
    {
        private const int S_OK = 0;
        /// <summary>
        /// HRESULT codes compared against native results; unchecked is needed because 0x80070057
        /// does not fit in a signed int.
        /// </summary>
        private const int E_INVALIDARG = unchecked((int)0x80070057);

        #region NATIVE API

        [DllImport("updaterapi.dll", EntryPoint = "EncryptUpdateString", CallingConvention = CallingConvention.Cdecl)]
        private static extern int EncryptAPI([MarshalAs(UnmanagedType.LPWStr)] string data, IntPtr buffer,
            ref int bufferCharSize);

        [DllImport("updaterapi.dll", EntryPoint = "DecryptUpdateString", CallingConvention = CallingConvention.Cdecl)]
        private static extern int DecryptAPI(IntPtr data, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder buffer,
            ref int bufferCharSize);

        [DllImport("updaterapi.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int EncryptUpdateFile([MarshalAs(UnmanagedType.LPWStr)] string filePath,
            [MarshalAs(UnmanagedType.LPWStr)] string encryptedFilePath);

        [DllImport("updaterapi.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int DecryptUpdateFile([MarshalAs(UnmanagedType.LPWStr)] string filePath,
            [MarshalAs(UnmanagedType.LPWStr)] string decryptedFilePath);

        #endregion

        /// <summary>
        ///     Encrypts string
        /// </summary>
        /// <param name="text">Text</param>
        /// <returns>Encrypted data in byte[]</returns>
        public byte[] Encrypt(string text)
        {
            var bufferCharSize = 0;
            // Passing no buffer and a zero size must be answered with E_INVALIDARG and the
            // required size; any other result, S_OK included, falls through to the exception.
            if (EncryptAPI(text, IntPtr.Zero, ref bufferCharSize) == E_INVALIDARG)
            {
                // The reported size is used directly as the byte length of the result array.
                var result = new byte[bufferCharSize];
                // Only S_OK on this second call returns the array, which the native side fills in
                // place through the pointer.
                if (EncryptAPI(text, Marshal.UnsafeAddrOfPinnedArrayElement(result, 0), ref bufferCharSize) == S_OK)
                    return result;
            }

            throw new Exception("Failed to encrypt!");
        }

        /// <summary>
        ///     Decrypts bytes to string
        /// </summary>
        /// <param name="data">Bytes</param>
        /// <returns>Decrypted data</returns>
        public string Decrypt(byte[] data)
        {
            var bufferCharSize = 0;
            // Same size query as Encrypt, with a null StringBuilder as the empty buffer.
            if (DecryptAPI(Marshal.UnsafeAddrOfPinnedArrayElement(data, 0), null, ref bufferCharSize) == E_INVALIDARG)
            {
                // Capacity is set to the size just reported so the second call has room to write.
                var buffer = new StringBuilder(bufferCharSize);
                if (DecryptAPI(Marshal.UnsafeAddrOfPinnedArrayElement(data, 0), buffer, ref bufferCharSize) == S_OK)
                {
                    // The reported size is treated as counting one terminating character, so a
                    // size of 6 keeps 5 characters.
                    buffer.Length = bufferCharSize - 1;
                    return buffer.ToString();
                }
            }

            throw new Exception("Failed to decrypt!");
        }

        /// <summary>
        ///     Encrypts file
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="encryptedFilePath"></param>
        public void EncryptFile(string filePath, string encryptedFilePath)
        {
            // Any non-zero code throws, with the source path in the message.
            if (EncryptUpdateFile(filePath, encryptedFilePath) != S_OK)
                throw new Exception($"Failed to encrypt file {filePath}!");
        }

        /// <summary>
        ///     Decrypt file
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="decryptedFilePath"></param>
        public void DecryptFile(string filePath, string decryptedFilePath)
        {
            if (DecryptUpdateFile(filePath, decryptedFilePath) != S_OK)
                throw new Exception($"Failed to decrypt file {filePath}!");
        }
    }
}
