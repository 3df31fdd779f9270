/*
 * Carries the text for the role assignment list: title, assign-role button, user and group role
 * labels, messages for when either has no assignments, and edit and delete captions.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Settings.RolesPermissions.Page
{
    [ExcludeFromCodeCoverage]
    public class UserGroupListViewModel : LocalizableModel
    {
        public string Title { get; set; }
        public string BtnAssignRole { get; set; }
        public string UserRoles { get; set; }
        public string GroupRoles { get; set; }
        public string NoGrpRoleAssignments { get; set; }
        public string NoUserRoleAssignments { get; set; }
        public string Edit { get; set; }
        public string Delete { get; set; }
    }
}
