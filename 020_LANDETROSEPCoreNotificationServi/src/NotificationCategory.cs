using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.NotificationServices.Base
{
    /// <summary>
    /// Dictates what type of notification is created
    /// </summary>
    [DataContract]
    public enum NotificationCategory
    {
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
        Catalog
    }
}
