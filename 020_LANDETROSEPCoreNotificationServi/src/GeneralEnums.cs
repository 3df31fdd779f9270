/*
 * Defines the data-contract enums for notification delivery type, text language, read status and
 * deleted status, each member marked EnumMember so it can cross the service boundary.
 */
#region Using Directives

using System;
using System.Runtime.Serialization;

#endregion

namespace LANDETRO.SEP.Core.NotificationServices.Base
{
    /// <summary>
    /// Dictates the type(s) of notification to create
    /// </summary>
    [Serializable]
    [DataContract]
    [Flags]
    public enum NotificationType
    {
        /// <summary>
        /// NotificationType is a Flags enum, so values combine bitwise; for example Email | Sms is
        /// 5, and None (0) means no bit is set.
        /// </summary>
        [EnumMember]
        None = 0,
        [EnumMember]
        Email = 1,
        [EnumMember]
        EventLog = 2,
        [EnumMember]
        Sms = 4,
        /// <summary>
        /// Undefined is its own bit, 8, not the zero value, so it can combine with the other types.
        /// </summary>
        [EnumMember]
        Undefined = 8
    }

    /// <summary>
    /// Dictates the language of the notification text
    /// </summary>
    [DataContract]
    public enum NotificationLanguage
    {
        [EnumMember]
        English,
        [EnumMember]
        Italian,
        [EnumMember]
        French,
        [EnumMember]
        Spanish,
        [EnumMember]
        German,
        [EnumMember]
        Unknown
    }

    [DataContract]
    public enum NotificationReadStatus
    {
        [EnumMember]
        Read,
        [EnumMember]
        Unread
    }

    [DataContract]
    public enum NotificationDeletedStatus
    {
        [EnumMember]
        Undeleted,
        [EnumMember]
        Deleted
    }
}
