/*
 * Labels shared by the service pages: the overview tab header in OverviewHeader, the general
 * settings, active groups and licensing headings, and the licence status wording.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Services.Page
{
    [ExcludeFromCodeCoverage]
    public class CommonServicePageModel : LocalizableModel
    {
        /// <summary>
        /// Created by the initializer, so the page models can fill its labels at once.
        /// </summary>
        public ManageSvcOverviewTabPageModel OverviewHeader = new ManageSvcOverviewTabPageModel();
        public string GeneralSettingsHead { get; set; }
        public string PolicyActiveGroupsHead { get; set; }
        public string PolicyLicensingHead { get; set; }
        /// <summary>
        /// Holds a format pattern for licensing text rather than finished text.
        /// </summary>
        public string ManageLicensingFormat { get; set; }
        public string LicStatus { get; set; }
        public string LicExpiryDate { get; set; }
        public string LicProtecting { get; set; }
        public string LicOutOf { get; set; }
        public string LicDevices { get; set; }
    }
}
