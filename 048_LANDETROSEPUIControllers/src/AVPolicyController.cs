/*
 * Exposes antivirus policy and service settings over JSON and XML, for each group and for the
 * service as a whole. Each group action runs its work inside CallHandlingJsonException and checks
 * a group-level permission through PermissionsHelper before calling AVHelper. Actions that change
 * settings also carry the ModifyGroups attribute check, and each save clears this controller's
 * cache entry. Service settings are read through a cache keyed by cache_name, so a save must
 * invalidate that entry for the next read to fetch fresh values.
 */
using LANDETRO.SEP.UI.Helpers;
using LANDETRO.SEP.UI.Helpers.Exceptions;
using LANDETRO.SEP.UI.Models;
using LANDETRO.SEP.UI.Models.Device;
using LANDETRO.SEP.UI.Models.Group.Policies;
using LANDETRO.SEP.UI.Models.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Xml;
using System.Xml.Serialization;

namespace LANDETRO.SEP.UI.Controllers
{
    public class AVPolicyController : AuthorizationController
    {
        /// <summary>
        /// Key under which GetServiceSettings stores and looks up the cached service status, and
        /// which InvalidateCache clears.
        /// </summary>
        protected override string cache_name
        {
            get
            {
                return "AVPolicyController";
            }
        }
        public ActionResult GetGrpPolicySettings(string grpGuid)
        {
            return CallHandlingJsonException(() =>
            {
                // The unclassified group skips the view-permission check, so any caller can read
                // its settings; for other groups the user must be allowed to view that group.
                if (grpGuid.Equals(GroupsHelper.UnClassifiedGroupID,StringComparison.InvariantCultureIgnoreCase) || PermissionsHelper.IsUserAllowedToViewGroups(grpGuid))
                {
                    // The group name is filled by the helper as an out parameter but is not used
                    // in this response.
                    string groupName = string.Empty;                    
                    return Json(new { Result = JSON_OK, SettingsModel = AVHelper.GetPolicyModelSettingsForGrp(grpGuid, out groupName) }, JsonRequestBehavior.AllowGet);
                }
                // A denied read returns a failed JSON result with an error code instead of
                // throwing, so the client can tell a missing permission apart from an error.
                return Json(new { Result = JSON_FAILED, ErrorCode="ACCESS_DENIED"}, JsonRequestBehavior.AllowGet);
            });
        }


        [ALRADEXAuthorize(UIPermissionType.ModifyGroups)]
        public ActionResult SaveGrpPolicySettings(string grpGuid, AVPolicySettingsModel avPolicyModel)
        {
            return CallHandlingJsonException(() =>
            {
                // The attribute only checks the global ModifyGroups permission, and this adds a
                // check against the specific group; a denial throws and is handled by
                // CallHandlingJsonException.
                if (!PermissionsHelper.IsUserAllowedToModifyPolicySettings(grpGuid))
                {
                    throw new UIInternalException("AccessDenied");
                }
                AVHelper.SavePolicySettingsForGrp(grpGuid, avPolicyModel);
                // Saving clears the cached service status so later cached reads do not return
                // values from before the save.
                InvalidateCache();
                return Json(new { Result = JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }

        public ActionResult DownloadGrpPolicySettings(string grpGuid)
        {
            return CallHandlingJsonException(() =>
            {
                // Unlike GetGrpPolicySettings, the unclassified group is not exempt here and must
                // pass the view check.
                if (!PermissionsHelper.IsUserAllowedToViewGroups(grpGuid))
                {
                    throw new UIInternalException("AccessDenied");
                }
                string groupName = string.Empty;
                // The group name returned from the helper becomes the file name prefix,
                // followed by "_AvPolicy.xml".
                return new XmlResult(AVHelper.GetPolicyModelSettingsForGrp(grpGuid, out groupName), String.Concat(groupName,"_AvPolicy.xml"));
            });
        }

        [AuthorizeAttribute]
        [HttpPost]
        [ALRADEXAuthorize(UIPermissionType.ModifyGroups)]
        public ActionResult ImportGrpPolicySettings(HttpPostedFileBase userImportFile, string grpGuid)
        {
            return CallHandlingJsonException(() =>
            {
                if (!PermissionsHelper.IsUserAllowedToModifyPolicySettings(grpGuid))
                {
                    throw new UIInternalException("AccessDenied");
                }
                // Builds a serializer for the same model type that DownloadGrpPolicySettings
                // writes, so a downloaded file can be imported back.
                XmlSerializer serializer = new XmlSerializer(typeof(AVPolicySettingsModel));
                AVPolicySettingsModel m = null;
                if (userImportFile != null)
                {
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(userImportFile.InputStream))
                    using (XmlReader xr = XmlReader.Create(sr, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                    {
                        m = (AVPolicySettingsModel)serializer.Deserialize(xr);
                    }
                }
                AVHelper.SavePolicySettingsForGrp(grpGuid, m);
                InvalidateCache();
                return Json(new { Result = JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }

        public ActionResult DownloadGrpPolicyCustomExclusionListSettings(string grpGuid)
        {
            return CallHandlingJsonException(() =>
            {
                if (!PermissionsHelper.IsUserAllowedToViewGroups(grpGuid))
                {
                    throw new UIInternalException("AccessDenied");
                }
                string groupName = string.Empty;
                // Only the custom exclusion list is written out, under a file name with the group
                // name as prefix and "_AvPolicyExcLst.xml" after it.
                return new XmlResult(AVHelper.GetPolicyModelSettingsForGrp(grpGuid, out groupName).CustomExclusionList, String.Concat(groupName,"_AvPolicyExcLst.xml"));
            });
        }

        public ActionResult ValidateExclusionFilePath(string path)
        {
            return CallHandlingJsonException(() =>
            {
                // Returns only pass or fail; the rules for a valid exclusion path are applied
                // inside AVHelper.
                if (!AVHelper.ValidateExclusionFilePath(path))
                {
                    return Json(new { Result = JSON_FAILED }, JsonRequestBehavior.AllowGet);
                }
                return Json(new { Result = JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }

        [AuthorizeAttribute]
        [HttpPost]
        [ALRADEXAuthorize(UIPermissionType.ModifyGroups)]
        public ActionResult ImportGrpPolicyExclusionListSettings(HttpPostedFileBase userImportFile, string grpGuid)
        {
            return CallHandlingJsonException(() =>
            {
                if (!PermissionsHelper.IsUserAllowedToModifyPolicySettings(grpGuid))
                {
                    throw new UIInternalException("AccessDenied");
                }
                // The serializer expects a list of exclusion entries, which matches what
                // DownloadGrpPolicyCustomExclusionListSettings writes.
                XmlSerializer serializer = new XmlSerializer(typeof(List<ExclusionListModel>));
                List<ExclusionListModel> m = null;
                if (userImportFile != null)
                {
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(userImportFile.InputStream))
                    using (XmlReader xr = XmlReader.Create(sr, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                    {
                        m = (List<ExclusionListModel>)serializer.Deserialize(xr);
                    }
                }
                // Only the group's custom exclusion list is replaced, and the rest of its policy
                // settings are left as they are.
                AVHelper.SavePolicyCustExclListSettingsForGrp(grpGuid, m);
                InvalidateCache();
                return Json(new { Result = JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }

        [HttpPost]
        [AuthorizeAttribute]
        public ActionResult GetServiceSettings()
        {
            object cachedStatus = null;
            // The cache lookup and the fetch on a miss run before CallHandlingJsonException is
            // entered.
            if (cache != null)
            {
                // determine if we have a cached value for this controller
                cachedStatus = cache.Get(cache_name, null);
            }
            if (cachedStatus == null)
            {

                // On a cache miss the settings are loaded from AVHelper and stored, so following
                // calls are served from the cache until a save clears it.
                cachedStatus = AVHelper.GetServiceSettings();
                CacheResult(cachedStatus);
            }

            return CallHandlingJsonException(() =>
            {
                // The as cast gives null if the cached object is not an AVServiceStatusModel.
                return Json(new { Result = JSON_OK, AVStatModel = cachedStatus as AVServiceStatusModel }, JsonRequestBehavior.AllowGet);
            });
        }

        [HttpPost]
        [AuthorizeAttribute]
        [ALRADEXAuthorize(UIPermissionType.ModifyGroups)]
        public ActionResult SaveServiceSettings(AVServiceStatusModel svcStatModel)
        {
            // The cache is cleared before the save is tried, so even a failed save makes the next
            // read go back to AVHelper.
            InvalidateCache();
            return CallHandlingJsonException(() =>
            {
                AVHelper.SaveServiceSettings(svcStatModel);
                return Json(new { Result = JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }

        [HttpPost]
        [AuthorizeAttribute]
        public ActionResult ExceedLicenseCheck(List<string> groupGuids)
        {
            return CallHandlingJsonException(() =>
            {
                // Checks the given groups against the antivirus license only; the limit rule is
                // applied inside LicensingHelper.
                return Json(new { Result = JSON_OK, ExceedLimit = LicensingHelper.ExceedLicenseLimit(ServiceTypeModel.AntiVirus, groupGuids) }, JsonRequestBehavior.AllowGet);
            });
        }
    }
}
