using System.Collections.Generic;

namespace LANDETRO.SEP.UI.Models.Notifications
{
    /// <summary>
    /// The filter the notifications page posts: type, source, device, groups, read state and a
    /// date range in ticks (0 for no bound).
    /// </summary>
    public class FilterNotificationModel
    {
        public NotificationTypeModel NotificationType { get; set; }
        public NotificationSourceModel Source { get; set; }
        public string Hostname { get; set; }
        public List<string> DeviceNames { get; set; }
        public List<string> GroupGuids { get; set; }
        public bool Read { get; set; }
        public bool Unread { get; set; }
        public long DateFrom { get; set; }
        public long DateTo { get; set; }
    }
}
