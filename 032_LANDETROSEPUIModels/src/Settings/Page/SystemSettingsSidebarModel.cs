/*
 * Carries the sidebar title and one link text per system settings section: roles and permissions,
 * proxy, SMTP, network control, notifications, platform updates and licensing.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Settings.Page
{
    [ExcludeFromCodeCoverage]
    public class SystemSettingsSidebarModel : LocalizableModel
    {
        public string Title { get; set; }
        public string RolesAndPerm { get; set; }
        public string Proxy { get; set; }
        public string SMTP { get; set; }
        public string NetworkControl { get; set; }
        public string Notifications { get; set; }
        public string PlatformUpdates { get; set; }
        public string Licensing { get; set; }
    }
}
