/*
 * Holds the localized text for a device card's software tab: the gathering and empty-data notices,
 * column headings, filter controls, and one label for each software category filter option, from
 * antivirus to web browser and Other.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Device.Page
{
    [ExcludeFromCodeCoverage]
    public class DeviceCardSoftwareTabViewModel : LocalizableModel
    {
        /// <summary>
        /// Notices shown while data is still being gathered or when too little data is available.
        /// </summary>
        public string DataBeingGathered { get; set; }
        public string InsufficientData { get; set; }
        public string Name { get; set; }
        public string Version { get; set; }
        public string Vendor { get; set; }
        public string ClearFilters { get; set; }
        public string Filter { get; set; }
        public string Filters { get; set; }
        public string SoftwareInstalled { get; set; }
        public string Category { get; set; }

        /// <summary>
        /// One label for each software category the filter offers, with All first and Other last.
        /// </summary>
        public string All { get; set; }
        public string AntiPhishing { get; set; }
        public string AntiSpyware { get; set; }
        public string AntiVirus { get; set; }
        public string BackupClient { get; set; }
        public string DataLossPrevention { get; set; }
        public string DeviceAccessControl { get; set; }
        public string DiskEncryption { get; set; }
        public string Firewall { get; set; }
        public string HealthAgent { get; set; }
        public string InstantMessanger { get; set; }
        public string P2P { get; set; }
        public string PatchManagement { get; set; }
        public string UrlFiltering { get; set; }
        public string VirtualMachine { get; set; }
        public string VpnClient { get; set; }
        public string WebBrowser { get; set; }
        public string Other { get; set; }
    }
}
