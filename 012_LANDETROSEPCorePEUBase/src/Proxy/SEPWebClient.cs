/*
 * Wraps a System.Net.WebClient behind ISEPWebClient, passing the proxy setting and both download
 * calls straight to it; disposing the wrapper disposes the inner client.
 */
namespace LANDETRO.SEP.Core.PEU.Base.Proxy
{
    using System.Net;

    public class SEPWebClient : ISEPWebClient, System.IDisposable
    {
        WebClient webClient = new WebClient();

        /// <summary>
        /// The proxy is read from and written to the inner client, so it must be set before a
        /// download to take effect.
        /// </summary>
        public IWebProxy Proxy { get { return this.webClient.Proxy; } set { webClient.Proxy = value; } }

        public void DownloadFile(string address, string fileName)
        {
            webClient.DownloadFile(address, fileName);
        }

        public void Dispose()
        {
            if (webClient != null)
            {
                webClient.Dispose();
            }
        }

        public byte[] DownloadData(string address)
        {
            return webClient.DownloadData(address);
        }
    }
}
