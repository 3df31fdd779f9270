using LANDETRO.SEP.UI.Localization;

namespace LANDETRO.SEP.UI.Models.Activity.Page
{
    /// <summary>
    /// Model which represent an Activity
    /// </summary>
    public class ActivityViewModel : LocalizableModel
    {
        /// <summary>
        /// Represent Activity model
        /// </summary>
        public ActivitySideMenuViewModel SideMenu = new ActivitySideMenuViewModel();

        #region Localized Strings 

        /// <summary>
        /// Build and return breadcrumbs.
        /// </summary>
        public BreadcrumbsModel Breadcrumbs
        {
            get
            {
                // A new instance is built on every read. It takes ActivityMonitorTitle and All as
                // they are at that moment, so set them before reading.
                BreadcrumbsModel vBreadcrumbs = new BreadcrumbsModel();
           
                vBreadcrumbs.Level1Class = "icon icon-pictos-4-44";
                vBreadcrumbs.Level1Text = ActivityMonitorTitle;
                // A single breadcrumb level below the title.
                vBreadcrumbs.LevelsText = new string[] { All };

                return vBreadcrumbs;
            }
        }

        /// <summary>
        /// Display text for Activity monitor
        /// </summary>
        public string ActivityMonitorTitle { get; set; }

        /// <summary>
        /// Display text for All
        /// </summary>
        public string All { get; set; }

        /// <summary>
        /// Display text for Search
        /// </summary>
        public string Search { get; set; }

        /// <summary>
        /// Display text for Submitted
        /// </summary>
        public string StatusSubmitted { get; set; }

        /// <summary>
        /// Display text for Dequeued
        /// </summary>
        public string StatusDequeued { get; set; }

        /// <summary>
        /// Display text for Failed
        /// </summary>
        public string StatusFailed { get; set; }

        /// <summary>
        /// Display text for Completed
        /// </summary>
        public string StatusCompleted { get; set; }

        /// <summary>
        /// Display text for InstallingAgent
        /// </summary>
        public string StatusInstallingAgent { get; set; }

        /// <summary>
        /// Display text for InstallingAntiVirus
        /// </summary>
        public string StatusInstallingAntiVirus { get; set; }

        /// <summary>
        /// Display text for InstallingPatchManagement
        /// </summary>
        public string StatusInstallingPatchManagement { get; set; }

        /// <summary>
        /// Display text for UpdatingDefinitions
        /// </summary>
        public string StatusUpdatingDefinitions { get; set; }

        /// <summary>
        /// Display text for PerformingScan
        /// </summary>
        public string StatusPerformingScan { get; set; }

        /// <summary>
        /// Display text for StoringScanResults
        /// </summary>
        public string StatusStoringScanResults { get; set; }

        /// <summary>
        /// Display text for InstallingMissingPatches
        /// </summary>
        public string StatusInstallingMissingPatches { get; set; }

        /// <summary>
        /// Display text for UninstallingAgent
        /// </summary>
        public string StatusUninstallingAgent { get; set; }

        /// <summary>
        /// Display text for UninstallingAntiVirus
        /// </summary>
        public string StatusUninstallingAntiVirus { get; set; }

        /// <summary>
        /// Display text for UninstallingPatchManagement
        /// </summary>
        public string StatusUninstallingPatchManagement { get; set; }

        /// <summary>
        /// Display text for UninstallingPatch
        /// </summary>
        public string StatusUninstallingPatch { get; set; }

        /// <summary>
        /// Display text for ReportCreating
        /// </summary>
        public string StatusReportCreating { get; set; }

        /// <summary>
        /// Display text for NotificationReportCreating
        /// </summary>
        public string StatusNotificationReportCreating { get; set; }

        /// <summary>
        /// Display text for ReportScheduled
        /// </summary>
        public string StatusReportScheduled { get; set; }

        /// <summary>
        /// Display text for ReportConfigurationCreated
        /// </summary>
        public string StatusReportConfigurationCreated { get; set; }

        /// <summary>
        /// Display text for DaldarioQuickScanStarted
        /// </summary>
        public string StatusDaldarioQuickScanStarted { get; set; }

        /// <summary>
        /// Display text for DaldarioQuickScanScheduled
        /// </summary>
        public string StatusDaldarioQuickScanScheduled { get; set; }

        /// <summary>
        /// Display text for DaldarioFullScanScheduled
        /// </summary>
        public string StatusDaldarioFullScanScheduled { get; set; }

        /// <summary>
        /// Display text for DaldarioFullScanStarted
        /// </summary>
        public string StatusDaldarioFullScanStarted { get; set; }

        /// <summary>
        /// Display text for Invalid
        /// </summary>
        public string StatusInvalid { get; set; }

        /// <summary>
        /// Display text for DaldarioDefinitionsUpdateStarted
        /// </summary>
        public string StatusDaldarioDefinitionsUpdateStarted { get; set; }

        /// <summary>
        /// Display text for For StoringAssetTrackingResults
        /// </summary>
        public string StatusStoringAssetTrackingResults { get; set; }

        /// <summary>
        /// Display text for for StartingRescan
        /// </summary>
        public string StartingRescan { get; set; }

        /// <summary>
        /// Activity type table header.
        /// </summary>
        public string AvtivityJobTypeHead { get; set; }

        /// <summary>
        /// Devices table header.
        /// </summary>
        public string AvtivityDevicesHead { get; set; }

        /// <summary>
        /// Start time table header.
        /// </summary>
        public string AvtivityStartTimeHead { get; set; }

        /// <summary>
        /// Status table header.
        /// </summary>
        public string AvtivityStatusHead { get; set; }

        /// <summary>
        /// Progress table header.
        /// </summary>
        public string AvtivityProgressHead { get; set; }

        /// <summary>
        /// Status detail table header.
        /// </summary>
        public string AvtivityStatusDetailsHead { get; set; }

        /// <summary>
        /// Display text for no new activity.
        /// </summary>
        public string NoNewActivity { get; set; }

        /// <summary>
        /// Display text for Device
        /// </summary>
        public string DeviceTitle { get; set; }

        /// <summary>
        /// Display text for Device name
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Display text for Filters
        /// </summary>
        public string Filters { get; set; }

        /// <summary>
        /// Display text for clear filter button.
        /// </summary>
        public string ClearFilters { get; set; }

        /// <summary>
        /// Display text for Select all
        /// </summary>
        public string SelectAll { get; set; }

        /// <summary>
        /// Display text for Delete
        /// </summary>
        public string Delete { get; set; }

        /// <summary>
        /// Display text for Filter
        /// </summary>
        public string Filter { get; set; }
        #endregion
    }
}
