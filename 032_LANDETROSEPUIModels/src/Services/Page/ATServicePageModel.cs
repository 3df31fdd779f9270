/*
 * Localised labels for a service settings page: its section descriptions and enable label, with
 * shared headings and licensing labels held in CommonAttributes.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Services.Page
{
    [ExcludeFromCodeCoverage]
    public class ATServicePageModel : LocalizableModel
    {
        public CommonServicePageModel CommonAttributes = new CommonServicePageModel();
        public string GeneralSettingsDesc { get; set; }
        public string PolicyActiveGroupsDesc { get; set; }
        public string PolicyLicensingDesc { get; set; }
        public string Enable { get; set; }
    }
}
