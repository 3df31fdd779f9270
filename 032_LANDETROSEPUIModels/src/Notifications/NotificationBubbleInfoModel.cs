using System.Collections.Generic;

namespace LANDETRO.SEP.UI.Models.Notifications
{
    /// <summary>
    /// The notifications bubble of the top bar: how many notifications are unread and their rows.
    /// </summary>
    public class NotificationBubbleInfoModel
    {
        public NotificationBubbleInfoModel()
        {
            TableRows = new List<NotificationsRowModel>();
        }

        public int BadgeCount { get; set; }
        public List<NotificationsRowModel> TableRows { get; set; }
    }
}
