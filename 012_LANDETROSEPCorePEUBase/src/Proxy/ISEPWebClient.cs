namespace LANDETRO.SEP.Core.PEU.Base.Proxy
{
    using System.Net;

    /// <summary>
    /// The downloads the PEU makes through a web client, so a test can give its own.
    /// </summary>
    public interface ISEPWebClient
    {
        IWebProxy Proxy { get; set; }

        void DownloadFile(string address, string fileName);

        byte[] DownloadData(string address);
    }
}
