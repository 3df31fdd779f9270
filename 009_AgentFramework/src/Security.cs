/*
 * Reversibly scrambles strings with the static key keyStr and carries the result as Base64.
 * Encrypt takes the UTF-8 bytes, adds the repeating key character to each byte, reduces the sum to
 * 0–255 and writes every byte as two printable bytes; Decrypt undoes these steps. Encrypt returns
 * null for null or empty input. Decrypt returns an empty string for null, for text that is not
 * Base64, or for any failure inside DecryptData.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace AgentFramework
{
    /// <summary>
    /// Common Security functions
    /// </summary>
    public class Security
    {
        static int maxSize = 512;
        static string keyStr = "<encryption-key>";

        /// <summary>
        /// Encrypt the string.
        /// </summary>
        /// <param name="value"></param>
        public static string Encrypt(string value) {
            if (!String.IsNullOrEmpty(value))
            {
                return Convert.ToBase64String(EncryptData(keyStr, value));
            }

            return null;
        }

        /// <summary>
        /// Decrypt the string.
        /// </summary>
        /// <param name="value"></param>
        public static string Decrypt(string value)
        {
            if (value != null)
            {
                try
                {
                    return DecryptData(keyStr, Convert.FromBase64String(value));
                }
                catch (FormatException)
                {
                    return "";
                }
            }

            return "";
        }

        #region Private functions

        /// <summary>
        /// The output is twice as long as the UTF-8 byte count; any exception yields null.
        /// </summary>
        static private byte[] EncryptData(string key, string data)
        {
            try
            {
                // Converting the UTF-16 bytes to UTF-8 gives the UTF-8 bytes of data.
                Byte[] b = Encoding.Convert(Encoding.Unicode, Encoding.UTF8, Encoding.Unicode.GetBytes(data));

                Byte[] binResult = new Byte[b.Length * 2];

                Int32 index = 0;
                Int32 counter = 0;
                Int32 binResultPos = 0;

                while (index < b.Length)
                {
                    Int32 word = 0;

                    if (key[0] == 0)
                    {
                        word = (char)b[index++];
                    }
                    else
                    {
                        word = (char)((Int32)b[index++] + (Int32)key[counter++]);
                    }

                    if (counter == key.Length)
                    {
                        counter = 0;
                    }

                    // Brings the sum of byte and key character back into the 0–255 range.
                    while (word > 255)
                    {
                        word -= 256;
                    }

                    // Since word is at most 255, hi is 0 to 2. Example: word 200 gives hi 2 and
                    // low 20.
                    Int32 hi = word / 90;
                    Int32 low = word % 90;

                    Random rnd = new Random();

                    // A random value from 0 to 88 has its two low bits cleared and replaced by hi,
                    // so only those bits carry data. For hi 2 the lowest bit may also be set at
                    // random, giving 3, which DecryptData maps back to 2. Adding 33 keeps both
                    // bytes printable, for example low 20 becomes 53.
                    Byte bHi = (Byte)rnd.Next(89);

                    bHi &= 252;
                    bHi |= (Byte)hi;

                    if (hi == 2)
                    {
                        bHi |= (Byte)(rnd.Next() % 2);
                    }

                    binResult[binResultPos++] = (Byte)(bHi + 33);
                    binResult[binResultPos++] = (Byte)(low + 33);
                }

                return binResult;
            }
            catch (Exception)
            {
                return null;
            }
        }

        static private string DecryptData(string key, byte[] data)
        {
            try
            {
                byte[] b = new byte[data.Length / 2];

                Int32 counter = 0;

                for (Int32 index = 0; index < data.Length; )
                {
                    // The two low bits of the first byte of each pair recover hi.
                    Int32 hi = ((Int32)data[index++] - 33) & 0x03;

                    if (data[index] != 0)
                    {
                        Int32 low = (Int32)data[index++] - 33;

                        if (hi == 3)
                        {
                            hi = 2;
                        }

                        // Rebuilds the sum, for example 2*90+20 = 200; subtracting the key
                        // character with byte wraparound then reverses the addition made in
                        // EncryptData.
                        Byte b1 = (Byte)((hi * 90) + low);

                        if (key[0] != 0)
                        {
                            b1 -= (byte)key[counter++];
                            b[(index / 2) - 1] = b1;
                            if (counter == key.Length)
                            {
                                counter = 0;
                            }
                        }
                    }
                }

                return Encoding.Unicode.GetString(Encoding.Convert(Encoding.UTF8, Encoding.Unicode, b));
            }
            catch (Exception)
            {
                return "";
            }
        }

        #endregion
    }
}
