using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.UserSettings
{
    /// <summary>
    /// A null TileView counts as false, which means grid mode.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ManageDevicesUserSettingsModel
    {
        public bool? ViewServices { get; set; }
        public bool? SortAscending { get; set; }

        /// <summary>
        /// When false (default) display device in grid mode, when true display devices in tile mode
        /// </summary>
        public bool? TileView { get; set; }
    }
}
