/*
 * Holds a role assignment for one named object, flagged by IsUser, with its list of roles and an
 * integer Priority; plain data without localization.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Settings.RolesPermissions
{
    [ExcludeFromCodeCoverage]
    public class RoleAssignmentModel
    {
        public string Guid { get; set; }
        public string ObjectGuid { get; set; }
        public string Name { get; set; }
        public bool IsUser { get; set; }
        public List<RoleModel> Roles { get; set; }
        public int Priority { get; set; }
    }
}
