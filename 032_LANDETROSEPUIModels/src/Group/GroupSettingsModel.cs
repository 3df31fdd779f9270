/*
 * Bundles a group's settings by UI tab (overview, permissions, antivirus and patch management)
 * under an integer ID.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Group
{
    [ExcludeFromCodeCoverage]
    public class GroupSettingsModel
    {
        public int ID { get; set; }
        public GroupOverviewSettingsModel OverviewTab { get; set; }
        public GroupPermissionsSettingsModel PermissionsTab { get; set; }
        public GroupAVSettingsModel AVProtectionTab { get; set; }
        public GroupPatchMgmtSettingsModel PatchMgmtTab { get; set; }
    }
}
