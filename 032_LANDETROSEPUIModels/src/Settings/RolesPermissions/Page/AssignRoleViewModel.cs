/*
 * Supplies the labels of the role-assignment form. Every property is a settable string, so
 * LocalizableModel's constructor fills each one from a key such as
 * AssignRoleViewModel_BtnAddOpRole, and nothing needs to set them afterwards.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Settings.RolesPermissions.Page
{
    [ExcludeFromCodeCoverage]
    public class AssignRoleViewModel : LocalizableModel
    {
        public string Title { get; set; }

        public string LblUsrGrp { get; set; }

        public string TxtUsrGrpEmptyMsg { get; set; }

        public string LblPlatRole { get; set; }

        public string PlatRoleOptFullAccess { get; set; }

        public string PlatRoleOptReadOnly { get; set; }

        public string LblOpsRole { get; set; }

        public string LblAppliesTo { get; set; }

        public string PathToFldr { get; set; }

        public string BtnAddOpRole { get; set; }
    }
}
