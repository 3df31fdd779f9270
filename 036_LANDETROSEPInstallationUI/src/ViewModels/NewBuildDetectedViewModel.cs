/*
 * Holds the download and more-information addresses for a newer build.
 */
namespace LANDETRO.SEP.Installation.UI.ViewModels
{
    public class NewBuildDetectedViewModel : BaseViewModel
    {
        public string DownloadUrl { get; set; }

        public string MoreInfoUrl { get; set; }
    }
}
