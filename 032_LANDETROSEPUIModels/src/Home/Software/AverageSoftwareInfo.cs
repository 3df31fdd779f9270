namespace LANDETRO.SEP.UI.Models.Home.Software
{
    /// <summary>
    /// The software tile of the home page: the average number of applications and browsers per device.
    /// </summary>
    public class AverageSoftwareInfo
    {
        public int AverageApps { get; set; }
        public int AverageBrowsers { get; set; }
    }
}
