/*
 * Localised labels for a service page that manages device exceptions, with global blacklist and
 * whitelist sections, plus shared headings held in CommonAttributes.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Services.Page
{
    [ExcludeFromCodeCoverage]
    public class ECServicePageModel : LocalizableModel
    {
        public CommonServicePageModel CommonAttributes = new CommonServicePageModel();
        public string GeneralSettingsDesc { get; set; }
        public string PolicyActiveGroupsDesc { get; set; }
        public string PolicyLicensingDesc { get; set; }
        public string Enable { get; set; }
        public string NoDeviceExceptions { get; set; }
        public string PolicyGlobalBlacklistHead { get; set; }
        public string PolicyGlobalBlacklistDesc { get; set; }
        public string AddDeviceException { get; set; }
        /// <summary>
        /// Column headings for device exception entries: hardware, vendor and product IDs, category
        /// and description.
        /// </summary>
        public string HardwareIDHead { get; set; }
        public string VendorIDHead { get; set; }
        public string ProductIDHead { get; set; }
        public string DeviceCategoryHead { get; set; }
        public string DeviceDescriptionHead { get; set; }
        public string FieldAutoPopulatingDesc { get; set; }
        public string PolicyGlobalWhitelistHead { get; set; }
        public string PolicyGlobalWhitelistDesc { get; set; }
    }
}
