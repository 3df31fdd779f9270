/*
 * Gathers one instance of each device card tab model, a header and the card-level strings. Every
 * tab object and the header are created by field initializers, so a new page model needs no
 * further setup, while the strings read null until set. Within this namespace, OverviewTab and
 * NotificationsTab resolve to the Page classes, not the Device classes with the same names.
 */
using System.Diagnostics.CodeAnalysis;
using LANDETRO.SEP.UI.Localization;

namespace LANDETRO.SEP.UI.Models.Device.Page
{
    [ExcludeFromCodeCoverage]
    public class DeviceCardPageModel : LocalizableModel
    {
        public DeviceCardAVTabViewModel AntiVirusTab = new DeviceCardAVTabViewModel();
        public DeviceCardECTabViewModel EndPointControlTab = new DeviceCardECTabViewModel();
        public DeviceCardHardwareTabViewModel HardwareTab = new DeviceCardHardwareTabViewModel();

        /// <summary>
        /// The header receives two fixed literals, one of them a loading message, rather than any
        /// property of this class.
        /// </summary>
        public CardOverlayHeaderViewModel Header =
            new CardOverlayHeaderViewModel("icon-pictos-581", "Loading device information...");

        public DeviceCardNotificationsTabModel NotificationsTab = new DeviceCardNotificationsTabModel();
        public DeviceCardOverviewTabModel OverviewTab = new DeviceCardOverviewTabModel();
        public DeviceCardPatchMgmtTabModel PatchManagementTab = new DeviceCardPatchMgmtTabModel();
        public DeviceCardSoftwareTabViewModel SoftwareTab = new DeviceCardSoftwareTabViewModel();
        public string DeviceDescription { get; set; }
        public string LastSeen { get; set; }
        public string LastLogonUser { get; set; }
        public string LastLoggedOn { get; set; }
        public string Group { get; set; }
        public string Controller { get; set; }
        public string Overview { get; set; }
        public string Notifications { get; set; }
        public string EndPointControl { get; set; }
        public string PatchManagement { get; set; }
        public string AntiVirus { get; set; }
        public string Hardware { get; set; }
        public string Software { get; set; }
        /// <summary>
        /// Services is a plain string with no tab field beside it, unlike the other tab names.
        /// </summary>
        public string Services { get; set; }
    }
}
