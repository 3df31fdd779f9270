/*
 * Localised labels for the report settings card, grouped by its General, Schedule and Send now
 * tabs. The General tab holds the report scope, group by and format sections.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Reports.Page
{
    [ExcludeFromCodeCoverage]
    public class ReportsSettingsCardModel : LocalizableModel
    {
        public string EnterDescription { get; set; }

        public string General { get; set; }
        public string Schedule { get; set; }
        public string SendNow { get; set; }

        // General tab
        public string GeneralDescription { get; set; }
        public string Generate { get; set; }
        public string SaveAsCustom { get; set; }

        // - Report scope
        public string Scope { get; set; }
        public string ReportScope { get; set; }
        /// <summary>
        /// Preset period choices; Custom pairs with the From and To labels for an explicit range.
        /// </summary>
        public string Last7Days { get; set; }
        public string Last15Days { get; set; }
        public string Last30Days { get; set; }
        public string Custom { get; set; }
        public string From { get; set; }
        public string To { get; set; }
        /// <summary>
        /// ReportFor labels the target selector, and its choices follow: all, host name, billing
        /// code, user email, fax line and status.
        /// </summary>
        public string ReportFor { get; set; }
        public string All { get; set; }
        public string HostName { get; set; }
        public string BillingCode { get; set; }
        public string UserEmail { get; set; }
        public string FaxLine { get; set; }
        public string Status { get; set; }
        public string AddFilters { get; set; }
        // Group by
        public string GroupBy { get; set; }
        public string ReportGroups { get; set; }

        // - Report format
        public string Format { get; set; }
        public string ReportFormat { get; set; }

        // Schedule tab
        public string ScheduleReport { get; set; }
        public string ScheduleReportDescription { get; set; }
        public string SendTo { get; set; }
        public string AddRecipients { get; set; }
        public string StartingOn { get; set; }
        public string Occurance { get; set; }
        public string Once { get; set; }
        public string Daily { get; set; }
        public string Weekly { get; set; }
        public string Monthly { get; set; }

        // Send now tab
        public string SendNowDescription { get; set; }
        public string Send { get; set; }
    }
}
