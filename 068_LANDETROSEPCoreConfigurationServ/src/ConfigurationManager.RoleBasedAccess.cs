/*
 * Applies an incoming role-based access set for one tenant to the stored RoleBasedAccess and then
 * tells that tenant's authorized subscribers what changed. ProcessRoleBasedAccess drives the work.
 * GetRolePermissions collects and checks permissions and flags roles that lost permissions.
 * SetupRelationChanges removes stale group-role relations, calls SetupRoleAssignments for
 * assignment changes and ProcessRoleRemoval for each deleted role. All of these steps change the
 * same roleBasedAccess, and they share one relationsToRemove list, which is read only after every
 * step has added to it.
 */
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.WCF.Base;
using System.Collections.Generic;
using System.Linq;
using System;
using System.ServiceModel;
using LANDETRO.SEP.Core.ConfigurationService.Business;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ConfigurationService.Dal;
using LANDETRO.SEP.Core.ConfigurationService.Base.RBAC;
using LANDETRO.SEP.Core.ConfigurationService.Telemetry;

namespace LANDETRO.SEP.Core.ConfigurationService
{
    /// <summary>
    /// Class implements Configuration service.
    /// </summary>
    public partial class ConfigurationManager : SEPDuplexBase<IEventCallback>, IConfigurationManager, IPublisher
    {

        /// <summary>
        /// Updates role based access for specified tenant.
        /// </summary>
        /// <param name="tenantName">tenant name.</param>
        private void ProcessRoleBasedAccess(string tenantName, CSRoleBasedAccess crRoleBasedAccess, RoleBasedAccess roleBasedAccess)
        {
            // Each private helper repeats these null checks, so a helper called on its own still
            // throws ArgumentNullException rather than failing deeper in.
            if (crRoleBasedAccess == null)
            {
                throw new ArgumentNullException("crRoleBasedAccess");
            }
            if (roleBasedAccess == null)
            {
                throw new ArgumentNullException("roleBasedAccess");
            }

            // Extracting permissions attached to the received role assignments
            IList<Permission> permissions = GetRolePermissions(crRoleBasedAccess, roleBasedAccess);

            ConfigurationServiceEventArgs<Permission> permissionChanges = new ConfigurationServiceEventArgs<Permission>();
            // Permissions are gathered first because GetRolePermissions may set EntityChanged on
            // incoming roles, and the role loop below reads that flag.
            SetupPermissionChanges(tenantName, roleBasedAccess, permissions, permissionChanges);

            List<Role> rolesToAdd = new List<Role>();
            List<Role> rolesToUpdate = new List<Role>();
            // Snapshot of the stored roles to delete, taken here: SetupRelationChanges walks it and
            // the Removed list is built from it later. Role removal mutates the stored collections
            // in between, so the Removed guids come from this snapshot taken before removal.
            IEnumerable<Role> rolesToDelete = roleBasedAccess.Roles.Where(r => !crRoleBasedAccess.Roles.Contains(r)).ToList();


            // This call already removes deleted roles, stale assignments and stale relations from
            // roleBasedAccess, before any role is added or updated below.
            Tuple<ConfigurationServiceEventArgs<RoleAssignment>, ConfigurationServiceEventArgs<GroupRoleRelation>> assignmentChanges = SetupRelationChanges(tenantName, crRoleBasedAccess, roleBasedAccess, rolesToDelete);

            ConfigurationServiceEventArgs<RoleAssignment> roleAssignmentChanges = assignmentChanges.Item1;
            ConfigurationServiceEventArgs<GroupRoleRelation> relationChanges = assignmentChanges.Item2;

            // Only roles flagged EntityChanged are looked at. A role whose guid is not in the
            // store is added. A stored match with a non-zero Id is updated. A stored match with Id
            // 0 only logs a warning.
            foreach (Role role in crRoleBasedAccess.Roles)
            {
                if (role.EntityChanged)
                {
                    Role target = roleBasedAccess.FindRoleByGuid(role.Guid);
                    if (target != null)
                    {
                        // This is a safety check to remove duplicate roles (ones that have not been added to the db yet but exist in the list)
                        if (target.Id != 0)
                        {
                            rolesToUpdate.Add(role);
                        }
                        else
                        {
                            Logger.Warn("SetRoleBasedAccessForTenant: Duplicate role detected", TraceCategory);
                        }
                    }
                    else
                    {
                        rolesToAdd.Add(role);
                    }

                    // The flag is cleared on every changed incoming role once it is sorted,
                    // including one skipped as a duplicate.
                    role.EntityChanged = false;
                }
            }

            // Adding new roles to be added
            if (rolesToAdd.Count > 0)
            {
                roleBasedAccess.AddManyRoles(rolesToAdd);
            }

            // Updating roles that need to be updated
            if (rolesToUpdate.Count > 0)
            {
                roleBasedAccess.UpdateRoles(rolesToUpdate);
            }

            // Preparing changes for listeners/subscribers
            roleAssignmentChanges.Changes.Added.ForEach(ra => ra.PrepareForConsumption(tenantName));
            roleAssignmentChanges.Changes.Modified.ForEach(ra => ra.PrepareForConsumption(tenantName));
            rolesToAdd.ForEach(r => r.PrepareForConsumption(tenantName));
            rolesToUpdate.ForEach(r => r.PrepareForConsumption(tenantName));

            ConfigurationServiceEventArgs<Role> roleChanges = new ConfigurationServiceEventArgs<Role>();
            roleChanges.Changes.Added = rolesToAdd;
            roleChanges.Changes.Modified = rolesToUpdate;
            // Removed holds only guids. They come from the snapshot taken before
            // SetupRelationChanges removed those roles.
            roleChanges.Changes.Removed = rolesToDelete.Select(r => r.Guid).ToList();

            // Subscribers are called only when IsRoleBasedAccessChanged reports a change across
            // the four change sets. The fan-out runs under lck, and each subscriber gets all four
            // sets plus the tenant name.
            if (IsRoleBasedAccessChanged(roleChanges, permissionChanges, roleAssignmentChanges, relationChanges))
            {
                lock (lck)
                {
                    // Send changes to subscribers
                    GetAuthorizedSubscribersForTenant(tenantName)
                        .ForEach(subscriber => subscriber.OnRoleBasedAccessChanged(roleChanges, permissionChanges, roleAssignmentChanges, relationChanges, tenantName));
                }
            }
        }

        /// <summary>
        /// Returns the assignment changes and the relation changes as one pair. The relation
        /// Removed list is built last, so it also holds relations dropped by SetupRoleAssignments
        /// and ProcessRoleRemoval.
        /// </summary>
        private Tuple<ConfigurationServiceEventArgs<RoleAssignment>, ConfigurationServiceEventArgs<GroupRoleRelation>> SetupRelationChanges(string tenantName, CSRoleBasedAccess crRoleBasedAccess, RoleBasedAccess roleBasedAccess, IEnumerable<Role> toRemove)
        {
            if (crRoleBasedAccess == null)
            {
                throw new ArgumentNullException("crRoleBasedAccess");
            }
            if (roleBasedAccess == null)
            {
                throw new ArgumentNullException("roleBasedAccess");
            }
            if (toRemove == null)
            {
                throw new ArgumentNullException("toRemove");
            }

            List<GroupRoleRelation> relationsToInsert = new List<GroupRoleRelation>();

            // Find relations to remove from db
            List<GroupRoleRelation> relationsToRemove = roleBasedAccess.GroupRoleRelations
                .Where(grr => !crRoleBasedAccess.RoleAssignments
                    .SelectMany(ra => ra.GroupRoleRelations)
                    .Contains(grr))
                .ToList();

            // Remove relations
            relationsToRemove.ForEach(roleBasedAccess.RemoveGroupRoleRelation);

            // Find relations to add to db
            foreach (GroupRoleRelation grr in crRoleBasedAccess.RoleAssignments.SelectMany(ra => ra.GroupRoleRelations))
            {
                // The lookup runs after the stale relations are removed. An incoming relation
                // whose guid is still unknown goes into the Added list of the relation changes.
                if (roleBasedAccess.FindRelationByGuid(grr.Guid) == null)
                    relationsToInsert.Add(grr);
            }

            // This is a safety check to make sure we are not inserting GRR with empty guids which will result in a duplicate primary key
            foreach (RoleAssignment ra in crRoleBasedAccess.RoleAssignments)
            {
                // Any assignment with a null, empty or whitespace guid aborts the whole call with
                // an INVALID_DATA fault. The stale relations above have already been removed from
                // roleBasedAccess by then.
                if (string.IsNullOrWhiteSpace(ra.Guid))
                {
                    Logger.Error(">> SetRoleBasedAccessForTenant: Invalid role assignment details: GUID [{0}]", TraceCategory, ra.Guid);
                    throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.INVALID_DATA));
                }
            }

            // Setup role assignment changes
            ConfigurationServiceEventArgs<RoleAssignment> roleAssignmentChanges = new ConfigurationServiceEventArgs<RoleAssignment>();
            // relationsToRemove is passed in so that relations of deleted assignments join it.
            SetupRoleAssignments(crRoleBasedAccess, roleBasedAccess, relationsToRemove, roleAssignmentChanges);

            // Role removal comes after SetupRoleAssignments, so assignments already deleted there
            // are no longer found by ProcessRoleRemoval.
            foreach (Role role in toRemove)
            {
                ProcessRoleRemoval(roleBasedAccess, role, relationsToRemove);
            }

            // Setup role/group changes
            ConfigurationServiceEventArgs<GroupRoleRelation> relationChanges = new ConfigurationServiceEventArgs<GroupRoleRelation>();
            relationChanges.Changes.Removed = relationsToRemove.Select(grr => grr.Guid).ToList();

            relationsToInsert.ForEach(grr => grr.PrepareForConsumption(tenantName));
            relationChanges.Changes.Added = relationsToInsert;

            return new Tuple<ConfigurationServiceEventArgs<RoleAssignment>, ConfigurationServiceEventArgs<GroupRoleRelation>>(roleAssignmentChanges, relationChanges);
        }
        
        /// <summary>
        /// Returns the union of the permissions of all incoming roles. For example, roles holding
        /// {p1, p2} and {p2, p3} give {p1, p2, p3} when Permission equality treats the two p2 as
        /// equal. It throws a fault if any permission has a blank guid.
        /// </summary>
        private IList<Permission> GetRolePermissions(CSRoleBasedAccess crRoleBasedAccess, RoleBasedAccess roleBasedAccess)
        {
            if (crRoleBasedAccess == null)
            {
                throw new ArgumentNullException("crRoleBasedAccess");
            }
            if (roleBasedAccess == null)
            {
                throw new ArgumentNullException("roleBasedAccess");
            }

            IList<Permission> permissions = new List<Permission>();
            foreach (var rolePermissions in crRoleBasedAccess.Roles.Select(role => role.Permissions))
            {
                // Union drops duplicates by Permission's default equality, and ToList materializes
                // the result on each pass.
                permissions = permissions.Union(rolePermissions).ToList();
            }

            // Sanity check on collected permissions
            foreach (Permission perm in permissions)
            {
                if (string.IsNullOrWhiteSpace(perm.Guid))
                {
                    Logger.Error(">> SetRoleBasedAccessForTenant: Invalid permission details: GUID [{0}]", TraceCategory, perm.Guid);
                    throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.INVALID_DATA));
                }
            }

            // this condition is to cover scenario of removing permission from the existing role, for this role we need to change Entity.EntityChanged
            // flag as the new role prepared at the administration side doesn't contains changes; so we need to explicitly set this flag.
            foreach (Role rl in crRoleBasedAccess.Roles)
            {
                Role existingDBRol = roleBasedAccess.FindRoleByGuid(rl.Guid);
                // Fewer incoming permissions than the stored role has counts as a change. For
                // example, 2 incoming against 3 stored sets EntityChanged, so the role loop in
                // ProcessRoleBasedAccess sends it to update when the stored Id is non-zero.
                if (existingDBRol != null && rl.Permissions.Count < existingDBRol.Permissions.Count)
                {
                    rl.EntityChanged = true;
                }
            }

            return permissions;
        }

        /// <summary>
        /// Detaches a role from every stored assignment, removes its permissions and then the role
        /// itself. Each relation it drops is added to relationsToRemove at most once.
        /// </summary>
        private static void ProcessRoleRemoval(RoleBasedAccess roleBasedAccess, Role role, IList<GroupRoleRelation> relationsToRemove)
        {
            if (roleBasedAccess == null)
            {
                throw new ArgumentNullException("roleBasedAccess");
            }
            if (role == null)
            {
                throw new ArgumentNullException("role");
            }
            if (relationsToRemove == null)
            {
                throw new ArgumentNullException("relationsToRemove");
            }

            // Role assignments that reference the removed role
            List<RoleAssignment> affectedAssignments = roleBasedAccess.RoleAssignments
                .Where(roleAssignment => roleAssignment.GroupRoleRelations
                    .Any(groupRoleRelation => groupRoleRelation.Role.Guid.Equals(role.Guid, StringComparison.InvariantCultureIgnoreCase)))
                .ToList();

            // An assignment that matched has at least one relation to the role. If that is its
            // only relation, the whole assignment goes. Otherwise only the matching relations go,
            // so an assignment linking roles R1 and R2 keeps its R2 relation when R1 is removed.
            foreach (RoleAssignment roleAssignment in affectedAssignments)
            {
                if (roleAssignment.GroupRoleRelations.Count == 1)
                {
                    // The single relation is captured first so that it can still be removed from
                    // the store after it leaves the assignment's list.
                    GroupRoleRelation relation = roleAssignment.GroupRoleRelations[0];
                    roleBasedAccess.RemoveRoleAssignment(roleAssignment);
                    roleAssignment.GroupRoleRelations.Remove(relation);
                    roleBasedAccess.RemoveGroupRef(relation.Group);
                    roleBasedAccess.RemoveGroupRoleRelation(relation);
                    // The relation may already be listed by SetupRelationChanges or
                    // SetupRoleAssignments, so the Contains check keeps its guid from being
                    // reported twice.
                    if (!relationsToRemove.Contains(relation))
                    {
                        relationsToRemove.Add(relation);
                    }
                }
                else
                {
                    roleAssignment.GroupRoleRelations
                        .Where(groupRoleRelation => groupRoleRelation.Role.Guid.Equals(role.Guid, StringComparison.InvariantCultureIgnoreCase))
                        .ToList()
                        .ForEach(groupRoleRelation =>
                        {
                            roleAssignment.GroupRoleRelations.Remove(groupRoleRelation);
                            roleBasedAccess.RemoveGroupRef(groupRoleRelation.Group);
                            roleBasedAccess.RemoveGroupRoleRelation(groupRoleRelation);
                            if (!relationsToRemove.Contains(groupRoleRelation))
                            {
                                relationsToRemove.Add(groupRoleRelation);
                            }
                        });
                }
            }

            // Every assignment found above is passed here, including those removed in the
            // single-relation branch.
            roleBasedAccess.UpdateRoleAssignments(affectedAssignments);

            if (role.Permissions != null)
            {
                // A copy is walked, so the loop is unaffected if RemovePermission changes
                // role.Permissions.
                List<Permission> rolePermissions = new List<Permission>(role.Permissions);
                // A role that still carried permissions is marked changed before those permissions
                // are removed.
                if (!role.EntityChanged && rolePermissions.Count > 0)
                {
                    role.EntityChanged = true;
                }
                rolePermissions.ForEach(roleBasedAccess.RemovePermission);
            }

            // The role goes last, after its relations, group refs and permissions have been
            // detached.
            roleBasedAccess.RemoveRole(role);
        }

        /// <summary>
        /// Deletes stored assignments that are absent from the incoming set, along with their
        /// relations and group refs. It then adds or updates changed incoming assignments using the
        /// same Id-based duplicate rule as roles, and fills the Added, Modified and Removed lists
        /// in roleAssignmentChanges.
        /// </summary>
        private void SetupRoleAssignments(CSRoleBasedAccess csRoleBasedAccess, RoleBasedAccess roleBasedAccess, IList<GroupRoleRelation> relationsToRemove, ConfigurationServiceEventArgs<RoleAssignment> roleAssignmentChanges)
        {
            if (csRoleBasedAccess == null)
            {
                throw new ArgumentNullException("csRoleBasedAccess");
            }
            if (roleBasedAccess == null)
            {
                throw new ArgumentNullException("roleBasedAccess");
            }
            if (relationsToRemove == null)
            {
                throw new ArgumentNullException("relationsToRemove");
            }
            if (roleAssignmentChanges == null)
            {
                throw new ArgumentNullException("roleAssignmentChanges");
            }

            // Role assignments that no longer exist
            IEnumerable<RoleAssignment> assignmentsToDelete = roleBasedAccess.RoleAssignments.Where(ra => !csRoleBasedAccess.RoleAssignments.Contains(ra)).ToList();

            foreach (RoleAssignment assignment in assignmentsToDelete)
            {
                assignment.GroupRoleRelations.ForEach(grr =>
                {
                    roleBasedAccess.RemoveGroupRef(grr.Group);
                    roleBasedAccess.RemoveGroupRoleRelation(grr);
                    if (!relationsToRemove.Contains(grr))
                    {
                        relationsToRemove.Add(grr);
                    }
                });
                // The list is cleared after ForEach has finished, because clearing it inside the
                // callback would break the enumeration.
                assignment.GroupRoleRelations.Clear();
                roleBasedAccess.RemoveRoleAssignment(assignment);
            }

            List<RoleAssignment> assignmentsToAdd = new List<RoleAssignment>();
            List<RoleAssignment> assignmentsToUpdate = new List<RoleAssignment>();

            foreach (RoleAssignment assignment in csRoleBasedAccess.RoleAssignments)
            {
                if (assignment.EntityChanged)
                {
                    RoleAssignment target = roleBasedAccess.FindRoleAssignmentByGuid(assignment.Guid);
                    if (target != null)
                    {
                        if (target.Id != 0)
                        {
                            assignmentsToUpdate.Add(assignment);
                        }
                        else
                        {
                            Logger.Warn("SetRoleBasedAccessForTenant: Duplicate role assignment detected", TraceCategory);
                        }
                    }
                    else
                    {
                        assignmentsToAdd.Add(assignment);
                    }
                }
            }

            if (assignmentsToAdd.Count > 0)
            {
                roleBasedAccess.AddManyRoleAssignments(assignmentsToAdd);
            }

            if (assignmentsToUpdate.Count > 0)
            {
                roleBasedAccess.UpdateRoleAssignments(assignmentsToUpdate);
            }

            roleAssignmentChanges.Changes.Added = assignmentsToAdd;
            roleAssignmentChanges.Changes.Modified = assignmentsToUpdate;
            // Removed holds the guids of the deleted assignments, taken from the snapshot,
            // including assignments whose relations were just stripped.
            roleAssignmentChanges.Changes.Removed = assignmentsToDelete.Select(ra => ra.Guid).ToList();
        }
    }
}
