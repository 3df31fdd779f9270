/*
 * Declares the storage contract for Group records: guid lookup, child-group listing, updates, and
 * removal of a group's patch approvals.
 */
using System.Collections.Generic;

using LANDETRO.SEP.Core.ConfigurationService.Base;

namespace LANDETRO.SEP.Core.ConfigurationService.Dal
{
    public interface IGroupRepository
    {
        void AddGroup(Group group);
        Group FindGroupByGuid(string groupGuid);
        IEnumerable<IGroupable> GetChildGroups(string groupGuid);
        IEnumerable<Group> GetAllGroups();
        void UpdateGroup(Group group, bool saveChanges = true);
        void UpdateGroups(IEnumerable<Group> groups);       
        void RemoveGroup(Group group);

        void RemovePatchApprovalsForGroup(Group group);
        /// <summary>
        /// The interface does not extend IDisposable, so callers must call this themselves.
        /// </summary>
        void Dispose();
    }
}
