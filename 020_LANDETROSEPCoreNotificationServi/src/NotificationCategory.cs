/*
 * Lists the kinds and severities a notification can carry, used by NotificationData,
 * NotificationEvent and CategoryFilter.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.NotificationServices.Base
{
    /// <summary>
    /// Dictates what type of notification is created
    /// </summary>
    [DataContract]
    public enum NotificationCategory
    {
        /// <summary>
        /// Members have no explicit values, so each takes its position in declaration order as its
        /// number, starting at Information = 0; inserting a member shifts the number of every later
        /// one, and a default-initialized category holds Information.
        /// </summary>
        [EnumMember]
        Information,
        [EnumMember]
        Warning,
        [EnumMember]
        Critical,
        [EnumMember]
        Alert,
        [EnumMember]
        Event,
        [EnumMember]
        Catalog,
        [EnumMember]
        ActivityNotification,
        [EnumMember]
        Error,
        [EnumMember]
        Generic,
        [EnumMember]
        InformationalSummary,
        [EnumMember]
        NORMAL,
        [EnumMember]
        OperationalStatus,
        [EnumMember]
        PlatformUpdates,
        [EnumMember]
        Reminders,
        [EnumMember]
        Service,
        [EnumMember]
        SystemError,
        [EnumMember]
        eCategoryError,
        [EnumMember]
        eCategoryInfo,
        [EnumMember]
        eCategoryWarning,
        [EnumMember]
        DEVICE_MANAGEMENT,
        [EnumMember]
        Device,
        [EnumMember]
        Connection,
        [EnumMember]
        Internal
    }
}
