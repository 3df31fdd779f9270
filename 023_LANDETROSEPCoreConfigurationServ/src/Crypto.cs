/*
 * Turns passwords into Base64 ciphertext and back, using a Rijndael transform built from a fixed
 * key and IV held in static fields. EncryptPassword encodes the text as UTF-16, encrypts it
 * through a CryptoStream that writes into a MemoryStream, and Base64-encodes the result.
 * DecryptPassword undoes those steps in reverse order. Both methods pass null or empty input
 * straight through and return null when any step throws.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace LANDETRO.SEP.Core.ConfigurationService.Base
{
    public static class Crypto
    {
        public static byte[] SECONDARY_KEY = null;

        /// <summary>
        /// Both methods must use this IV and the key below; if either changes, previously stored
        /// ciphertext can no longer be decrypted.
        /// </summary>
        private static byte[] IV = new byte[]  
        {
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
        };

        /// <summary>
        /// A 24-byte key selects 192-bit Rijndael, and the 16-byte IV fits the provider's default
        /// 128-bit block.
        /// </summary>
        private static byte[] ENCRYPTION_KEY = new byte[]
        {
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
        };      

        public static string EncryptPassword(string password)
        {
            if (string.IsNullOrEmpty(password))
            {
                return password;
            }

            string encoded = null;
            using (RijndaelManaged cryptoProvider = new RijndaelManaged())
            {
                ICryptoTransform encryptor = cryptoProvider.CreateEncryptor(ENCRYPTION_KEY, IV);
                MemoryStream ms = null;
                CryptoStream cs = null;
                try
                {
                    ms = new MemoryStream();
                    cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write);

                    // UTF-16 takes two bytes per character. For example, "abc" becomes 6 bytes,
                    // which PKCS7 pads to one 16-byte block, so the Base64 output is 24
                    // characters.
                    byte[] clearData = UnicodeEncoding.Unicode.GetBytes(password);
                    if (clearData.Length != 0)
                    {
                        cs.Write(clearData, 0, clearData.Length);
                        // Closing the CryptoStream flushes the final padded block into ms. ToArray
                        // still works after the MemoryStream is closed.
                        cs.Close();
                        encoded = Convert.ToBase64String(ms.ToArray());
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    cs?.Dispose();
                    ms?.Dispose();
                }
            }
            return encoded;
        }

        public static string DecryptPassword(string encryptedPassword)
        {
            if (string.IsNullOrEmpty(encryptedPassword))
            {
                return encryptedPassword;
            }

            string decrypted = null;
            using (RijndaelManaged cryptoProvider = new RijndaelManaged())
            {
                ICryptoTransform decryptor = cryptoProvider.CreateDecryptor(ENCRYPTION_KEY, IV);
                MemoryStream ms = null;
                CryptoStream cs = null;
                try
                {
                    ms = new MemoryStream();
                    cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Write);

                    // Malformed Base64 throws here. A wrong key or damaged ciphertext throws when
                    // Close strips the padding. Both cases end in the log call and a null result.
                    byte[] decryptedData = Convert.FromBase64String(encryptedPassword);
                    if (decryptedData.Length != 0)
                    {
                        cs.Write(decryptedData, 0, decryptedData.Length);
                        cs.Close();
                        byte[] decryptedPassword = ms.ToArray();
                        decrypted = System.Text.Encoding.Unicode.GetString(decryptedPassword);
                    }
                }
                catch (Exception ex)
                {
                    LANDETRO.Common.Utilities.Logger.Error("DecryptPassword: unable to decrypt the stored password: {0}", "Crypto", ex.ToString());
                }
                finally
                {
                    cs?.Dispose();
                    ms?.Dispose();
                }
            }

            return decrypted;
        }

    }
}
