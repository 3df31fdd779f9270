/*
 * Stores the patch dashboard sort predicate, an optional sort direction, and the visible columns
 * as one string.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.UserSettings
{
    [ExcludeFromCodeCoverage]
    public class PatchDashboardUserSettingsModel
    {
        public string Predicate { get; set; }
        public bool? SortAscending { get; set; }

        public string VisibleColumns { get; set; }
    }
}
