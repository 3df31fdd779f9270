/*
 * Turns strings into a reversible printable form and back: Encrypt adds a repeating key to each
 * UTF-8 byte, spreads the result over two printable bytes with a random marker and Base64-encodes
 * them, and Decrypt undoes these steps. The data routines return null or an empty string on
 * failure instead of throwing.
 */
using System;
using System.Text;

namespace LANDETRO.SEP.UI.Helpers
{
    public class Security
    {
        private static int maxSize = 512;

        public static string Encrypt(string value)
        {
            // Null or empty input gives null, not an encoded empty string.
            return (string.IsNullOrEmpty(value) ? null : Convert.ToBase64String(EncryptData("ENCRYPTION_KEY_PLACEHOLDER", value), Base64FormattingOptions.None));
        }

        public static string Decrypt(string value)
        {
            // Null gives an empty string, while invalid Base64 makes Convert.FromBase64String
            // throw here, outside DecryptData's catch.
            return (value == null ? "" : DecryptData("ENCRYPTION_KEY_PLACEHOLDER", Convert.FromBase64String(value)));
        }

        private static byte[] EncryptData(string key, string data)
        {
            byte[] b;
            UInt16 ch;
            UInt16 ckey;
            byte mark;
            int j, j1, j2, pos;
            Random rand = new Random();

            try
            {
                // The string is re-encoded as UTF-8, so each output pair stands for one UTF-8
                // byte, not one char.
                b = Encoding.Convert(Encoding.Unicode, Encoding.UTF8, Encoding.Unicode.GetBytes(data));
                byte[] ret = new byte[b.Length * 2];

                j = 0;
                for (int i = pos = 0; i < b.Length;)
                {
                    if (key[0] == 0)
                    {
                        ch = b[i++];
                    }
                    else
                    {
                        // Key characters are used in turn and wrap back to the first, so a byte's
                        // shift depends on its position modulo the key length.
                        ckey = key[j++];
                        ch = (UInt16)(b[i++] + ckey);
                        if (j >= key.Length)
                            j = 0;
                    }
                    // Reduces the sum modulo 256: byte 65 plus key char 100 gives 165.
                    while (ch > 255)
                        ch -= 256;

                    // Splits 0..255 into a high part 0..2 and a remainder 0..89, so 165 gives j1 =
                    // 1 and j2 = 75.
                    j1 = ch / 90;
                    j2 = ch % 90;

                    // The marker's upper bits are random and its two low bits carry j1. For j1 = 2
                    // the low bit may also be set, giving 3, which DecryptData folds back to 2.
                    mark = (byte)rand.Next(89);	// 0 .. 88
                    mark &= (byte)(255 - 3);
                    mark |= (byte)(j1);
                    if (j1 == 2)
                        mark |= (byte)(rand.Next() % 2);

                    // Adding 33 keeps the marker in 33..124 and the remainder in 33..122, all
                    // printable ASCII.
                    ret[pos++] = (byte)(mark + 33);
                    ret[pos++] = (byte)(j2 + 33);
                }
                return ret;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string DecryptData(string key, byte[] data)
        {
            byte[] b;
            int ch, i, j, mark;

            try
            {
                b = new byte[data.Length / 2];

                j = 0;
                for (i = 0; i < data.Length; )
                {
                    mark = ((byte)(data[i++] - 33)) & 3;
                    if (data[i] == 0)
                        continue;

                    ch = data[i++] - 33;
                    if (mark == 3)
                        mark = 2;

                    // Rebuilds the shifted byte: marker 1 with remainder 75 gives 165, and
                    // subtracting the same key char 100 gives 65 again.
                    ch += mark * 90;

                    if (key[0] == 0)
                        continue;

                    ch -= key[j++];
                    // After a pair is read i is even, so i / 2 - 1 is the pair's index, and the
                    // byte cast wraps negative differences back into 0..255.
                    b[i / 2 - 1] = (byte)ch;
                    if (j >= key.Length)
                        j = 0;
                }

                return Encoding.Unicode.GetString(Encoding.Convert(Encoding.UTF8, Encoding.Unicode, b));
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
