/*
 * Holds the localized text for the endpoint control dashboard: breadcrumb labels, alert counters,
 * the service-disabled notice, table headings, and filter and search labels.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Dashboard.EndpointControl.Page
{

    /// <summary>
    /// Model containing all the organization related information.
    /// </summary>
    public class EndpointControlDashboardModel : LocalizableModel
    {
        /// <summary>
        /// Builds a new trail on each read from Breadcrumbs_Dashboard and
        /// Breadcrumbs_EndpointControl, so both must be set first; changes made to the returned
        /// object are not kept.
        /// </summary>
        public BreadcrumbsModel Breadcrumbs
        {
            get
            {
                BreadcrumbsModel model = new BreadcrumbsModel();

                model.Level1Class = "icon-pictos-546";
                model.Level1Text = Breadcrumbs_Dashboard;
                model.LevelsText = new[] { Breadcrumbs_EndpointControl };

                return model;
            }
        }

        public string Breadcrumbs_Dashboard { get; set; }
        public string Breadcrumbs_EndpointControl { get; set; }

        /// <summary>
        /// Labels for the alert summary and the service-disabled notice, followed by the access
        /// alerts table headings and the text shown when there are no alerts.
        /// </summary>
        public string AccessAlerts { get; set; }
        public string Blocked { get; set; }
        public string Allowed { get; set; }
        public string ServiceDisabled { get; set; }
        public string ServiceDisabledMessage { get; set; }
        public string ManageServices { get; set; }
        public string InsufficientData { get; set; }
        public string GrantTemporaryAccess { get; set; }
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
