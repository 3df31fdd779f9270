using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.RBAC;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace LANDETRO.SEP.Core.ConfigurationService.Dal.Repositories
{
    /// <summary>
    /// Repository class that manages <see cref="Role"/>, <see cref="Permission"/>, <see cref="RoleAssignment"/> related operations in the CS database.
    /// </summary>
    public class RbacRepository : IDisposable, IRbacRepository
    {
        /// <summary>
        /// This is shared by every operation. Pending changes from any method with commit set to
        /// false are saved by whichever SaveChanges runs next.
        /// </summary>
        private CsDbContext context;

        // Location category name for logging
        private const string CAT = "ConfigurationDal";

        /// <summary>
        /// Creates a new instance of the <see cref="RbacRepository"/> given the database context
        /// </summary>
        /// <param name="ctx">Database context</param>
        public RbacRepository(CsDbContext ctx)
        {
            context = ctx;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="RbacRepository"/> given the connection string
        /// </summary>
        /// <param name="connectionString">Database connection string</param>
        public RbacRepository(string connectionString)
        {
            // The repository creates this context itself and releases it in Dispose.
            context = new CsDbContext(connectionString);
        }

        /// <summary>
        /// Adds a role to CS database
        /// </summary>
        /// <param name="role">Role to add</param>
        public void AddRole(Role role)
        {
            if (role == null)
            {
                Logger.Warn("AddRole: role cannot be null", CAT);
                return;
            }

            Logger.Info("AddRole: Adding role with GUID [{0}]", CAT, role.Guid);
            context.Roles.Add(role);
            context.SaveChanges();
        }

        /// <summary>
        /// Adds multiple roles to CS database
        /// </summary>
        /// <param name="roles">Roles to add</param>
        public void AddRoles(IEnumerable<Role> roles)
        {
            Logger.Info("AddRoles: Adding multiple roles", CAT);

            if (roles == null)
            {
                Logger.Warn("AddRoles: roles cannot be null", CAT);
                return;
            }

            context.Roles.AddRange(roles);
            context.SaveChanges();
        }

        /// <summary>
        /// Finds role in CS database given role GUID
        /// </summary>
        /// <param name="roleGuid">Role GUID</param>
        /// <returns>Role found in database (null when not found)</returns>
        public Role FindRoleByGuid(string roleGuid)
        {
            Logger.Info("FindRoleByGuid: Looking for role with GUID [{0}]", CAT, roleGuid);

            if (string.IsNullOrEmpty(roleGuid))
            {
                Logger.Warn("FindRoleByGuid: roleGuid must not be null or empty", CAT);
                return null;
            }

            // The whole role table with permissions is loaded and filtered in memory. The GUID
            // match ignores case, and calling Equals on roleGuid means a role with a null Guid
            // does not throw.
            return GetFullRoles().FirstOrDefault(r => roleGuid.Equals(r.Guid, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Gets all roles from CS database
        /// </summary>
        /// <returns>Array of Role objects</returns>
        public IEnumerable<Role> GetAllRoles()
        {
            Logger.Info("GetAllRoles: Retrieving all roles from the database", CAT);
            return GetFullRoles();
        }

        /// <summary>
        /// Updates role found in DB having the same GUID as <paramref name="role"/> 
        /// </summary>
        /// <param name="role">Role to update</param>
        /// <param name="commit">Whether to save DB changes or not (caller must make sure to save changes in the context).</param>
        public void UpdateRole(Role role, bool commit = true)
        {
            Logger.Info("UpdateRole: Updating role with GUID [{0}]", CAT, role.Guid);

            // The match runs in memory over every role, ignoring case. Two stored roles whose
            // GUIDs differ only in case make SingleOrDefault throw. The role argument must not be
            // null, since its Guid is read in the log line above.
            Role r = GetFullRoles().SingleOrDefault(i => i.Guid.Equals(role.Guid, StringComparison.InvariantCultureIgnoreCase));
            if (r != null)
            {
                // Copy the incoming values onto the tracked entity so the context records the
                // changes against r, not against the detached argument.
                context.UpdateNavigationProperty(r, role);                
                // The permission collection is synchronised as a separate step after the role's
                // own properties.
                context.UpdateComplexNavigationProperty(r.Permissions, role.Permissions, false);

                // When commit is false, changes stay pending in the shared context until the
                // caller calls SaveChanges.
                if (commit)
                {
                    context.SaveChanges();
                }
            }
            else
            {
                Logger.Warn("UpdateRole: Role with GUID {0} not found in database", CAT, role.Guid);
            }
        }

        /// <summary>
        /// Updates roles found in DB using the provided array of <paramref name="roles"/>
        /// </summary>
        /// <param name="roles">Roles to update</param>
        public void UpdateRoles(IEnumerable<Role> roles)
        {
            Logger.Info("UpdateRoles: Updating multiple roles", CAT);

            // Each role is updated without saving, so the whole batch is written by the one
            // SaveChanges below. A role that is not found is only logged and does not stop the
            // batch. A null roles argument throws here.
            foreach (Role role in roles)
            {
                UpdateRole(role, false);
            }

            context.SaveChanges();
        }

        /// <summary>
        /// Removes a role from the database
        /// </summary>
        /// <param name="role">Role to remove</param>
        public void RemoveRole(Role role)
        {
            Logger.Info("RemoveRole: Removing role with GUID [{0}]", CAT, role.Guid);

            // A false return is treated as "not found" and only logged. The call throws when role
            // is null, because role.Guid is read above.
            if (!context.RemoveEntity(role, true))
            {
                Logger.Warn("RemoveRole: Role with GUID [{0}] was not found in database", CAT, role.Guid);
            }
        }

        /// <summary>
        /// Gets all roles including the entire permission hierarchy
        /// </summary>
        public virtual List<Role> GetFullRoles()
        {
            // Permissions are loaded eagerly so callers can read them without further queries. The
            // list is a fresh snapshot on each call.
            return context.Roles.Include(r => r.Permissions).ToList();
        }

        /// <summary>
        /// Adds a permission to CS database
        /// </summary>
        /// <param name="permission">Permission to add</param>
        public void AddPermission(Permission permission)
        {
            if (permission == null)
            {
                Logger.Warn("AddPermission: permission cannot be null", CAT);
                return;
            }

            Logger.Info("AddPermission: Adding permission with GUID [{0}]", CAT, permission.Guid);
            context.Permissions.Add(permission);
            context.SaveChanges();
        }

        /// <summary>
        /// Adds multiple permissions to CS database
        /// </summary>
        /// <param name="permissions">Permissions to add</param>
        public void AddPermissions(IEnumerable<Permission> permissions)
        {
            Logger.Info("AddPermissions: Adding multiple permissions", CAT);

            if (permissions == null)
            {
                Logger.Warn("AddPermissions: permissions cannot be null", CAT);
                return;
            }

            context.Permissions.AddRange(permissions);
            context.SaveChanges();
        }

        /// <summary>
        /// Finds permission in CS database given permission GUID
        /// </summary>
        /// <param name="permissionGuid">Permission GUID</param>
        /// <returns>Permission found in database (null when not found)</returns>
        public Permission FindPermissionByGuid(string permissionGuid)
        {
            Logger.Info("FindPermissionByGuid: Looking for permission with GUID [{0}] ", CAT, permissionGuid);

            if (string.IsNullOrEmpty(permissionGuid))
            {
                Logger.Warn("FindPermissionByGuid: permissionGuid must not be null or empty", CAT);
                return null;
            }

            // The lookup enumerates every permission and compares in memory, ignoring case.
            return GetAllPermissions().FirstOrDefault(p => permissionGuid.Equals(p.Guid, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Gets all permissions from CS database
        /// </summary>
        /// <returns>Array of <see cref="Permission" /> objects</returns>
        public IEnumerable<Permission> GetAllPermissions()
        {
            Logger.Info("GetAllPermissions: Retrieving all permissions from the database", CAT);
            // This returns an unexecuted query. It hits the database each time it is enumerated,
            // and each time it brings the related roles with it.
            return context.Permissions.Include(p => p.Roles);
        }

        /// <summary>
        /// Updates permission found in DB having the same GUID as <paramref name="permission"/> 
        /// </summary>
        /// <param name="permission">Permission to update</param>
        /// <param name="saveChanges">Need to save changes?</param>
        public void UpdatePermission(Permission permission, bool saveChanges = true)
        {
            Logger.Info("UpdatePermission: Updating permission with GUID [{0}]", CAT, permission.Guid);
            // Unlike UpdateRole, this lookup runs against the Permissions set, not a preloaded
            // list. The permission argument must not be null.
            Permission p = context.Permissions.SingleOrDefault(i => i.Guid.Equals(permission.Guid, StringComparison.InvariantCultureIgnoreCase));

            if (p != null)
            {
                context.UpdateNavigationProperty(p, permission);
                // With saveChanges false, UpdatePermissions saves the whole batch once.
                if (saveChanges)
                {
                    context.SaveChanges();
                }
            }
            else
            {
                Logger.Warn("UpdatePermission: Permission with GUID [{0}] was not found in database", CAT, permission.Guid);
            }
        }

        /// <summary>
        /// Updates permissions found in DB using the provided array of <paramref name="permissions"/>
        /// </summary>
        /// <param name="permissions">Permissions to update</param>
        public void UpdatePermissions(IEnumerable<Permission> permissions)
        {
            Logger.Info("UpdatePermissions: Updating multiple permissions", CAT);

            foreach (Permission p in permissions)
            {
                UpdatePermission(p, false);
            }

            context.SaveChanges();
        }

        /// <summary>
        /// Removes a permission from the database
        /// </summary>
        /// <param name="permission">Permission to remove</param>
        public void RemovePermission(Permission permission)
        {
            Logger.Info("RemovePermission: Removing permission with GUID [{0}]", CAT, permission.Guid);

            if (!context.RemoveEntity(permission, true))
            {
                Logger.Warn("RemovePermission: Permission with GUID [{0}] was not found in database", CAT, permission.Guid);
            }
        }

        /// <summary>
        /// Adds a role assignment to CS database
        /// </summary>
        /// <param name="roleAssignment">Role assignment to add</param>
        public void AddRoleAssignment(RoleAssignment roleAssignment)
        {
            Logger.Info("AddRoleAssignment: Adding role assignment", CAT);

            if (roleAssignment == null)
            {
                Logger.Warn("AddRoleAssignment: roleAssignment cannot be null", CAT);
                return;
            }

            context.RoleAssignments.Add(roleAssignment);
            context.SaveChanges();
        }

        /// <summary>
        /// Adds multiple role assignments to CS database
        /// </summary>
        /// <param name="roleAssignments">Role assignments to add</param>
        public void AddRoleAssignments(IEnumerable<RoleAssignment> roleAssignments)
        {
            Logger.Info(">> AddRoleAssignments: Adding multiple role assignments", CAT);

            if (roleAssignments == null)
            {
                Logger.Warn("AddRoleAssignments: roleAssignments cannot be null", CAT);
                return;
            }

            // Each relation's role is swapped for the instance the context already tracks, found
            // by GUID ignoring case. Otherwise adding the graph would mark the incoming role as
            // new and insert it again. A role with no match is left as given and is inserted along
            // with the relation.
            foreach (RoleAssignment ra in roleAssignments)
            {
                foreach (GroupRoleRelation grr in ra.GroupRoleRelations)
                {
                    // This reads grr.Role.Guid, so every relation must carry a role.
                    Role r = context.Roles.FirstOrDefault(r2 => r2.Guid.Equals(grr.Role.Guid, StringComparison.InvariantCultureIgnoreCase));
                    if (r != null)
                    {
                        grr.Role = r;
                    }
                }

                // Relations are added before their assignments. Adding the assignments afterwards
                // does not add these tracked relations a second time.
                context.GroupRoleRelations.AddRange(ra.GroupRoleRelations);
            }

            context.RoleAssignments.AddRange(roleAssignments);
            // All assignments and their relations are written in one SaveChanges.
            context.SaveChanges();
        }

        /// <summary>
        /// Finds role assignment in database given the role assignment GUID
        /// </summary>
        /// <param name="roleAssignmentGuid">Role assignment GUID</param>
        /// <returns>Role assignment found in database (null when not found)</returns>
        public RoleAssignment FindRoleAssignmentByGuid(string roleAssignmentGuid)
        {
            Logger.Info("FindRoleAssignmentByGuid: Looking for role assignment with GUID [{0}]", CAT, roleAssignmentGuid);

            if (string.IsNullOrEmpty(roleAssignmentGuid))
            {
                Logger.Warn("FindRoleAssignmentByGuid: roleAssignmentGuid must not be null or empty", CAT);
                return null;
            }

            // Every assignment with its full relation graph is loaded before the GUID is matched
            // in memory.
            return GetAllRoleAssignments().FirstOrDefault(ra => roleAssignmentGuid.Equals(ra.Guid, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Gets all role assignments from CS database
        /// </summary>
        /// <returns>Array of <see cref="RoleAssignment" /> objects</returns>
        public IEnumerable<RoleAssignment> GetAllRoleAssignments()
        {
            Logger.Info(">> GetAllRoleAssignments: Retrieving all role assignments from the database", CAT);

            // This is deferred, like GetAllPermissions. When enumerated, it loads the relations
            // together with their groups, roles and the roles' permissions.
            return context.RoleAssignments
                    .Include(ra => ra.GroupRoleRelations)
                    .Include(ra => ra.GroupRoleRelations.Select(grr => grr.Group))
                    .Include(ra => ra.GroupRoleRelations.Select(grr => grr.Role))
                    .Include(ra => ra.GroupRoleRelations.Select(grr => grr.Role.Permissions));
        }

        /// <summary>
        /// Gets all group-role relationships from CS database
        /// </summary>
        /// <returns>Array of <see cref="GroupRoleRelation" /> objects</returns>
        public IEnumerable<GroupRoleRelation> GetAllGroupRoleRelations()
        {
            Logger.Info(">> GetAllGroupRoleRelations", CAT);

            // This is deferred. Each relation comes with its group, role and the role's
            // permissions.
            return context.GroupRoleRelations
                .Include(grr => grr.Group)
                .Include(grr => grr.Role)
                .Include(grr => grr.Role.Permissions);
        }

        /// <summary>
        /// Updates role assignment found in DB having the same GUID as <paramref name="roleAssignment"/> 
        /// </summary>
        /// <param name="roleAssignment">Role assignment to update</param>
        /// <param name="commit">Whether to save DB changes or not (caller must make sure to save changes in the context).</param>
        public void UpdateRoleAssignment(RoleAssignment roleAssignment, bool commit)
        {
            // The suffix appears only when the commit is left to the caller.
            Logger.Info("UpdateRoleAssignment: Updating role assignment with GUID [{0}]{1}", CAT, roleAssignment.Guid, commit ? string.Empty : " - leaving database commit up to the caller");

            // The roleAssignment argument must not be null. A second stored assignment whose GUID
            // differs only in case makes SingleOrDefault throw.
            RoleAssignment existing = context.RoleAssignments.SingleOrDefault(ra => ra.Guid.Equals(roleAssignment.Guid, StringComparison.InvariantCultureIgnoreCase));

            if (existing != null)
            {
                context.UpdateNavigationProperty(existing, roleAssignment);

                // Relations are reconciled only when both sides have a collection. A null incoming
                // collection leaves the stored relations untouched.
                if (roleAssignment.GroupRoleRelations != null && existing.GroupRoleRelations != null)
                {
                    // The list is copied with ToList first, because removing from the collection
                    // it is enumerating would throw. Matching uses GroupRoleRelation.Equals, not
                    // the GUID.
                    existing.GroupRoleRelations.Where(grr => !roleAssignment.GroupRoleRelations.Contains(grr)).ToList().ForEach(relation =>
                        {                            
                            existing.GroupRoleRelations.Remove(relation);
                            // The relation is removed from the set as well as the collection, so
                            // it is deleted rather than just detached from the assignment.
                            context.GroupRoleRelations.Remove(relation);
                        });

                    foreach (GroupRoleRelation relation in roleAssignment.GroupRoleRelations)
                    {
                        // Throws if more than one stored relation equals the incoming one.
                        GroupRoleRelation relationInDb = existing.GroupRoleRelations.SingleOrDefault(grr => grr.Equals(relation));
                        if (relationInDb == null && existing.GroupRoleRelations != null)
                        {
                            // The group is reused only if it is already linked to this assignment,
                            // matched by GroupGuid ignoring case. Any other group stays as given
                            // on the relation.
                            GroupRef g = existing.GroupRoleRelations.Select(grr2 => grr2.Group).FirstOrDefault(g2 => g2.GroupGuid.Equals(relation.Group.GroupGuid, StringComparison.InvariantCultureIgnoreCase));
                            // The role is swapped for the tracked instance so it is not inserted
                            // again. Without a match, the incoming role is kept.
                            Role r = context.Roles.FirstOrDefault(r2 => r2.Guid.Equals(relation.Role.Guid, StringComparison.InvariantCultureIgnoreCase));

                            if (g != null) 
                            {
                                relation.Group = g;
                            }
                            if (r != null)
                            {
                                relation.Role = r;
                            }

                            // Only relations with no equal stored counterpart are added. Ones
                            // already present keep their stored instance.
                            existing.GroupRoleRelations.Add(relation);
                        }
                    }
                }

                if (commit)
                {
                    context.SaveChanges();
                }
            }
            else
            {
                Logger.Warn("UpdateRoleAssignment: Role assignment with GUID [{0}] was not found in database", CAT, roleAssignment.Guid);
            }
        }

        /// <summary>
        /// Updates role assignments found in DB using the provided array of <paramref name="roleAssignments"/>
        /// </summary>
        /// <param name="roleAssignments">Role assignments to update</param>
        public void UpdateRoleAssignments(IEnumerable<RoleAssignment> roleAssignments)
        {
            // Each assignment is updated without saving, and the single SaveChanges below writes
            // the batch. A null argument throws.
            foreach (RoleAssignment ra in roleAssignments)
            {
                UpdateRoleAssignment(ra, false);
            }

            context.SaveChanges();
        }

        /// <summary>
        /// Removes a role assignment from the database
        /// </summary>
        /// <param name="roleAssignment">Role assignment to remove</param>
        public void RemoveRoleAssignment(RoleAssignment roleAssignment)
        {
            Logger.Info("RemoveRoleAssignment: Removing role assignment with GUID [{0}]", CAT, roleAssignment.Guid);

            if (!context.RemoveEntity(roleAssignment, true))
            {
                Logger.Warn("RemoveRoleAssignment: Role assignment with GUID [{0}] was not found in database", CAT, roleAssignment.Guid);
            }
        }

        /// <summary>
        /// Removes a relationship between a group and a role from the database
        /// </summary>
        /// <param name="relation">Relationship to remove</param>
        public void RemoveGroupRoleRelation(GroupRoleRelation relation)
        {
            Logger.Info("RemoveGroupRoleRelation: Removing group-role relation with GUID [{0}]", CAT, relation.Guid);

            if (!context.RemoveEntity(relation, true))
            {
                Logger.Warn("RemoveGroupRoleRelation: Relation with GUID [{0}] was not found in database", CAT, relation.Guid);
            }
        }

        /// <summary>
        /// Removes a group reference from the database
        /// </summary>
        /// <param name="groupRef">Group reference to remove from the database</param>
        public void RemoveGroupRef(GroupRef groupRef)
        {
            Logger.Info("RemoveGroupRef: Removing group reference for group with GUID [{0}]", CAT, groupRef.GroupGuid);

            if (!context.RemoveEntity(groupRef, true))
            {
                Logger.Warn("RemoveGroupRef: Group reference with GUID [{0}] was not found in database", CAT, groupRef.Guid);
            }
        }

        /// <summary>
        /// Finds group-role relation by GUID
        /// </summary>
        /// <param name="relationGuid">Relation GUID</param>
        public GroupRoleRelation FindRelationByGuid(string relationGuid)
        {
            Logger.Info("FindRelationByGuid: Looking for group-role relation with GUID [{0}]", CAT, relationGuid);

            if (string.IsNullOrEmpty(relationGuid))
            {
                Logger.Warn("FindRelationByGuid: relationGuid must not be null or empty", CAT);
                return null;
            }

            // This runs against the GroupRoleRelations set and returns the first GUID match,
            // ignoring case.
            return context.GroupRoleRelations.FirstOrDefault(grr => relationGuid.Equals(grr.Guid, StringComparison.InvariantCultureIgnoreCase));
        }

        #region IDisposable Support

        /// <summary>
        /// The context is disposed even when a caller supplied it through the constructor, so after
        /// disposal that context is no longer usable elsewhere.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && context != null)
            { 
                context.Dispose();
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion    
    }
}
