using System.IO;
using System.IO.Compression;

namespace AgentFramework
{
    /// <summary>
    /// GZip helper.
    /// </summary>
    public class GZip
    {
        private const int DataChunkReadSize = 4096;

        /// <summary>
        /// Compress input data using GZip format
        /// </summary>
        /// <param name="raw">Raw non-compressed data</param>
        /// <returns>Compressed data in gzip-ed format data</returns>
        public static byte[] Compress(byte[] raw)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                using (GZipStream gzip = new GZipStream(memory, CompressionMode.Compress, true))
                {
                    gzip.Write(raw, 0, raw.Length);
                }
                return memory.ToArray();
            }
        }

        /// <summary>
        /// De-compress input data from GZip format
        /// </summary>
        /// <param name="gzip">compressed non-zip format data</param>
        /// <returns>Raw binary data</returns>
        public static byte[] Decompress(byte[] gzip)
        {
            byte[] memory;
            using (MemoryStream ms = Decompress(new MemoryStream(gzip)))
            {
                memory = ms.ToArray();
            }
            return memory;
        }

        public static MemoryStream Decompress(MemoryStream gzip)
        {
            MemoryStream memory = new MemoryStream();
            using (GZipStream gzipDecompressed = new GZipStream(gzip, CompressionMode.Decompress))
            {
                byte[] readData = new byte[DataChunkReadSize];
                int readByts = 0;
                do
                {
                    readByts = gzipDecompressed.Read(readData, 0, DataChunkReadSize);
                    if (readByts > 0)
                    {
                        memory.Write(readData, 0, readByts);
                    }
                }
                while (readByts > 0);
                memory.Position = 0;
            }
            return memory;
        }
    }
}
