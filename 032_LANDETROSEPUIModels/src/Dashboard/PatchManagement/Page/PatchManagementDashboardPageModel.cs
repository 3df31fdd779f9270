/*
 * Holds the localized text for the patch management dashboard: breadcrumbs, the scan button and
 * search, the date, impact, type, vendor and group filters, the table headings, the bottom status
 * filter, and the empty, gathering and service-disabled notices. Each property name starts with
 * the part of the page it labels, such as Filter_Impact_ or Table_Head_.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Dashboard.PatchManagement.Page
{
    [ExcludeFromCodeCoverage]
    public class PatchManagementDashboardPageModel : LocalizableModel
    {
        /// <summary>
        /// Builds a new BreadcrumbsModel on every read from the current BreadCrumbs_Dashboard and
        /// BreadCrumbs_PatchManagement values, so set those first. The trail has one first level
        /// with an icon class and one further level, and edits to the returned object are lost on
        /// the next read.
        /// </summary>
        public BreadcrumbsModel Breadcrumbs
        {
            get
            {
                BreadcrumbsModel model = new BreadcrumbsModel();

                model.Level1Class = "icon-pictos-546";
                model.Level1Text = BreadCrumbs_Dashboard;
                model.LevelsText = new[] { BreadCrumbs_PatchManagement };

                return model;
            }
        }

        public string BreadCrumbs_Dashboard { get; set; }
        public string BreadCrumbs_PatchManagement { get; set; }
        public string BtnForceScan { get; set; }
        public string Table_Head_PatchesUpdates { get; set; }
        public string TxtSearch { get; set; }
        public string BtnFilter { get; set; }
        public string BtnClearFilters { get; set; }

        /// <summary>
        /// Caption of the date range filter and the labels of its from and to bounds.
        /// </summary>
        public string Filter_DateRange { get; set; }
        public string Filter_DateRange_From { get; set; }
        public string Filter_DateRange_To { get; set; }

        /// <summary>
        /// Caption of the impact filter and its options, including an All choice and an Undefined
        /// choice.
        /// </summary>
        public string Filter_Impact { get; set; }
        public string Filter_Impact_All { get; set; }
        public string Filter_Impact_Critical { get; set; }
        public string Filter_Impact_High { get; set; }
        public string Filter_Impact_Moderate { get; set; }
        public string Filter_Impact_Low { get; set; }
        public string Filter_Impact_Undefined { get; set; }

        /// <summary>
        /// Caption of the update type filter and its options, from security updates down to a
        /// not-set type.
        /// </summary>
        public string Filter_Type { get; set; }
        public string Filter_Type_All { get; set; }
        public string Filter_Type_SecUpdate { get; set; }
        public string Filter_Type_NonSecUpdate { get; set; }
        public string Filter_Type_ServicePack { get; set; }
        public string Filter_Type_ServicePackMajorVer { get; set; }
        public string Filter_Type_NotSet { get; set; }

        public string Filter_Vendor { get; set; }

        /// <summary>
        /// Caption of the group filter, with an All choice and a prompt to pick groups.
        /// </summary>
        public string Filter_Groups { get; set; }
        public string Filter_Groups_All { get; set; }
        public string Filter_Groups_Select { get; set; }

        public string Table_Head_Impact { get; set; }
        public string Table_Head_Date { get; set; }
        public string Table_Head_Patch { get; set; }
        public string Table_Head_Type { get; set; }
        public string Table_Head_Vendor { get; set; }
        public string Table_Head_Application { get; set; }
        public string Table_Head_AffectedDevices { get; set; }
        public string Table_Head_Status { get; set; }
        public string Table_Head_Actions { get; set; }

        public string Table_GroupRowsByPatchName { get; set; }

        /// <summary>
        /// Labels for the status filter along the bottom of the table.
        /// </summary>
        public string Bottom_Filter_All { get; set; }
        public string Bottom_Filter_Approved { get; set; }
        public string Bottom_Filter_Ignored { get; set; }
        public string Bottom_Filter_Missing { get; set; }
        public string Bottom_Filter_Installed { get; set; }
        public string Bottom_Filter_Failed { get; set; }

        /// <summary>
        /// Texts for the row actions and for the empty, still-gathering and service-disabled
        /// states.
        /// </summary>
        public string InsufficientData { get; set; }
        public string ActionsDot { get; set; }
        public string Approve { get; set; }
        public string Install { get; set; }
        public string Ignore { get; set; }
        public string NoPatchDataFound { get; set; }
        public string StillGatheringData { get; set; }
        public string ServiceDisabled { get; set; }
        public string ServiceDisabledMessage { get; set; }
        public string ManageServices { get; set; }
    }
}
