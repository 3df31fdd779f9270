/*
 * Holds a role-based access configuration as four serializable lists (roles, permissions, role
 * assignments and group-role relations), with add, find, update and remove operations on them plus
 * queries that turn assignments into permission strings, owner Guids, device names and group
 * lists. A role assignment ties one object Guid to a set of relations, each pairing a role with a
 * group. AddRoleAssignment stores each new relation both in its assignment and in the flat
 * GroupRoleRelations list, and UpdateRoleAssignment and RemoveRoleAssignment taking the object
 * keep those two places in step. Most lookups compare Guid strings ignoring case. Null or empty
 * arguments to most methods are logged through Logger.Warn under CAT, and the call then returns
 * without change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using LANDETRO.SEP.Core.ConfigurationService.Base.RBAC;
using LANDETRO.Common.Utilities;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects
{
    /*
     * Class representing a the ConfigService Role Based Access module.
     * It contains all necessary information to describe a platform RBAC
     * access configure.
     */
    [DataContract()]
    public class CSRoleBasedAccess : CSObject
    {
        /// <summary>
        /// Each list is exposed through its property. The default constructor makes all four empty,
        /// while the four-argument constructor stores whatever references it is given.
        /// </summary>
        private List<Role> roles;
        private List<Permission> permissions;
        private List<RoleAssignment> roleAssignments;
        /// <summary>
        /// Flat list of relations. Each relation built by AddRoleAssignment is held here and also
        /// in its assignment's own GroupRoleRelations list.
        /// </summary>
        private List<GroupRoleRelation> groupRoleRelations;

        /// <summary>
        /// Category passed with every Logger.Warn call in this class.
        /// </summary>
        private const string CAT = "CSRoleBasedAccess";
        /// <summary>
        /// Group Guid given to an assignment that is added without groups, and the group under
        /// which GetFailSafePermissions lists every platform permission.
        /// </summary>
        public const string PLATFORM_ROLE_DUMMY_GROUP_GUID = "163f1dad-b95c-4d16-bcf6-79253101d5cd";

        /// <summary>
        /// All four list setters ignore null, so assigning null leaves the current list in place
        /// rather than clearing it.
        /// </summary>
        [DataMember()]
        public List<Role> Roles
        {
            get { return roles; }
            set
            {
                if (value == null) return;
                roles = value;
            }
        }


        [DataMember()]
        public List<Permission> Permissions
        {
            get { return permissions; }
            set
            {
                if (value == null) return;
                permissions = value;
            }
        }

        [DataMember()]
        public List<RoleAssignment> RoleAssignments
        {
            get { return roleAssignments; }
            set
            {
                if (value == null) return;
                roleAssignments = value;
            }
        }

        [DataMember()]
        public List<GroupRoleRelation> GroupRoleRelations
        {
            get { return groupRoleRelations; }
            set
            {
                if (value == null) return;
                groupRoleRelations = value;
            }
        }

        public CSRoleBasedAccess()
        {
            roles = new List<Role>();
            permissions = new List<Permission>();
            roleAssignments = new List<RoleAssignment>();
            groupRoleRelations = new List<GroupRoleRelation>();
        }

        /// <summary>
        /// The lists are taken by reference, not copied, so changes made through this object show
        /// in the caller's lists and the reverse. A null argument is stored as null here, unlike
        /// through the setters.
        /// </summary>
        public CSRoleBasedAccess(List<Role> roles, List<Permission> permissions, List<RoleAssignment> roleAssignments, List<GroupRoleRelation> groupRoleRelations)
        {
            this.roles = roles;
            this.permissions = permissions;
            this.roleAssignments = roleAssignments;
            this.groupRoleRelations = groupRoleRelations;
        }

        public void AddRole(Role role)
        {
            if (role == null)
            {
                Logger.Warn("AddRole: role cannot be null", CAT);
                return;
            }

            // A role whose Guid matches a stored non-empty Guid, ignoring case, is dropped without
            // a warning. Stored roles lacking a Guid never count as matches, and a new role with a
            // null Guid is always added.
            if (Roles.FirstOrDefault(r => !String.IsNullOrEmpty(r.Guid) && r.Guid.Equals(role.Guid, StringComparison.InvariantCultureIgnoreCase)) == null)
            {
                Roles.Add(role);
            }
        }

        public void AddManyRoles(IEnumerable<Role> pRoles)
        {
            if (pRoles == null)
            {
                Logger.Warn("AddManyRoles: roles cannot be null", CAT);
                return;
            }

            // New roles are collected first and appended in one AddRange after the loop, so the
            // lookups against Roles inside the loop see only roles stored before the call.
            List<Role> addedRoles = new List<Role>();
            foreach (Role role in pRoles)
            {
                Role existingRole = Roles.FirstOrDefault(r => !String.IsNullOrEmpty(r.Guid) && r.Guid.Equals(role.Guid, StringComparison.InvariantCultureIgnoreCase));
                if (existingRole != null)
                {
                    // For a role already stored, only its Id is copied across; the stored object
                    // and its other fields stay. Example: stored Guid "A" and input [a with Id 5,
                    // B, b] leave the stored A with Id 5 and append a single B.
                    existingRole.Id = role.Id;
                }

                // This second check drops a later input that repeats an earlier one in the same
                // batch, ignoring case.
                if (existingRole == null && addedRoles.FirstOrDefault(r => !String.IsNullOrEmpty(r.Guid) && r.Guid.Equals(role.Guid, StringComparison.InvariantCultureIgnoreCase)) == null)
                {
                    addedRoles.Add(role);
                }
            }
            Roles.AddRange(addedRoles);
        }

        public Role FindRoleByGuid(string roleGuid)
        {
            if (String.IsNullOrEmpty(roleGuid))
            {
                Logger.Warn("FindRoleByGuid: roleGuid must not be null or empty", CAT);
                return null;
            }

            // Because the comparison starts from roleGuid, stored roles with a null Guid simply
            // fail to match.
            return Roles.FirstOrDefault(r => roleGuid.Equals(r.Guid, StringComparison.InvariantCultureIgnoreCase));
        }

        public void UpdateRole(Role role)
        {
            if (role == null)
            {
                Logger.Warn("UpdateRole: role cannot be null", CAT);
                return;
            }

            // Like AddRole, this lookup ignores case and skips stored roles without a Guid. A
            // missed match ends in AddRole.
            Role existingRole = Roles.FirstOrDefault(r => !String.IsNullOrEmpty(r.Guid) && r.Guid.Equals(role.Guid, StringComparison.InvariantCultureIgnoreCase));
            if (existingRole != null)
            {
                Roles.Remove(existingRole);
                // The replacement is appended, so an updated role moves to the end of Roles.
                Roles.Add(role);
            }
            else
            {
                AddRole(role);
            }
        }

        public void UpdateManyRoles(IEnumerable<Role> pRoles)
        {
            if (pRoles == null)
            {
                Logger.Warn("UpdateManyRoles: roles cannot be null", CAT);
                return;
            }

            // Each item goes through UpdateRole, so a null item only logs and the loop continues.
            foreach (Role role in pRoles)
            {
                UpdateRole(role);
            }
        }

        public void RemoveRole(Role role)
        {
            if (role == null)
            {
                Logger.Warn("RemoveRole: role cannot be null", CAT);
                return;
            }

            // List.Remove uses the element type's default equality and removes only the first
            // equal entry. No match leaves Roles unchanged.
            Roles.Remove(role);
        }

        public void RemoveRole(String roleGuid)
        {
            if (String.IsNullOrEmpty(roleGuid))
            {
                Logger.Warn("RemoveRole: roleGuid must not be null or empty", CAT);
                return;
            }

            // This lookup calls Equals on each stored Guid, so every stored role reached before a
            // match is expected to have a Guid.
            Role role = Roles.FirstOrDefault(r => r.Guid.Equals(roleGuid, StringComparison.InvariantCultureIgnoreCase));
            if (role != null)
            {
                Roles.Remove(role);
            }
        }

        public void AddPermission(Permission permission)
        {
            if (permission == null)
            {
                Logger.Warn("AddPermission: permission cannot be null", CAT);
                return;
            }

            // Same rule as AddRole: a permission whose non-empty Guid is already stored, ignoring
            // case, is skipped.
            if (Permissions.FirstOrDefault(p => !String.IsNullOrEmpty(p.Guid) && p.Guid.Equals(permission.Guid, StringComparison.InvariantCultureIgnoreCase)) == null)
            {
                Permissions.Add(permission);
            }
        }

        public void AddManyPermissions(IEnumerable<Permission> pPermissions)
        {
            if (pPermissions == null)
            {
                Logger.Warn("AddManyPermissions: permissions cannot be null", CAT);
                return;
            }

            // Mirrors AddManyRoles. Stored matches get the incoming Id, and unseen permissions are
            // deduplicated within the batch and appended together at the end.
            List<Permission> addedPermissions = new List<Permission>();
            foreach (Permission permission in pPermissions)
            {
                Permission existingPermission = Permissions.FirstOrDefault(p => !String.IsNullOrEmpty(p.Guid) && p.Guid.Equals(permission.Guid, StringComparison.InvariantCultureIgnoreCase));
                if (existingPermission != null)
                {
                    existingPermission.Id = permission.Id;
                }

                if (existingPermission == null && addedPermissions.FirstOrDefault(p => !String.IsNullOrEmpty(p.Guid) && p.Guid.Equals(permission.Guid, StringComparison.InvariantCultureIgnoreCase)) == null)
                {
                    addedPermissions.Add(permission);
                }
            }
            Permissions.AddRange(addedPermissions);
        }

        public Permission FindPermissionByGuid(string permissionGuid)
        {
            if (String.IsNullOrEmpty(permissionGuid))
            {
                Logger.Warn("FindPermissionByGuid: permissionGuid must not be null or empty", CAT);
                return null;
            }

            // Same case-insensitive, null-tolerant lookup as FindRoleByGuid.
            return Permissions.FirstOrDefault(p => permissionGuid.Equals(p.Guid, StringComparison.InvariantCultureIgnoreCase));
        }

        public void UpdatePermission(Permission permission)
        {
            if (permission == null)
            {
                Logger.Warn("UpdatePermission: role cannot be null", CAT);
                return;
            }

            // Unlike UpdateRole, the Guid match here is case-sensitive and a miss only logs, so
            // this method never adds a permission. A hit moves the replacement to the end of
            // Permissions.
            Permission existingPermission = Permissions.FirstOrDefault(p => p.Guid.Equals(permission.Guid));
            if (existingPermission != null)
            {
                Permissions.Remove(existingPermission);
                Permissions.Add(permission);
            }
            else
            {
                Logger.Warn("UpdatePermission: permission with GUID [{0}] not found", CAT, permission.Guid);
            }
        }

        public void UpdateManyPermissions(IEnumerable<Permission> pPermissions)
        {
            if (pPermissions == null)
            {
                Logger.Warn("UpdateManyPermissions: permissions cannot be null", CAT);
                return;
            }

            foreach (Permission permission in pPermissions)
            {
                UpdatePermission(permission);
            }
        }

        public void RemovePermission(Permission permission)
        {
            if (permission == null)
            {
                Logger.Warn("RemovePermission: permission cannot be null", CAT);
                return;
            }

            Permissions.Remove(permission);
        }

        public void RemovePermission(String permissionGuid)
        {
            if (String.IsNullOrEmpty(permissionGuid))
            {
                Logger.Warn("RemovePermission: permissionGuid must not be null or empty", CAT);
                return;
            }

            Permission permission = Permissions.FirstOrDefault(p => p.Guid.Equals(permissionGuid, StringComparison.InvariantCultureIgnoreCase));
            if (permission != null)
            {
                Permissions.Remove(permission);
            }
        }

        public void AddRoleAssignment(string objectGuid, ADObjectType objectType, String roleGuid, params String[] groupGuids)
        {
            // Each string is wrapped in a GroupRef and passed to the GroupRef overload. A call
            // with no groups gives an empty array there, which is replaced by the dummy group.
            AddRoleAssignment(objectGuid, objectType, roleGuid, groupGuids.Select(g => new GroupRef(g)).ToArray());
        }

        public void AddRoleAssignment(string objectGuid, ADObjectType objectType, String roleGuid, params GroupRef[] groupGuids)
        {
            if (String.IsNullOrEmpty(roleGuid))
            {
                Logger.Warn("AddRoleAssignment: roleGuid must not be null or empty", CAT);
                return;
            }
            if (String.IsNullOrEmpty(objectGuid))
            {
                Logger.Warn("AddRoleAssignment: objectGuid must not be null or empty", CAT);
                return;
            }

            // If no group guids were given, use a dummy guid
            if (groupGuids == null || groupGuids.Length == 0)
            {
                groupGuids = new GroupRef[] { new GroupRef(PLATFORM_ROLE_DUMMY_GROUP_GUID) };
            }

            // The role must already be in Roles, or nothing changes. New relations hold this
            // stored Role object.
            Role role = Roles.FirstOrDefault(r => r.Guid.Equals(roleGuid, StringComparison.InvariantCultureIgnoreCase));
            if (role == null)
            {
                Logger.Warn("AddRoleAssignment: role with GUID [{0}] was not found in database", CAT, roleGuid);
                return;
            }

            // Check if there is already an existing role assignment for the given object
            RoleAssignment roleAssignment = RoleAssignments.FirstOrDefault(ra => ra.ObjectGuid.Equals(objectGuid, StringComparison.InvariantCultureIgnoreCase));
            // Only the first assignment whose ObjectGuid matches, ignoring case, is used. Further
            // roles and groups for that object are added into it rather than into a second
            // assignment.
            if (roleAssignment == null)
            {
                // Create a new role assignment for the given object
                RoleAssignment newAssignment = new RoleAssignment();
                // A fresh random Guid identifies the assignment. UpdateRoleAssignment and
                // FindRoleAssignmentByGuid use it later to find the assignment.
                newAssignment.Guid = Guid.NewGuid().ToString();
                newAssignment.AdObjectType = objectType;
                newAssignment.ObjectGuid = objectGuid;
                newAssignment.GroupRoleRelations = new List<GroupRoleRelation>();
                // Priority is one above the highest priority of the group-type assignments, so it
                // stays unique across groups. GetGroupsWithRoleAssignments keys its dictionary by
                // Priority and throws if two group assignments share a value.
                newAssignment.Priority = RoleAssignments.Where(ra => ra.AdObjectType == ADObjectType.Group).Select(ra => ra.Priority).DefaultIfEmpty(0).Max() + 1;
                // Priority example: group-type assignments with priorities 2 and 5 give 6, and
                // with none, DefaultIfEmpty(0) gives 1. Every given group then gets its own
                // relation to the role, added to both the assignment and the flat list.
                foreach (GroupRef groupGuid in groupGuids)
                {
                    GroupRoleRelation relation = new GroupRoleRelation()
                        {
                            Guid = Guid.NewGuid().ToString(),
                            Role = role,
                            Group = groupGuid
                        };
                    newAssignment.GroupRoleRelations.Add(relation);
                    GroupRoleRelations.Add(relation);
                }
                RoleAssignments.Add(newAssignment);
            }
            else
            {
                // An assignment may have no relation list, so one is created here and the lookups
                // below can run.
                if (roleAssignment.GroupRoleRelations == null)
                {
                    roleAssignment.GroupRoleRelations = new List<GroupRoleRelation>();
                }

                // We fix groups with same guid but different name/dname
                IEnumerable<GroupRef> distinctGroups = roleAssignment.GroupRoleRelations.Select(grr => grr.Group).GroupBy(grr => grr.GroupGuid).Select(g => g.First());

                // Add the specified specified groups to the assignment
                foreach (GroupRef groupGuid in groupGuids)
                {
                    // This check is case-sensitive and ignores the role. A group already present
                    // with exactly the same GroupGuid is skipped even when a different role is
                    // being added, so the steps below run only for new groups or for ones whose
                    // stored Guid differs in letter case.
                    if (roleAssignment.GroupRoleRelations.FirstOrDefault(grr => grr.Group.GroupGuid.Equals(groupGuid.GroupGuid)) == null)
                    {
                        // distinctGroups is re-enumerated here, so it also sees relations added
                        // earlier in this loop. Example: stored group "ABC" with role R1, then R2
                        // given with "abc": the check above passes, this finds "ABC", and the new
                        // relation reuses that stored GroupRef.
                        GroupRef existingGroups = distinctGroups.FirstOrDefault(dg => dg.GroupGuid.Equals(groupGuid.GroupGuid, StringComparison.InvariantCultureIgnoreCase));

                        // Don't add relations with same role - group combination
                        if (roleAssignment.GroupRoleRelations.FirstOrDefault(grr => grr.Role.Guid.Equals(roleGuid, StringComparison.InvariantCultureIgnoreCase) &&
                                grr.Group.GroupGuid.Equals(groupGuid.GroupGuid, StringComparison.InvariantCultureIgnoreCase)) == null)
                        {
                            GroupRoleRelation relation = new GroupRoleRelation()
                            {
                                Guid = Guid.NewGuid().ToString(),
                                Role = role,
                                Group = existingGroups != null ? existingGroups : groupGuid
                            };

                            roleAssignment.GroupRoleRelations.Add(relation);
                            // EntityChanged is set only in this branch; a newly built assignment
                            // is not flagged here.
                            roleAssignment.EntityChanged = true;
                            GroupRoleRelations.Add(relation);
                        }
                    }
                }
            }
            // When an existing assignment was found, the same object is passed back in.
            // UpdateRoleAssignment then removes its relations from the flat list and adds them all
            // again, so relations added above end up there once, and the assignment moves to the
            // end of RoleAssignments.
            UpdateRoleAssignment(roleAssignment);
        }

        public RoleAssignment FindRoleAssignmentByGuid(string roleAssignmentGuid)
        {
            if (String.IsNullOrEmpty(roleAssignmentGuid))
            {
                Logger.Warn("FindRoleAssignmentByGuid: roleAssignmentGuid must not be null or empty", CAT);
                return null;
            }

            // Guids are compared ignoring case; a stored assignment without a Guid simply doesn't
            // match.
            return RoleAssignments.FirstOrDefault(ra => roleAssignmentGuid.Equals(ra.Guid, StringComparison.InvariantCultureIgnoreCase));
        }

        public void UpdateRoleAssignment(RoleAssignment roleAssignment)
        {
            if (roleAssignment == null)
            {
                Logger.Warn("UpdateRoleAssignment: roleAssignment cannot be null", CAT);
                return;
            }

            // The Guid match is case-sensitive. On a hit, the flat list loses the old assignment's
            // relations and gains the new one's, so both assignments need a non-null relation
            // list.
            RoleAssignment existingAssignment = RoleAssignments.FirstOrDefault(ado => ado.Guid.Equals(roleAssignment.Guid));
            if (existingAssignment != null)
            {
                RoleAssignments.Remove(existingAssignment);
                existingAssignment.GroupRoleRelations.ForEach(grr => GroupRoleRelations.Remove(grr));
                RoleAssignments.Add(roleAssignment);
                GroupRoleRelations.AddRange(roleAssignment.GroupRoleRelations);
            }
            else
            {
                Logger.Warn("UpdateRoleAssignment: Role assignment with GUID [{0}] not found", CAT, roleAssignment.Guid);
            }
        }

        public void UpdateManyRoleAssignments(IEnumerable<RoleAssignment> pRoleAssignments)
        {
            if (pRoleAssignments == null)
            {
                Logger.Warn("UpdateManyRoleAssignments: roleAssignments cannot be null", CAT);
                return;
            }

            // Each item is handled by UpdateRoleAssignment, so unknown Guids and null items only
            // log.
            foreach (RoleAssignment roleAssignment in pRoleAssignments)
            {
                UpdateRoleAssignment(roleAssignment);
            }
        }

        public void RemoveRoleAssignment(RoleAssignment roleAssignment)
        {
            if (roleAssignment == null)
            {
                Logger.Warn("RemoveRoleAssignment: roleAssignment cannot be null", CAT);
                return;
            }

            // The relations also leave the flat list, so GroupRoleRelations holds none from an
            // assignment that is gone.
            RoleAssignments.Remove(roleAssignment);
            roleAssignment.GroupRoleRelations.ForEach(grr => GroupRoleRelations.Remove(grr));
        }

        public void RemoveRoleAssignment(String assignmentGuid)
        {
            if (String.IsNullOrEmpty(assignmentGuid))
            {
                Logger.Warn("RemoveRoleAssignment: assignmentGuid must not be null or empty", CAT);
                return;
            }

            RoleAssignment roleAssignment = RoleAssignments.FirstOrDefault(ra => ra.Guid.Equals(assignmentGuid, StringComparison.InvariantCultureIgnoreCase));
            if (roleAssignment != null)
            {
                RoleAssignments.Remove(roleAssignment);
            }
        }

        public void AddRelation(GroupRoleRelation relation)
        {
            if (relation == null)
            {
                Logger.Warn("AddRelation: relation cannot be null", CAT);
                return;
            }

            // Duplicates are detected by non-empty Guid, ignoring case. The relation goes into the
            // flat list only and is attached to no assignment, so GetPermissions and the other
            // assignment queries don't see it.
            if (GroupRoleRelations.FirstOrDefault(r => !String.IsNullOrEmpty(r.Guid) && r.Guid.Equals(relation.Guid, StringComparison.InvariantCultureIgnoreCase)) == null)
            {
                GroupRoleRelations.Add(relation);
            }
        }

        public void UpdateRelation(GroupRoleRelation relation)
        {
            if (relation == null)
            {
                Logger.Warn("UpdateRelation: relation cannot be null", CAT);
                return;
            }

            // The match is case-sensitive. The replacement goes into the flat list only, so an
            // assignment keeps whatever relation object it already held.
            GroupRoleRelation existingRelation = GroupRoleRelations.FirstOrDefault(r => r.Guid.Equals(relation.Guid));
            if (existingRelation != null)
            {
                GroupRoleRelations.Remove(existingRelation);
                GroupRoleRelations.Add(relation);
            }
            else
            {
                Logger.Warn("UpdateRelation: relation with GUID [{0}] not found", CAT, relation.Guid);
            }
        }

        public void RemoveRelation(GroupRoleRelation relation)
        {
            if (relation == null)
            {
                Logger.Warn("RemoveRelation: relation cannot be null", CAT);
                return;
            }

            // Only the flat list changes; assignments holding this relation keep it.
            GroupRoleRelations.Remove(relation);
        }

        public void RemoveRelation(String relationGuid)
        {
            if (String.IsNullOrEmpty(relationGuid))
            {
                Logger.Warn("RemoveRelation: relationGuid must not be null or empty", CAT);
                return;
            }

            GroupRoleRelation relation = GroupRoleRelations.FirstOrDefault(r => r.Guid.Equals(relationGuid, StringComparison.InvariantCultureIgnoreCase));
            if (relation != null)
            {
                GroupRoleRelations.Remove(relation);
            }
            // GetPermissions reads each assignment's own relations, so the relation leaves those too.
            RoleAssignments.ForEach(ra => ra.GroupRoleRelations.RemoveAll(r => relationGuid.Equals(r.Guid, StringComparison.InvariantCultureIgnoreCase)));
        }

        public List<RoleAssignment> GetRoleAssignmentsForGroup(string groupGuid)
        {
            // An assignment qualifies when any of its relations points at the group, ignoring
            // case. Relations with no group or an empty GroupGuid are passed over.
            var res = RoleAssignments.Where(ra => ra.GroupRoleRelations != null && ra.GroupRoleRelations.Any(grr => grr.Group != null && !String.IsNullOrEmpty(grr.Group.GroupGuid) && grr.Group.GroupGuid.Equals(groupGuid, StringComparison.InvariantCultureIgnoreCase)));
            var res2 = new List<RoleAssignment>();
            foreach (var ra in res)
            {
                // Each result is a new RoleAssignment built from the stored one, and its relation
                // list is then trimmed to relations for groupGuid. Example: an assignment with
                // relations to G1 and G2, queried for G1, comes back with just the G1 relation.
                RoleAssignment assignment = new RoleAssignment(ra);
                assignment.GroupRoleRelations.RemoveAll(grr => !grr.Group.GroupGuid.Equals(groupGuid, StringComparison.InvariantCultureIgnoreCase));
                res2.Add(assignment);
            }
            return res2;
        }

        public List<String> GetPermissions(string objectGuid)
        {
            List<String> perms = new List<String>();
            // Output strings are the group Guid, a tab, then the permission name. Example: a
            // relation to group G1 whose Operations role holds ViewGroups yields G1, tab,
            // ViewGroups. Duplicates are kept, and roles of any other type add nothing.
            foreach (RoleAssignment ra in RoleAssignments.Where(ra => ra.ObjectGuid.Equals(objectGuid, StringComparison.InvariantCultureIgnoreCase)))
            {
                foreach (GroupRoleRelation grr in ra.GroupRoleRelations)
                {
                    String groupGuid = grr.Group.GroupGuid;
                    if (grr.Role.RoleType == RoleType.Platform)
                    {
                        // Cast requires a Platform role to hold only PlatformPermission items,
                        // since any other element throws InvalidCastException. The same holds for
                        // Operations roles and OperationsPermission below.
                        foreach (PlatformPermission p in grr.Role.Permissions.Cast<PlatformPermission>())
                        {
                            perms.Add(String.Format("{0}\t{1}", groupGuid, p.PermissionType.ToString()));
                        }
                    }
                    if (grr.Role.RoleType == RoleType.Operations)
                    {
                        foreach (OperationsPermission p in grr.Role.Permissions.Cast<OperationsPermission>())
                        {
                            perms.Add(String.Format("{0}\t{1}", groupGuid, p.PermissionType.ToString()));
                        }
                    }
                }
            }
            return perms;
        }

        public Dictionary<int, String> GetGroupsWithRoleAssignments()
        {
            // Only group-type assignments count. The result maps each Priority to the group
            // object's Guid, with entries added in ascending Priority order. Example: priorities 3
            // and 1 with Guids X and Y give 1 to Y and 3 to X.
            List<RoleAssignment> raList = RoleAssignments.Where(ra => ra.AdObjectType == ADObjectType.Group).ToList();
            raList.Sort((ra1, ra2) => ra1.Priority.CompareTo(ra2.Priority));
            return raList.ToDictionary(ra => ra.Priority, ra => ra.ObjectGuid);
        }

        public List<String> GetOwnersForPermission(PlatformPermissionType permission, ADObjectType objectType)
        {
            // Returns the ObjectGuid of each assignment of objectType that has a Platform relation
            // whose role includes the permission, whatever group that relation targets. The
            // is-check skips permission items of other types instead of failing.
            return RoleAssignments.Where(ra => ra.AdObjectType == objectType)
                                  .Where(ra => ra.GroupRoleRelations.Any(grr => grr.Role.RoleType == RoleType.Platform && grr.Role.Permissions.Any(p => p is PlatformPermission && ((PlatformPermission)p).PermissionType == permission))).Select(ra => ra.ObjectGuid).ToList();
        }

        public List<String> GetOwnersForPermission(OperationsPermissionType permission, String groupGuid, ADObjectType objectType)
        {
            // Like the platform overload, but a relation counts only when its role is Operations,
            // holds the permission and targets groupGuid ignoring case, so ownership here is per
            // group.
            return RoleAssignments.Where(ra => ra.AdObjectType == objectType)
                .Where(ra => ra.GroupRoleRelations.Any(grr =>
                                                       {
                                                           if (grr.Role.RoleType == RoleType.Operations)
                                                           {
                                                               return grr.Role.Permissions.Any(p => p is OperationsPermission && ((OperationsPermission)p).PermissionType == permission) && grr.Group.GroupGuid.Equals(groupGuid, StringComparison.InvariantCultureIgnoreCase);
                                                           }
                                                           return false;
                                                       })).Select(ra => ra.ObjectGuid).ToList();
        }

        public bool ExistsAssignmentWithRbacPermission()
        {
            // Returns true if any assignment holds a Platform relation granting
            // ConfigureRolesAndPermissions; an empty RoleAssignments gives false. Cast is used
            // here, so a Platform role must hold only PlatformPermission items.
            return RoleAssignments.Any(ra => ra.GroupRoleRelations.Any(grr => grr.Role.RoleType == RoleType.Platform && grr.Role.Permissions.Cast<PlatformPermission>().Any(p => p.PermissionType == PlatformPermissionType.ConfigureRolesAndPermissions)));
        }


        /*
         * Returns every operations permission for each classified group
         * and every platform permission.
         */
        public List<String> GetFailSafePermissions(CSGroups groups)
        {
            List<String> perms = new List<String>();
            
            // Except also removes duplicate groups by default equality. The unclassified group is
            // matched by Guid ignoring case.
            foreach (Group group in groups.Groups.Except(groups.Groups.FindAll(g => g.Guid.Equals(Group.UNCLASSIFIED_GRP_GUID, StringComparison.InvariantCultureIgnoreCase))))
            {
                foreach (OperationsPermissionType permission in Enum.GetValues(typeof(OperationsPermissionType)))
                {
                    // Strings use the same group-tab-permission format as GetPermissions. Example:
                    // two classified groups, N operations permission types and M platform types
                    // give 2N + M strings.
                    perms.Add(String.Format("{0}\t{1}", group.Guid, permission.ToString()));
                }
            }

            foreach (PlatformPermissionType permission in Enum.GetValues(typeof(PlatformPermissionType)))
            {
                // Platform permissions are listed under the dummy group Guid, which
                // AddRoleAssignment also uses for assignments given no group.
                perms.Add(String.Format("{0}\t{1}", PLATFORM_ROLE_DUMMY_GROUP_GUID, permission.ToString()));
            }
            return perms;
        }

        public List<String> GetUserDevicesForPermission(string userGuid, IEnumerable<string> userGroupsGuid, OperationsPermissionType permission, CSDevices devices)
        {
            List<string> deviceNames = new List<string>();

            // The user's own Guid and each of its group Guids are all tried as assignment owners.
            // A null group list means only the user's Guid is checked.
            List<string> effectiveGuidList = new List<string>();
            effectiveGuidList.Add(userGuid);
            if (userGroupsGuid != null)
            {
                effectiveGuidList.AddRange(userGroupsGuid);
            }

            foreach (RoleAssignment ra in RoleAssignments.FindAll(ra => effectiveGuidList.Any(grGuid => ra.ObjectGuid.Equals(grGuid, StringComparison.InvariantCultureIgnoreCase))))
            {
                // A relation qualifies when its role holds the operations permission, whatever its
                // RoleType; OfType skips other permission items. Devices are those whose
                // ParentGuid equals the relation's group Guid, ignoring case.
                foreach (GroupRoleRelation relation in ra.GroupRoleRelations.Where(grr => grr.Role.Permissions.OfType<OperationsPermission>().Any(perm => perm.PermissionType == permission)))
                {
                    // Names are appended as found, so a device reached through several relations
                    // or assignments appears more than once.
                    deviceNames.AddRange(
                        devices.Devices.Where(d => d.ParentGuid.Equals(relation.Group.GroupGuid, StringComparison.InvariantCultureIgnoreCase))
                            .Select(d => d.FriendlyName)
                        );
                }

            }

            return deviceNames;
        }

        public List<Group> GetAccessibleGroupsForUser(String objectGuid, CSGroups groups)
        {
            // Find role assignment for objectGuid
            RoleAssignment roleAssignment = RoleAssignments.Find(ra => ra.ObjectGuid.Equals(objectGuid, StringComparison.InvariantCultureIgnoreCase));
            // Only the first assignment for objectGuid is read. With none, the result is an empty
            // list.
            if (roleAssignment == null)
            {
                return new List<Group>();
            }

            // Keeps relations whose Operations role holds ViewGroups. The as-cast needs every
            // permission in such a role to be an OperationsPermission.
            IEnumerable<string> accessibleGroupGuids = roleAssignment.GroupRoleRelations.Where(grr => grr.Role.RoleType == RoleType.Operations &&
                grr.Role.Permissions.Find(p => (p as OperationsPermission).PermissionType == OperationsPermissionType.ViewGroups) != null)
                .Select(grr => grr.Group.GroupGuid);

            List<Group> accessibleGroups = new List<Group>();
            foreach (string accessibleGroupGuid in accessibleGroupGuids)
            {
                // Group Guids not known to groups are skipped, and a group reached through two
                // relations is added twice.
                Group accessibleGroup = groups.FindGroup(accessibleGroupGuid);
                if(accessibleGroup != null)
                {
                    accessibleGroups.Add(accessibleGroup);
                }
            }

            return accessibleGroups;
        }
    }
}
