/*
 * Supplies the labels of the new-role form. Every property is a settable string, so
 * LocalizableModel's constructor fills each one from a key such as NewRoleViewModel_LblName, and
 * nothing needs to set them afterwards.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Settings.RolesPermissions.Page
{
    [ExcludeFromCodeCoverage]
    public class NewRoleViewModel : LocalizableModel
    {
        public string Title { get; set; }

        public string LblName { get; set; }

        public string TxtNameEmptyMsg { get; set; }

        public string LblDescription { get; set; }

        public string TxtDescEmptyMsg { get; set; }

        public string LblType { get; set; }

        public string OpOperRole { get; set; }

        public string OpPlatRole { get; set; }

        public string PlatformRoleDesc { get; set; }

        public string ManagedGroupRoleDesc { get; set; }
    }
}
