/*
 * Serves asset tracking policy settings for each group, hardware and software inventory for each
 * device, and service settings. Group actions check permissions through PermissionsHelper and
 * delegate to AssetTrackingHelper, and saves clear this controller's cache entry. Device inventory
 * is looked up by device name within the active tenant. Service settings are cached under
 * cache_name and reloaded after a save clears that entry.
 */
using LANDETRO.SEP.UI.Helpers;
using LANDETRO.SEP.UI.Helpers.Exceptions;
using LANDETRO.SEP.UI.Models;
using LANDETRO.SEP.UI.Models.Device;
using LANDETRO.SEP.UI.Models.Group.Policies;
using LANDETRO.SEP.UI.Models.Services;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace LANDETRO.SEP.UI.Controllers
{
    public class AssetTrackingController : AuthorizationController
    {
        protected override string cache_name
        {
            get
            {
                return "AssetTrackingController";
            }
        }
        public ActionResult GetGrpPolicySettings(string groupGuid)
        {
            return CallHandlingJsonException(() =>
            {
                // The unclassified group is readable without the group view permission, while any
                // other group needs it, and a denial is sent as a failed JSON result instead of an
                // exception.
                if (groupGuid.Equals(GroupsHelper.UnClassifiedGroupID, StringComparison.InvariantCultureIgnoreCase) || PermissionsHelper.IsUserAllowedToViewGroups(groupGuid))
                {
                    string groupName = string.Empty;
                    return Json(new { Result = JSON_OK, SettingsModel = AssetTrackingHelper.GetPolicyModelSettingsForGrp(groupGuid, out groupName) }, JsonRequestBehavior.AllowGet);
                }
                return Json(new { Result = JSON_FAILED, ErrorCode = "ACCESS_DENIED" }, JsonRequestBehavior.AllowGet);
            });
        }


        [ALRADEXAuthorize(UIPermissionType.ModifyGroups)]
        public ActionResult SaveGrpPolicySettings(string groupGuid, AssetTrackingModel AssetTrackingModel)
        {
            return CallHandlingJsonException(() =>
            {
                // Adds a check for the specific group on top of the attribute's global
                // ModifyGroups check.
                if (!PermissionsHelper.IsUserAllowedToModifyPolicySettings(groupGuid))
                {
                    throw new UIInternalException("AccessDenied");
                }
                AssetTrackingHelper.SavePolicySettingsForGrp(groupGuid, AssetTrackingModel);
                InvalidateCache();
                return Json(new { Result = JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }

        public ActionResult GetHardware(string deviceName)
        {
            return CallHandlingJsonException(() =>
            {
                List<DeviceCardHardwareModel> hardwareList = AssetTrackingHelper.GetHardwareAssetTracking(deviceName, AuthenticationHelper.ActiveTenant);
                // No JsonRequestBehavior is passed, so MVC uses DenyGet and rejects this result on
                // GET requests; only POST gets the hardware list.
                return Json(new { Result = JSON_OK, hardwareList = hardwareList });
            });
        }

        public ActionResult GetSoftware(string deviceName)
        {
            return CallHandlingJsonException(() =>
            {
                List<DeviceCardSoftwareModel> softwareList = AssetTrackingHelper.GetSoftwareAssetTracking(deviceName, AuthenticationHelper.ActiveTenant);
                List<string> vendorList = null;
                if (softwareList != null && softwareList.Count > 0)
                {
                    // Builds a sorted list of distinct, non-empty vendor names, for example
                    // vendors "B", "", "A", "B" give "A", "B". It stays null when the software
                    // list is null or empty.
                    vendorList = softwareList.Select(a => a.Vendor).Where(a => !string.IsNullOrEmpty(a)).Distinct().ToList();
                    vendorList.Sort();
                }
                return Json(new { Result = JSON_OK, softwareList = softwareList, vendorList = vendorList }, JsonRequestBehavior.DenyGet);
            });
        }

        [HttpPost]
        [AuthorizeAttribute]
        public ActionResult GetServiceSettings()
        {
            object cachedStatus = null;
            if (cache != null)
            {
                // determine if we have a cached value for this controller
                cachedStatus = cache.Get(cache_name, null);
            }
            if (cachedStatus == null)
            {
                // On a cache miss the settings come from AssetTrackingHelper and are stored for
                // later calls until a save clears them.
                cachedStatus = AssetTrackingHelper.GetServiceSettings();
                CacheResult(cachedStatus);
            }

            return CallHandlingJsonException(() =>
            {
                // The as cast gives null if the cached object is not an ATServiceStatusModel.
                return Json(new { Result = JSON_OK, SvcStatModel = cachedStatus as ATServiceStatusModel }, JsonRequestBehavior.AllowGet);
            });
        }

        [HttpPost]
        [AuthorizeAttribute]
        [ALRADEXAuthorize(UIPermissionType.ModifyGroups)]
        public ActionResult SaveServiceSettings(ATServiceStatusModel svcStatModel)
        {
            // The incoming model is logged before the cache is cleared and before the save runs
            // inside CallHandlingJsonException.
            LogInfo("SaveServiceSettings(ATServiceStatusModel: {0})", svcStatModel.ToString());
            InvalidateCache();
            return CallHandlingJsonException(() =>
            {
                AssetTrackingHelper.SaveServiceSettings(svcStatModel);
                return Json(new { Result = JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }
    }

}
