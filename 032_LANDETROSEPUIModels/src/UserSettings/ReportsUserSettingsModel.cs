using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.UserSettings
{
    /// <summary>
    /// A null TileView counts as grid mode.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ReportsUserSettingsModel
    {
        public bool? SortAscending { get; set; }
        /// <summary>
        /// When false (default) display reports in grid mode, when true display reports in tile mode
        /// </summary>
        public bool? TileView { get; set; }
    }
}
