/*
 * Holds the localized text for the antivirus dashboard page: breadcrumb labels, scan buttons,
 * filter and severity options, table headings, action hints, chart series labels and the
 * service-disabled notice. Every string is a plain settable property that stays null until
 * something fills it, and only Breadcrumbs has logic.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Dashboard.AntiVirus.Page
{
    [ExcludeFromCodeCoverage]
    public class AntiVirusDashboardPageModel : LocalizableModel
    {
        /// <summary>
        /// Builds a new BreadcrumbsModel on every read from the current BreadCrumbs_Dashboard and
        /// BreadCrumbs_AntiVirus values, so those must be set before it is read. Edits to the
        /// returned object are lost on the next read. The trail has one first level with an icon
        /// class and exactly one further level.
        /// </summary>
        public BreadcrumbsModel Breadcrumbs
        {
            get
            {
                BreadcrumbsModel model = new BreadcrumbsModel();

                model.Level1Class = "icon-pictos-546";
                model.Level1Text = BreadCrumbs_Dashboard;
                model.LevelsText = new[] { BreadCrumbs_AntiVirus };

                return model;
            }
        }

        /// <summary>
        /// Breadcrumbs reads these two texts, so an unset value shows up as a null label in the
        /// trail.
        /// </summary>
        public string BreadCrumbs_Dashboard { get; set; }
        public string BreadCrumbs_AntiVirus { get; set; }
        public string StartFullScan { get; set; }
        public string StartQuickScan { get; set; }
        public string InsufficientData { get; set; }

        public string AntivirusThreats { get; set; }
        public string ActionsDot { get; set; }
        public string Approve { get; set; }
        public string Install { get; set; }
        public string Ignore { get; set; }
        public string Search { get; set; }
        public string NoThreatFound { get; set; }

        public string Filter { get; set; }
        public string ClearFilters { get; set; }
        public string Period { get; set; }
        public string Group { get; set; }
        public string All { get; set; }
        public string SelectGroupDot { get; set; }
        public string Severity { get; set; }
        public string Low { get; set; }
        public string Medium { get; set; }
        public string High { get; set; }
        public string Critical { get; set; }
        public string FiltersColon { get; set; }
        public string ThreatName { get; set; }
        public string Device { get; set; }
        public string Filename { get; set; }
        public string InfectedDevices { get; set; }
        public string Date { get; set; }
        public string Status { get; set; }
        public string Actions { get; set; }
        public string Impact { get; set; }
        public string Type { get; set; }
        public string Vendor { get; set; }
        public string AffectedSoftware { get; set; }
        public string AffectedDevices { get; set; }
        public string GroupRowsByPatchName { get; set; }

        /// <summary>
        /// Tooltip texts for the row actions, followed by the chart series labels and the texts of
        /// the service-disabled notice.
        /// </summary>
        public string RescanThreatHint { get; set; }
        public string RestoreHint { get; set; }
        public string DeleteThreatHint { get; set; }
        public string GatherData { get; set; }
        public string Quarantined { get; set; }
        public string Unprocessed { get; set; }
        public string Blocked { get; set; }
        public string ServiceDisabled { get; set; }
        public string ServiceDisabledMessage { get; set; }
        public string ManageServices { get; set; }
    }
}
