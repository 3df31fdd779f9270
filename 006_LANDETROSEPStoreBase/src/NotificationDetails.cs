using System;
using System.Runtime.Serialization;
using LANDETRO.SEP.Core.NotificationServices.Base;

namespace LANDETRO.SEP.Store.Base
{
    /// <summary>
    /// Represent notification read status of a user
    /// </summary>
    [DataContract]
    public class NotificationDetails : Entry , IEquatable<NotificationDetails>
    {
        /// <summary>
        /// Notification user guid
        /// </summary>
        [DataMember]
        public string OwnerGuid { get; set; }
        /// <summary>
        /// Notification read status
        /// </summary>
        [DataMember]
        public bool IsRead { get; set; }
        /// <summary>
        /// Notification deletion status
        /// </summary>
        [DataMember]
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Notification language
        /// </summary>
        [DataMember]
        public NotificationLanguage Language { get; set; }
        /// <summary>
        /// text of the notification
        /// </summary>
        [DataMember]
        public string Text { get; set; }
        /// <summary>
        /// Notification table
        /// </summary>
        [DataMember]
        public Notification Notification { get; set; }
        /// <summary>
        /// NotificationId
        /// </summary>
        [DataMember]
        public int NotificationId { get; set; }

        public NotificationDetails()
        {
        }

        /// <summary>
        /// Equality rests only on OwnerGuid, compared without regard to case, so two entries for
        /// the same owner match even if read state, language or notification differ.
        /// </summary>
        public bool Equals(NotificationDetails other)
        {
            // An empty or null owner never equals anything, not even itself, so such entries
            // cannot be found or deduplicated by equality.
            if (other == null || string.IsNullOrEmpty(other.OwnerGuid) || string.IsNullOrEmpty(OwnerGuid))
            {
                return false;
            }

            return OwnerGuid.Equals(other.OwnerGuid, StringComparison.InvariantCultureIgnoreCase);
        }

        public override bool Equals(System.Object obj)
        {
            return Equals(obj as NotificationDetails);
        }

        public override int GetHashCode()
        {
            // Empty owners all hash to zero; this stays consistent because they never compare
            // equal.
            if (string.IsNullOrEmpty(OwnerGuid))
            {
                return 0;
            }

            // Uses the same case-insensitive comparer as Equals, so equal owners always give equal
            // hashes.
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(OwnerGuid);
        }
    }
}
