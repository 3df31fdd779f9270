namespace LANDETRO.SEP.UI.Controllers
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;
    using System.Xml.Serialization;
    using LANDETRO.SEP.UI.Helpers;
    using LANDETRO.SEP.UI.Helpers.Exceptions;
    using LANDETRO.SEP.UI.Models.Group.Policies;

    /// <summary>
    /// The End Point Control policy Controller
    /// </summary>
    public class EndPointControlPolicyController : AuthorizationController
    {
        protected override string cache_name { get { return "EndPointControlPolicyController"; } }

        /// <summary>
        /// Get the EC policy settings for specified group
        /// </summary>
        /// <param name="groupGuid">the group guid</param>
        /// <returns>the policy model settings</returns>
        public ActionResult GetGroupPolicySettings(string groupGuid)
        {
            return CallHandlingJsonException(() =>
            {
                //Allow root group as well as a non-classified group
                //Allow any group where "Group View" permission is granted
                if (groupGuid.Equals(GroupsHelper.UnClassifiedGroupID, StringComparison.InvariantCultureIgnoreCase)
                    || PermissionsHelper.IsUserAllowedToViewGroups(groupGuid))
                {
                    string groupName = "";
                    return Json(new
                    {
                        Result = JSON_OK,
                        Record = EndPointControlHelper.GetPolicyModelSettingsForGrp(groupGuid, out groupName)
                    }, JsonRequestBehavior.AllowGet);
                }
                
                return Json(new
                {
                    Result = JSON_FAILED,
                    Message = JSON_ACCESS_DENIED
                }, JsonRequestBehavior.AllowGet);                
            });
        }


        /// <summary>
        /// Save the group's policy model settings
        /// </summary>
        /// <param name="grpGuid">the group guid</param>
        /// <param name="ecPolicyModel">the policy model settings</param>
        /// <returns></returns>
        [ALRADEXAuthorize(UIPermissionType.ModifyGroups)]
        public ActionResult SaveGroupPolicySettings(string grpGuid, ECPolicySettingsModel ecPolicyModel)
        {
            return CallHandlingJsonException(() =>
            {
                //AlraDex user is allowed to modify policy settings only for the
                //groups they have modify permission for
                if (!PermissionsHelper.IsUserAllowedToModifyPolicySettings(grpGuid))
                {
                    throw new UIInternalException("AccessDenied");
                }

                EndPointControlHelper.SavePolicySettingsForGrp(grpGuid, ecPolicyModel);

                this.InvalidateCache();

                return Json(new
                {
                    Result = JSON_OK
                }, JsonRequestBehavior.AllowGet);
            });
        }


        /// <summary>
        /// Downloads the policy settings for specified Group
        /// </summary>
        /// <param name="groupGuid"></param>
        /// <returns></returns>
        public ActionResult DownloadGroupPolicySettings(string groupGuid)
        {
            return CallHandlingJsonException(() =>
            {
                //Make sure this current user is authorized to view groups first
                if (!PermissionsHelper.IsUserAllowedToViewGroups(groupGuid))
                {
                    throw new UIInternalException("AccessDenied");
                }

                string groupName = "";
                var model = EndPointControlHelper.GetPolicyModelSettingsForGrp(groupGuid, out groupName);
                model.AllFileTypes = null;
                return new XmlResult(model, groupName + "_EcPolicy.xml");
            });
        }


        /// <summary>
        /// Import group policy settings
        /// </summary>
        /// <param name="userImportFile"></param>
        /// <param name="groupGuid"></param>
        /// <returns></returns>
        [Authorize]
        [HttpPost]
        [ALRADEXAuthorize(UIPermissionType.ModifyGroups)]
        public ActionResult ImportGroupPolicySettings(HttpPostedFileBase userImportFile, string groupGuid)
        {
            return CallHandlingJsonException(() =>
            {
                //Make sure this current user is authorized to modify the policy settings first
                if (!PermissionsHelper.IsUserAllowedToModifyPolicySettings(groupGuid))
                {
                    throw new UIInternalException("AccessDenied");
                }

                var serializer = new XmlSerializer(typeof(ECPolicySettingsModel));

                ECPolicySettingsModel ecPolicyModelSettings = null;
                if (userImportFile != null)
                {
                    using (var textReader = new StreamReader(userImportFile.InputStream))
                    {
                        ecPolicyModelSettings = (ECPolicySettingsModel)serializer.Deserialize(textReader);
                    }
                }

                //save the settings....
                EndPointControlHelper.SavePolicySettingsForGrp(groupGuid, ecPolicyModelSettings);
                this.InvalidateCache();

                return Json(new
                {
                    Result = JSON_OK
                }, JsonRequestBehavior.AllowGet);
            });
        }


        /// <summary>
        /// Downloads the custom exceptions for specified Policy rule
        /// </summary>
        /// <param name="groupGuid"></param>
        /// <param name="policyRuleGuid"></param>
        /// <param name="downloadBlacklist">if true = download Blacklisted exceptions, if false = download Whitelisted exceptions</param>
        /// <returns></returns>
        public ActionResult DownloadPolicyRuleCustomExceptions(string groupGuid, string policyRuleGuid, bool downloadBlacklist)
        {
            return CallHandlingJsonException(() =>
            {
                //Make sure this current user is authorized to view groups first
                if (!PermissionsHelper.IsUserAllowedToViewGroups(groupGuid))
                {
                    throw new UIInternalException("AccessDenied");
                }

                var policySettings = EndPointControlHelper.GetPolicyModelSettingsForGrp(groupGuid, out string groupName);
                var policyRule = policySettings.PolicyRules.Find(r => r.Guid.Equals(policyRuleGuid, StringComparison.CurrentCultureIgnoreCase));
                return new XmlResult(downloadBlacklist ? policyRule.CustomBlacklistedExceptions : policyRule.CustomWhitelistedExceptions,
                        groupName + (downloadBlacklist ? "_EcPolicyCustomBlacklist.xml" : "_EcPolicyCustomWhitelist.xml"));
            });
        }


        /// <summary>
        /// Import policy rule custom exceptions
        /// </summary>
        /// <param name="userImportFile"></param>
        /// <param name="groupGuid"></param>
        /// <param name="policyGuid"></param>
        /// <param name="importBlacklist"></param>
        /// <returns></returns>
        [Authorize]
        [HttpPost]
        [ALRADEXAuthorize(UIPermissionType.ModifyGroups)]
        public ActionResult ImportPolicyRuleCustomExceptions(HttpPostedFileBase userImportFile, string groupGuid, string policyGuid, bool importBlacklist)
        {
            return CallHandlingJsonException(() =>
            {
                //Make sure this current user is authorized to modify the policy settings first
                if (!PermissionsHelper.IsUserAllowedToModifyPolicySettings(groupGuid))
                {
                    throw new UIInternalException("AccessDenied");
                }

                var serializer = new XmlSerializer(typeof(System.Collections.Generic.List<DeviceExceptionModel>));

                System.Collections.Generic.List<DeviceExceptionModel> customexceptions = null;
                if (userImportFile != null)
                {
                    using (var textReader = new StreamReader(userImportFile.InputStream))
                    {
                        customexceptions = (System.Collections.Generic.List<DeviceExceptionModel>)serializer.Deserialize(textReader);
                    }
                }
                return Json(new
                {
                    Result = JSON_OK,
                    Exceptions = customexceptions
                }, JsonRequestBehavior.AllowGet);
            });
        }


        /// <summary>
        /// Parse an input hardware ID string
        /// </summary>
        /// <param name="hardwareID">A string hardware ID</param>
        /// <returns></returns>
        public ActionResult ParseHardwareID(string hardwareID)
        {
            return CallHandlingJsonException(() =>
            {
                string parsedDeviceIdentity = null, deviceClassType = null;

                if (EndPointControlHelper.ParseHardwareId(hardwareID, ref parsedDeviceIdentity, ref deviceClassType))
                {
                    return Json(new
                    {
                        Result = JSON_OK,
                        Record = new
                        {
                            hardwareID = hardwareID,
                            parsedDeviceIdentity = parsedDeviceIdentity,
                            deviceClassType = deviceClassType
                        }
                    }, JsonRequestBehavior.AllowGet);
                }

                return Json(new
                {
                    Result = JSON_FAILED
                }, JsonRequestBehavior.AllowGet);
            });
        }


        /// <summary>
        /// Check which policy is applied to the given user
        /// </summary>
        /// <param name="username">The user name</param>
        /// <param name="groupGuid">The group guid</param>
        /// <returns></returns>
        public ActionResult CheckAppliedPolicyToUser(string username, string groupGuid)
        {
            return CallHandlingJsonException(() =>
            {
                string userLicensingGuid = EndPointControlHelper.CheckAppliedPolicyToUser(username, groupGuid);
                if (!String.IsNullOrWhiteSpace(userLicensingGuid))
                {
                    return Json(new
                    {
                        Result = JSON_OK,
                        UserLicensingGuid = userLicensingGuid
                    }, JsonRequestBehavior.AllowGet);
                }

                string errorMessage = StringProvider.GetString($"{nameof(EndPointControlPolicyController)}_{"CheckUserErrorMessage"}");
                return Json(new
                {
                    Result = JSON_FAILED,
                    Message = errorMessage
                }, JsonRequestBehavior.AllowGet);
            });
        }


        /// <summary>
        /// get the content templates that match the searchTerm
        /// </summary>
        /// <param name="searchTerm">The term to search for</param>
        /// <returns></returns>
        public ActionResult GetContentTemplatesForAutoComplete(string searchTerm)
        {
            return CallHandlingJsonException(() =>
            {
                return Json(new
                {
                    Records = EndPointControlHelper.GetContentTemplates(searchTerm),
                    Result = JSON_OK
                }, JsonRequestBehavior.AllowGet);
            });
        }


        /// <summary>
        /// get the names of the content template dictionaries
        /// </summary>
        /// <returns></returns>
        public ActionResult GetContentTemplatesDictionaryNames()
        {
            return CallHandlingJsonException(() =>
            {
                return Json(new
                {
                    Records = LANDETRO.SEP.UI.Helpers.EndPointControlInfrastructure.ContentTemplates.GetDictionaryNames(),
                    Result = JSON_OK
                }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// check if the provided dictionary file already exists in the templates folder
        /// </summary>
        /// <param name="importedDictionaryFile">The file to check for</param>
        /// <returns>bool: true if file xists</returns>
        public ActionResult CheckDictionaryFileExists(HttpPostedFileBase importedDictionaryFile)
        {
            return CallHandlingJsonException(() =>
            {
                return Json(new
                {
                    Records = LANDETRO.SEP.UI.Helpers.EndPointControlInfrastructure.ContentTemplates.CheckDictionaryFileExists(importedDictionaryFile),
                    Result = JSON_OK
                }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// import the provided dictionary file into the templates folder
        /// </summary>
        /// <param name="importedDictionaryFile">The file to import</param>
        /// <returns></returns>
        [ALRADEXAuthorize(UIPermissionType.ModifyGroups)]
        public ActionResult ImportDictionaryTemplateFile(HttpPostedFileBase importedDictionaryFile)
        {
            return CallHandlingJsonException(() =>
            {
                LANDETRO.SEP.UI.Helpers.EndPointControlInfrastructure.ContentTemplates.ImportDictionaryFile(importedDictionaryFile);
                return Json(new
                {
                    Result = JSON_OK
                }, JsonRequestBehavior.AllowGet);
            });
        }


        /// <summary>
        /// Create Content Awareness Template (combine already selected dictionary file with other paramters)
        /// </summary>
        /// <param name="templateModel">The information about the Content Awareness template</param>
        /// <returns>bool as success status</returns>
        [ALRADEXAuthorize(UIPermissionType.ModifyGroups)]
        public ActionResult CreateContentAwarenessTemplate(ContentTemplateCreationModel templateModel)
        {
            return CallHandlingJsonException(() =>
            {
                var template = LANDETRO.SEP.UI.Helpers.EndPointControlInfrastructure.ContentAwarenessTemplateCreation.CreateTemplate(templateModel);

                if (LANDETRO.SEP.UI.Helpers.EndPointControlInfrastructure.ContentAwarenessTemplateCreation.ValidateTemplate(template) == true)
                {
                    LANDETRO.SEP.UI.Helpers.EndPointControlInfrastructure.ContentTemplates.Load();
                    LANDETRO.SEP.UI.Helpers.EndPointControlInfrastructure.ContentTemplates.Templates.Add(template);
                    LANDETRO.SEP.UI.Helpers.EndPointControlInfrastructure.ContentTemplates.Save();

                    return Json(new
                    {
                        Result = JSON_OK
                    }, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    return Json(new
                    {
                        Result = JSON_FAILED,
                        Message = "Invalid parameters for creation of content awareness template"
                    }, JsonRequestBehavior.AllowGet);
                }
            });
        }

        /// <summary>
        /// Edit the content of a dictiory file (for new dictionaries)
        /// </summary>
        /// <param name="dictionaryName">The name of the dictionary file to load into the editor</param>
        /// <returns>bool as sucess status</returns>
        public ActionResult EditDictionaryFile(string dictionaryName)
        {
            return CallHandlingJsonException(() =>
            {
                LANDETRO.SEP.UI.Helpers.EndPointControlInfrastructure.ContentAwarenessTemplateCreation.EditDictionaryFile(dictionaryName);
                return Json(new
                {
                    Result = JSON_OK
                }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// get the content template that matches the templateGuid
        /// </summary>
        /// <param name="templateGuid">The guid of the template</param>
        /// <returns></returns>
        public ActionResult GetContentAwarenessTemplate(string templateGuid)
        {
            return CallHandlingJsonException(() =>
            {
                //get the template with the matchin templateGuid
                LANDETRO.SEP.UI.Models.Group.Policies.ContentTemplateModel templateModel = null;
                Guid temp = Guid.Empty;

                if (Guid.TryParse(templateGuid, out temp))
                {
                    templateModel = LANDETRO.SEP.UI.Helpers.EndPointControlInfrastructure.ContentTemplates.Templates.FirstOrDefault(tmp => tmp.Guid.Equals(templateGuid, StringComparison.InvariantCultureIgnoreCase));
                }

                if (templateModel != null)
                {
                    return Json(new
                    {
                        Record = templateModel,
                        Result = JSON_OK
                    }, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    return Json(new
                    {
                        Result = JSON_FAILED,
                        Message = "Not content template matching given guid found"
                    }, JsonRequestBehavior.AllowGet);
                }
            });
        }

        /// <summary>
        /// get service settings
        /// </summary>
        /// <returns>the service settings</returns>
        [Authorize]
        [HttpPost]
        public ActionResult GetServiceSettings()
        {
            //Before we move on, check if we've cached this before
            object result = null;
            if (cache != null)
            {
                result = cache.Get(cache_name, null);
            }
            //Nothing in cache, get the real data
            if (result == null)
            {
                result = EndPointControlHelper.GetServiceSettings();
                CacheResult(result);
            }

            return CallHandlingJsonException(() =>
            {
                return Json(new
                {
                    Result = JSON_OK,
                    Record = result as LANDETRO.SEP.UI.Models.Services.ECServiceStatusModel
                }, JsonRequestBehavior.AllowGet);
            });
        }


        /// <summary>
        /// save the service settings
        /// </summary>
        /// <param name="svcStatModel"></param>
        /// <returns></returns>
        [Authorize]
        [HttpPost]
        [ALRADEXAuthorize(UIPermissionType.ModifyGroups)]
        public ActionResult SaveServiceSettings(LANDETRO.SEP.UI.Models.Services.ECServiceStatusModel svcStatModel)
        {
            this.InvalidateCache();

            return CallHandlingJsonException(() =>
            {
                EndPointControlHelper.SaveServiceSettings(svcStatModel);
                return Json(new
                {
                    Result = JSON_OK
                }, JsonRequestBehavior.AllowGet);
            });
        }


        /// <summary>
        /// Check If the number of EC Licenses exceeds the limit set in Licensing
        /// </summary>
        /// <param name="groupGuids"></param>
        /// <returns></returns>
        [Authorize]
        [HttpPost]
        public ActionResult ExceedLicenseCheck(System.Collections.Generic.List<string> groupGuids)
        {
            return CallHandlingJsonException(() =>
            {
                var exceedLicenses = LicensingHelper.ExceedLicenseLimit(LANDETRO.SEP.UI.Models.Device.ServiceTypeModel.EndPointControl, groupGuids);
                return Json(new
                {
                    Result = JSON_OK,
                    Record = exceedLicenses
                }, JsonRequestBehavior.AllowGet);
            });
        }
    }
}
