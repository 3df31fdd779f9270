/*
 * Repository over the configuration context for groups and their patch approvals, logging each
 * call under the ConfigurationDal category. Reads go through GetFullGroups, which loads every
 * group with its PatchApprovals into memory and filters there, so Guid comparisons are
 * case-insensitive .NET string comparisons. Updates find the tracked group by Guid, copy the
 * incoming group's scalar values onto it and merge patch approvals. Removal deletes a group's
 * policies first, together with the recipients and vendors of patch management policies, and then
 * deletes the group. Disposing the repository disposes its context, including one passed into the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.Patch_Management;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;

namespace LANDETRO.SEP.Core.ConfigurationService.Dal
{
    public class GroupRepository : IDisposable, IGroupRepository
    {
        private CsDbContext context;
        private const string CAT = "ConfigurationDal";

        public GroupRepository(CsDbContext ctx)
        {
            context = ctx;
        }

        /// <summary>
        /// Creates a context that migrates the database on first use and has proxy creation turned
        /// off.
        /// </summary>
        public GroupRepository(string connectionString)
        {
            context = new CsDbContext(connectionString);
        }

        public void AddGroup(Group group)
        {
            // A null group is logged and ignored instead of throwing.
            if (group == null)
            {
                Logger.Warn("AddGroup: group cannot be null", CAT);
                return;
            }
            Logger.Info("AddGroup: Adding group [{0}]", CAT, group.DisplayName);
            context.Groups.Add(group);
            // Saves at once, so the group and any new related objects reachable from it are
            // inserted together.
            context.SaveChanges();
        }

        public Group FindGroupByGuid(string groupGuid)
        {
            Logger.Info("FindGroupByGuid: Looking for group with GUID [{0}]", CAT, groupGuid);
            if (string.IsNullOrEmpty(groupGuid))
            {
                Logger.Warn("FindGroupByGuid: groupGuid must not be null or empty", CAT);
                return null;
            }
            // groupGuid is the receiver of Equals, so groups with a null Guid simply do not match;
            // null or empty input returns null, not an empty result.
            return GetFullGroups().FirstOrDefault(g => groupGuid.Equals(g.Guid, System.StringComparison.InvariantCultureIgnoreCase));
        }

        public IEnumerable<IGroupable> GetChildGroups (string groupGuid)
        {
            Logger.Info("GetChildGroups: Returning child groups for group with GUID [{0}]", CAT, groupGuid);
            if (string.IsNullOrEmpty(groupGuid))
            {
                Logger.Warn("GetChildGroups: groupGuid must not be null or empty", CAT);
                return null;
            }
            // The result is a deferred filter over an already loaded list, so it is re-evaluated
            // on each enumeration but never queries the database again.
            return GetFullGroups().Where (g => groupGuid.Equals(g.ParentGuid, System.StringComparison.InvariantCultureIgnoreCase));
        }
        
        public IEnumerable<Group> GetAllGroups()
        {
            Logger.Info("GetAllGroups: Retrieving all groups from the database", CAT);
            return GetFullGroups();
        }

        public void UpdateGroup(Group group, bool saveChanges = true)
        {
            if (group == null)
            {
                Logger.Warn("UpdateGroup: group cannot be null", CAT);
                return;
            }
            Logger.Info("UpdateGroup: Updating group with name [{0}] and GUID [{1}]", CAT, group.DisplayName, group.Guid);
            // The incoming group is never attached; only this tracked copy is changed.
            Group existingGroup = GetFullGroups()
                                    .FirstOrDefault(g => g.Guid.Equals(group.Guid, System.StringComparison.InvariantCultureIgnoreCase));
            if (existingGroup != null)
            {
                // Copies the scalar values of group onto existingGroup; patch approvals are merged
                // separately below because SetValues does not touch collections.
                context.UpdateNavigationProperty(existingGroup, group);

                if (group.PatchApprovals != null)
                {
                    group.PatchApprovals.ForEach(approval =>
                        {
                            // Approvals are identified by patch title (case-insensitive) plus
                            // patch date, not by Id; for example, an incoming approval with the
                            // same title but a different date is added as a new one.
                            PatchApproval existingApproval = existingGroup.PatchApprovals.FirstOrDefault(pa => pa.PatchTitle.Equals(approval.PatchTitle, System.StringComparison.InvariantCultureIgnoreCase) &&
                                                                                                               pa.PatchDate == approval.PatchDate);
                            if (existingApproval != null)
                            {
                                context.UpdateNavigationProperty(existingApproval, approval);
                            }
                            else if (existingGroup.PatchApprovals != null)
                            {
                                // Adding to the tracked collection makes EF insert the approval on
                                // save; stored approvals missing from the incoming list are kept,
                                // not removed.
                                existingGroup.PatchApprovals.Add(approval);                                
                            }
                        }
                    );
                }
                
                // UpdateGroups passes false so a whole batch is written by one SaveChanges.
                if (saveChanges)
                {
                    context.SaveChanges();
                }
            }
            else
            {
                Logger.Warn("UpdateGroup: Group with GUID {0} not found in database", CAT, group.Guid);
            }
        }

        public void UpdateGroups(IEnumerable<Group> groups)
        {
            Logger.Info("UpdateGroups: Updating multiple groups", CAT);
            if (groups == null)
            {
                Logger.Warn("UpdateGroups: groups cannot be null", CAT);
                return;
            }
            foreach (Group g in groups)
            {
                UpdateGroup(g, false);
            }
            // One save commits every group in the batch; a null entry in groups is logged and
            // skipped by UpdateGroup.
            context.SaveChanges();
        }

        public void RemoveGroup(Group group)
        {
            if (group == null)
            {
                Logger.Warn("RemoveGroup: group cannot be null", CAT);
                return;
            }
            Logger.Info("RemoveGroup: Removing group with name [{0}] and GUID [{1}]", CAT, group.DisplayName, group.Guid);
            //remove all policy relations for this group
            IEnumerable<GroupPolicyRelation> groupRelations =
                context.GroupPolicyRelations.Where(gpa => gpa.Group.Guid.Equals(group.Guid, System.StringComparison.InvariantCultureIgnoreCase));
            //load the group to be deleted with all its navigation properties
            Group groupToBeRemoved = context.Groups.FirstOrDefault(g => g.Guid.Equals(group.Guid, System.StringComparison.InvariantCultureIgnoreCase));
            // The relations query runs when this loop starts; each relation's Policies is loaded
            // explicitly because the query did not include it.
            foreach (GroupPolicyRelation gr in groupRelations)
            {
                context.Entry (gr).Collection(r => r.Policies).Load ();
                Service forService = gr.ServiceType;
                // Only patch management policies have recipients and vendors deleted here; for
                // other services only the policies themselves are removed.
                if (forService == Service.PatchManagement)
                {
                    foreach (PatchManagementPolicy policy in gr.Policies.OfType<PatchManagementPolicy>())
                    {
                        context.Entry (policy).Collection (p => p.AlertRecipients).Load ();
                        context.Entry (policy).Collection (p => p.DigestRecipients).Load ();
                        context.Entry (policy).Collection (p => p.VendorApprovals).Load ();
                        foreach (Vendor v in policy.VendorApprovals)
                        {
                            // Vendor applications are loaded into the context before their vendors
                            // are removed, but are not removed themselves here.
                            context.Entry(v).Collection(v2 => v2.Applications).Load();
                        }
                        //remove recipients and vendors
                        if (policy.AlertRecipients != null)
                        {
                            context.Recipients.RemoveRange(policy.AlertRecipients);
                        }
                        if (policy.DigestRecipients != null)
                        {
                            context.Recipients.RemoveRange(policy.DigestRecipients);
                        }
                        if (policy.VendorApprovals != null)
                        {
                            context.Vendors.RemoveRange(policy.VendorApprovals);
                        }
                    }
                }
                //remove policies in this group (without removing the group itself)
                context.Policies.RemoveRange(gr.Policies);                
            }
            //group was found in the database?
            if (groupToBeRemoved != null)
            {
                context.Groups.Remove(groupToBeRemoved);
            }
            else
            {
                Logger.Warn("RemoveGroup: Group with GUID [{0}] was not found in database", CAT, group.Guid);
            }
            // Saving runs even when the group was not found, so the policies and related rows
            // marked above are still deleted.
            context.SaveChanges();
        }

        public void RemovePatchApprovalsForGroup(Group group)
        {
            if (group == null)
            {
                Logger.Warn("RemovePatchApprovalsForGroup: group cannot be null", CAT);
                return;
            }
            //shallow copy of patch approvals list
            List<PatchApproval> approvals = new List<PatchApproval>(group.PatchApprovals ?? Enumerable.Empty<PatchApproval>());
            // RemoveEntity finds each approval by Guid in its set and marks it deleted, with a
            // single save afterwards; looping over the copy keeps iteration off the group's own
            // collection, which can change as entities are removed, and a null PatchApprovals
            // removes nothing but still saves.
            approvals.ForEach(pa => context.RemoveEntity(pa));
            context.SaveChanges();
        }

        public virtual List<Group> GetFullGroups()
        {
            // Loads every group with its PatchApprovals from the database on each call; callers
            // then filter the list with LINQ to Objects.
            return context.Groups.Include(g => g.PatchApprovals).ToList();
        }

        #region IDisposable Members

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (context != null)
                {
                    context.Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
