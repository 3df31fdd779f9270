#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

#endregion

namespace LANDETRO.SEP.Core.NotificationServices.Base
{
    /// <summary>
    /// Base class containing the inclusion list.
    /// </summary>
    [DataContract]
    public abstract class InclusionFilter<T>
    {
        /// <summary>
        /// The set is the serialized member, and since it is private its name is part of the data
        /// contract. A HashSet drops duplicates, so adding the same value twice keeps one entry.
        /// </summary>
        [DataMember]
        private HashSet<T> inclusionList;
        /// <summary>
        /// Returns a new list on each call, so changes to the result never reach the filter. Use
        /// Add, AddRange or Remove instead.
        /// </summary>
        public List<T> InclusionList
        {
            get { return inclusionList.ToList(); }
        }

        /// <summary>
        /// Creates a new instance of the inclusion filter.
        /// </summary>
        public InclusionFilter()
        {
            // DataContractSerializer does not run constructors on deserialization, so this
            // initialization cannot be relied on for objects received over the wire.
            inclusionList = new HashSet<T>();
        }

        /// <summary>
        /// Adds an item to the inclusion list.
        /// </summary>
        public virtual void Add(T inclusion)
        {
            inclusionList.Add(inclusion);
        }

        /// <summary>
        /// Adds a range of values to the inclusion list.
        /// </summary>
        public virtual void AddRange(IEnumerable<T> inclusions)
        {
            // A null sequence throws here, and duplicates are ignored.
            foreach (T inclusion in inclusions)
            {
                inclusionList.Add(inclusion);
            }
        }

        /// <summary>
        /// Removes an item from the inclusion list.
        /// </summary>
        public virtual void Remove(T inclusion)
        {
            // Removing a value that is not present does nothing.
            inclusionList.Remove(inclusion);
        }
    }

    /// <summary>
    /// Contains the list of sources to be included in the notification query.
    /// </summary>
    [DataContract]
    public class SourceFilter : InclusionFilter<NotificationSource>
    {
    }

    /// <summary>
    /// Contains the list of categories to be included in the notification query.
    /// </summary>
    [DataContract]
    public class CategoryFilter : InclusionFilter<NotificationCategory>
    {
    }

    /// <summary>
    /// Contains the list of devices to be included in the notification query.
    /// </summary>
    [DataContract]
    public class DeviceFilter : InclusionFilter<String>
    {
    }

    /// <summary>
    /// Contains the list of groups to be included in the notification query.
    /// </summary>
    [DataContract]
    public class GroupFilter : InclusionFilter<String>
    {
    }
}
