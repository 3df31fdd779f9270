using LANDETRO.SEP.UI.Models.Dashboard.AntiVirus;

namespace LANDETRO.SEP.UI.Models.Home.Antivirus
{
    /// <summary>
    /// The antivirus tile of the home page: whether the service is enabled, the threat counts per
    /// status, and how many managed devices the service protects.
    /// </summary>
    public class AntivirusTileModel
    {
        public AntivirusTileModel()
        {
            StatusDonut = new ThreatStatusDonutModel();
        }

        public bool Enabled { get; set; }
        public ThreatStatusDonutModel StatusDonut { get; set; }
        public int TotalManagedDevices { get; set; }
        public int TotalAntivirusDevices { get; set; }
    }
}
