/*
 * Holds the string properties for the EndPointControlTab of DeviceCardPageModel: policy controls,
 * filters, access alert headings and statuses, and the text for an empty alert list. All of them
 * read null until set. Names such as Search and All repeat those of other tab classes but are
 * separate values.
 */
#region

using System.Diagnostics.CodeAnalysis;
using LANDETRO.SEP.UI.Localization;

#endregion

namespace LANDETRO.SEP.UI.Models.Device.Page
{
    /// <summary>
    ///     Model used by device card, EC Tab subcontroller/view
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class DeviceCardECTabViewModel : LocalizableModel
    {
        public string EnableECPolicy { get; set; }
        public string ConfigurePolicy { get; set; }
        public string Period { get; set; }
        public string Group { get; set; }
        public string SelectGroupDot { get; set; }
        public string ClearFilters { get; set; }
        public string Actions { get; set; }
        public string AccessAlerts { get; set; }
        /// <summary>
        /// Blocked, Allowed and All are three independent status choices.
        /// </summary>
        public string Blocked { get; set; }
        public string Allowed { get; set; }
        public string All { get; set; }
        public string Search { get; set; }
        public string Filter { get; set; }
        public string Description { get; set; }
        public string User { get; set; }
        public string Machine { get; set; }
        public string Date { get; set; }
        public string Status { get; set; }
        public string Device { get; set; }
        public string ApplicationName { get; set; }
        public string NoAlerts { get; set; }
    }
}
