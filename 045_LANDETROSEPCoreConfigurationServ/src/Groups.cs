using System;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Dal;

namespace LANDETRO.SEP.Core.ConfigurationService.Business
{
    /// <summary>
    /// Class that handles a collection of groups.
    /// </summary>
    public class Groups : IDisposable
    {
        #region Private members
        /// <summary>
        /// Both repositories are owned by this object and are disposed together in Dispose(bool).
        /// </summary>
        private IGroupRepository grpRepository;
        private IDeviceRepository devRepository;

        // Log category
        private const string CAT = "ConfigurationValidation";

        #endregion

        #region Constructors

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="deviceRepo">Repository used to access the devices in the datastore.</param>
        /// <param name="groupRepo">Repository used to access the groups in the datastore.</param>
        public Groups(IDeviceRepository deviceRepo, IGroupRepository groupRepo)
        {
            this.devRepository = deviceRepo;
            this.grpRepository = groupRepo;
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="connectionString">Connection string used to open the datastore.</param>
        public Groups(string connectionString)
        {
            // Both repositories share one connection string, so groups and their child devices are
            // read from the same datastore.
            this.grpRepository = new GroupRepository(connectionString);
            this.devRepository = new DeviceRepository(connectionString);
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets a list with all of the groups registered with the configuration service.
        /// </summary>
        public List<Group> GroupsList
        {
            get
            {
                // A new list is built from the repository on every read, so changes to the
                // returned list are not saved.
                return this.grpRepository.GetAllGroups().ToList();
            }
            set
            {
                // Assigning replaces the stored data for every group in the value; this path has
                // no null check.
                this.grpRepository.UpdateGroups(value);
            }
        }
        #endregion


        #region Group-related methods

        /// <summary>
        /// Add a new network Group to the repository.
        /// </summary>
        /// <param name="group">The Group object to add.</param>
        public void AddGroup(Group group)
        {
            if (group == null)
            {
                Logger.Warn("AddGroup: group cannot be null", CAT);
                return;
            }
            this.grpRepository.AddGroup(group);
        }

        /// <summary>
        /// Add a list of new network Group to the repository.
        /// </summary>
        /// <param name="groups">The list of groups to add.</param>
        public void AddGroups(IEnumerable<Group> groups)
        {
            if (groups == null)
            {
                Logger.Warn("AddGroups: groups cannot be null", CAT);
                return;
            }
            foreach (Group g in groups)
            {
                // Each group goes through AddGroup, so a null item is skipped with a warning and
                // the other groups are still added.
                this.AddGroup(g);
            }
        }

        /// <summary>
        /// Finds a group with the given GUID
        /// </summary>
        /// <param name="groupGuid">The GUID of the group to find.</param>
        /// <returns>The group with the given GUID.</returns>
        public Group FindGroup(string groupGuid)
        {
            if (String.IsNullOrEmpty(groupGuid))
            {
                Logger.Warn("FindGroup: groupGuid must not be null or empty", CAT);
                return null;
            }
            return this.grpRepository.FindGroupByGuid(groupGuid);
        }

        /// <summary>
        /// Gets the parent group for the Group specified by GUID.
        /// </summary>
        /// <param name="groupGuid">GUID of the group to find.</param>
        /// <returns>The parent group of the group with the given GUID.</returns>
        public Group GetGroupParent(string groupGuid)
        {
            if (String.IsNullOrEmpty(groupGuid))
            {
                Logger.Warn("GetGroupParent: groupGuid must not be null or empty", CAT);
                return null;
            }

            Group grp = this.FindGroup(groupGuid);
            if (grp == null)
            {
                Logger.Warn("GetGroupParent: group with GUID [{0}] was not found in database", CAT, groupGuid);
                return null;
            }

            // An empty ParentGuid, as a root group would have, makes FindGroup log a warning and
            // return null.
            return this.FindGroup(grp.ParentGuid);
        }

        /// <summary>
        /// Gets a list of all the children (groups and devices) of a group.
        /// </summary>
        /// <param name="groupGuid">The GUID of the group to search.</param>
        /// <returns>An array of device and group objects.</returns>
        public IGroupable[] GetChildrenForGroup(string groupGuid)
        {
            if (String.IsNullOrEmpty(groupGuid))
            {
                Logger.Warn("GetChildrenForGroup: groupGuid must not be null or empty", CAT);
                return null;
            }
            // Devices are listed first, then child groups; Union also drops items that count as
            // equal, so one object returned by both queries appears once.
            return this.devRepository.GetChildDevices(groupGuid).Union(this.grpRepository.GetChildGroups(groupGuid)).ToArray<IGroupable>();
        }

        /// <summary>
        /// Gets a list of all the child groups of a group.
        /// </summary>
        /// <param name="groupGuid">The GUID of the group to search.</param>
        /// <returns>An array of group objects.</returns>
        public Group[] GetChildGroups(string groupGuid)
        {
            if (String.IsNullOrEmpty(groupGuid))
            {
                Logger.Warn("GetChildGroups: groupGuid must not be null or empty", CAT);
                return null;
            }
            // The cast throws InvalidCastException if the repository returns an item that is not a
            // Group.
            return this.grpRepository.GetChildGroups(groupGuid).Select(g => (Group)g).ToArray<Group>();
        }

        /// <summary>
        /// Gets a list of all the child devices of a group.
        /// </summary>
        /// <param name="groupGuid">The GUID of the group to search.</param>
        /// <returns>An array of device objects.</returns>
        public Device[] GetChildDevices(string groupGuid)
        {
            if (String.IsNullOrEmpty(groupGuid))
            {
                Logger.Warn("GetChildDevices: groupGuid must not be null or empty", CAT);
                return null;
            }
            // The cast throws InvalidCastException if the repository returns an item that is not a
            // Device.
            return this.devRepository.GetChildDevices(groupGuid).Select(d => (Device)d).ToArray<Device>();
        }

        /// <summary>
        /// Update group data.
        /// </summary>
        /// <param name="group">The group with updated data.</param>
        public void UpdateGroup(Group group)
        {
            if (group == null)
            {
                Logger.Warn("UpdateGroup: group cannot be null", CAT);
                return;
            }
            // The true flag is passed to the repository on every single-group update; batch
            // updates go through UpdateGroups, which has no such flag.
            this.grpRepository.UpdateGroup(group, true);
        }


        /// <summary>
        /// Update group data for a list of groups.
        /// </summary>
        /// <param name="groups">The list of groups with updated data.</param>
        public void UpdateGroups(IEnumerable<Group> groups)
        {
            if (groups == null)
            {
                Logger.Warn("UpdateGroups: groups cannot be null", CAT);
                return;
            }
            this.grpRepository.UpdateGroups(groups);
        }

        /// <summary>
        /// Removes the group from the database.
        /// </summary>
        /// <param name="group">The group to remove.</param>
        public void RemoveGroup(Group group)
        {
            if (group == null)
            {
                // A null group is logged at Info level, not Warn as in the add and update methods.
                Logger.Info("RemoveGroup: group cannot be null", CAT);
                return;
            }
            this.grpRepository.RemoveGroup(group);
        }

        /// <summary>
        /// Removes patch approval for group
        /// </summary>
        /// <param name="group">The group</param>
        public void RemovePatchApprovalsForGroup(Group group)
        {
            if (group == null)
            {
                Logger.Info("RemovePatchApprovalsForGroup: group cannot be null", CAT);
                return;
            }
            this.grpRepository.RemovePatchApprovalsForGroup(group);
        }

        #endregion

        #region IDisposable members
        /// <summary>
        /// Releases the repositories used by this object.
        /// </summary>
        /// <param name="disposing">A flag indicating if we are disposing.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.grpRepository != null)
                    this.grpRepository.Dispose();
                if (this.devRepository != null)
                    this.devRepository.Dispose();
            }
        }

        /// <summary>
        /// Implements IDisposable Dispose.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
