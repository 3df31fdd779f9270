using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using LANDETRO.SEP.Core.NotificationServices.Base;

namespace LANDETRO.SEP.Store.Base
{
    /// <summary>
    /// Entry that represents a Notification that will be stored in SEP Store
    /// </summary>
    [DataContract]
    public class Notification : Entry
    {
        /// <summary>
        /// Globally Unique Identifier of the notification
        /// </summary>
        [DataMember]
        public string Guid { get; set; }
        /// <summary>
        /// Notification type
        /// </summary>
        [DataMember]
        public NotificationType Type { get; set; }
        /// <summary>
        /// Notification Category
        /// </summary>
        [DataMember]
        public NotificationCategory Category { get; set; }
        /// <summary>
        /// Notification source
        /// </summary>
        [DataMember]
        public NotificationSource Source { get; set; }
        /// <summary>
        /// Notification Reason
        /// </summary>
        [DataMember]
        public NotificationDetail Reason { get; set; }
        /// <summary>
        /// Notification Date
        /// </summary>
        [SqlColumnType("datetime2")]
        [DataMember]
        public DateTime Date { get; set; }
        /// <summary>
        /// Device group guid
        /// </summary>
        [DataMember]
        public string DeviceGroupGuid { get; set; }
        /// <summary>
        /// Device Name
        /// </summary>
        [DataMember]
        public string DeviceName { get; set; }

        /// <summary>
        /// User notification read status
        /// </summary>
        [DataMember]
        public List<NotificationDetails> Owners { get; set; }

        /// <summary>
        /// Every new notification gets a fresh Guid and an empty owner list, so Owners is never
        /// null after construction.
        /// </summary>
        public Notification()
        {
            // Data contract deserialization skips constructors, so a received notification keeps
            // the Guid it was sent with rather than this one.
            Guid = System.Guid.NewGuid().ToString();
            Owners = new List<NotificationDetails>();
        }
    }

}
