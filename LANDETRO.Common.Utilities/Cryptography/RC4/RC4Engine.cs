namespace LANDETRO.Common.Utilities.Cryptography.RC4
{
    using System.Text;

    /// <summary>
    /// The RC4 stream cipher keyed with the UTF-8 bytes of a text key. Each call starts from the
    /// freshly keyed state, so the same key and text always give the same bytes.
    /// </summary>
    public class RC4Engine
    {
        private readonly byte[] key;

        public RC4Engine(string key)
        {
            this.key = Encoding.UTF8.GetBytes(key ?? string.Empty);
        }

        /// <summary>
        /// Encrypts the UTF-8 bytes of the text.
        /// </summary>
        public byte[] EncryptAsUtf8(string plain)
        {
            byte[] data = Encoding.UTF8.GetBytes(plain ?? string.Empty);
            byte[] s = new byte[256];
            for (int i = 0; i < 256; i++)
            {
                s[i] = (byte)i;
            }

            if (key.Length > 0)
            {
                for (int i = 0, j = 0; i < 256; i++)
                {
                    j = (j + s[i] + key[i % key.Length]) & 0xFF;
                    byte t = s[i]; s[i] = s[j]; s[j] = t;
                }
            }

            byte[] output = new byte[data.Length];
            for (int n = 0, i = 0, j = 0; n < data.Length; n++)
            {
                i = (i + 1) & 0xFF;
                j = (j + s[i]) & 0xFF;
                byte t = s[i]; s[i] = s[j]; s[j] = t;
                output[n] = (byte)(data[n] ^ s[(s[i] + s[j]) & 0xFF]);
            }

            return output;
        }
    }
}
