using LANDETRO.SEP.UI.Models.Group;

namespace LANDETRO.SEP.UI.Models.Notifications.Page
{
    /// <summary>
    /// The notifications page; opened from a group, it starts filtered on that group.
    /// </summary>
    public class NotificationsViewModel
    {
        public GroupModel PreselectedGroup { get; set; }
    }
}
