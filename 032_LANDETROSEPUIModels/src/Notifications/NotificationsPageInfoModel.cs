using System.Collections.Generic;
using LANDETRO.SEP.UI.Models.UserSettings;

namespace LANDETRO.SEP.UI.Models.Notifications
{
    /// <summary>
    /// The notifications page: its rows and the signed-in user's notification settings.
    /// </summary>
    public class NotificationsPageInfoModel
    {
        public NotificationsPageInfoModel()
        {
            TableRows = new List<NotificationsRowModel>();
        }

        public List<NotificationsRowModel> TableRows { get; set; }
        public NotificationsUserSettingsModel UserSettingsModel { get; set; }
    }
}
