using System;
using System.IO;
using System.Net;

namespace LANDETRO.SEP.UI.Helpers
{
    /// <summary>
    /// Wraps a single WebClient, so one instance must not run two downloads at once, and it must be
    /// disposed to release the client.
    /// </summary>
    public class FileDownloader : IFileDownloader, IDisposable
    {
        WebClient client;

        public FileDownloader()
        {
            client = new System.Net.WebClient();
        }

        /// <summary>
        /// Downloads the specified file to the local path and replaces it if it exists
        /// </summary>
        /// <param name="resourceUrl">Url to the file that will be downloaded</param>
        /// <param name="localPath">Path of the file on the local disk drive</param>
        public void DownloadFile(string resourceUrl, string localPath)
        {
            // The existing file is removed first, so if the download then fails no earlier copy
            // remains at that path.
            if (File.Exists(localPath))
            {
                File.Delete(localPath);
            }

            client.DownloadFile(resourceUrl, localPath);
        }

        public void Dispose()
        {
            client.Dispose();
        }
    }
}
