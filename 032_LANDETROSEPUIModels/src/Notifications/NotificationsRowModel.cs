using System;
using System.Collections.Generic;
using LANDETRO.SEP.UI.Models.Device;
using LANDETRO.SEP.UI.Models.Group;

namespace LANDETRO.SEP.UI.Models.Notifications
{
    /// <summary>
    /// One row of the notifications table; consecutive notifications with the same reason are
    /// gathered into one row whose Details hold them.
    /// </summary>
    public class NotificationsRowModel
    {
        public NotificationsRowModel()
        {
            Details = new List<NotificationsRowModel>();
        }

        public string Guid { get; set; }
        public NotificationTypeModel NotType { get; set; }
        public bool IsRead { get; set; }
        public NotificationDetailModel Reason { get; set; }
        public DateTime Date { get; set; }
        public string Description { get; set; }
        public NotificationSourceModel Source { get; set; }
        public GroupModel AssociatedGroup { get; set; }
        public DeviceBasicInfoModel AssociatedDevice { get; set; }
        public List<NotificationsRowModel> Details { get; set; }
    }
}
