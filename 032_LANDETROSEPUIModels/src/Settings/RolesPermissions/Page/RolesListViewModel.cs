/*
 * Carries the text for the roles list: title, new-role button, name, type and description headers,
 * the BtnEditRoleAss and BtnDelRoleAss captions, and a no-roles message.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Settings.RolesPermissions.Page
{
    [ExcludeFromCodeCoverage]        
    public class RolesListViewModel : LocalizableModel
    {
        public string Title { get; set; }
        public string BtnNewRole { get; set; }

        public string NameHeader { get; set; }
        public string TypeHeader { get; set; }
        public string DescHeader { get; set; }

        public string BtnEditRoleAss { get; set; }
        public string BtnDelRoleAss { get; set; }

        public string NoRoles { get; set; }
    }
}
