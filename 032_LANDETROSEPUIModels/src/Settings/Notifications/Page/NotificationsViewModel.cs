/*
 * Carries the text for the notifications page: section name and description, an empty-email
 * message, administrator and email headers, the TTRemove text, a user label, a no-admin-email
 * message and a remove-all caption.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Settings.Notifications.Page
{
    [ExcludeFromCodeCoverage]    
    public class NotificationsViewModel : LocalizableModel
    {
        public string SectionName { get; set; }

        public string SectionDescription { get; set; }

        public string EmailEmptyMsg { get; set; }
        public string AdministratorHeader { get; set; }        
        public string EmailHeader { get; set; }
        public string TTRemove { get; set; }        
        public string User { get; set; }
        public string NoAdminEmail { get; set; }
        public string RemoveAll { get; set; }
    }
}
