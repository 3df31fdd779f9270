/*
 * Holds the string properties for the AntiVirusTab of DeviceCardPageModel: tab actions, scan and
 * update commands, threat table headings, filter and severity choices, and action hints. Each one
 * is an auto-property without an initializer, so it reads null until set, and the class adds no
 * logic of its own.
 */
#region

using System.Diagnostics.CodeAnalysis;
using LANDETRO.SEP.UI.Localization;

#endregion

namespace LANDETRO.SEP.UI.Models.Device.Page
{
    /// <summary>
    ///     Model used by device card, AVTab subcontroller/view
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class DeviceCardAVTabViewModel : LocalizableModel
    {
        public string EnableAVPolicy { get; set; }
        public string ConfigurePolicy { get; set; }
        public string Exclusions { get; set; }
        public string ManageExclusions { get; set; }
        public string LastScan { get; set; }
        public string MoreActions { get; set; }
        public string RunQuickScan { get; set; }
        public string RunFullScan { get; set; }
        public string LastDefinitionUpdate { get; set; }
        public string UpdateNow { get; set; }
        public string AntivirusThreats { get; set; }
        /// <summary>
        /// ActionsDot and Actions are separate properties, so setting one leaves the other
        /// untouched.
        /// </summary>
        public string ActionsDot { get; set; }
        public string RescanThreat { get; set; }
        public string RestoreFile { get; set; }
        public string DeleteThreat { get; set; }
        public string Search { get; set; }
        public string Filter { get; set; }
        public string All { get; set; }
        public string Period { get; set; }
        public string Group { get; set; }
        public string SelectGroupDot { get; set; }
        public string Severity { get; set; }
        /// <summary>
        /// There are four severity choices, from Low to Critical, and each is a separate string.
        /// </summary>
        public string Low { get; set; }
        public string Medium { get; set; }
        public string High { get; set; }
        public string Critical { get; set; }
        public string ClearFilters { get; set; }
        public string ThreatName { get; set; }
        public string Filename { get; set; }
        public string Date { get; set; }
        public string Status { get; set; }
        public string Actions { get; set; }
        public string Quarantined { get; set; }
        public string Blocked { get; set; }
        public string Unprocessed { get; set; }
        /// <summary>
        /// Each hint is independent of the action property it is named after, for example
        /// RescanThreatHint and RescanThreat.
        /// </summary>
        public string RescanThreatHint { get; set; }
        public string RestoreFileHint { get; set; }
        public string DeleteThreatHint { get; set; }
    }
}
