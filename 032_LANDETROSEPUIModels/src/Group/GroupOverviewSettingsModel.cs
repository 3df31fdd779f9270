/*
 * Holds the overview tab's localizable text: a header, the latest notifications and free-form
 * notes, all null until assigned.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Group
{
    [ExcludeFromCodeCoverage]
    public class GroupOverviewSettingsModel : LocalizableModel
    {

        public string LatestNotificationHeader { get; set; }

        public NotificationModel[] LatestNotifications { get; set; }

        public string[] Notes { get; set; }
    }
}
