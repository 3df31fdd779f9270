/*
 * Declares storage for roles, permissions and role assignments, each with single and bulk writes.
 * Group-role relations and group references can be read or removed one at a time.
 */
using System.Collections.Generic;

using LANDETRO.SEP.Core.ConfigurationService.Base.RBAC;

namespace LANDETRO.SEP.Core.ConfigurationService.Dal.Repositories
{
    public interface IRbacRepository
    {
        #region Role
        void AddRole(Role role);
        void AddRoles(IEnumerable<Role> roles);
        Role FindRoleByGuid(string roleGuid);
        IEnumerable<Role> GetAllRoles();
        /// <summary>
        /// The save flag is named commit on roles and assignments but saveChanges on permissions.
        /// Only the role and permission variants default to true.
        /// </summary>
        void UpdateRole(Role role, bool commit = true);
        void UpdateRoles(IEnumerable<Role> roles);
        void RemoveRole(Role role);
        /// <summary>
        /// Unlike GetAllRoles, returns a concrete List, so the result can be indexed and changed in
        /// place.
        /// </summary>
        List<Role> GetFullRoles();
        #endregion Role

        #region Permission
        void AddPermission(Permission permission);
        void AddPermissions(IEnumerable<Permission> permissions);
        Permission FindPermissionByGuid(string permissionGuid);
        IEnumerable<Permission> GetAllPermissions();
        void UpdatePermission(Permission permission, bool saveChanges = true);
        void UpdatePermissions(IEnumerable<Permission> permissions);
        void RemovePermission(Permission permission);
        #endregion Permission

        #region RoleAssignment
        void AddRoleAssignment(RoleAssignment roleAssignment);
        void AddRoleAssignments(IEnumerable<RoleAssignment> roleAssignments);
        RoleAssignment FindRoleAssignmentByGuid(string roleAssignmentGuid);
        IEnumerable<RoleAssignment> GetAllRoleAssignments();
        IEnumerable<GroupRoleRelation> GetAllGroupRoleRelations();
        void UpdateRoleAssignment(RoleAssignment roleAssignment, bool commit);
        void UpdateRoleAssignments(IEnumerable<RoleAssignment> roleAssignments);
        void RemoveRoleAssignment(RoleAssignment roleAssignment);
        void RemoveGroupRoleRelation(GroupRoleRelation relation);
        void RemoveGroupRef(GroupRef groupRef);
        /// <summary>
        /// Has the same name and guid argument as IPolicyRepository.FindRelationByGuid, but returns
        /// a GroupRoleRelation instead.
        /// </summary>
        GroupRoleRelation FindRelationByGuid(string relationGuid);
        #endregion RoleAssignment

        /// <summary>
        /// Like the other repositories, this is a plain member rather than IDisposable, so it must
        /// be called explicitly.
        /// </summary>
        void Dispose();
    }
}
