using System;
using System.Security.Cryptography;
using System.Text;

// ReSharper disable CheckNamespace
namespace LANDETRO.SEP.Core.Licensing
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Encrypts the licence values kept in the accounts file, so they are not plain text there:
    /// the UTF-8 bytes go through the data protection of the account the service runs as (AES),
    /// and the cipher is stored as base64.
    /// </summary>
    internal static class Crypto
    {
        /// <summary>
        /// The round-trip format of the dates kept encrypted: parsing it gives the same time back.
        /// </summary>
        internal const string dateFormat = "o";

        internal static string EncryptStringAES(string plainText)
        {
            if (plainText == null)
                throw new ArgumentNullException("plainText");

            byte[] cipher = ProtectedData.Protect(Encoding.UTF8.GetBytes(plainText), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(cipher);
        }

        internal static string DecryptStringAES(string cipherText)
        {
            if (string.IsNullOrEmpty(cipherText))
                throw new ArgumentNullException("cipherText");

            byte[] plain = ProtectedData.Unprotect(Convert.FromBase64String(cipherText), null, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(plain);
        }
    }
}
