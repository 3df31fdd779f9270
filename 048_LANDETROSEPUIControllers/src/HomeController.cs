/*
 * Serves the home dashboard: Index and MainDashboard render full views, PartialMainDashboard
 * renders the "Overview" partial, and the remaining POST actions each return the JSON data for one
 * dashboard widget. Every widget action runs its body inside CallHandlingJsonException and returns
 * an anonymous object whose result field is JSON_OK on success. The data comes from static helper
 * classes (licensing, settings, devices, groups, notifications, reports), and the controller keeps
 * no state between calls. GetGettingStartedWidgetData and UpdateGettingStartedWidgetData read and
 * write the same getting-started settings, and SetServicesWidgetData changes the service state
 * that GetServicesWidgetData reports.
 */
namespace LANDETRO.SEP.UI.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web.Mvc;
    using LANDETRO.SEP.UI.Helpers.WebProfile;
    using LANDETRO.SEP.UI.Helpers;
    using LANDETRO.SEP.UI.Models;
    using LANDETRO.SEP.UI.Models.Device;
    using LANDETRO.SEP.UI.Models.Home;
    using LANDETRO.SEP.UI.Models.Home.Antivirus;
    using LANDETRO.SEP.UI.Models.Home.EndPointControl;
    using LANDETRO.SEP.UI.Models.Home.OperatingSystem;
    using LANDETRO.SEP.UI.Models.Home.PatchManagement;
    using LANDETRO.SEP.UI.Models.Home.Ram;
    using LANDETRO.SEP.UI.Models.Home.Software;
    using LANDETRO.SEP.UI.Models.Home.Storage;
    using LANDETRO.SEP.UI.Models.Notifications;
    using LANDETRO.SEP.UI.Models.Reports;
    using LANDETRO.SEP.UI.Models.Services;
    using LANDETRO.SEP.UI.Models.Settings.Licensing;
    using LANDETRO.SEP.UI.Models.Settings.NetworkControl;
    using LANDETRO.SEP.UI.Models.Settings.PlatformUpdates;
    using LANDETRO.SEP.UI.Models.UserSettings;
    using Models.Activity;

    /// <summary>
    /// Defines the <see cref="HomeController" />.
    /// </summary>
    public class HomeController : AuthorizationController
    {
        /// <summary>
        /// The Index:
        /// </summary>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [Authorize]
        public ActionResult Index()
        {
            // The default groups are set up before the first dashboard view renders, so the
            // group-based widgets that the page loads afterwards have groups to query.
            GroupsHelper.SetupDefaultGroups();
            return View();
        }

        /// <summary>
        /// The MainDashboard.
        /// </summary>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [Authorize]
        public ActionResult MainDashboard()
        {
            return View();
        }

        /// <summary>
        /// The PartialMainDashboard.
        /// </summary>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [Authorize]
        public ActionResult PartialMainDashboard()
        {
            return PartialView("Overview", new HomeModel());
        }

        /// <summary>
        /// The GetActivityJobsWidgetData.
        /// </summary>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [HttpPost]
        public ActionResult GetActivityJobsWidgetData()
        {
            // When the user lacks activity-monitor permission, the response is still a normal JSON
            // payload with result JSON_FAILED and the access-denied message, not an HTTP error.
            return CallHandlingJsonException(() =>
            {
                if (PermissionsHelper.IsUserAllowedToViewActivityMonitor())
                {
                    // ActivityCategoryModel.All requests totals across every activity category
                    // rather than one category.
                    var info = JobManagerHelper.GetActivityInfo(ActivityCategoryModel.All);
                    return Json(new
                    {
                        result = JSON_OK,
                        totalPending = info.TotalPending,
                        totalInProgress = info.TotalProgress,
                        totalFailed = info.TotalFailed
                    }, JsonRequestBehavior.AllowGet);
                }
                return Json(new { result = JSON_FAILED, errorMessage = JSON_ACCESS_DENIED }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// The GetUpdatesWidgetData.
        /// </summary>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [HttpPost]
        public ActionResult GetUpdatesWidgetData()
        {
            // Returns whether updates are available, the current build number read from the
            // registry, and a last-update date that depends on which package lists are empty.
            return CallHandlingJsonException(() =>
            {
                // Fetching the details of Available and Installed packages
                var AvailablePackages = SettingsHelper.GetAvailableUpdates();
                var InstalledPackages = SettingsHelper.GetInstalledUpdates();

                // Checking if the available packages are empty or not
                bool blnisAvailablePackageEmpty = AvailablePackages.Updates.Count == 0;
                // The date is set only in the two branches below where no update is available;
                // when updates are available it stays at this initial value.
                string strLastUpdateDate = "";
                string strCurrentVersion = RegistryHelper.GetVersion();

                // Exactly one of the three branches runs: updates available, nothing available and
                // nothing installed, or nothing available but something installed.
                if (!blnisAvailablePackageEmpty)
                {
                    //Sorting the Available Packages depending on their Number
                    AvailablePackages.Updates.Sort((PlatformUpdatesUpdateModel a, PlatformUpdatesUpdateModel b) => b.Number.CompareTo(a.Number));
                }
                else if (blnisAvailablePackageEmpty && InstalledPackages.Updates.Count == 0)
                {
                    #region "Checking whether Available Package and Installed Package are both empty and filling the date variable with N/A"

                    // A new BaseReturnModel is created only to read its NA value, which fills the
                    // date when there is no package history.
                    BaseReturnModel model = new BaseReturnModel();
                    strLastUpdateDate = model.NA;
                    #endregion
                }
                else if (blnisAvailablePackageEmpty && InstalledPackages.Updates.Count > 0)
                {
                    #region "Checking whether Available Package and Installed Package are both empty or not and fetching date in a string variable"

                    //Sorting the Installed Packages depending on their Number
                    InstalledPackages.Updates.Sort((PlatformUpdatesUpdateModel a, PlatformUpdatesUpdateModel b) => b.Number.CompareTo(a.Number));

                    // After the descending sort, index 0 holds the highest Number. For example,
                    // installed numbers 3, 7 and 5 sort to 7, 5, 3, so the date of update 7 is
                    // reported. The branch condition guarantees at least one element.
                    strLastUpdateDate = InstalledPackages.Updates[0].ReleaseDateString;
                    #endregion
                }
                return Json(new { result = JSON_OK, hasUpdatesAvailable = !blnisAvailablePackageEmpty, lastUpdateDate = strLastUpdateDate, buildNumber = strCurrentVersion }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// The ProductOnTrial.
        /// </summary>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [HttpPost]
        public ActionResult ProductOnTrial()
        {
            return CallHandlingJsonException(() =>
            {
                // Passing false requests the licensing info without forcing a refresh.
                var licenseinfo = LicensingHelper.GetLicensingInfo(false);

                // Services count as trial when their status is Trial or NeverActivatedTrial.
                List<LicensingServiceInfoModel> lstServices = licenseinfo.Services.FindAll(s => s.Status == LicServiceStatusModel.Trial || s.Status == LicServiceStatusModel.NeverActivatedTrial);

                // The product counts as on trial only when every service is in a trial status. For
                // example, 3 services with 2 on trial gives false. A license with zero services
                // compares 0 with 0 and so gives true.
                return Json(new { result = JSON_OK, productIsOnTrial = (lstServices.Count == licenseinfo.Services.Count) }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// The GetServicesWidgetData.
        /// </summary>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [HttpPost]
        public ActionResult GetServicesWidgetData()
        {
            return CallHandlingJsonException(() =>
            {
                // The asset-tracking entry is a flag set when at least one group has asset
                // tracking enabled, not that service's settings object.
                return Json(new
                {
                    result = JSON_OK,
                    avService = AVHelper.GetServiceSettings(),
                    pmService = PatchMgmtHelper.GetServiceSettings(),
                    ecService = EndPointControlHelper.GetServiceSettings(),
                    anyPolicieslocation = GroupsHelper.GetGroupsWithServiceEnabled(ServiceTypeModel.AssetTracking).Count > 0,
                    productIsOnTrial = LicensingHelper.GetLicensingInfo(false).AccountStatus == AccountStatusModel.Authenticated,
                }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// The SetServicesWidgetData
        /// </summary>
        /// <param name="service"></param>
        /// <param name="enable"></param>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [HttpPost]
        public ActionResult SetServicesWidgetData(string service, bool enable)
        {
            return CallHandlingJsonException(() =>
            {
                // Any service code other than "av", "pm", "at" or "ec", including null, matches no
                // case, so nothing changes and the call still reports JSON_OK.
                switch (service)
                {
                    case "av":
                        ServicesHelper.EnableService(ServiceTypeModel.AntiVirus, enable);
                        break;
                    case "pm":
                        ServicesHelper.EnableService(ServiceTypeModel.PatchManagement, enable);
                        break;
                    case "at":
                        ServicesHelper.EnableService(ServiceTypeModel.AssetTracking, enable);
                        break;
                    case "ec":
                        ServicesHelper.EnableService(ServiceTypeModel.EndPointControl, enable);
                        break;
                }

                // This response omits JsonRequestBehavior.AllowGet. MVC would reject it on a GET,
                // but the action accepts only POST.
                return Json(new { result = JSON_OK });
            });
        }

        /// <summary>
        /// The GetNotificationsWidgetData.
        /// </summary>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [HttpPost]
        public ActionResult GetNotificationsWidgetData()
        {
            return CallHandlingJsonException(() =>
            {
                // The notification query receives the request's host and port joined as
                // "host:port".
                NotificationsPageInfoModel info = NotificationsHelper.GetNotifications(NotificationTypeModel.AllReportNotifications, String.Concat(Request.Url.Host, ":", Request.Url.Port));
                // The cutoff is exactly 24 hours before the current UTC time, and only
                // notifications dated strictly after it are counted. For example, at 10:00 UTC a
                // notification from 10:00 the previous day is excluded.
                DateTime last24hr = DateTime.UtcNow.AddDays(-1);
                // Each of the three counts uses its own notification type: AV notifications become
                // notif, patch-status notifications become warnings, and other notifications
                // become errors.
                int totalNotif = info.TableRows.Where(n => n.NotType == NotificationTypeModel.AVNotification && n.Date > last24hr).Count();
                int totalWarnings = info.TableRows.Where(n => n.NotType == NotificationTypeModel.PatchStatusNotification && n.Date > last24hr).Count();
                int totalErrors = info.TableRows.Where(n => n.NotType == NotificationTypeModel.OtherNotification && n.Date > last24hr).Count();

                return Json(new { result = JSON_OK, notif = totalNotif, warnings = totalWarnings, errors = totalErrors }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// The GetNetworkStatusWidgetData.
        /// </summary>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [HttpPost]
        public ActionResult GetNetworkStatusWidgetData()
        {
            return CallHandlingJsonException(() =>
            {
                List<NetworkControlControllerModel> controllers = SettingsHelper.GetNetworkControlSettings().Controllers;
                int totalOffline = 0;
                int totalOnline = 0;

                // A null controller list leaves both online and offline at zero instead of
                // throwing.
                if (controllers != null)
                {
                    DateTime last24hr = DateTime.UtcNow.AddDays(-1);
                    
                    // A controller counts as offline when it was last seen more than 24 hours ago
                    // in UTC. Every other controller counts as online, so the two totals always
                    // add up to the list's count.
                    totalOffline = controllers.Where((NetworkControlControllerModel c) => c.LastSeen < last24hr).Count();
                    totalOnline = controllers.Count - totalOffline;
                }

                int totalDevices = DevicesHelper.GetDevicesCount();
                int devicesInGroup = DevicesHelper.GetTotalDevicesInAGroup(GroupsHelper.UnClassifiedGroupID);
                int notInGroup = totalDevices - devicesInGroup;

                return Json(new { result = JSON_OK, online = totalOnline, offline = totalOffline, devicesGrouped = notInGroup, devicesNotGrouped = devicesInGroup }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// The GetNetworkWidgetData.
        /// </summary>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [HttpPost]
        public ActionResult GetNetworkWidgetData()
        {
            return CallHandlingJsonException(() =>
            {
                // The helper returns a pair in which Item1 is sent as the domain count and Item2
                // as the workgroup count.
                var networkConfigCount = DevicesHelper.GetNetworkConfigurationsCount();
                return Json(new { result = JSON_OK, domainCount = networkConfigCount.Item1, workgroupCount = networkConfigCount.Item2 }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// The GetPatchManagementData.
        /// </summary>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [HttpPost]
        [ALRADEXAuthorize(UIPermissionType.ManagePatchManagement)]
        public ActionResult GetPatchManagementData()
        {
            // Unlike the ungated widgets, this tile and the antivirus and end-point-control tiles
            // below also require a specific ALRADEXAuthorize permission.
            return CallHandlingJsonException(() =>
            {
                return Json(new { result = JSON_OK, model = PatchManagementTileHelper.GetPatchManagementTileData() }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// The GetAntivirusWidgetData.
        /// </summary>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [HttpPost]
        [ALRADEXAuthorize(UIPermissionType.ManageAntiVirus)]
        public ActionResult GetAntivirusWidgetData()
        {
            return CallHandlingJsonException(() =>
            {
                AntivirusTileModel model = AVHelper.GetAntivirustTileData();
                return Json(new { result = JSON_OK, model }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// The GetEndPointControlWidgetData.
        /// </summary>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [HttpPost]
        [ALRADEXAuthorize(UIPermissionType.ManageEndPointControl)]
        public ActionResult GetEndPointControlWidgetData()
        {
            return CallHandlingJsonException(() =>
            {
                EndPointControlTileModel model = EndPointControlHelper.GetEndPointControlTileData();
                return Json(new { result = JSON_OK, model }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// The GetRamWidgetData.
        /// </summary>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [HttpPost]
        public ActionResult GetRamWidgetData()
        {
            return CallHandlingJsonException(() =>
            {
                return Json(new { result = JSON_OK, model = AssetTrackingHelper.GetAverageRamInfo() }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// The GetSoftwareWidgetData.
        /// </summary>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [HttpPost]
        public ActionResult GetSoftwareWidgetData()
        {
            return CallHandlingJsonException(() =>
            {
                return Json(new { result = JSON_OK, model = AssetTrackingHelper.GetAverageSoftwareInfo() }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// The GetOperatingSystemData.
        /// </summary>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [HttpPost]
        public ActionResult GetOperatingSystemData()
        {
            return CallHandlingJsonException(() =>
            {
                return Json(new { result = JSON_OK, model = DevicesHelper.GetOsDistribution() }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// The GetStorageStatisticsData.
        /// </summary>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [HttpPost]
        public ActionResult GetStorageStatisticsData()
        {
            return CallHandlingJsonException(() =>
            {
                return Json(new { result = JSON_OK, model = DevicesHelper.GetStorageStatistics() }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// The GetGettingStartedWidgetData.
        /// </summary>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [HttpPost]
        public ActionResult GetGettingStartedWidgetData()
        {
            return CallHandlingJsonException(() =>
            {
                // The stored getting-started settings are loaded first; the three flags below are
                // then recomputed from live state on every call, overwriting whatever was stored
                // for them.
                GettingStartedSettingsModel settings = ProfileBagHelper.GetGettingStartedSettings();
                LicensingAccountInfoModel licInfo = LicensingHelper.GetLicensingInfo(false);
                NetworkControlModel networkControl = SettingsHelper.GetNetworkControlSettings();
                AVServiceStatusModel avStatus = AVHelper.GetServiceSettings();
                ServiceStatusModel pmStatus = PatchMgmtHelper.GetServiceSettings();

                settings.SignedToLANDETRO = licInfo.AccountStatus == AccountStatusModel.Authenticated;
                // Domain credentials count as entered only when both the username and the password
                // hold non-whitespace text.
                settings.EnteredDomainCredentials = !string.IsNullOrWhiteSpace(networkControl.Username) && !string.IsNullOrWhiteSpace(networkControl.Password);
                // A service counts as selected when at least one group has antivirus or patch
                // management enabled.
                settings.ServiceSelected = avStatus.GrpGuidsWithSvcEnabled.Count > 0 || pmStatus.GrpGuidsWithSvcEnabled.Count > 0;

                // ShowOnStartup is nullable, and reading Value throws InvalidOperationException
                // when it has no value, so the stored settings must supply it.
                if (settings.ShowOnStartup.Value)
                {
                    // For a signed-in account, the card shows only when a service is selected, at
                    // least one of the two services is in Trial, and neither is NotPurchased. For
                    // example, patch management Trial with antivirus NotPurchased leaves the card
                    // hidden.
                    if (settings.SignedToLANDETRO)
                    {
                        // A selected service with NotPurchased status on patch management or
                        // antivirus suppresses the card, even when the other service is in trial.
                        var toDeployMessage = settings.ServiceSelected && (pmStatus.ServiceInfoModel.Status == LicServiceStatusModel.NotPurchased
                                              || avStatus.ServiceInfoModel.Status == LicServiceStatusModel.NotPurchased);

                        if (settings.ServiceSelected && (pmStatus.ServiceInfoModel.Status == LicServiceStatusModel.Trial
                                                     || avStatus.ServiceInfoModel.Status == LicServiceStatusModel.Trial) && !toDeployMessage)
                        {
                            settings.ShowCard = true;
                        }
                    }
                    else
                    {
                        // An account that is not signed in always gets the card while
                        // ShowOnStartup is true.
                        settings.ShowCard = true;
                    }
                }

                return Json(new { result = JSON_OK, model = settings }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// The UpdateGettingStartedWidgetData.
        /// </summary>
        /// <param name="settings"></param>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [HttpPost]
        public ActionResult UpdateGettingStartedWidgetData(GettingStartedSettingsModel settings)
        {
            return CallHandlingJsonException(() =>
            {
                // The posted model is passed through unchanged, so it overwrites the stored
                // getting-started settings, including the flags recomputed above.
                ProfileBagHelper.UpdateGettingStartedSettings(settings);
                return Json(new { result = JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// The GetReportsData.
        /// </summary>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [HttpPost]
        public ActionResult GetReportsData()
        {
            return CallHandlingJsonException(() =>
            {
                ReportsCountModel counts = ReportsHelper.GetReportCounts();
                int generatedCnt = 0;

                // When the report counts are null, the generated count defaults to zero.
                if (counts != null)
                {
                    generatedCnt = counts.GeneratedCount;
                }

                return Json(new { result = JSON_OK, model = generatedCnt }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// The GetOverviewData.
        /// </summary>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [HttpPost]
        public ActionResult GetOverviewData()
        {
            return CallHandlingJsonException(() =>
            {
                var data = new HomeDataModel();
                // Convert.ToInt16 throws OverflowException for values outside -32768 to 32767, so
                // a count above 32767 makes this action fail inside CallHandlingJsonException
                // instead of returning data.
                data.ServicesEnabled = Convert.ToInt16(ServicesHelper.GetEnabledServicesCount());
                data.DevicesManaged = Convert.ToInt16(DevicesHelper.GetManagedDevicesCount());
                data.LicenseUsage = Convert.ToInt16(LicensingHelper.GetLicenseUsage());

                return Json(new { result = JSON_OK, model = data }, JsonRequestBehavior.AllowGet);
            });
        }
    }
}
