/*
 * Pairs an administrator's display name and email address with an object GUID, forming one entry
 * on the notifications list.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Settings.Notifications
{
    [ExcludeFromCodeCoverage]
    public class AdminNotEmailModel
    {
        public string DisplayName { get; set; }
        public string EmailAddress { get; set; }
        public string ObjectGuid { get; set; }
    }
}
