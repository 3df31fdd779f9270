/*
 * Holds the string properties for filtering and acting on devices. They cover tooltips, bulk
 * commands, view and sort choices, and the operating system, status, service and license filters.
 * Each is an auto-property that reads null until set, and the class adds no logic of its own.
 */
using System.Diagnostics.CodeAnalysis;
using LANDETRO.SEP.UI.Localization;

namespace LANDETRO.SEP.UI.Models.Device.Page
{
    [ExcludeFromCodeCoverage]
    public class DevicesFilteringViewModel : LocalizableModel
    {
        public string Filters { get; set; }
        public string ClearFilters { get; set; }
        public string AddDevice { get; set; }
        /// <summary>
        /// The TT-prefixed properties are separate from similarly named ones below, such as
        /// TTSortAsc and SortAscending or TTListView and ListView, so each must be assigned on its
        /// own.
        /// </summary>
        public string TTSelectAllDevices { get; set; }
        public string TTMoveDevices { get; set; }
        public string TTRemoveDevices { get; set; }
        public string MoreActions { get; set; }
        /// <summary>
        /// UpdateThreatDef and UpdateAVDefinitions are two distinct values, and RunAVScan is
        /// distinct from the quick and full scan variants.
        /// </summary>
        public string UpdateThreatDef { get; set; }
        public string RunAVScan { get; set; }
        public string InstallMissingPatches { get; set; }
        public string RunPatchScan { get; set; }
        public string TTTileView { get; set; }
        public string TTListView { get; set; }
        public string TTSortAsc { get; set; }
        public string TTSortDsc { get; set; }
        public string TTFilterDevices { get; set; }
        public string TTHideServices { get; set; }
        public string SendMessage { get; set; }
        public string RunAVQuickScan { get; set; }
        public string RunAVFullScan { get; set; }
        public string UpdateAVDefinitions { get; set; }
        public string RebootDevice { get; set; }
        public string ShutdownDevice { get; set; }
        public string OperatingSystem { get; set; }
        public string All { get; set; }
        public string ItemsSelected { get; set; }
        public string Search { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// The status choices None, Installing, Failed, LoginFailed and Installed are independent
        /// strings.
        /// </summary>
        public string None { get; set; }
        public string Installing { get; set; }
        public string Failed { get; set; }
        public string LoginFailed { get; set; }
        public string Installed { get; set; }
        public string Service { get; set; }
        public string Antivirus { get; set; }
        public string PatchManagement { get; set; }
        public string AssetTracking { get; set; }
        public string ServiceStatus { get; set; }
        public string Enabled { get; set; }
        public string License { get; set; }
        public string Disabled { get; set; }
        /// <summary>
        /// Approve, Install and Ignore repeat names from the patch tab class but are separate
        /// values.
        /// </summary>
        public string Approve { get; set; }
        public string Install { get; set; }
        public string Ignore { get; set; }
        public string ToggleServices { get; set; }
        public string Filter { get; set; }
        public string SortAscending { get; set; }
        public string SortDescending { get; set; }
        public string GridView { get; set; }
        public string ListView { get; set; }
        /// <summary>
        /// RunAssetTrackingScan and CheckAgent are standalone command strings.
        /// </summary>
        public string RunAssetTrackingScan { get; set; }
        public string CheckAgent { get; set; }
    }
}
