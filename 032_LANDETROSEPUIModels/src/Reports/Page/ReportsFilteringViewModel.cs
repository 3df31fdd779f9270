/*
 * Localised labels for the reports list filter bar: period and format filters, report category
 * names, grid and list view toggles, and sort directions.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Reports.Page
{
    [ExcludeFromCodeCoverage]
    public class ReportsFilteringViewModel : LocalizableModel
    {
        public string Period { get; set; }
        public string Format { get; set; }
        public string All { get; set; }

        /// <summary>
        /// Category heads the list; one label per report category follows, then the shared entry
        /// and the filter actions.
        /// </summary>
        public string Category { get; set; }
        public string General { get; set; }
        public string VulnerabilityStatus { get; set; }
        public string PatchManagement { get; set; }
        public string FullAudit { get; set; }
        public string NetworkHistory { get; set; }
        public string SoftwareAudit { get; set; }
        public string NetworkSecurity { get; set; }
        public string Compliance { get; set; }
        public string Shared { get; set; }
        public string Filters { get; set; }
        public string ClearFilters { get; set; }

        /// <summary>
        /// Labels for the two layout toggles.
        /// </summary>
        public string Gridview { get; set; }
        public string Listview { get; set; }

        /// <summary>
        /// Labels for the two sort directions.
        /// </summary>
        public string SortAscending { get; set; }
        public string SortDescending { get; set; }

        public string Filter { get; set; }
    }
}
