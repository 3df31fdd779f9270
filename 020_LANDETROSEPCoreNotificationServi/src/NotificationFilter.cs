/*
 * Builds the query criteria passed to GetNotifications and GetNotificationCount.
 * NotificationFilter groups eight optional sub-filters for date range, sources, categories, read
 * state, deleted state, devices, groups and description text, each wrapped in its own small
 * data-contract class, and IsNull reports whether every one of them is unset.
 */
#region Using Directives

using System.Runtime.Serialization;

#endregion

namespace LANDETRO.SEP.Core.NotificationServices.Base
{
    /// <summary>
    /// Wrapping the status in a class lets a null filter stand apart from a chosen status; the enum
    /// alone has no unset value and defaults to Read.
    /// </summary>
    [DataContract]
    public class ReadStatusFilter
    {
        [DataMember]
        public NotificationReadStatus Status
        {
            get;
            set;
        }
    }

    /// <summary>
    /// SearchText may be null even when this wrapper is present, and IsNull counts only the
    /// wrapper.
    /// </summary>
    [DataContract]
    public class DescriptionFilter
    {
        [DataMember]
        public string SearchText
        {
            get;
            set;
        }
    }

    /// <summary>
    /// A DeletedStatusFilter created without setting Status holds Undeleted, the zero member.
    /// </summary>
    [DataContract]
    public class DeletedStatusFilter
    {
        [DataMember]
        public NotificationDeletedStatus Status
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Contains the query specification for notification fetch
    /// </summary>
    [DataContract]
    public class NotificationFilter
    {
        [DataMember]
        public DateFilter DateFilter
        {
            get;
            set;
        }

        [DataMember]
        public SourceFilter SourceFilter
        {
            get;
            set;
        }

        [DataMember]
        public CategoryFilter CategoryFilter
        {
            get;
            set;
        }
        
        [DataMember]
        public ReadStatusFilter ReadStatusFilter
        {
            get;
            set;
        }

        [DataMember]
        public DeletedStatusFilter DeletedStatusFilter
        {
            get;
            set;
        }

        [DataMember]
        public DeviceFilter DeviceFilter
        {
            get;
            set;
        }

        [DataMember]
        public GroupFilter GroupFilter
        {
            get;
            set;
        }

        [DataMember]
        public DescriptionFilter DescriptionFilter
        {
            get;
            set;
        }

        /// <summary>
        /// IsNull has no DataMember, so it is recomputed on each side rather than sent. It checks
        /// only whether sub-filters exist, not their contents: a SourceFilter with an empty
        /// inclusion list still makes it false.
        /// </summary>
        public bool IsNull
        {
            get
            {
                if(this.DateFilter != null)
                    return false;
                if(this.SourceFilter != null)
                    return false;
                if(this.CategoryFilter != null)
                    return false;
                if(this.ReadStatusFilter != null)
                    return false;
                if(this.DeletedStatusFilter != null)
                    return false;
                if(this.DeviceFilter != null)
                    return false;
                if(this.GroupFilter != null)
                    return false;
                if(this.DescriptionFilter != null)
                    return false;

                return true;
            }
        }
    }
}
