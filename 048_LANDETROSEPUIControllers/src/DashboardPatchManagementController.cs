/*
 * Exposes the patch-management dashboard as JSON endpoints: read actions return patch lists,
 * device-card data, chart data and single patch details, while POST-style actions start scans or
 * install, uninstall, ignore or approve patches for devices or groups. Every action requires the
 * ManagePatchManagement permission and runs its body as a delegate through the base controller's
 * CallHandlingJsonException wrapper. Read actions pass straight through to
 * PatchManagementDashboardHelper. Write actions call ValidateToken first, then hand the work to
 * JobManagerHelper, DevicesHelper or GroupsHelper. Finally they build a localized summary message
 * from StringProvider, whose template depends on how many patches, devices or groups were
 * affected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using LANDETRO.SEP.UI.Helpers;
using LANDETRO.SEP.UI.Models.Dashboard.PatchManagement;
using LANDETRO.SEP.UI.Models.Device;

namespace LANDETRO.SEP.UI.Controllers
{
    /// <summary>
    /// Holds no state of its own; every action reads its inputs from request parameters and
    /// delegates to static helpers, so actions can be called in any order.
    /// </summary>
    public class DashboardPatchManagementController : AuthorizationController
    {
        /// <summary>
        /// OutputCache with Duration 0 and NoStore turns off response caching, so each dashboard
        /// refresh reaches the helper and sees current patch state; the same pair is repeated on
        /// every GET-style action below.
        /// </summary>
        [ALRADEXAuthorize(UIPermissionType.ManagePatchManagement)]
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        public ActionResult GetPatchesAndUpdates()
        {
            // Passing null as the device name asks the helper for the network-wide patch list, in
            // contrast to GetPatchesAndUpdatesForDevice below.
            return CallHandlingJsonException(
                () =>
                    Json(new
                    {
                        status = JSON_OK,
                        patches = PatchManagementDashboardHelper.GetPatchUpdates(null)
                    }, JsonRequestBehavior.AllowGet));
        }

        /// <summary>
        /// Same response shape as GetPatchesAndUpdates (status plus patches), so client code can
        /// render both with one handler; only the device filter differs.
        /// </summary>
        [ALRADEXAuthorize(UIPermissionType.ManagePatchManagement)]
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        public ActionResult GetPatchesAndUpdatesForDevice(string deviceName)
        {
            return CallHandlingJsonException(
                () =>
                    Json(new
                    {
                        status = JSON_OK,
                        patches = PatchManagementDashboardHelper.GetPatchUpdates(deviceName)
                    }, JsonRequestBehavior.AllowGet));
        }

        /// <summary>
        /// Returns the data for the patch tab of a single device card under the key patches.
        /// </summary>
        [ALRADEXAuthorize(UIPermissionType.ManagePatchManagement)]
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        public ActionResult GetDeviceCardPatchTabInfo(string deviceName)
        {
            return CallHandlingJsonException(
                () =>
                    Json(new
                    {
                        status = JSON_OK,
                        patches = PatchManagementDashboardHelper.GetDeviceCardPatchTabInfo(deviceName)
                    }, JsonRequestBehavior.AllowGet));
        }

        /// <summary>
        /// Chart data is returned under chartData rather than patches, so callers must read a
        /// different property than the list endpoints.
        /// </summary>
        [ALRADEXAuthorize(UIPermissionType.ManagePatchManagement)]
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        public ActionResult GetPatchInstallChartData()
        {
            return CallHandlingJsonException(
                () =>
                    Json(new
                    {
                        status = JSON_OK,
                        chartData = PatchManagementDashboardHelper.GetPatchInstallChartData()
                    }, JsonRequestBehavior.AllowGet));
        }

        /// <summary>
        /// The patch identifier arrives still encoded and is passed unchanged to the helper,
        /// together with a fixed "en" language argument.
        /// </summary>
        [ALRADEXAuthorize(UIPermissionType.ManagePatchManagement)]
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        public ActionResult GetPatchinfo(string encodedPid)
        {
            return CallHandlingJsonException(
                () =>
                    Json(new
                    {
                        status = JSON_OK,
                        patch = PatchManagementDashboardHelper.GetPatchInfo(encodedPid, "en")
                    }, JsonRequestBehavior.AllowGet));
        }

        /// <summary>
        /// Takes no parameters and applies to the whole network: it only starts a group scan job
        /// and returns OK, without waiting for scan results.
        /// </summary>
        [HttpPost]
        [ALRADEXAuthorize(UIPermissionType.ManagePatchManagement)]
        public ActionResult ForceScanEntireNetwork()
        {
            return CallHandlingJsonException(
                () =>
                {
                    // Runs before the job is started, so if the check throws, no scan is queued.
                    ValidateToken();
                    JobManagerHelper.StartGroupScan();
                    return Json(new
                    {
                        status = JSON_OK
                    }, JsonRequestBehavior.AllowGet);
                });
        }

        /// <summary>
        /// The status model is forwarded to the job helper unchanged; the reply message is chosen
        /// from the device list the caller sent and the counts in the returned result.
        /// </summary>
        [HttpPost]
        [ALRADEXAuthorize(UIPermissionType.ManagePatchManagement)]
        public ActionResult InstallPatchUpdatesForDevices(List<string> encodedPids, List<string> deviceHostNames, PatchStatusModel status)
        {
            return CallHandlingJsonException(
                () =>
                {
                    ValidateToken();
                    // The result supplies PatchTitles and DevicesCount, which the message branches
                    // below depend on.
                    var res = JobManagerHelper.InstallPatchUpdateForDevices(encodedPids, deviceHostNames, "en", status);

                    string message = "";
                    // Message choice, traced: one host name gives the single-device template
                    // filled with the number of patch titles; for example, three host names with
                    // res.DevicesCount 1 reach the second branch; an empty host list skips the
                    // second branch even when DevicesCount is 1 and falls to the last one.
                    if (deviceHostNames.Count() == 1)
                    {
                        message = string.Format(StringProvider.GetString("PatchMgmt_Action_InstallForDeviceSingle"), res.PatchTitles.Count);
                    }
                    else if (res.DevicesCount == 1 && deviceHostNames.Count() > 0)
                    {
                        // Uses the first patch title and the first host name from the request, not
                        // from the result.
                        message = string.Format(StringProvider.GetString("PatchMgmt_Action_InstallForDevice"), res.PatchTitles[0], deviceHostNames[0]);
                    }
                    else
                    {
                        // The multi-device template shows only the first patch title, plus the
                        // device count from the helper's result rather than from the request list.
                        message = string.Format(StringProvider.GetString("PatchMgmt_Action_InstallPatchForDevices"), res.PatchTitles[0], res.DevicesCount);
                    }

                    return Json(new
                    {
                        status = JSON_OK,
                        message = message
                    });
                });
        }

        /// <summary>
        /// Unlike the device variant, the helper returns nothing here, so the message is built only
        /// from the sizes of the two request lists.
        /// </summary>
        [HttpPost]
        [ALRADEXAuthorize(UIPermissionType.ManagePatchManagement)]
        public ActionResult InstallPatchUpdatesForGroups(List<string> encodedPids, List<string> groupGuids)
        {
            return CallHandlingJsonException(
                () =>
                {
                    ValidateToken();
                    JobManagerHelper.InstallPatchUpdatesForGroups(encodedPids, groupGuids);

                    // A null or empty group list is treated as "all groups", and the message says
                    // so; for example, two pids and no groups give the all-groups bulk template
                    // filled with 2.
                    if (groupGuids == null || groupGuids.Count == 0)
                    {
                        var message = encodedPids.Count == 1 ? StringProvider.GetString("PatchMgmt_Action_InstallForAllGroupsBulkSingle") : string.Format(StringProvider.GetString("PatchMgmt_Action_InstallForAllGroupsBulk"), encodedPids.Count);
                        return Json(new
                        {
                            status = JSON_OK,
                            message = message
                        }, JsonRequestBehavior.AllowGet);
                    }
                    else if (groupGuids.Count == 1)
                    {
                        // For exactly one group the name is looked up through
                        // GroupsHelper.GetGroup so the message can show it; a single pid uses the
                        // Single template, which takes only the name.
                        var message = encodedPids.Count == 1 ? string.Format(StringProvider.GetString("PatchMgmt_Action_InstallForGroupBulkSingle"), GroupsHelper.GetGroup(groupGuids[0]).Name) : string.Format(StringProvider.GetString("PatchMgmt_Action_InstallForGroupBulk"), encodedPids.Count, GroupsHelper.GetGroup(groupGuids[0]).Name);
                        return Json(new
                        {
                            status = JSON_OK,
                            message = message
                        }, JsonRequestBehavior.AllowGet);
                    }
                    else
                    {
                        // With several groups only the group count is shown, for example three
                        // pids and four groups give the bulk template filled with 3 and 4.
                        var message = encodedPids.Count == 1 ? string.Format(StringProvider.GetString("PatchMgmt_Action_InstallForGroupsBulkSingle"), groupGuids.Count) : string.Format(StringProvider.GetString("PatchMgmt_Action_InstallForGroupsBulk"), encodedPids.Count, groupGuids.Count);
                        return Json(new
                        {
                            status = JSON_OK,
                            message = message
                        }, JsonRequestBehavior.AllowGet);
                    };
                });
        }

        /// <summary>
        /// The host list is optional: when absent, the target devices are worked out from the patch
        /// and the status filter instead of being given by the caller.
        /// </summary>
        [HttpPost]
        [ALRADEXAuthorize(UIPermissionType.ManagePatchManagement)]
        public ActionResult UninstallPatchUpdate(string encodedPid, List<string> deviceHostNames, PatchStatusModel status)
        {
            return CallHandlingJsonException(
                () =>
                {
                    ValidateToken();

                    PatchUpdateTableRowModel patch = null;

                    // Null and empty are handled alike here, and in both cases deviceHostNames is
                    // replaced below by the helper's out list.
                    if (deviceHostNames == null || deviceHostNames.Count == 0)
                    {
                        // Returns the patch and, through the out parameter, the host names
                        // matching the uninstall action and status; from here on, deviceHostNames
                        // refers to that list.
                        patch = PatchManagementDashboardHelper.GetPatchByIdAndHostNames(PatchAction.Uninstall, encodedPid, "en", status, out deviceHostNames);
                    }
                    else
                    {
                        // With an explicit host list, only the patch record itself is needed.
                        patch = PatchManagementDashboardHelper.GetPatchById(encodedPid, "en");
                    }

                    // The job needs the patch digest, title and date from the looked-up record,
                    // not the encoded id.
                    JobManagerHelper.UninstallPatchUpdate(patch.PatchDigest, patch.Title, patch.Date, deviceHostNames);

                    // The message is chosen from the final host list, whether supplied or derived:
                    // one host names it, otherwise the count is shown.
                    string message = deviceHostNames.Count == 1 
                                        ? string.Format(StringProvider.GetString("PatchMgmt_Action_UninstallForDevice"), patch.Title, deviceHostNames[0])
                                        : string.Format(StringProvider.GetString("PatchMgmt_Action_InstallPatchForDevices"), patch.Title, deviceHostNames.Count);
                    return Json(new
                    {
                        status = "OK",
                        message = message
                    });
                });
        }

        /// <summary>
        /// The patch record is looked up first because the group uninstall job takes its digest,
        /// title and date.
        /// </summary>
        [HttpPost]
        [ALRADEXAuthorize(UIPermissionType.ManagePatchManagement)]
        public ActionResult UninstallPatchUpdateForGroups(string encodedPid, List<string> groupGuids)
        {
            return CallHandlingJsonException(
                () =>
                {
                    ValidateToken();

                    PatchUpdateTableRowModel patch = PatchManagementDashboardHelper.GetPatchById(encodedPid, "en");

                    JobManagerHelper.UninstallPatchUpdateForGroups(patch.PatchDigest, patch.Title, patch.Date, groupGuids);

                    // As with installs, a null or empty group list selects the all-groups message,
                    // one group shows its name from GetGroup, and several show the count.
                    if (groupGuids == null || groupGuids.Count == 0)
                    {
                        var message = string.Format(StringProvider.GetString("PatchMgmt_Action_UninstallForAllGroups"), patch.Title);
                        return Json(new
                        {
                            status = JSON_OK,
                            message = message
                        }, JsonRequestBehavior.AllowGet);
                    }
                    else if (groupGuids.Count == 1)
                    {
                        var message = string.Format(StringProvider.GetString("PatchMgmt_Action_UninstallForGroup"), patch.Title, GroupsHelper.GetGroup(groupGuids[0]).Name);
                        return Json(new
                        {
                            status = JSON_OK,
                            message = message
                        }, JsonRequestBehavior.AllowGet);
                    }
                    else {
                        var message = string.Format(StringProvider.GetString("PatchMgmt_Action_UninstallForGroups"), patch.Title, groupGuids.Count);
                        return Json(new
                        {
                            status = JSON_OK,
                            message = message
                        }, JsonRequestBehavior.AllowGet);
                    }
                });
        }

        /// <summary>
        /// Thin wrapper that passes the work to IgnorePatchUpdatesForDevicesFunc inside the
        /// exception-handling call.
        /// </summary>
        [HttpPost]
        [ALRADEXAuthorize(UIPermissionType.ManagePatchManagement)]
        public ActionResult IgnorePatchUpdatesForDevices(List<string> encodedPids, List<string> deviceHostNames, PatchStatusModel status)
        {
            return CallHandlingJsonException(
            () => IgnorePatchUpdatesForDevicesFunc(encodedPids, deviceHostNames, status)
            );
        }

        /// <summary>
        /// The helper returns the affected patch titles and device count, which feed the message
        /// selection below.
        /// </summary>
        private ActionResult IgnorePatchUpdatesForDevicesFunc(List<string> encodedPids, List<string> deviceHostNames, PatchStatusModel status)
        {
            ValidateToken();
            PatchActionResult res = DevicesHelper.IgnorePatchUpdatesForDevices(encodedPids, deviceHostNames, "en", status);
            //if deviceHostnames is empty, it means we've done this operaion against patches (paging table for each device).
            //so we need to use another number of devices to construct user friendly text message.

            var devicesAffected = (deviceHostNames != null && deviceHostNames.Count() > 0) ? deviceHostNames.Count() : res.DevicesCount;
            // A null pid list counts as zero patches, which fails the first three conditions and
            // lands in the final branch.
            var patchesAffected = encodedPids != null ? encodedPids.Count() : 0;

            string message = "";
            // Branch table, traced: one pid with hosts ["a"] gives the single template naming "a";
            // with no hosts and res.DevicesCount 4 it gives the patch-for-devices template with 4;
            // two pids and one host use the patches-for-device template.
            if (patchesAffected == 1 && devicesAffected == 1)
            {
                // When the host list was empty and DevicesCount was 1, the device argument here is
                // null, so the template gets no host name.
                message = string.Format(StringProvider.GetString("PatchMgmt_Action_IgnoreForDevice"), res.PatchTitles.FirstOrDefault(), deviceHostNames != null ? deviceHostNames.FirstOrDefault() : null);
            }
            else if (patchesAffected == 1 && devicesAffected > 1)
            {
                message = string.Format(StringProvider.GetString("PatchMgmt_Action_IgnorePatchForDevices"), res.PatchTitles.FirstOrDefault(), devicesAffected);

            }
            else if (patchesAffected > 1 && devicesAffected == 1)
            {
                message = string.Format(StringProvider.GetString("PatchMgmt_Action_IgnorePatchesForDevice"), patchesAffected, deviceHostNames != null ? deviceHostNames.FirstOrDefault() : null);
            }
            else
            {
                // This fallback also covers zero patches or zero devices, and it fills the device
                // count from res.DevicesCount directly.
                message = string.Format(StringProvider.GetString("PatchMgmt_Action_IgnorePatchesForDevices"), patchesAffected, res.DevicesCount);
            }

            return Json(new
            {
                status = JSON_OK,
                message = message
            });
        }

        /// <summary>
        /// Follows the same pattern as the group install: the helper returns nothing and the
        /// message depends only on the pid and group counts.
        /// </summary>
        [ALRADEXAuthorize(UIPermissionType.ManagePatchManagement)]
        public ActionResult IgnorePatchUpdatesForGroups(List<string> encodedPids, List<string> groupGuids)
        {
            return CallHandlingJsonException(
                () =>
                {
                    ValidateToken();
                    GroupsHelper.IgnorePatchUpdatesForGroups(encodedPids, groupGuids);

                    // Null or empty groups mean all groups; for example, one pid with no groups
                    // gives the unformatted all-groups Single string.
                    if (groupGuids == null || groupGuids.Count == 0)
                    {
                        var message = encodedPids.Count == 1 ? StringProvider.GetString("PatchMgmt_Action_IgnoreForAllGroupsBulkSingle") : string.Format(StringProvider.GetString("PatchMgmt_Action_IgnoreForAllGroupsBulk"), encodedPids.Count);
                        return Json(new
                        {
                            status = JSON_OK,
                            message = message
                        }, JsonRequestBehavior.AllowGet);
                    }
                    else if (groupGuids.Count == 1)
                    {
                        var message = encodedPids.Count == 1 ? string.Format(StringProvider.GetString("PatchMgmt_Action_IgnoreForGroupBulkSingle"), GroupsHelper.GetGroup(groupGuids[0]).Name) : string.Format(StringProvider.GetString("PatchMgmt_Action_IgnoreForGroupBulk"), encodedPids.Count, GroupsHelper.GetGroup(groupGuids[0]).Name);
                        return Json(new
                        {
                            status = JSON_OK,
                            message = message
                        }, JsonRequestBehavior.AllowGet);
                    }
                    else
                    {
                        var message = encodedPids.Count == 1 ? string.Format(StringProvider.GetString("PatchMgmt_Action_IgnoreForGroupsBulkSingle"), groupGuids.Count) : string.Format(StringProvider.GetString("PatchMgmt_Action_IgnoreForGroupsBulk"), encodedPids.Count, groupGuids.Count);
                        return Json(new
                        {
                            status = JSON_OK,
                            message = message
                        }, JsonRequestBehavior.AllowGet);
                    };
                });
        }

        /// <summary>
        /// Thin wrapper that passes the work to ApprovePatchUpdatesForDevicesFunc inside the
        /// exception-handling call.
        /// </summary>
        [HttpPost]
        [ALRADEXAuthorize(UIPermissionType.ManagePatchManagement)]
        public ActionResult ApprovePatchUpdatesForDevices(List<string> encodedPids, List<string> deviceHostNames, PatchStatusModel status)
        {
            return CallHandlingJsonException(
            () => ApprovePatchUpdatesForDevicesFunc(encodedPids, deviceHostNames, status)
            );
        }

        /// <summary>
        /// Mirrors IgnorePatchUpdatesForDevicesFunc with approve templates; devicesAffected again
        /// prefers the request's host count and falls back to res.DevicesCount when the list is
        /// null or empty.
        /// </summary>
        private ActionResult ApprovePatchUpdatesForDevicesFunc(List<string> encodedPids, List<string> deviceHostNames, PatchStatusModel status)
        {
            ValidateToken();
            PatchActionResult res = DevicesHelper.ApprovePatchUpdatesForDevices(encodedPids, deviceHostNames, "en", status);
            //if deviceHostnames is empty, it means we've done this operaion against patches (paging table for each device).
            //so we need to use another number of devices to construct user friendly text message.

            var devicesAffected = (deviceHostNames != null && deviceHostNames.Count() > 0) ? deviceHostNames.Count() : res.DevicesCount;
            // A null pid list gives zero, which reaches only the final branch.
            var patchesAffected = encodedPids != null ? encodedPids.Count() : 0;

            string message = "";
            // In the single-device branches, the host name is read from the request list, not from
            // the result.
            if (patchesAffected == 1 && devicesAffected == 1)
            {
                message = string.Format(StringProvider.GetString("PatchMgmt_Action_ApproveForDevice"), res.PatchTitles.FirstOrDefault(), deviceHostNames.FirstOrDefault());
            }
            else if (patchesAffected == 1 && devicesAffected > 1)
            {
                message = string.Format(StringProvider.GetString("PatchMgmt_Action_ApprovePatchForDevices"), res.PatchTitles.FirstOrDefault(), devicesAffected);

            }
            else if (patchesAffected > 1 && devicesAffected == 1)
            {
                message = string.Format(StringProvider.GetString("PatchMgmt_Action_ApprovePatchesForDevice"), patchesAffected, deviceHostNames.FirstOrDefault());
            }
            else
            {
                // Unlike the ignore variant, the fallback reports devicesAffected, so a non-empty
                // request host list is counted directly.
                message = string.Format(StringProvider.GetString("PatchMgmt_Action_ApprovePatchesForDevices"), patchesAffected, devicesAffected);
            }

            return Json(new
            {
                status = JSON_OK,
                message = message
            });
        }

        /// <summary>
        /// Approves the given patches for the given groups; a null or empty group list takes the
        /// all-groups message path.
        /// </summary>
        [HttpPost]
        [ALRADEXAuthorize(UIPermissionType.ManagePatchManagement)]
        public ActionResult ApprovePatchUpdatesForGroups(List<string> encodedPids, List<string> groupGuids)
        {
            return CallHandlingJsonException(
                () =>
                {
                    ValidateToken();
                    GroupsHelper.ApprovePatchUpdatesForGroups(encodedPids, groupGuids);

                    // With one pid the all-groups Single template needs no formatting; otherwise
                    // it is filled with the pid count, for example 5.
                    if (groupGuids == null || groupGuids.Count == 0)
                    {
                        var message = encodedPids.Count == 1 
                                        ? StringProvider.GetString("PatchMgmt_Action_ApproveForAllGroupsBulkSingle") 
                                        : string.Format(StringProvider.GetString("PatchMgmt_Action_ApproveForAllGroupsBulk"), encodedPids.Count);

                        return Json(new
                                    {
                                        status = JSON_OK,
                                        message = message
                                    }, JsonRequestBehavior.AllowGet);
                    }
                    else if (groupGuids.Count == 1)
                    {
                        var message = encodedPids.Count == 1 ? string.Format(StringProvider.GetString("PatchMgmt_Action_ApproveForGroupBulkSingle"), GroupsHelper.GetGroup(groupGuids[0]).Name) : string.Format(StringProvider.GetString("PatchMgmt_Action_ApproveForGroupBulk"), encodedPids.Count, GroupsHelper.GetGroup(groupGuids[0]).Name);
                        return Json(new
                        {
                            status = JSON_OK,
                            message = message
                        }, JsonRequestBehavior.AllowGet);
                    }
                    else
                    {
                        // With several groups, a single pid fills the template with the group
                        // count only, while several pids fill it with both counts.
                        var message = encodedPids.Count == 1 ? string.Format(StringProvider.GetString("PatchMgmt_Action_ApproveForGroupsBulkSingle"), groupGuids.Count) : string.Format(StringProvider.GetString("PatchMgmt_Action_ApproveForGroupsBulk"), encodedPids.Count, groupGuids.Count);
                        return Json(new
                        {
                            status = JSON_OK,
                            message = message
                        }, JsonRequestBehavior.AllowGet);
                    };
                });
        }
    }
}
