/*
 * Keeps a tenant's role-based access data and its subscribers in step with changes to groups.
 * SetGroupsForTenant saves the group changes, grants newly placed groups the roles of their parent
 * group, then sends a single group notification. UpdateRoleAssignmentsBeforeGroupDelete detaches a
 * group from every role assignment before the group itself is removed. The Raise helpers turn
 * changed objects into change event args and call each authorized subscriber of the tenant, always
 * holding the shared lck lock. Objects sent in full are first passed through PrepareForConsumption
 * for the tenant, while removed objects are sent as GUIDs only.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.WCF.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ConfigurationService.Base.RBAC;
using LANDETRO.SEP.Core.ConfigurationService.Business;

#endregion

namespace LANDETRO.SEP.Core.ConfigurationService {
    public partial class ConfigurationManager :
        SEPDuplexBase<IEventCallback>, IConfigurationManager {

        /// <summary>
        /// Cleans up the role data of a group that is about to be deleted and announces the related
        /// policy removals. Policies and relations are announced first, then the group's relations
        /// are removed from the assignments, subscribers are told, and the changed assignments are
        /// saved last on the same connection. groupPolicies and groupRelations are passed on to
        /// Select without a null check, so neither may be null.
        /// </summary>
        private void UpdateRoleAssignmentsBeforeGroupDelete(string tenantName, Group groupToDelete, Policy[] groupPoliciesInherited, Policy[] groupPolicies, List<GroupPolicyRelation> groupRelations) {
            ConfigurationServiceEventArgs<GroupRoleRelation> groupRoleRelationChanges = new ConfigurationServiceEventArgs<GroupRoleRelation>();
            ConfigurationServiceEventArgs<RoleAssignment> roleAssignmentChanges = new ConfigurationServiceEventArgs<RoleAssignment>();

            // A connection is opened for this tenant and disposed when the method ends; every
            // read, removal and the final update use it.
            using (RoleBasedAccess tenantRoleBasedAccessConnection = GetNewConnection<RoleBasedAccess>(tenantName)) {

                // The grouped notification is optional: a null or empty inherited list skips it.
                if (groupPoliciesInherited != null && groupPoliciesInherited.Any()) {
                    RaiseOnPoliciesRemovedGrouped(tenantName, groupToDelete.Guid, groupPoliciesInherited);
                }

                RaiseOnPoliciesRemoved(tenantName, groupPolicies, groupRelations);

                // ToList fixes the set of affected assignments before any removal call runs, and
                // the same list is saved at the end.
                List<RoleAssignment> roleAssignmentsToUpdate = tenantRoleBasedAccessConnection.RoleAssignments.Where(
                    (roleAssignment) => {
                        //Does this assignment contain a relation with the group to be deleted
                        return roleAssignment.GroupRoleRelations.Any(
                            (groupRoleRelation) => {
                                return groupRoleRelation.Group.GroupGuid.Equals(groupToDelete.Guid, StringComparison.InvariantCultureIgnoreCase);
                            });
                    }).ToList();

                foreach (RoleAssignment roleAssignment in roleAssignmentsToUpdate) {
                    // The assignment was picked because one of its relations points at the deleted
                    // group, so a count of one means that relation is the group's own.
                    if (roleAssignment.GroupRoleRelations.Count == 1) { //there is only this one group-role relation - delete the entire assignment
                        GroupRoleRelation GroupRoleRelationToBeRemoved =
                            roleAssignment.GroupRoleRelations.First();

                        tenantRoleBasedAccessConnection.RemoveRoleAssignment(
                            roleAssignment);

                        roleAssignment.GroupRoleRelations.Remove(GroupRoleRelationToBeRemoved);
                        // The group reference and the relation are removed from the connection as
                        // well, not just from the assignment's in-memory list.
                        tenantRoleBasedAccessConnection.RemoveGroupRef(GroupRoleRelationToBeRemoved.Group);

                        tenantRoleBasedAccessConnection.RemoveGroupRoleRelation(
                            GroupRoleRelationToBeRemoved);

                        // Removed items are reported as GUIDs only; the whole assignment also
                        // counts as removed.
                        groupRoleRelationChanges.Changes.Removed.Add(GroupRoleRelationToBeRemoved.Guid);
                        roleAssignmentChanges.Changes.Removed.Add(roleAssignment.Guid);

                    } else { //there are more group-role relations - just delete this particular one
                        // ToList is needed because Remove changes
                        // roleAssignment.GroupRoleRelations, which a lazy Where would still be
                        // enumerating. For example, relations (G, Admin), (H, Viewer) with G
                        // deleted leave only (H, Viewer).
                        List<GroupRoleRelation> GroupRoleRelationsToBeDeleted =
                            roleAssignment.GroupRoleRelations.Where(
                                (groupRoleRelation) => {
                                    return groupRoleRelation.Group.GroupGuid.Equals(groupToDelete.Guid, StringComparison.InvariantCultureIgnoreCase);
                                }).ToList();

                        GroupRoleRelationsToBeDeleted.ForEach(
                            (groupRoleRelation) => {
                                roleAssignment.GroupRoleRelations.Remove(groupRoleRelation);
                                tenantRoleBasedAccessConnection.RemoveGroupRef(groupRoleRelation.Group);
                                tenantRoleBasedAccessConnection.RemoveGroupRoleRelation(groupRoleRelation);

                                groupRoleRelationChanges.Changes.Removed.Add(groupRoleRelation.Guid);
                            });

                        // An assignment that keeps other relations is sent in full as modified
                        // rather than as removed.
                        roleAssignmentChanges.Changes.Modified.Add(roleAssignment);
                    }
                }

                // Only modified assignments are sent as objects, so only these are prepared;
                // removed ones travel as GUIDs.
                roleAssignmentChanges.Changes.Modified.ForEach(ra => ra.PrepareForConsumption(tenantName));

                // Empty role and permission args are sent because only assignments and relations
                // change here.
                if (groupRoleRelationChanges.Changes.Removed.Count > 0 ||
                    roleAssignmentChanges.Changes.Modified.Count > 0 ||
                    roleAssignmentChanges.Changes.Removed.Count > 0) {

                    // lck serializes this notification with the other subscriber notifications of
                    // the class.
                    lock (lck) {
                        base.GetAuthorizedSubscribersForTenant(tenantName).ForEach(subscriber => subscriber.OnRoleBasedAccessChanged(
                            new ConfigurationServiceEventArgs<Role>(),
                            new ConfigurationServiceEventArgs<Permission>(),
                            roleAssignmentChanges,
                            groupRoleRelationChanges,
                            tenantName));
                    }
                }

                // Saves the in-memory changes after subscribers have been notified; the list
                // includes assignments that were removed whole.
                tenantRoleBasedAccessConnection.UpdateRoleAssignments(roleAssignmentsToUpdate);
            }
        }

        /// <summary>
        /// Announces removed policies and removed group-policy relations together in one call per
        /// subscriber. Both arrays are turned into GUID lists, so neither may be null.
        /// </summary>
        private void RaiseOnPoliciesRemoved(string tenantName, Policy[] removedPolicies,
            List<GroupPolicyRelation> removedGroupPolicyRelations) {
            ConfigurationServiceEventArgs<Policy> policyChanges = new ConfigurationServiceEventArgs<Policy>() {
                Changes = {
                    Removed = removedPolicies
                        .Select((groupPolicy) => {
                            return groupPolicy.Guid;
                        }).ToList()
                }
            };

            ConfigurationServiceEventArgs<GroupPolicyRelation> relationChanges = new ConfigurationServiceEventArgs<GroupPolicyRelation>() {
                Changes = {
                    Removed = removedGroupPolicyRelations
                        .Select((groupRelation) => {
                            return groupRelation.Guid;
                        }).ToList()
                }
            };
            
            //a notification needs to be sent just if some policies were removed or some group-policy relations were removed
            if(policyChanges.Changes.Removed.Count > 0 ||
                relationChanges.Changes.Removed.Count > 0) {

                // Reached only when at least one of the two GUID lists is non-empty.
                lock (lck) {
                    base.GetAuthorizedSubscribersForTenant(tenantName)
                        .ForEach(subscriber => subscriber.OnPoliciesChanged(policyChanges, relationChanges, tenantName));
                }
            }
        }

        /// <summary>
        /// Announces policies removed from one group, with the group's GUID as the key. There is no
        /// emptiness check, so callers decide whether to call it; the group-delete path calls it
        /// only for a non-empty list.
        /// </summary>
        private void RaiseOnPoliciesRemovedGrouped(string tenantName, string groupGuid, Policy[] removedPolicies) {

            ConfigurationServiceEventArgs<KeyValuePair<string, List<Policy>>> policyChangesEventArgs = new
                ConfigurationServiceEventArgs<KeyValuePair<string, List<Policy>>>();

            // Each policy is prepared for the tenant before its GUID is collected.
            List<Policy> _removedPolicies = removedPolicies.ToList();

            _removedPolicies.ForEach((policy) => {
                policy.PrepareForConsumption(tenantName);
            });

            // Exactly one entry is added, pairing groupGuid with the list of policy GUIDs, e.g.
            // ("g1", ["p1", "p2"]).
            policyChangesEventArgs.Changes.RemovedGrouped.Add(new KeyValuePair<string, List<string>>(
                groupGuid,
                _removedPolicies.Select(
                    policy => {
                        return policy.Guid;
                    }).ToList())
                );

            // Sent under lck like the other notifications.
            lock (lck) {
                base.GetAuthorizedSubscribersForTenant(tenantName).ForEach(subscriber =>
                    subscriber.OnPoliciesChangedGrouped(policyChangesEventArgs, tenantName));
            }
        }

        /// <summary>
        /// Reports removed groups by GUID; an empty array sends nothing, and a null array makes
        /// Select throw.
        /// </summary>
        private void RaiseOnGroupsRemoved(string tenantName, Group[] removedGroups) {
            ConfigurationServiceEventArgs<Group> groupChanges = new ConfigurationServiceEventArgs<Group>() {
                Changes = {
                    Removed = removedGroups
                        .Select((group) => {
                            return group.Guid;
                        }).ToList()
                }
            };

            //a notification needs to be sent just if some groups is removed
            if (groupChanges.Changes.Removed.Any()) {

                lock (lck) {
                    base.GetAuthorizedSubscribersForTenant(tenantName)
                        .ForEach((subscriber =>
                            subscriber.OnGroupsChanged(groupChanges, tenantName)));
                }
            }
        }

        /// <summary>
        /// Sends modified devices in full after preparing each for the tenant; nothing is sent for
        /// an empty array.
        /// </summary>
        private void RaiseOnDevicesModified(string tenantName, Device[] modifiedDevices) {

            List<Device> _modifiedDevices = modifiedDevices.ToList();

            // The preparation runs on the objects held in the new list, which is the same list
            // placed into the event args below.
            _modifiedDevices.ForEach(device => device.PrepareForConsumption(tenantName));

            ConfigurationServiceEventArgs<Device> deviceChangesEventArgs = new ConfigurationServiceEventArgs<Device>() {
                Changes = { Modified = _modifiedDevices }
            };

            if (deviceChangesEventArgs.Changes.Modified.Count > 0) {
                lock (lck) {
                    base.GetAuthorizedSubscribersForTenant(tenantName)
                        .ForEach(subscriber => subscriber.OnDevicesChanged(
                            deviceChangesEventArgs,
                            tenantName));
                }
            }
        }

        /// <summary>
        /// Public entry point that saves a tenant's groups, then propagates role grants and
        /// notifies subscribers, in that order.
        /// </summary>
        public void SetGroupsForTenant(string tenantName, CSGroups groups) {
            
            // The access check and the validation run outside the try, so their exceptions reach
            // the caller unwrapped rather than as SaveGroupFailure.
            ThrowIfAccessDenied(tenantName);
            
            Logger.Info(">> SetGroupsForTenant: Saving groups for tenant {0}", this.TraceCategory, tenantName);
            
            ValidateGroupsToBePersisted(groups);
            
            try {
                List<Group> addedGroups;
                List<Group> removedGroups;
                List<Group> modifiedGroups;

                // UpdateTenantGroups fills the three lists that drive both of the following steps.
                UpdateTenantGroups(tenantName, groups, out modifiedGroups, out addedGroups, out removedGroups);
                // The modified groups are the ones given role grants from their parent group.
                UpdateRoleAssignments(tenantName, modifiedGroups);
                RaiseOnGroupsChanged(tenantName, modifiedGroups, addedGroups, removedGroups);
                Logger.Info("<< SetGroupsForTenant", this.TraceCategory);
            } catch (Exception ex) {
                Logger.Error("SetGroupsForTenant: {0}", this.TraceCategory, ex.ToString());
                // Any failure during save, role update or notification is logged in full and
                // replaced by a fault carrying only the SaveGroupFailure type.
                throw new System.ServiceModel.FaultException<SEPConfigurationException>(
                    new SEPConfigurationException(SEPConfigurationErrorType.SaveGroupFailure));
            }
        }

        /// <summary>
        /// Builds the group change args and sends them only when at least one of the three lists is
        /// non-empty.
        /// </summary>
        private void RaiseOnGroupsChanged(string tenantName, List<Group> addedGroups, List<Group> modifiedGroups, List<Group> removedGroups) {
            ConfigurationServiceEventArgs<Group> groupChangesEventArgs = CreateOnGroupsChangedEventArgs(tenantName, addedGroups, modifiedGroups, removedGroups);

            // Added and modified carry prepared group objects, and removed carries GUIDs.
            if (groupChangesEventArgs.Changes.Added.Any() ||
                groupChangesEventArgs.Changes.Modified.Any() ||
                groupChangesEventArgs.Changes.Removed.Any()) {

                lock (lck) {
                    base.GetAuthorizedSubscribersForTenant(tenantName).ForEach(subscriber =>
                        subscriber.OnGroupsChanged(groupChangesEventArgs, tenantName));
                }
            }
        }

        /// <summary>
        /// Prepares the added and modified groups in place and converts the removed groups into
        /// GUIDs. None of the three lists may be null, because ForEach and Select are called on
        /// each of them.
        /// </summary>
        private ConfigurationServiceEventArgs<Group> CreateOnGroupsChangedEventArgs(string tenantName, List<Group> addedGroups,
            List<Group> modifiedGroups, List<Group> removedGroups) {

            addedGroups.ForEach((Group addedGroup) => {
                addedGroup.PrepareForConsumption(tenantName);
            });

            modifiedGroups.ForEach((Group modifiedGroup) => {
                modifiedGroup.PrepareForConsumption(tenantName);
            });

            return new ConfigurationServiceEventArgs<Group>() {
                Changes = {
                    Added = addedGroups,
                    Modified = modifiedGroups,
                    Removed = removedGroups
                        .Select((removedGroup) => {
                            return removedGroup.Guid;
                        }).ToList()
                }
            };
        }

        /// <summary>
        /// For each group in the list, copies the roles of its parent group onto the group: every
        /// assignment that links the parent to a role gets a matching relation for the group. Each
        /// group's assignments are saved and announced separately, so a group with no related
        /// assignments produces no notification.
        /// </summary>
        private void UpdateRoleAssignments(string tenantName, List<Group> addedGroups) {
            ConfigurationServiceEventArgs<GroupRoleRelation> groupRoleRelationChanges = new ConfigurationServiceEventArgs<GroupRoleRelation>();
            ConfigurationServiceEventArgs<RoleAssignment> assignmentChanges = new ConfigurationServiceEventArgs<RoleAssignment>();

            using (RoleBasedAccess tenantRoleBasedAccessConnection = GetNewConnection<RoleBasedAccess>(tenantName)) {
                
                foreach (Group addedGroup in addedGroups) {

                    if (addedGroup.Guid.Equals(Group.UNCLASSIFIED_GRP_GUID, StringComparison.InvariantCultureIgnoreCase))//do not process 'Unclassified' group-it won't have role-assignments
                        continue;

                    //get the role assignments that relate to the parent group
                    List<RoleAssignment> assignmentsToUpdate = tenantRoleBasedAccessConnection.RoleAssignments
                        .Where((roleAssignment) => {
                            return roleAssignment.GroupRoleRelations.Any((groupRoleRelation) => {
                                // The match is made on the parent's GUID, ignoring case.
                                return groupRoleRelation.Group.GroupGuid.Equals(addedGroup.ParentGuid, StringComparison.InvariantCultureIgnoreCase);
                            });
                        }).ToList();

                    // The change args are created afresh for each group, so each notification sent
                    // inside the loop includes only the changes of the current group.
                    groupRoleRelationChanges = new ConfigurationServiceEventArgs<GroupRoleRelation>();
                    assignmentChanges = new ConfigurationServiceEventArgs<RoleAssignment>();
                    // Every assignment found is reported as modified, even when no relation is
                    // added to it; this makes the notification condition below true whenever any
                    // assignment matched.
                    assignmentChanges.Changes.Modified.AddRange(assignmentsToUpdate);

                    List<GroupRoleRelation> newGroupRoleRelation = new List<GroupRoleRelation>();

                    //for each role assignment - add a group-role relation between the group added and each role of its parent
                    //each group-role relation will be attached to the assignment
                    foreach (RoleAssignment assignment in assignmentsToUpdate) {
                        // The list is reused for every assignment. After the loop it holds only
                        // the relations created for the last assignment, so the relations are
                        // prepared for the tenant from the change args instead.
                        newGroupRoleRelation.Clear();

                        // New relations are collected first and appended afterwards, because
                        // adding to GroupRoleRelations while this Where enumerates it would throw.
                        foreach (GroupRoleRelation groupRoleRelation in assignment.GroupRoleRelations.Where(
                            (groupRoleRelation) => {
                                return groupRoleRelation.Group.GroupGuid.Equals(addedGroup.ParentGuid, StringComparison.InvariantCultureIgnoreCase);
                            })) {
                            // Each copy gets a new GUID, the same role and a reference to the new
                            // group. For example, parent P with relations (P, Editor) and (P,
                            // Viewer) in one assignment gives the group G (G, Editor) and (G,
                            // Viewer) there.
                            newGroupRoleRelation.Add(new GroupRoleRelation {
                                Guid = Guid.NewGuid().ToString(),
                                Group = new GroupRef(addedGroup.Guid),
                                Role = groupRoleRelation.Role
                            });
                        }
                        
                        // The copies are appended to the assignment and also collected for the
                        // notification.
                        assignment.GroupRoleRelations.AddRange(newGroupRoleRelation);
                        groupRoleRelationChanges.Changes.Added.AddRange(newGroupRoleRelation);
                    }

                    // This group's assignments are saved before the next group is processed; a
                    // later group whose parent is this group then finds these new relations.
                    tenantRoleBasedAccessConnection.UpdateRoleAssignments(assignmentsToUpdate);
                   
                    // Preparation for the tenant runs after the save, and only on the objects that
                    // are about to be sent.
                    groupRoleRelationChanges.Changes.Added.ForEach((newRelation) => newRelation.PrepareForConsumption(tenantName));
                    assignmentsToUpdate.ForEach((assignment) => assignment.PrepareForConsumption(tenantName));

                    if (groupRoleRelationChanges.Changes.Added.Any() ||
                        assignmentChanges.Changes.Modified.Any()) {

                        // Each group's changes are sent under lck, inside the loop, so a call with
                        // several groups sends several notifications.
                        lock (lck) {
                            base.GetAuthorizedSubscribersForTenant(tenantName).ForEach(subscriber => subscriber.OnRoleBasedAccessChanged(
                                new ConfigurationServiceEventArgs<Role>(),
                                new ConfigurationServiceEventArgs<Permission>(),
                                assignmentChanges,
                                groupRoleRelationChanges,
                                tenantName));
                        }
                    }
                }
            }
        }
    }
}
