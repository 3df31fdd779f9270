/*
 * Holds a group's antivirus notification settings: which events trigger a notice, day and hour
 * thresholds for two of them, and email delivery to all admins or to listed addresses.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Group
{
    [ExcludeFromCodeCoverage]
    public class NotificationSettingsModel
    {
        public bool Enabled { get; set; }
        public bool NotifyWhenScanFails { get; set; }
        /// <summary>
        /// Nothing here ties this count to its flag or checks its range.
        /// </summary>
        public int NotifyWhenScanFailToRunForDays { get; set; }
        public bool NotifyWhenScheduledScanIsAboutToStart { get; set; }
        public int NotifyWhenScheduledScanIsAboutToStartInHrs { get; set; }
        public bool NotifyWhenAVBlocksRisk { get; set; }
        public bool NotifyWhenNewThreatDefnUpdates { get; set; }
        public bool NotifyWhenThreatsDetected { get; set; }
        public bool NotifyWhenScanCompleteNoThreats { get; set; }
        public bool Email { get; set; }
        public bool EmailAllAdmins { get; set; }
        public string[] EmailAddresses { get; set; }
    }
}
