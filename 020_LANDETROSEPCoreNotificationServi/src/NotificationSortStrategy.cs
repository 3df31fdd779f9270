#region Using Directives

using System.Runtime.Serialization;

#endregion

namespace LANDETRO.SEP.Core.NotificationServices.Base
{
    /// <summary>
    /// Identifies the strategy on how to sort the list of notifications.
    /// </summary>
    [DataContract]
    public enum NotificationSortStrategy
    {
        /// <summary>
        /// Default leaves the order to the service.
        /// </summary>
        [EnumMember]
        Default,
        [EnumMember]
        OldestFirst,
        [EnumMember]
        NewestFirst
    }
}
