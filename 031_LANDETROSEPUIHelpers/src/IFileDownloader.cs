/*
 * Declares one operation that downloads a resource URL to a local path.
 */
namespace LANDETRO.SEP.UI.Helpers
{
    public interface IFileDownloader
    {
        void DownloadFile(string resourceUrl, string localPath);
    }
}
