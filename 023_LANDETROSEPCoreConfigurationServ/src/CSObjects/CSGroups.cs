using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using LANDETRO.Common.Utilities;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects
{
    /// <summary>
    /// Holds a tenant's computer groups as a flat list; the tree is formed by each group's
    /// ParentGuid, and GUIDs are compared case-insensitively throughout.
    /// </summary>
    [DataContract]
    public class CSGroups : CSObject
    {
        #region Fields

        private List<Group> groups;
        private const string CAT = "CSGroups";

        #endregion Fields

        #region Members

        [DataMember]
        public List<Group> Groups
        {
            get
            {
                return groups ?? (groups = new List<Group>());
            }
            set
            {
                // A null assignment, including one from a deserialized payload, is ignored so the
                // list keeps its previous value and lookups do not fail on a null list.
                if (value == null)
                {
                    return;
                }

                groups = value;
            }
        }

        #endregion Members

        #region Constructors

        public CSGroups()
        {
            groups = new List<Group>();
        }

        /// <summary>
        /// This constructor skips the default empty list; passing null leaves an empty list to be
        /// created when Groups is first read.
        /// </summary>
        public CSGroups(List<Group> groups)
        {
            Groups = groups;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Appends a group to the group list if it does not already exist.
        /// </summary>
        /// <param name="group">The group to be added.</param>
        public void AddGroup(Group group)
        {
            const string SIGNATURE = "AddGroup";
            Logger.Info(">> " + SIGNATURE, CAT);

            if (group == null)
            {
                Logger.Warn(SIGNATURE + ": group cannot be null", CAT);
                return;
            }

            // Entries with a null or empty Guid never match, so a group without a GUID is always
            // appended, even if one like it is already present.
            var foundGroup = Groups.FirstOrDefault(g => !string.IsNullOrEmpty(g.Guid) && g.Guid.Equals(group.Guid, StringComparison.InvariantCultureIgnoreCase));
            if (foundGroup == null)
            {
                Groups.Add(group);
            }
            else
            {
                // An existing group is kept as is, and the incoming one is dropped; only the
                // existing group's EntityChanged flag is cleared.
                foundGroup.EntityChanged = false;
            }

            Logger.Info("<< " + SIGNATURE, CAT);
        }

        /// <summary>
        /// Appends a range of groups to the current group list if it does not already exist. It does 
        /// not remove any items already in the list.
        /// </summary>
        /// <param name="pGroups">A specified collection whose elements should be added to the group list.</param>
        public void AddMany(IEnumerable<Group> pGroups)
        {
            const string SIGNATURE = "AddMany";
            Logger.Info(">> " + SIGNATURE, CAT);

            if (pGroups == null)
            {
                Logger.Warn(SIGNATURE + ": groups cannot be null", CAT);
                return;
            }

            // New groups are collected first so that duplicates within pGroups itself are also
            // caught; only the first occurrence of each GUID is added.
            List<Group> groupsToAdd = new List<Group>();
            foreach (var group in pGroups)
            {
                // A null element in pGroups would throw when its Guid is read.
                var foundGroup = Groups.FirstOrDefault(g => !string.IsNullOrEmpty(g.Guid) && g.Guid.Equals(group.Guid, StringComparison.InvariantCultureIgnoreCase));
                if (foundGroup == null && groupsToAdd.FirstOrDefault(g => !string.IsNullOrEmpty(g.Guid) && g.Guid.Equals(group.Guid, StringComparison.InvariantCultureIgnoreCase)) == null)
                {
                    groupsToAdd.Add(group);
                }
                else if (foundGroup != null)
                {
                    foundGroup.EntityChanged = false;
                }
            }

            // Added in one step after the loop, so Groups is never changed while it is being
            // searched.
            Groups.AddRange(groupsToAdd);

            Logger.Info("<< " + SIGNATURE, CAT);
        }

        /// <summary>
        /// Returns a group by its unique identifier.
        /// </summary>
        /// <param name="groupGuid">The GUID of the group.</param>
        /// <returns>The group</returns>
        public Group FindGroup(string groupGuid)
        {
            const string SIGNATURE = "FindGroup";
            Logger.Info(">> " + SIGNATURE, CAT);

            if (string.IsNullOrEmpty(groupGuid))
            {
                Logger.Warn(SIGNATURE + ": groupGuid must not be null or empty", CAT);
                return null;
            }

            // Find the group with the specified GUID
            var group = Groups.FirstOrDefault(g => groupGuid.Equals(g.Guid,StringComparison.InvariantCultureIgnoreCase));

            Logger.Info("<< " + SIGNATURE, CAT);

            return group;
        }

        /// <summary>
        /// Replaces the group having the same GUID as the given group with the given group.
        /// </summary>
        /// <param name="group">The group object being updated.</param>
        public void UpdateGroup(Group group)
        {
            const string SIGNATURE = "UpdateGroup";
            Logger.Info(">> " + SIGNATURE, CAT);

            if (group == null)
            {
                Logger.Warn(SIGNATURE + ": group cannot be null", CAT);
            }
            else
            {
                // Find the group with the specified GUID
                var oldGroup = Groups.FirstOrDefault(g => !string.IsNullOrEmpty(g.Guid) && g.Guid.Equals(group.Guid, StringComparison.InvariantCultureIgnoreCase));
                if (oldGroup != null)
                {
                    // The replacement goes to the end of the list, so a group's position changes
                    // when it is updated.
                    Groups.Remove(oldGroup);
                    Groups.Add(group);
                }
                else
                {
                    // This message names UpdateDevice, not UpdateGroup.
                    Logger.Warn("UpdateDevice: group having GUID [{0}] was not found", CAT, group.Guid);
                }
            }

            Logger.Info("<< " + SIGNATURE, CAT);
        }

        /// <summary>
        /// Returns a group's parent.
        /// </summary>
        /// <param name="groupGuid">The GUID of the child group.</param>
        /// <returns>The parent group.</returns>
        /// <remarks>If a group has no parent (i.e. it is a root group), it will return null.</remarks>
        public Group GetGroupParent(string groupGuid)
        {
            const string SIGNATURE = "GetGroupParent";
            Logger.Info(">> " + SIGNATURE, CAT);

            if (string.IsNullOrEmpty(groupGuid))
            {
                Logger.Warn(SIGNATURE + ": groupGuid must not be null or empty", CAT);
                return null;
            }

            var group = FindGroup(groupGuid);
            if (group == null)
            {
                Logger.Warn(SIGNATURE + ": Group with GUID [{0}] was not found", CAT, groupGuid);
                return null;
            }

            // Find the parent group
            var parentGroup = FindGroup(group.ParentGuid);
            if (parentGroup == null)
            {
                Logger.Warn(SIGNATURE + ": Parent group not found", CAT);
                return null;
            }

            Logger.Info("<< " + SIGNATURE, CAT);

            return parentGroup;
        }

        /// <summary>
        /// Returns the children groups of the specified parent group.
        /// </summary>
        /// <param name="groupGuid">The GUID of the parent group.</param>
        /// <returns>A list of child groups.</returns>
        public Group[] GetChildGroups(string groupGuid)
        {
            const string SIGNATURE = "GetChildGroups";
            Logger.Info(">> " + SIGNATURE, CAT);

            if (string.IsNullOrEmpty(groupGuid))
            {
                Logger.Warn(SIGNATURE + ": groupGuid must not be null or empty", CAT);
                return new Group[0];
            }

            // Matches only direct children; grandchildren are not included.
            var childGroups = this.Groups.Where(g => groupGuid.Equals(g.ParentGuid, StringComparison.InvariantCultureIgnoreCase)).ToArray();

            Logger.Info("<< " + SIGNATURE, CAT);

            return childGroups;
        }

        /// <summary>
        /// Removes the group from the current list of groups.
        /// </summary>
        /// <param name="group">The group to be removed.</param>
        public void RemoveGroup(Group group)
        {
            const string SIGNATURE = "RemoveGroup";
            Logger.Info(">> " + SIGNATURE, CAT);

            if (group == null)
            {
                Logger.Warn(SIGNATURE + ": group cannot be null", CAT);
                return;
            }

            // Removal uses List.Remove, which matches on Equals; unless Group overrides it, only
            // this exact instance is removed, not another with the same GUID.
            Groups.Remove(group);

            Logger.Info("<< " + SIGNATURE, CAT);
        }

        /// <summary>
        /// Removes the group specified by its GUID from the current list of groups.
        /// </summary>
        /// <param name="groupGuid">The GUID of the group to be removed.</param>
        public void RemoveGroup(string groupGuid)
        {
            const string SIGNATURE = "RemoveGroup";
            Logger.Info(">> " + SIGNATURE, CAT);

            if (string.IsNullOrEmpty(groupGuid))
            {
                Logger.Warn(SIGNATURE + ": groupGuid must not be null or empty", CAT);
                return;
            }

            // Find the group with the specified GUID
            var group = Groups.FirstOrDefault(g => groupGuid.Equals(g.Guid, StringComparison.InvariantCultureIgnoreCase));
            if (group == null)
            {
                Logger.Warn(SIGNATURE + ": group with GUID [{0}] was not found", CAT, groupGuid);
            }
            else
            {
                // Children of the removed group are kept and still point at its GUID.
                Groups.Remove(group);
            }

            Logger.Info("<< " + SIGNATURE, CAT);
        }

        /// <summary>
        /// Returns the claims path for a device in the given group
        /// </summary>
        /// <param name="groupGuid">GUID of the group for which to get the claims path</param>
        /// <returns>The claims path for any device in the specified group</returns>
        /// <remarks>The claims path is the hierarchy of nested group names separated by pipes '|', omitting the root node (All Computers).
        /// For example, if this member is called with groupGuid = "All Servers", the hierarchy may look like this
        /// 
        /// Root
        ///   Corporate-1
        ///     SanFrancisco
        ///     USA
        ///   Domestic
        ///     All Servers
        ///   EMEA-1
        ///     France
        ///   LAS
        ///     MexicoCity
        /// 
        /// The claims path will be 'Domestic|All Servers'
        /// </remarks>
        public string GetClaimsPathForGroup(string groupGuid)
        {
            const string SIGNATURE = "GetClaimsPathForGroup";
            const string ALL_COMPUTERS = "26AC4382-696A-4C03-A8D1-284DF0303D3B";

            // A null groupGuid throws here instead of being handled as in the other lookups.
            if (groupGuid.Equals(ALL_COMPUTERS, StringComparison.InvariantCultureIgnoreCase))
            {
                Logger.Error(SIGNATURE + ": Invalid request", CAT);
                return null;
            }

            var groupHierarchy = new List<string>();
            GetGroupHierarchy(groupGuid, groupHierarchy);

            // An unknown GUID returns an empty string, not null; only the All Computers GUID
            // itself returns null.
            if (groupHierarchy.Count == 0)
            {
                Logger.Error(SIGNATURE + ": Could not get claims path for group with GUID [{0}]", CAT, groupGuid);
            }

            return string.Join("|", groupHierarchy);
        }

        /// <summary>
        /// Recursively builds the hierarchy of nested group names, omitting the root node (All Computers).
        /// The resulting hierarchy is returned as a list
        /// </summary>
        /// <param name="groupGuid">GUID of the group for which to get the hierarchy</param>
        /// <param name="groupHierarchy">The list to which the hierarchy should be added</param>
        private void GetGroupHierarchy(string groupGuid, List<string> groupHierarchy)
        {
            // Must match the value in GetClaimsPathForGroup; reaching this parent ends the walk,
            // so the root name never appears in the path.
            const string ALL_COMPUTERS = "26AC4382-696A-4C03-A8D1-284DF0303D3B";
            const string SIGNATURE = "GetGroupHierarchy";

            // Only guards direct calls; a list created here is not seen by the caller.
            if (groupHierarchy == null)
            {
                groupHierarchy = new List<string>();
            }

            var group = FindGroup(groupGuid);
            if (group == null)
            {
                Logger.Warn(SIGNATURE + ": Group with GUID [{0}] was not found", CAT, groupGuid);
                return;
            }

            // Names are prepended while walking upward, so the result reads from the top level
            // down, e.g. All Servers, then Domestic, gives Domestic|All Servers.
            groupHierarchy.Insert(0, group.DisplayName);

            // A group without a parent also ends the walk. A ParentGuid cycle that never reaches
            // the root would recurse until the stack overflows.
            if (string.IsNullOrEmpty(group.ParentGuid) || group.ParentGuid.Equals(ALL_COMPUTERS, StringComparison.InvariantCultureIgnoreCase))
                return;

            GetGroupHierarchy(group.ParentGuid, groupHierarchy);

        }
        #endregion Methods
    }
}
