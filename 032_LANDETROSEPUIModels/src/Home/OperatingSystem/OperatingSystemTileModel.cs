namespace LANDETRO.SEP.UI.Models.Home.OperatingSystem
{
    /// <summary>
    /// The operating system tile of the home page: how many devices run each Windows version.
    /// </summary>
    public class OperatingSystemTileModel
    {
        public int TotalWin8 { get; set; }
        public int TotalWin10 { get; set; }
        public int TotalWin7 { get; set; }
        public int TotalWinVista { get; set; }
        public int TotalWinXp { get; set; }
        public int TotalWin2003 { get; set; }
        public int TotalWin2008R2 { get; set; }
        public int TotalWin2008 { get; set; }
        public int TotalWin2012R2 { get; set; }
        public int TotalWin2012 { get; set; }
        public int TotalWin2016 { get; set; }
    }
}
