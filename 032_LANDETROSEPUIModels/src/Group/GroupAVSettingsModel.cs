/*
 * Gathers a group's five antivirus settings sections into one localizable model. No constructor
 * sets them, so each section stays null until assigned.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Group
{
    [ExcludeFromCodeCoverage]
    public class GroupAVSettingsModel : LocalizableModel
    {
        // Models

        public AVGeneralSettingsModel GeneralSettings { get; set; }

        public AVScanningsSettingsModel AVScanningSettings { get; set; }

        public ActiveProtectionSettingsModel AciveProtection { get; set; }

        public ExclusionSettingsModel Exclusions { get; set; }

        public NotificationSettingsModel Notifications { get; set; }
    }
}
