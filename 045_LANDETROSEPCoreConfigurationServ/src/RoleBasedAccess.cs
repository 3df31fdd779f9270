using System;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ConfigurationService.Base.RBAC;
using LANDETRO.SEP.Core.ConfigurationService.Dal.Repositories;

namespace LANDETRO.SEP.Core.ConfigurationService.Business
{
    /// <summary>
    /// Handles roles, permissions, role assignments, group-role relations and group references
    /// through one owned RBAC repository, and disposes it in Dispose(bool).
    /// </summary>
    public class RoleBasedAccess : IDisposable
    {
        #region Private members
        private IRbacRepository rbacRepository;

        // Log category
        private const string CAT = "ConfigurationValidation";
        #endregion

        #region Constructors
        /// <summary>
        /// Class constructor.
        /// </summary>
        public RoleBasedAccess(IRbacRepository rbacRepo)
        {
            // The repository is stored without a null check, so a null argument only fails at
            // first use.
            this.rbacRepository = rbacRepo;
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        public RoleBasedAccess(string connectionString)
        {
            this.rbacRepository = new RbacRepository(connectionString);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the roles from the database.
        /// </summary>
        public List<Role> Roles
        {
            // Each read builds a new list from the repository; changes to that list are saved only
            // when it is assigned back.
            get { return this.rbacRepository.GetAllRoles().ToList(); }
            set { this.rbacRepository.UpdateRoles(value); }
        }

        /// <summary>
        /// Gets or sets the permissions from the database.
        /// </summary>
        public List<Permission> Permissions
        {
            get { return this.rbacRepository.GetAllPermissions().ToList(); }
            // Assigning writes every permission in the value; there is no null check on this path,
            // unlike UpdatePermissions.
            set { this.rbacRepository.UpdatePermissions(value); }
        }

        /// <summary>
        /// Gets the role assignments from the database.
        /// </summary>
        public List<RoleAssignment> RoleAssignments
        {
            // Read-only: role assignments change only through the add, update and remove methods.
            get { return this.rbacRepository.GetAllRoleAssignments().ToList(); }
        }

        /// <summary>
        /// Gets the group-role relations from the database.
        /// </summary>
        public List<GroupRoleRelation> GroupRoleRelations
        {
            // Read-only: group-role relations here can only be read or removed, never added or
            // updated.
            get { return this.rbacRepository.GetAllGroupRoleRelations().ToList(); }
        }
        #endregion

        #region Methods

        #region Role
        /// <summary>
        /// Adds a role to the database.
        /// </summary>
        /// <param name="role">The role to add.</param>
        public void AddRole(Role role)
        {
            if (role == null)
            {
                Logger.Warn("AddRole: role cannot be null", CAT);
                return;
            }
            this.rbacRepository.AddRole(role);
        }

        /// <summary>
        /// Adds a list of roles to the database.
        /// </summary>
        /// <param name="roles">The list of roles to add.</param>
        public void AddManyRoles(IEnumerable<Role> roles)
        {
            // There is no null check here, unlike AddRole, so a null sequence goes straight to the
            // repository.
            this.rbacRepository.AddRoles(roles);
        }

        /// <summary>
        /// Finds a role with the given GUID.
        /// </summary>
        /// <param name="roleGuid">The GUID of the role to find.</param>
        /// <returns>The role with the given id.</returns>
        public Role FindRoleByGuid(string roleGuid)
        {
            if (String.IsNullOrEmpty(roleGuid))
            {
                Logger.Warn("FindRolebyGuid: roleGuid must not be null or empty", CAT);
                return null;
            }
            return this.rbacRepository.FindRoleByGuid(roleGuid);
        }

        /// <summary>
        /// Updates the role.
        /// </summary>
        /// <param name="role">The role to update.</param>
        public void UpdateRole(Role role)
        {
            if (role == null)
            {
                Logger.Warn("UpdateRole: role cannot be null", CAT);
                return;
            }
            // The true flag is always passed on single updates; the list update, UpdateRoles, has
            // no such flag.
            this.rbacRepository.UpdateRole(role, true);
        }

        /// <summary>
        /// Updates a list of roles.
        /// </summary>
        /// <param name="roles">The list of roles to update.</param>
        public void UpdateRoles(IEnumerable<Role> roles)
        {
            if (roles == null)
            {
                Logger.Warn("UpdateRoles: roles cannot be null", CAT);
                return;
            }
            this.rbacRepository.UpdateRoles(roles);
        }

        /// <summary>
        /// Removes the role from the database
        /// </summary>
        public void RemoveRole(Role role)
        {
            if (role == null)
            {
                Logger.Warn("RemoveRole: role cannot be null", CAT);
                return;
            }
            this.rbacRepository.RemoveRole(role);
        }
        #endregion

        #region Permission
        /// <summary>
        /// Adds a permission to the database.
        /// </summary>
        /// <param name="permission">The permission to add.</param>
        public void AddPermission(Permission permission)
        {
            if (permission == null)
            {
                Logger.Warn("AddPermission: permission cannot be null", CAT);
                return;
            }
            this.rbacRepository.AddPermission(permission);
        }

        /// <summary>
        /// Adds a list of permissions to the database.
        /// </summary>
        /// <param name="permissions">The list of permissions to add.</param>
        public void AddManyPermissions(IEnumerable<Permission> permissions)
        {
            // A null sequence is not checked here and goes straight to the repository.
            this.rbacRepository.AddPermissions(permissions);
        }

        /// <summary>
        /// Finds a permission with the given GUID.
        /// </summary>
        /// <param name="permissionGuid">The GUID of the permission to find.</param>
        /// <returns>The permission with the given GUID.</returns>
        public Permission FindPermissionByGuid(string permissionGuid)
        {
            if (String.IsNullOrEmpty(permissionGuid))
            {
                Logger.Warn("FindPermissionByGuid: permissionGuid must not be null or empty", CAT);
                return null;
            }
            return this.rbacRepository.FindPermissionByGuid(permissionGuid);
        }

        /// <summary>
        /// Updates the given permission.
        /// </summary>
        /// <param name="permission">The permission to update.</param>
        public void UpdatePermission(Permission permission)
        {
            if (permission == null)
            {
                // The log message says role, but the argument checked is the permission.
                Logger.Warn("UpdatePermission: role cannot be null", CAT);
                return;
            }
            this.rbacRepository.UpdatePermission(permission, true);
        }

        /// <summary>
        /// Updates a list of permissions.
        /// </summary>
        /// <param name="permissions">The list of permissions to update.</param>
        public void UpdatePermissions(IEnumerable<Permission> permissions)
        {
            if (permissions == null)
            {
                Logger.Warn("UpdatePermissions: permissions cannot be null", CAT);
                return;
            }
            this.rbacRepository.UpdatePermissions(permissions);
        }

        /// <summary>
        /// Removes the given permission from the database.
        /// </summary>
        public void RemovePermission(Permission permission)
        {
            if (permission == null)
            {
                Logger.Warn("RemovePermission: permission cannot be null", CAT);
                return;
            }
            this.rbacRepository.RemovePermission(permission);
        }
 
        #endregion

        #region Role-Assignment
        /// <summary>
        /// Adds a role assignment to the database.
        /// </summary>
        /// <param name="roleAssignment">The role assignment to add.</param>
        public void AddRoleAssignment(RoleAssignment roleAssignment)
        {
            if (roleAssignment == null)
            {
                Logger.Warn("AddRoleAssignment: roleAssignment cannot be null", CAT);
                return;
            }
            this.rbacRepository.AddRoleAssignment(roleAssignment);
        }

        /// <summary>
        /// Adds a list of role assignments to the database.
        /// </summary>
        /// <param name="roleAssignments">The list of role assignments to add.</param>
        public void AddManyRoleAssignments(IEnumerable<RoleAssignment> roleAssignments)
        {
            // A null sequence is not checked here and goes to the repository unlogged.
            this.rbacRepository.AddRoleAssignments(roleAssignments);
        }

        /// <summary>
        /// Finds a role assignment with the given GUID.
        /// </summary>
        /// <param name="roleAssignmentGuid">The GUID of the role assignment to find.</param>
        /// <returns>The role assignment with the given GUID.</returns>
        public RoleAssignment FindRoleAssignmentByGuid(string roleAssignmentGuid)
        {
            if (String.IsNullOrEmpty(roleAssignmentGuid))
            {
                Logger.Warn("FindRoleAssignmentByGuid: roleAssignmentGuid must not be null or empty", CAT);
                return null;
            }
            return this.rbacRepository.FindRoleAssignmentByGuid(roleAssignmentGuid);
        }

        /// <summary>
        /// Updates the given role assignment.
        /// </summary>
        /// <param name="roleAssignment">The role assignment to update.</param>
        public void UpdateRoleAssignment(RoleAssignment roleAssignment)
        {
            if (roleAssignment == null)
            {
                Logger.Warn("UpdateRoleAssignment: roleAssignment cannot be null", CAT);
                return;
            }
            this.rbacRepository.UpdateRoleAssignment(roleAssignment, true);
        }

        /// <summary>
        /// Updates a list of role assignments.
        /// </summary>
        /// <param name="roleAssignments">The list of role assignments to update.</param>
        public void UpdateRoleAssignments(IEnumerable<RoleAssignment> roleAssignments)
        {
            if (roleAssignments == null)
            {
                Logger.Warn("UpdateRoleAssignments: roleAssignments cannot be null", CAT);
                return;
            }
            this.rbacRepository.UpdateRoleAssignments(roleAssignments);
        }

        /// <summary>
        /// Removes the role assignment from the database.
        /// </summary>
        public void RemoveRoleAssignment(RoleAssignment roleAssignment)
        {
            if (roleAssignment == null)
            {
                Logger.Warn("RemoveRoleAssignment: roleAssignment cannot be null", CAT);
                return;
            }
            this.rbacRepository.RemoveRoleAssignment(roleAssignment);
        }

        /// <summary>
        /// Removes the Group Role Relation from the database.
        /// </summary>
        public void RemoveGroupRoleRelation(GroupRoleRelation relation)
        {
            if (relation == null)
            {
                Logger.Warn("RemoveGroupRoleRelation: relation cannot be null", CAT);
                return;
            }
            this.rbacRepository.RemoveGroupRoleRelation(relation);
        }

        /// <summary>
        /// Removes the GroupRef entry from the database
        /// </summary>
        public void RemoveGroupRef(GroupRef groupRef)
        {
            if (groupRef == null)
            {
                Logger.Warn("RemoveGroupRef: groupRef cannot be null", CAT);
                return;
            }
            // Only the GroupRef entry is removed here; nothing in this method removes the
            // relations that refer to it.
            this.rbacRepository.RemoveGroupRef(groupRef);
        }
        #endregion

        #region Role Relations
        /// <summary>
        /// Finds a relation with the given GUID.
        /// </summary>
        /// <param name="relationGuid">The GUID of the relation to find.</param>
        /// <returns>The relation with the given GUID.</returns>
        public GroupRoleRelation FindRelationByGuid(string relationGuid)
        {
            if (String.IsNullOrEmpty(relationGuid))
            {
                Logger.Warn("FindRelationByGuid: relationGuid must not be null or empty", CAT);
                return null;
            }
            // This finds a group-role relation; Policies.FindRelationByGuid, with the same name,
            // finds a group-policy relation.
            return this.rbacRepository.FindRelationByGuid(relationGuid);
        }
        #endregion
        #endregion

        #region IDisposable members

        /// <summary>
        /// Releases the repository used by this object.
        /// </summary>
        /// <param name="disposing">A flag indicating if we are disposing.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The null check lets Dispose run even if no repository was supplied;
                // Dispose(true) is the only path that releases the repository.
                if (this.rbacRepository != null)
                    this.rbacRepository.Dispose();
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
