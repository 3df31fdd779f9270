/*
 * Carries the specification for a notification to be created: category, source, string arguments,
 * reason detail, device group and device name, and file attachments. AttachmentInfo validates its
 * content type and path when constructed and compares by file path alone, so the Attachments set
 * holds at most one entry per path. The three shorter NotificationData overloads all chain into
 * the seven-argument constructor, which substitutes empty collections for null inputs and stamps
 * the creation time in UTC.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

#endregion

namespace LANDETRO.SEP.Core.NotificationServices.Base
{
    /// <summary>
    /// Contains the attachment file path and content type
    /// </summary>
    [DataContract]
    public class AttachmentInfo
    {
        [DataMember]
        public string ContentType
        {
            get;
            set;
        }

        [DataMember]
        public string FilePath
        {
            get;
            set;
        }

        [DataMember]
        public bool IsCompressed
        {
            get;
            set;
        }

        public AttachmentInfo(string contentType, string filePath, bool isCompressed)
        {
            // Content type is checked first, so when both arguments are null or empty the error
            // raised is MissingContentType.
            if (String.IsNullOrEmpty(contentType))
            {
                throw new SEPNotificationServiceException(NotificationServiceErrorType.MissingContentType);
            }
            if (String.IsNullOrEmpty(filePath))
            {
                throw new SEPNotificationServiceException(NotificationServiceErrorType.MissingFilePath);
            }
            this.ContentType = contentType;
            this.FilePath = filePath;
            this.IsCompressed = isCompressed;
        }

        /// <summary>
        /// Equality uses FilePath alone, compared case-sensitively, so two attachments with the
        /// same path but a different ContentType or IsCompressed count as the same item.
        /// </summary>
        public override bool Equals(object obj)
        {
            AttachmentInfo ai = obj as AttachmentInfo;
            if (ai == null)
                return false;
            return this.FilePath.Equals(ai.FilePath);
        }

        /// <summary>
        /// The hash follows FilePath to stay consistent with Equals, which
        /// HashSet&lt;AttachmentInfo&gt; relies on to drop duplicate paths.
        /// </summary>
        public override int GetHashCode()
        {
            return this.FilePath.GetHashCode();
        }
    }

    /// <summary>
    /// Contains information to create notifications.
    /// </summary>
    [DataContract]
    public class NotificationData
    {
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

        /// <summary>
        /// The setter is private, so callers add entries to this dictionary in place rather than
        /// replacing it.
        /// </summary>
        [DataMember]
        public Dictionary<string, string> Arguments
        {
            get;
            private set;
        }

        [DataMember]
        public NotificationDetail Reason
        {
            get;
            set;
        }

        /// <summary>
        /// Within this class Date is assigned only by the constructors, to DateTime.UtcNow at the
        /// moment of construction.
        /// </summary>
        [DataMember]
        public DateTime Date
        {
            get;
            private set;
        }

        [DataMember]
        public string DeviceGroupGuid
        {
            get;
            set;
        }

        /// <summary>
        /// The seven-argument constructor fills DeviceName from its deviceGuid parameter.
        /// </summary>
        [DataMember]
        public string DeviceName
        {
            get;
            set;
        }

        [DataMember]
        public HashSet<AttachmentInfo> Attachments
        {
            get;
            private set;
        }

        /// <summary>
        /// Unlike the overloads, this leaves Category and Source at their zero members (Information
        /// and Platform) and DeviceGroupGuid and DeviceName null rather than string.Empty.
        /// </summary>
        public NotificationData()
        {
            Arguments = new Dictionary<string, string>();
            Date = DateTime.UtcNow;
            Attachments = new HashSet<AttachmentInfo>();
        }

        /// <summary>
        /// Passes an empty attachment sequence, so Attachments starts as an empty set.
        /// </summary>
        public NotificationData(NotificationCategory category, NotificationSource source, Dictionary<string, string> arguments, 
            NotificationDetail reason, string deviceGroupGuid, string deviceGuid)
            : this(category, source, arguments, reason, deviceGroupGuid, deviceGuid, Enumerable.Empty<AttachmentInfo>())
        {
        }

        /// <summary>
        /// With no device information supplied, both DeviceGroupGuid and DeviceName become
        /// string.Empty.
        /// </summary>
        public NotificationData(NotificationCategory category, NotificationSource source, Dictionary<string, string> arguments, 
            NotificationDetail reason, IEnumerable<AttachmentInfo> attachments)
            : this(category, source, arguments, reason, string.Empty, string.Empty, attachments)
        {
        }

        public NotificationData(NotificationCategory category, NotificationSource source, Dictionary<string, string> arguments, 
            NotificationDetail reason) : this(category, source, arguments, reason, string.Empty, string.Empty, Enumerable.Empty<AttachmentInfo>())
        {
        }

        public NotificationData(NotificationCategory category, NotificationSource source, Dictionary<string, string> arguments, NotificationDetail reason, string deviceGroupGuid, string deviceGuid, IEnumerable<AttachmentInfo> attachments)
        {
            this.Category = category;
            this.Source = source;
            // A null dictionary becomes a new empty one; a non-null one is stored as the caller's
            // own instance, so later changes the caller makes to it show up here.
            this.Arguments = (arguments == null) ? new Dictionary<string, string>() : arguments;
            this.Reason = reason;
            this.Date = DateTime.UtcNow;
            this.DeviceGroupGuid = deviceGroupGuid;
            this.DeviceName = deviceGuid;
            // Attachments are copied into a new set, which drops entries with a repeated FilePath;
            // for example two entries for the same path with different content types leave one,
            // the first enumerated.
            if (attachments != null)
            {
                this.Attachments = new HashSet<AttachmentInfo>(attachments);
            }
            else
            {
                this.Attachments = new HashSet<AttachmentInfo>();
            }
        }
    }
}
