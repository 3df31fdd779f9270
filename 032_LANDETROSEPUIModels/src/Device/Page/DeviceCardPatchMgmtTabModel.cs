/*
 * Holds the string properties for the PatchManagementTab of DeviceCardPageModel: tab commands,
 * search and filters, table headings, patch type and impact choices, status and action choices,
 * and an empty-list text. Each is an auto-property that reads null until set, and the class adds
 * no logic.
 */
using System.Diagnostics.CodeAnalysis;
using LANDETRO.SEP.UI.Localization;

namespace LANDETRO.SEP.UI.Models.Device.Page
{
    [ExcludeFromCodeCoverage]
    public class DeviceCardPatchMgmtTabModel : LocalizableModel
    {
        public string EnablePatchMgmt { get; set; }
        public string Configure { get; set; }
        public string PendingPatches { get; set; }
        public string InstallNow { get; set; }
        public string LastPatchScan { get; set; }
        public string RunPatchScan { get; set; }
        public string Search { get; set; }
        public string Filter { get; set; }
        public string ImpactFilter { get; set; }
        public string PatchesUpdates { get; set; }
        public string MissingUpdates { get; set; }
        public string DateAndTime { get; set; }
        public string PatchName { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// There are five type filter choices, and each is its own string.
        /// </summary>
        public string FilterTypeSecUpdate { get; set; }
        public string FilterTypeNonSecUpdate { get; set; }
        public string FilterTypeSP { get; set; }
        public string FilterTypeSPMV { get; set; }
        public string FilterTypeNotSet { get; set; }
        public string Vendor { get; set; }
        public string Impact { get; set; }
        /// <summary>
        /// There are five impact choices, from Critical down to Undefined, separate from the
        /// ImpactFilter and Impact strings.
        /// </summary>
        public string FilterImpactCritical { get; set; }
        public string FilterImpactHigh { get; set; }
        public string FilterImpactModerate { get; set; }
        public string FilterImpactLow { get; set; }
        public string FilterImpactUndefined { get; set; }
        public string Application { get; set; }
        public string Restart { get; set; }
        public string Status { get; set; }
        public string Action { get; set; }
        /// <summary>
        /// These are the status choices. Approved and Ignored pair with the Approve and Ignore
        /// actions below only by name, so each must be set on its own.
        /// </summary>
        public string All { get; set; }
        public string Missing { get; set; }
        public string New { get; set; }
        public string Installed { get; set; }
        public string Failed { get; set; }
        public string NoPatchesForDevice { get; set; }
        /// <summary>
        /// ActionsDOT and Actions are separate values. The name is spelled ActionsDOT here but
        /// ActionsDot on the AV tab class, and C# names are case-sensitive, so code setting both
        /// must match each spelling.
        /// </summary>
        public string ActionsDOT { get; set; }
        public string Approve { get; set; }
        public string Install { get; set; }
        public string Ignore { get; set; }
        public string Filters { get; set; }
        public string ClearFilters { get; set; }
        public string Actions { get; set; }
        public string Uninstall { get; set; }
        public string Approved { get; set; }
        public string Ignored { get; set; }
    }
}
