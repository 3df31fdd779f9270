/*
 * Carries the update schedule and notification settings: auto-install and major-update flags, an
 * occurrence with weekly days or a monthly day and weekday, a time string, two notification
 * triggers, and recipients.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Settings.PlatformUpdates
{
    [ExcludeFromCodeCoverage]
    public class PlatformUpdatesSettingsModel : LocalizableModel
    {
        public bool AutoInstall { get; set; }
        public bool InstallMajorUpdates { get; set; }
        public UpdateCheckOccurrenceEnumModel Occurrence { get; set; }
        /// <summary>
        /// No initializer here, so WeeklyDaysOfWeek and NotificationRecipients stay null until
        /// assigned.
        /// </summary>
        public List<DayOfWeekEnumModel> WeeklyDaysOfWeek { get; set; }
        public DayOfMonthEnumModel DayOfMonth { get; set; }
        public DayOfWeekEnumModel MonthlyDayOfWeek { get; set; }
        public string Time { get; set; }
        public bool NewUpdatesNotifications { get; set; }
        public bool UpdatesInstalledNotifications { get; set; }
        public bool NotifyAdministrators { get; set; }
        public List<string> NotificationRecipients { get; set; }
    }
}
