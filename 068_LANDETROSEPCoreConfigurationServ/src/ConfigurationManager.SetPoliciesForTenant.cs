/*
 * Saves a tenant's group-to-policy assignments sent by a client and tells subscribed clients what
 * changed. After an access check and a check that every policy has a Guid, the incoming relations
 * are merged per group guid and compared with the stored relations to find added and removed
 * policies per service type. Patch management policies older than pmpTemplate are upgraded first,
 * so the upgrade counts as a modification. New groups get role assignments copied from their
 * parent, changed relations are stored, and changes are pushed to child groups before two sets of
 * events go out: one flat and one grouped by group guid. Any failure after validation is logged
 * and returned to the caller as a SavePoliciesFailure fault.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.WCF.Base;
using LANDETRO.Common.WCF.Base;

using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ConfigurationService.Base.RBAC;

using LANDETRO.SEP.Core.ConfigurationService.Business;

using LANDETRO.Common.Utilities;

#endregion

namespace LANDETRO.SEP.Core.ConfigurationService
{
    /// <summary>
    /// Service which supports WCF clients.
    /// </summary>
    public partial class ConfigurationManager : SEPDuplexBase<IEventCallback>, IConfigurationManager, IPublisher, IServiceBase, IDisposable
    {
        public void SetPoliciesForTenant(string tenantName, CSPolicies policies)
        {
            // The access check runs before the validation pass and before any connection is
            // opened.
            ThrowIfAccessDenied(tenantName);

            Logger.Info(">> SetPoliciesForTenant: Saving policies for tenant {0}", TraceCategory, tenantName);

            // This validation sits outside the try block, so a policy with a null or empty Guid
            // reaches the caller as SET_POLICY_FOR_TENANT_INVALID_ARGUMENT and is not replaced by
            // SavePoliciesFailure. Only policy Guids are checked here, not group or relation
            // Guids.
            foreach (GroupPolicyRelation relation in policies.Relations)
            {
                foreach (Policy policy in relation.Policies)
                {
                    if (
                        String.IsNullOrEmpty(policy.Guid)
                            )
                    {
                        Logger.Error(">> SetPoliciesForTenant: Invalid policy details: Guid [{0}]", TraceCategory, policy.Guid);
                        throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.SET_POLICY_FOR_TENANT_INVALID_ARGUMENT));
                    }
                }
            }
            try
            {
                ///  
                /// Merge the new policies into temp dictionary
                /// 
                var newPolicies = policies.Relations.Select(r => new KeyValuePair<string, List<Policy>>( r.Group.Guid, new List<Policy>(r.Policies) ) ).ToList();
                // Relations that share a group guid are combined: two relations for group A
                // holding [p1] and [p2, p3] give A -> [p1, p2, p3]. The dictionary uses its
                // default comparer, so guids that differ only in case stay separate keys.
                var mergedPolicies = new Dictionary<string, List<Policy>>();

                foreach (var groupPolicies in newPolicies)
                {
                    if (!mergedPolicies.ContainsKey(groupPolicies.Key))
                    {
                        mergedPolicies.Add(groupPolicies.Key, groupPolicies.Value);
                    }
                    else
                    {
                        mergedPolicies[groupPolicies.Key].AddRange(groupPolicies.Value);
                    }
                }               

                // Per group guid, newPem holds the added policies, deletedPem the Guids of removed
                // policies and modifiedGmos the changed policies. The inherited changes of child
                // groups are appended to all three after the flat notification.
                var newPem       = new List<KeyValuePair<string, List<Policy>>>();
                var deletedPem   = new List<KeyValuePair<string, List<string>>>();
                var modifiedGmos = new List<KeyValuePair<string, List<Policy>>>();

                // These lists are filled from incoming relations whose EntityChanged flag is set,
                // and they decide which relations are inserted and which are updated.
                var newRelations = new List<GroupPolicyRelation>();
                var modifiedRelations = new List<GroupPolicyRelation>();

                
                // These are filled by the child-propagation calls and then appended to newPem,
                // deletedPem and modifiedGmos.
                List<KeyValuePair<string, List<Policy>>> added;
                List<KeyValuePair<string, List<string>>> removed;
                List<KeyValuePair<string, List<Policy>>> modified;

                // The three tenant connections are disposed when this block ends, so every
                // database read and write in the method happens inside it.
                using (var policyConnection = GetNewConnection<Policies>(tenantName))
                using (var groupConnection  = GetNewConnection<Groups>(tenantName))
                using (var deviceConnection = GetNewConnection<Devices>(tenantName))
                {
                    var dbRelations = policyConnection.RelationList;
                    var dbGroups    = groupConnection.GroupsList;

                    // Take into consideration vendors changes for PatchManagementPolicy until legacy servers call this function
                    var pmPolicies = new List<PatchManagementPolicy>();
                    // Only patch policies older than pmpTemplate are brought up to date. Once
                    // Version is raised, a repeat call leaves the same policy alone. A missing
                    // template (null) upgrades nothing.
                    foreach( GroupPolicyRelation relation in policies.Relations)
                    {
                        // The collected objects are the same instances held by the incoming
                        // relations and by mergedPolicies. Upgrading them here therefore changes
                        // what the comparison and the modified pass below see.
                        pmPolicies.AddRange(
                            relation.Policies.OfType<PatchManagementPolicy>()
                                             .Where(pmp => pmpTemplate != null && pmp.Version < pmpTemplate.Version).ToList() );
                    }
                    foreach (PatchManagementPolicy policy in pmPolicies)
                    {
                        // Add vendors if they don't exist (obsolete)
                        if (policy.VendorApprovals == null)
                        {
                            policy.VendorApprovals = new List<Vendor>();
                        }

                        // pmpTemplate cannot be null here, because the filter above only collects
                        // policies when it is set.
                        foreach (Vendor vendor in pmpTemplate.Vendors)
                        {
                            // Vendors are matched by name, ignoring case. A vendor that is missing
                            // gets a new Vendor built from the template vendor, so the template
                            // instance itself is not placed into the policy.
                            Vendor currentVendor = policy.VendorApprovals.FirstOrDefault(v => v.Name.Equals(vendor.Name, StringComparison.InvariantCultureIgnoreCase));
                            if (currentVendor == null)
                            {
                                // Add the vendor and all its applications to the policy
                                policy.VendorApprovals.Add(new Vendor(vendor));
                            }
                            else
                            {
                                // Add applications if they don't exist
                                if (currentVendor.Applications == null)
                                {
                                    currentVendor.Applications = new List<Application>();
                                }
                                foreach (Application application in vendor.Applications)
                                {
                                    // Applications are matched by name ignoring case, like the
                                    // vendor match above.
                                    if (currentVendor.Applications.FirstOrDefault(a => a.Name.Equals(application.Name, StringComparison.InvariantCultureIgnoreCase)) == null)
                                    {
                                        currentVendor.Applications.Add(new Application(application));
                                    }
                                }
                            }
                        }
                        // Raising Version means a later call skips this policy. Setting
                        // EntityChanged lets the modified pass store it, unless it turns out to be
                        // newly added, in which case the flag is cleared again below.
                        policy.Version = pmpTemplate.Version;
                        policy.EntityChanged = true;
                    }

                    // Loop through the newly added policies. Persist deleted/newly added policies to database
                    foreach (var groupPolicies in mergedPolicies)
                    {
                        // Stored relations are matched to the merged group ignoring case. A group
                        // can have several stored relations, one per service type, and each is
                        // compared on its own.
                        var relations = dbRelations.Where(r => r.Group.Guid.Equals(groupPolicies.Key, StringComparison.InvariantCultureIgnoreCase));

                        if (relations.Count() > 0)
                        {
                            foreach (var dbRelation in relations)
                            {
                                // Persist if any policies are added
                                var addedPolicies = new List<Policy>(groupPolicies.Value.Where(p => p.ServiceType == dbRelation.ServiceType && !dbRelation.Policies.Contains(p) ) );

                                // Contains relies on Policy's equality.
                                if (addedPolicies.Count > 0)
                                {
                                    addedPolicies.ForEach(np => np.TenantName = tenantName);
                                    newPem.Add(new KeyValuePair<string, List<Policy>>(groupPolicies.Key, addedPolicies));
                                }

                                // Persist if any policies are deleted
                                var newPolicyList = groupPolicies.Value.Where(a => a.ServiceType == dbRelation.ServiceType).ToList();
                                var removedPolicies = new List<Policy>();
                                removedPolicies = new List<Policy>(dbRelation.Policies.Where(p => p.ServiceType == dbRelation.ServiceType && !newPolicyList.Contains(p)));

                                if (removedPolicies.Count > 0)
                                {
                                    removedPolicies.ForEach(dp => dp.TenantName = tenantName);
                                    // Only the Guids of removed policies are kept for the events;
                                    // the stored policy objects are not sent on.
                                    deletedPem.Add(new KeyValuePair<string, List<string>>(groupPolicies.Key, removedPolicies.Select(p => p.Guid).ToList()));
                                }
                            }
                        }
                        else
                        {
                            // A group with no stored relation yet has all of its merged policies
                            // treated as added.
                            if (groupPolicies.Value != null && groupPolicies.Value.Count > 0)
                            {
                                groupPolicies.Value.ForEach(gp => gp.TenantName = tenantName);
                                newPem.Add(new KeyValuePair<string, List<Policy>>(groupPolicies.Key, new List<Policy>(groupPolicies.Value)));
                            }
                        }
                    }

                    // Mark as unchanged, we do not want to update these dictionaries in update policies
                    foreach (var mergedPolicies1 in mergedPolicies)
                    {
                        // Clearing EntityChanged on every policy in newPem keeps the next pass
                        // from also reporting and storing new policies as modified. The outer loop
                        // only repeats the same clearing, so the result does not depend on how
                        // many groups there are.
                        foreach (var newPem1 in newPem)
                        {
                            newPem1.Value.ForEach(np => np.EntityChanged = false);
                        }
                    }

                    // Loop thorough again and check if policies were modified
                    foreach(var groupPolicies in mergedPolicies)
                    {
                        // Modified policies are those still flagged after the clearing: ones the
                        // client marked as changed and patch policies upgraded above. They are
                        // written with UpdatePolicies, and TenantName is set only after that call.
                        var modifiedPolicies = new List<Policy>(groupPolicies.Value.Where( p => p.EntityChanged) );

                        if (modifiedPolicies.Count > 0)
                        {
                            policyConnection.UpdatePolicies(modifiedPolicies);

                            modifiedPolicies.ForEach(mp => mp.TenantName = tenantName);
                            modifiedGmos.Add(new KeyValuePair<string, List<Policy>>(groupPolicies.Key, modifiedPolicies));
                        }
                    }

                    // Loop thorough again and check if there are any new additions to groups
                    var groupChanges       = new ConfigurationServiceEventArgs<Group>();
                    IEnumerable<Group> addedGroups;

                    // Groups count as new when the stored group list does not contain them under
                    // Group's equality. The query is lazy and runs again in the role-mapping loop
                    // below.
                    addedGroups = policies.Groups.Where(g => !dbGroups.Contains(g));
                    groupChanges.Changes.Added = addedGroups.ToList();

                    groupChanges.Changes.Added.ForEach(g => g.PrepareForConsumption(tenantName));
                    // Subscribers get the group event only when at least one group was added, and
                    // they are called while lck is held.
                    if (groupChanges.Changes.Added.Count > 0)
                    {
                        lock (lck)
                        {
                            GetAuthorizedSubscribersForTenant(tenantName)
                                .ForEach(subscriber => subscriber.OnGroupsChanged(groupChanges, tenantName));
                        }
                    }

                    // Map new roles to the newly added group
                    // ========================================
                    var roleChanges                     = new ConfigurationServiceEventArgs<GroupRoleRelation>();
                    var roleAssignmentChanges           = new ConfigurationServiceEventArgs<RoleAssignment>();

                    using (var rbaConnection            = GetNewConnection<RoleBasedAccess>(tenantName))
                    {
                        foreach (var newGroup in addedGroups)
                        {
                            // The unclassified group never inherits roles from a parent.
                            if (newGroup.Guid.Equals(Group.UNCLASSIFIED_GRP_GUID, StringComparison.InvariantCultureIgnoreCase))
                                continue;

                            // New event arguments are created for each group, so each role
                            // notification carries only that group's changes.
                            roleChanges           = new ConfigurationServiceEventArgs<GroupRoleRelation>();
                            roleAssignmentChanges = new ConfigurationServiceEventArgs<RoleAssignment>();

                            // Find the role assignments on old parent
                            var roleAssignments = rbaConnection.RoleAssignments.Where
                                                    (
                                                        ra => ra.GroupRoleRelations.Any
                                                        (
                                                            grr => grr.Group.GroupGuid.Equals(newGroup.ParentGuid, StringComparison.InvariantCultureIgnoreCase)
                                                        )
                                                    ).ToList();
                            
                            // Add new role assignemnts on new parent
                            roleAssignmentChanges.Changes.Modified.AddRange(roleAssignments);

                            var newRoles = new List<GroupRoleRelation>();

                            foreach (var roleAssignment in roleAssignments)
                            {
                                newRoles.Clear();

                                // Find newly inherited roles on new parent
                                foreach (var role in roleAssignment.GroupRoleRelations.Where(grr => grr.Group.GroupGuid.Equals(newGroup.ParentGuid, StringComparison.InvariantCultureIgnoreCase)))
                                {
                                    // Each copy gets a new random Guid, points at the new group
                                    // and keeps the parent's role. For example, if an assignment
                                    // grants Admin on parent P and Viewer on group Q, a new child
                                    // N of P gets only an Admin relation.
                                    newRoles.Add(new GroupRoleRelation{ Guid = Guid.NewGuid().ToString(), Group = new GroupRef(newGroup.Guid), Role = role.Role });
                                }

                                // Add new inherited roles
                                roleChanges.Changes.Added.AddRange(newRoles);
                                // The copies are collected in newRoles first and added only after
                                // the Where loop has finished. Adding to GroupRoleRelations while
                                // that loop still enumerates it would throw.
                                roleAssignment.GroupRoleRelations.AddRange(newRoles);
                            }
                            // Update role assignments
                            rbaConnection.UpdateRoleAssignments(roleAssignments);

                            // Prepare for consumption
                            newRoles.ForEach(nr => nr.PrepareForConsumption(tenantName));
                            roleAssignments.ForEach(a => a.PrepareForConsumption(tenantName));

                            // The role and permission arguments are always empty; only the role
                            // assignments and the new group-role relations are sent.
                            if (roleChanges.Changes.Added.Count > 0 || roleAssignmentChanges.Changes.Modified.Count > 0)
                            {
                                lock (lck)
                                {
                                    GetAuthorizedSubscribersForTenant(tenantName)
                                        .ForEach(s => s.OnRoleBasedAccessChanged(new ConfigurationServiceEventArgs<Role>(), new ConfigurationServiceEventArgs<Permission>(), roleAssignmentChanges, roleChanges, tenantName));
                                }
                            }
                        }
                    }

                    // Check to persist new groups first
                    foreach (GroupPolicyRelation relation in policies.Relations)
                    {
                        if (relation.EntityChanged)
                        {
                            // A relation not found by Guid is inserted. One found with a nonzero
                            // Id is updated. One found with Id 0 is only logged and is stored in
                            // neither way.
                            var modRelation = policyConnection.FindRelationByGuid(relation.Guid);

                            if (modRelation == null)
                            {
                                newRelations.Add(relation);
                            }
                            else if (modRelation.Id != 0)
                            {
                                modifiedRelations.Add(relation);
                            }
                            else
                            {
                                Logger.Warn("Duplicate relation detected", TraceCategory);
                            }

                            // The flag is cleared whether or not the relation was queued for
                            // storage.
                            relation.EntityChanged = false;
                        }
                    }

                    // Add new relation if any
                    if (newRelations.Count > 0)
                    {
                        // AddRelations and UpdateRelations are only called when their list is not
                        // empty.
                        policyConnection.AddRelations(newRelations);
                    }

                    // Update modified relations
                    if (modifiedRelations.Count > 0)
                    {
                        policyConnection.UpdateRelations(modifiedRelations);
                    }
                }

                {
                    // From here on the work is done in memory and through notifications, after the
                    // connections have been closed.
                    added    = new List<KeyValuePair<string, List<Policy>>>();
                    removed  = new List<KeyValuePair<string, List<string>>>();
                    modified = new List<KeyValuePair<string, List<Policy>>>();

                    // Now we need to propagate the changes to the children of the newly added policies
                    foreach (var groupPolicies in newPem)
                    {
                        // Get all of the parent relations
                        ProcessEventsForInheritingChildren(
                                policies
                                , groupPolicies
                                , policies.Relations.Where(r => r.Group.ParentGuid.Equals(groupPolicies.Key, StringComparison.InvariantCultureIgnoreCase))
                                , added
                            );
                    }
                    // Removals use the grouped variant because their values are lists of policy
                    // Guids rather than Policy objects. The children passed in are the incoming
                    // relations whose group has this group guid as its parent, compared ignoring
                    // case.
                    foreach (var groupPolicies in deletedPem)
                    {
                        ProcessGroupedEventsForInheritingChildren(
                                policies
                                , groupPolicies
                                , policies.Relations.Where(r => r.Group.ParentGuid.Equals(groupPolicies.Key, StringComparison.InvariantCultureIgnoreCase))
                                , removed
                            );
                    }

                    // Now we need to propagate the changes to the children of the modified policies
                    foreach (var groupPolicies in modifiedGmos)
                    {
                        // Modified policies are pushed to the same direct children, taken from the
                        // incoming relations, and the results are collected in modified.
                        ProcessEventsForInheritingChildren(
                            policies
                            , groupPolicies
                            , policies.Relations.Where(r => r.Group.ParentGuid.Equals(groupPolicies.Key, StringComparison.InvariantCultureIgnoreCase))
                            , modified
                        );
                    }

                    var policyChanges = new ConfigurationServiceEventArgs<Policy>();

                    // The flat lists flatten all groups and drop duplicates with Distinct, so a
                    // policy assigned to several groups appears once. They hold only direct
                    // changes, because the inherited ones are appended later.
                    policyChanges.Changes.Added = newPem.SelectMany(np => np.Value).Distinct().ToList();
                    policyChanges.Changes.Modified = modifiedGmos.SelectMany(mp => mp.Value).Distinct().ToList();
                    policyChanges.Changes.Removed = deletedPem.SelectMany(dp => dp.Value).Distinct().ToList();

                    // Removed entries are plain Guid strings, so only the added and modified
                    // policies are prepared for consumption.
                    policyChanges.Changes.Added.ForEach(p => p.PrepareForConsumption(tenantName));
                    policyChanges.Changes.Modified.ForEach(p => p.PrepareForConsumption(tenantName));

                    var relationChanges = new ConfigurationServiceEventArgs<GroupPolicyRelation>();

                    newRelations.ForEach(r => r.PrepareForConsumption(tenantName));
                    modifiedRelations.ForEach(r => r.PrepareForConsumption(tenantName));

                    relationChanges.Changes.Added    = newRelations;
                    relationChanges.Changes.Modified = modifiedRelations;

                    // The flat event is sent only when HasPolicyOrRoleChanged reports a policy or
                    // relation change, and it is sent while lck is held.
                    if (HasPolicyOrRoleChanged(policyChanges, relationChanges))
                    {
                        lock (lck)
                        {
                            GetAuthorizedSubscribersForTenant(tenantName)
                                .ForEach(subscriber => subscriber.OnPoliciesChanged(policyChanges, relationChanges, tenantName));
                        }
                    }

                    // The inherited changes are appended only after the flat event has gone out,
                    // so only the grouped event includes the changes passed down to child groups.
                    newPem.AddRange(added);
                    deletedPem.AddRange(removed);
                    modifiedGmos.AddRange(modified);

                    // Notify grouped changes, including those inherited by children
                    var groupedChanges = new ConfigurationServiceEventArgs<KeyValuePair<string, List<Policy>>>();

                    groupedChanges.Changes.Added          = newPem;
                    groupedChanges.Changes.Modified       = modifiedGmos;
                    groupedChanges.Changes.RemovedGrouped = deletedPem;

                    // The grouped event is skipped when all three grouped lists are empty.
                    if (groupedChanges.Changes.Added.Count > 0 || groupedChanges.Changes.Modified.Count > 0 || groupedChanges.Changes.RemovedGrouped.Count > 0)
                    {
                        lock (lck)
                        {
                            GetAuthorizedSubscribersForTenant(tenantName)
                                .ForEach(subscriber => subscriber.OnPoliciesChangedGrouped(groupedChanges, tenantName));
                        }
                    }
                }

                Logger.Info("<< SetPoliciesForTenant", TraceCategory);
            }
            catch (Exception ex)
            {
                // Any exception inside the try block, including failures from persistence calls or
                // subscriber callbacks, is logged in full and replaced by a fault of type
                // SavePoliciesFailure.
                Logger.Error("SetPoliciesForTenant: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.SavePoliciesFailure));
            }
        }
    }
}
