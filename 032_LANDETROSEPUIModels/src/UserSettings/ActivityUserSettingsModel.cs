/*
 * Stores a sort predicate and a sort direction that may also be null.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.UserSettings
{
    [ExcludeFromCodeCoverage]
    public class ActivityUserSettingsModel
    {
        public string Predicate { get; set; }
        public bool? SortAscending { get; set; }
    }
}
