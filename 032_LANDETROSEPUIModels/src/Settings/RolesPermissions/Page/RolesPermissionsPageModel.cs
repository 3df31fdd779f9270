/*
 * Backs the roles and permissions settings page. It holds five section strings localized by the
 * base constructor and five child view models: the role list, new-role form, permissions, user and
 * group list, and assign-role form. Each child is built on the first read of its property, reused
 * after that, and localizes itself using its own type-name prefix.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Settings.RolesPermissions.Page
{
    [ExcludeFromCodeCoverage]
    public class RolesPermissionsPageModel : LocalizableModel
    {
        /// <summary>
        /// Null until the matching property is read. Nothing else assigns them, so a page model
        /// holds at most one instance of each child.
        /// </summary>
        private AssignRoleViewModel _assignRole;
        private NewRoleViewModel _newRole;
        private PermissionsViewModel _permissions;
        private RolesListViewModel _rolesList;
        private UserGroupListViewModel _usrGrpList;

        public string RolesPermSection { get; set; }

        public string RolesPermSectionDesc { get; set; }

        public string RolesAssSection { get; set; }

        public string RolesAssSectionDesc { get; set; }

        public string AssignBtn { get; set; }

        /// <summary>
        /// All five getters follow this pattern, so a child's construction and localization cost is
        /// paid only when the view asks for it.
        /// </summary>
        public RolesListViewModel RolesList
        {
            get
            {
                if (_rolesList == null)
                {
                    _rolesList = new RolesListViewModel();
                }
                return _rolesList;
            }
        }

        public NewRoleViewModel NewRole
        {
            get
            {
                if (_newRole == null)
                {
                    _newRole = new NewRoleViewModel();
                }
                return _newRole;
            }
        }

        public PermissionsViewModel Permissions
        {
            get
            {
                if (_permissions == null)
                {
                    _permissions = new PermissionsViewModel();
                }
                return _permissions;
            }
        }

        public UserGroupListViewModel UsrGrpList
        {
            get
            {
                if (_usrGrpList == null)
                {
                    _usrGrpList = new UserGroupListViewModel();
                }
                return _usrGrpList;
            }
        }

        public AssignRoleViewModel AssignRole
        {
            get
            {
                if (_assignRole == null)
                {
                    _assignRole = new AssignRoleViewModel();
                }
                return _assignRole;
            }
        }
    }
}
