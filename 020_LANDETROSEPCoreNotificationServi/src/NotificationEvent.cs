/*
 * Describes a notification as returned by the service's get operations, pairing the creation
 * fields of NotificationData with an identifier, delivery type, text, language and read and
 * deleted flags.
 */
#region Using Directives

using System;
using System.Runtime.Serialization;

#endregion

namespace LANDETRO.SEP.Core.NotificationServices.Base
{
    [DataContract]
    public class NotificationEvent
    {
        /// <summary>
        /// The identifier is a plain string, not System.Guid, so this type does not check its
        /// format.
        /// </summary>
        [DataMember]
        public string Guid
        {
            get;
            set;
        }

        /// <summary>
        /// Type is a Flags value, so one event can carry several delivery types, such as Email and
        /// Sms together.
        /// </summary>
        [DataMember]
        public NotificationType Type
        {
            get;
            set;
        }

        [DataMember]
        public NotificationCategory Category
        {
            get;
            set;
        }

        [DataMember]
        public NotificationSource Source
        {
            get;
            set;
        }

        [DataMember]
        public NotificationDetail Reason
        {
            get;
            set;
        }

        /// <summary>
        /// Unlike NotificationData.Date, this has a public setter and is not stamped automatically.
        /// </summary>
        [DataMember]
        public DateTime Date
        {
            get;
            set;
        }

        [DataMember]
        public string DeviceGroupGuid
        {
            get;
            set;
        }

        [DataMember]
        public string DeviceName
        {
            get;
            set;
        }

        [DataMember]
        public string Text
        {
            get;
            set;
        }

        [DataMember]
        public NotificationLanguage Language
        {
            get;
            set;
        }

        [DataMember]
        public Boolean IsDeleted
        {
            get;
            set;
        }

        [DataMember]
        public Boolean IsRead
        {
            get;
            set;
        }
    }
}
