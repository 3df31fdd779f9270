namespace LANDETRO.Common.Utilities
{
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Hashes of texts: the SHA-256 of the UTF-8 bytes, as lowercase hexadecimal.
    /// </summary>
    public static class Hash
    {
        public static string ComputeSHA256(string s)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] digest = sha.ComputeHash(Encoding.UTF8.GetBytes(s ?? string.Empty));
                StringBuilder sb = new StringBuilder(digest.Length * 2);
                foreach (byte b in digest)
                {
                    sb.Append(b.ToString("x2"));
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// The hash of the parts joined one after the other.
        /// </summary>
        public static string ComputeSHA256(string[] parts)
        {
            return ComputeSHA256(string.Concat(parts));
        }
    }
}
