/*
 * Links a permission Guid to its permission type; plain data without localization.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Settings.RolesPermissions
{
    [ExcludeFromCodeCoverage]
    public class PermissionModel
    {
        public string Guid { get; set; }

        public PermissionTypeModel PermissionType { get; set; }
    }
}
