/*
 * Reads, saves, exports and imports a group's patch management policy and reads and saves the
 * service-wide settings. Reads check view permission on the group, with the unclassified group
 * always readable. Writes check the ModifyPolicySettings permission through the attribute and then
 * per group. The service settings are cached under cache_name. Every policy or service save
 * invalidates that cache, so the next GetServiceSettings reloads the values from PatchMgmtHelper.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Xml;
using System.Xml.Serialization;

using LANDETRO.SEP.UI.Helpers;
using LANDETRO.SEP.UI.Helpers.Exceptions;
using LANDETRO.SEP.UI.Models.Device;
using LANDETRO.SEP.UI.Models.Group;
using LANDETRO.SEP.UI.Models.Group.Policies;
using LANDETRO.SEP.UI.Localization;
using LANDETRO.SEP.UI.Models;
using LANDETRO.SEP.UI.Models.Services;

namespace LANDETRO.SEP.UI.Controllers
{
    public class PatchManagementController : AuthorizationController
    {
        protected override string cache_name
        {
            get
            {
                // The cache key that GetServiceSettings reads with cache.Get.
                return "PatchManagementController";
            }
        }
        
        public ActionResult GetGrpPolicySettings(string grpGuid)
        {
            return CallHandlingJsonException(() =>
            {
                //check if user has permissions to this grpguid
                if (grpGuid.Equals(GroupsHelper.UnClassifiedGroupID, StringComparison.InvariantCultureIgnoreCase) ||
                    PermissionsHelper.IsUserAllowedToViewGroups(grpGuid))
                {
                    // The helper reports the group name through this out value. This action does
                    // not use it, while DownloadGrpPolicySettings uses it for the file name.
                    string groupName;
                    return Json(new
                    {
                        status = JSON_OK,
                        data = PatchMgmtHelper.GetPolicyModelSettingsForGrp(grpGuid, out groupName)
                    }, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    // Unlike the save and download actions, a denied read is answered with a
                    // JSON_FAILED payload instead of an exception.
                    return Json(new { status = JSON_FAILED, reason = "ACCESS_DENIED" }, JsonRequestBehavior.AllowGet);
                }
            });
        }

        [ALRADEXAuthorize(UIPermissionType.ModifyPolicySettings)]
        public ActionResult SaveGrpPolicySettings(string grpGuid, PatchMgmtModel patchMgmtModel)
        {
            return CallHandlingJsonException(() =>
            {
                // The attribute checks only the permission type, so this call also checks that the
                // user may change this particular group.
                if (!PermissionsHelper.IsUserAllowedToModifyPolicySettings(grpGuid))
                {
                    throw new UIInternalException("AccessDenied");
                }

                PatchMgmtHelper.SavePolicySettingsForGrp(grpGuid, patchMgmtModel);

                // Cleared after a successful save. If the save throws, this line is not reached
                // and the cache is left as it was.
                InvalidateCache();

                return Json(new { status = JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }

        public ActionResult DownloadGrpPolicySettings(string grpGuid)
        {
            return CallHandlingJsonException(() =>
            {
                if (PermissionsHelper.IsUserAllowedToViewGroups(grpGuid))
                {
                    string groupName;
                    // The policy is sent as an XML file attachment. For a group named "Servers"
                    // the file is "Servers_pmpolicy.xml".
                    return new XmlResult(PatchMgmtHelper.GetPolicyModelSettingsForGrp(grpGuid, out groupName), groupName + "_pmpolicy.xml");
                }
                else
                {
                    throw new UIInternalException("AccessDenied");
                }
            });
        }

        [AuthorizeAttribute, HttpPost, ALRADEXAuthorize(UIPermissionType.ModifyPolicySettings)]
        public ActionResult ImportGrpPolicySettings(HttpPostedFileBase userImportFile, string grpGuid)
        {
            return CallHandlingJsonException(() =>
            {
                if (!PermissionsHelper.IsUserAllowedToModifyPolicySettings(grpGuid))
                {
                    throw new UIInternalException("AccessDenied");
                }

                XmlSerializer xmls = new XmlSerializer(typeof(PatchMgmtModel));
                PatchMgmtModel pmpolicy = null;

                if (userImportFile != null)
                {
                    using (var stream = new System.IO.StreamReader(userImportFile.InputStream))
                    using (var xmlReader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                    {
                        // Throws InvalidOperationException if the content does not match the
                        // PatchMgmtModel XML shape.
                        pmpolicy = (PatchMgmtModel)xmls.Deserialize(xmlReader);
                    }
                }

                PatchMgmtHelper.SavePolicySettingsForGrp(grpGuid, pmpolicy);

                InvalidateCache();

                return Json(new { status = JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }

        [AuthorizeAttribute, HttpPost]
        public ActionResult GetServiceSettings()
        {
            // The cache lookup and load run before the JSON exception wrapper. When cache is null,
            // the settings are loaded from the helper on every call.
            object cachedResult = null;
            if (cache != null)
            {
                cachedResult = cache.Get(cache_name);
            }

            if (cachedResult == null)
            {
                cachedResult = PatchMgmtHelper.GetServiceSettings();

                CacheResult(cachedResult);
            }

            return CallHandlingJsonException(() =>
            {
                // The "as" cast returns null if the cached object is not a ServiceStatusModel, and
                // ServiceStatus is then sent as null.
                return Json(new { status = JSON_OK, ServiceStatus = (cachedResult as ServiceStatusModel) }, JsonRequestBehavior.AllowGet);
            });
        }

        [AuthorizeAttribute, HttpPost, ALRADEXAuthorize(UIPermissionType.ModifyPolicySettings)]
        public ActionResult SaveServiceSettings(ServiceStatusModel svcStatModel)
        {
            // The cache is cleared before the save runs, so it is empty afterwards whether or not
            // the save succeeds.
            InvalidateCache();

            return CallHandlingJsonException(() =>
            {
                PatchMgmtHelper.SaveServiceSettings(svcStatModel);

                return Json(new { status = JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }

        [AuthorizeAttribute, HttpPost]
        public ActionResult ExceedLicenseCheck(List<string> groupGuids)
        {
            return CallHandlingJsonException(() =>
            {
                // Asks whether enabling PatchManagement for these groups would go beyond the
                // licensed limit.
                return Json(new { status = JSON_OK, exceedLicense = LicensingHelper.ExceedLicenseLimit(ServiceTypeModel.PatchManagement, groupGuids) }, JsonRequestBehavior.AllowGet);
            });
        }
    }
}
