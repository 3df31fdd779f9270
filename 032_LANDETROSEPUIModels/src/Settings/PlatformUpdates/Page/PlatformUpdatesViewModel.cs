/*
 * Carries the text for the platform updates page as string properties in three parts: the updates
 * list, automatic updates and the manual major upgrade block. None of them is computed; each is
 * set and read as-is.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Settings.PlatformUpdates.Page
{
    [ExcludeFromCodeCoverage]
    public class PlatformUpdatesViewModel : LocalizableModel
    {
        public string SectionName { get; set; }
        public string SectionDescription { get; set; }

        #region Updates list
        /// <summary>
        /// Updates list texts: the list title, four column headers, and the description, article
        /// and install captions.
        /// </summary>
        public string UpdatesList { get; set; }

        public string UpdateHeader { get; set; }
        public string ReleaseDateHeader { get; set; }
        public string ClassificationHeader { get; set; }
        public string StatusHeader { get; set; }

        public string Description { get; set; }
        public string Article { get; set; }
        public string Install { get; set; }
        #endregion

        #region Automatic updates
        /// <summary>
        /// Automatic updates texts: title, description, schedule title and the auto-install option.
        /// </summary>
        public string AutoUpdates { get; set; }
        public string AutoUpdatesDescription { get; set; }


        public string ScheduleTitle { get; set; }

        public string AutoInstall { get; set; }

        /// <summary>
        /// Notification options: when to send, the two trigger kinds, recipient options, the
        /// notify-admins and add-recipients captions, and the invalid-recipients warning.
        /// </summary>
        public string SendNotificationWhen { get; set; }
        public string NewUpdatesNotification { get; set; }
        public string UpdatesInstalledNotification { get; set; }
        public string RecipientsOptionsTitle { get; set; }
        public string NotifyAdmins { get; set; }
        public string AddRecipients { get; set; }
        public string InvalidRecipentsWarning { get; set; }

        /// <summary>
        /// Schedule texts: occurrence choices, one label per weekday, and the First, Last, Time and
        /// OfTheMonth texts.
        /// </summary>
        public string Occurance { get; set; }
        public string Daily { get; set; }
        public string Weekly { get; set; }
        public string Monthly { get; set; }
        public string Day { get; set; }
        public string Sun { get; set; }
        public string Mon { get; set; }
        public string Tue { get; set; }
        public string Wed { get; set; }
        public string Thu { get; set; }
        public string Fri { get; set; }
        public string Sat { get; set; }
        public string First { get; set; }
        public string Last { get; set; }
        public string Time { get; set; }
        public string OfTheMonth { get; set; }
        public string Notifications { get; set; }
        public string NotificationsDescription { get; set; }
        #endregion

        /// <summary>
        /// Title, subtitle, description and review caption for the manual major upgrade block.
        /// </summary>
        public string ManualMajorUpgradeTitle { get; set; }
        public string ManualMajorUpgradeSubTitle { get; set; }
        public string ManualMajorUpgradeDescription { get; set; }
        public string ManualMajorUpgradeReview { get; set; }
    }
}
