/*
 * Holds the strings for a group-permissions tab, covering the heading, role details, table
 * description and column texts; each stays null until assigned, and the class has no logic.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Group.Policies.Page
{
    [ExcludeFromCodeCoverage]
    public class PermissionsGrpTabViewModel : LocalizableModel
    {
        public String GroupPermissions { get; set; }
        public String GroupPermissionsDesc { get; set; }
        public String RoleName { get; set; }
        public String RoleDescription { get; set; }
        public String TableDescription { get; set; }
        public String User { get; set; }
        public String RoleAndPermission { get; set; }
    }
}
