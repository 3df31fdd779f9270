namespace LANDETRO.SEP.UI.Models.Home
{
    /// <summary>
    /// The figures of the home page overview: how many services are enabled, how many devices
    /// are managed and the licence usage in percent.
    /// </summary>
    public class HomeDataModel
    {
        public short ServicesEnabled { get; set; }
        public short DevicesManaged { get; set; }
        public short LicenseUsage { get; set; }
    }
}
