using LANDETRO.SEP.UI.Helpers;
using LANDETRO.SEP.UI.Models;
using LANDETRO.SEP.UI.Models.Device;
using LANDETRO.SEP.UI.Models.Group;
using LANDETRO.SEP.UI.Models.Group.Policies;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace LANDETRO.SEP.UI.Controllers
{
    public class DevicesController : AuthorizationController
    {
        /// <summary>
        /// This action is used when an install is done 
        /// It returns a list of devices to the installer
        /// </summary>
        /// <returns>Json containing a list of device models</returns>
        public ActionResult Discover()
        {
            //Return a default empty list of devices
            var defaultEmptyList = new List<DeviceModel>();
            return Json(defaultEmptyList, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// It returns a list of autocomplete model based on partial search
        /// </summary>
        /// <param name="startsWith">partial search string</param>
        /// <returns>List of autocomplete model</returns>
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        public ActionResult SearchDevicesForAutoComplete(string startsWith)
        {            
            return CallHandlingJsonException(() => Json(new { JSON_OK, Result = DevicesHelper.SearchDevicesForAutoComplete(startsWith) }, JsonRequestBehavior.AllowGet));
        }


        /// <summary>
        /// Downlaod an Agent's installer package
        /// </summary>
        /// <param name="installationPath">the path where the installer is located</param>
        /// <returns>Agent installer in a zip file</returns>
        public ActionResult Download(string controllerId,string installationPath, string packagePath)
        {
            try
            {
                installationPath = GetPathInsideFolder(Server.MapPath("~\\Installations\\"), installationPath);
                packagePath = GetPathInsideFolder(Server.MapPath("~\\Profiles\\"), packagePath);
                return File(DevicesHelper.Download(controllerId, installationPath, packagePath), "application/zip", @"AgentPackage.zip");

            }
            catch (Exception ex)
            {
                LogError("Download", ex);
                return HandleJSON_UIExceptions(ex);
            }
        }

        private static string GetPathInsideFolder(string baseFolder, string requestedPath)
        {
            if (string.IsNullOrEmpty(requestedPath))
            {
                return baseFolder;
            }

            string basePath = System.IO.Path.GetFullPath(baseFolder);
            if (!basePath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                basePath += System.IO.Path.DirectorySeparatorChar;
            }

            string fullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(basePath, requestedPath));
            string fullPathWithSeparator = fullPath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())
                ? fullPath
                : fullPath + System.IO.Path.DirectorySeparatorChar;
            if (!fullPathWithSeparator.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new UnauthorizedAccessException("The requested path is outside of the allowed folder.");
            }

            return fullPath;
        }

        /// <summary>
        /// Returns list of a devices in a group and device info model
        /// </summary>
        /// <param name="grpGuid">group Guid</param>
        /// <param name="sortAscending">flag used to sort ascending</param>
        /// <returns>Json of device list model and device info model</returns>
        public ActionResult GetDevicesForGroup(string grpGuid, bool? sortAscending)
        {
            return CallHandlingJsonException(() => GetDevicesForGroupFunc(grpGuid, sortAscending));
        }

        private ActionResult GetDevicesForGroupFunc(string grpGuid, bool? sortAscending)
        {
            if ((grpGuid.Equals(GroupsHelper.UnClassifiedGroupID, StringComparison.InvariantCultureIgnoreCase) && PermissionsHelper.IsUserAllowedToAnyMoveDevices()) ||
                PermissionsHelper.IsUserAllowedToViewGroups(grpGuid))
            {
                return Json(new { JSON_OK, Result = DevicesHelper.GetDeviceTilesInfoModel(grpGuid, sortAscending), Groups = GroupsHelper.GetChildGroups(grpGuid) }, JsonRequestBehavior.AllowGet);
            }
            return Json(new { JSON_FAILED, Error = JSON_ACCESS_DENIED }, JsonRequestBehavior.AllowGet);   
        }
        
        /// <summary>
        /// Returns all info of a device
        /// </summary>
        /// <param name="deviceName">name of the device</param>
        /// <returns>Json of device model</returns>
        public ActionResult GetDeviceInfo(string deviceName)
        {
            return CallHandlingJsonException(() => Json(new { JSON_OK, Result = DevicesHelper.GetDeviceInfo(deviceName) }, JsonRequestBehavior.AllowGet));
        }

        public ActionResult GetDevicePatchTabInfo(string encodedPid)
        {
            return CallHandlingJsonException(() => Json(new { JSON_OK, Result = PatchManagementDashboardHelper.GetDevicesListForAPatch(encodedPid) }, JsonRequestBehavior.AllowGet));
        }

        /// <summary>
        /// Moves the device from one group to other
        /// </summary>
        /// <param name="deviceGuid">Guid of the device to be moved</param>
        /// <param name="groupGuid">Guid of the new group</param>
        public ActionResult MoveDevicesToGroup(string[] deviceGuid, string groupGuid)
        {
            return CallHandlingJsonException(() => MoveDevicesToGroupFunction(deviceGuid, groupGuid));
        }

        private ActionResult MoveDevicesToGroupFunction(string[] deviceGuid, string groupGuid)
        {            
                if (deviceGuid.Length == 1 && deviceGuid[0].StartsWith("*"))
                {
                    string grpGuid = deviceGuid[0].Substring(1);
                    if ((grpGuid.Equals(GroupsHelper.UnClassifiedGroupID, StringComparison.InvariantCultureIgnoreCase) && PermissionsHelper.IsUserAllowedToAnyMoveDevices()) ||
                        PermissionsHelper.IsUserAllowedToMoveDevices(grpGuid))
                    {
                        if ((groupGuid.Equals(GroupsHelper.UnClassifiedGroupID, StringComparison.InvariantCultureIgnoreCase) && PermissionsHelper.IsUserAllowedToAnyMoveDevices()) ||
                            PermissionsHelper.IsUserAllowedToMoveDevices(groupGuid))
                        {
                            DevicesHelper.MoveDevicesFromGrpToGrp(grpGuid, groupGuid);
                        } 
                        else
                        {
                            return Json(new { JSON_FAILED, Error = JSON_ACCESS_DENIED }, JsonRequestBehavior.AllowGet);
                        }
                    }                    
                    else
                    {
                        return Json(new { JSON_FAILED, Error = JSON_ACCESS_DENIED }, JsonRequestBehavior.AllowGet);
                    }
                } else if ((groupGuid.Equals(GroupsHelper.UnClassifiedGroupID, StringComparison.InvariantCultureIgnoreCase) && PermissionsHelper.IsUserAllowedToAnyMoveDevices()) ||
                    PermissionsHelper.IsUserAllowedToMoveDevices(groupGuid))
                {
                    DevicesHelper.MoveDevicesToGroup(deviceGuid, groupGuid);
                }
                else
                {
                    return Json(new { JSON_FAILED, Error = JSON_ACCESS_DENIED }, JsonRequestBehavior.AllowGet);
                }

            //Total devices in unclassified group is returned
            //If it cannot be read, value will be sent as -1 (error indicator)
            int totalDevices = -1;
            try
            {
                totalDevices = DevicesHelper.GetTotalDevicesInAGroup(GroupsHelper.UnClassifiedGroupID);
            }
            catch
            {
            }
            
            return Json(new { JSON_OK, Result = totalDevices }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Deletes a device
        /// </summary>
        /// <param name="deviceGuid">Guid of the device to be deleted</param>
        public ActionResult DeleteDevices(string[] deviceGuid)
        {
            return CallHandlingJsonException(() =>
            {
                bool deleteAll = (deviceGuid.Length == 1 && deviceGuid[0].StartsWith("*"));
                if (deleteAll)
                {
                    DevicesHelper.DeleteDevices(deviceGuid,true);
                }
                else
                {
                    // Deleting all selected devices
                    DevicesHelper.DeleteDevices(deviceGuid,false);
                }
                

                //Total devices in unclassified group is returned
                //If it cannot be read, value will be sent as -1 (error indicator)
                int totalDevices = -1;
                try
                {
                    totalDevices = DevicesHelper.GetTotalDevicesInAGroup(GroupsHelper.UnClassifiedGroupID);
                }
                catch
                {
                }

                return Json(new { JSON_OK, Result = totalDevices }, JsonRequestBehavior.AllowGet);
            });
        }
        
        /// <summary>
        /// Saves a device's Description
        /// </summary>
        /// <param name="deviceName">device Name</param>
        /// <param name="description">new description</param>
        public ActionResult SaveDeviceDescription(string deviceName, string description)
        {
            return CallHandlingJsonException(() =>
            {
                    DevicesHelper.SaveDeviceDescription(deviceName, description);
                
                return Json(new { JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }
        /// <summary>
        /// Saves device's credentials
        /// </summary>
        /// <param name="deviceName">device name</param>
        /// <param name="username">new username</param>
        /// <param name="password">new password</param>
        public ActionResult SaveDeviceCredentials(string deviceName, string username, string password)
        {
            return CallHandlingJsonException(() =>
            {
                    DevicesHelper.SaveDeviceCredentials(deviceName, username, password);                
                return Json(new { JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Saves Notes of a device
        /// </summary>
        /// <param name="deviceName">the device name</param>
        /// <param name="notes">new notes</param>
        public ActionResult SaveNotes(string deviceName, string notes)
        {
            return CallHandlingJsonException(() =>
            {
                    DevicesHelper.SaveNotes(deviceName, notes);                
                return Json(new { JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Sends message to selected devices
        /// </summary>
        /// <param name="groupGuid">the group</param>
        /// <param name="deviceName">the device</param>
        /// <param name="message">the message</param>
        public ActionResult SendMessage(List<string> groupGuid, List<string> deviceName, string message)
        {
            return CallHandlingJsonException(() =>
            {
                bool allDevicesSelected = DiscoverAllDevices(ref groupGuid, ref deviceName);
                JobManagerHelper.SendMessageToDevice(deviceName, message, allDevicesSelected);                
                return Json(new { JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Shutdown selected devices
        /// </summary>
        /// <param name="groupGuid"></param>
        /// <param name="deviceName"></param>
        /// <param name="time"></param>
        public ActionResult ShutdownDevice(List<string> groupGuid, List<string> deviceName, int time)
        {
            return CallHandlingJsonException(() =>
            {
                //NOTE! Small gotcha, if user has an old url with a session open someone can call Run or other actions on it if it is present in the url
                ValidateToken();

                bool allDevicesSelected = DiscoverAllDevices(ref groupGuid, ref deviceName);
                JobManagerHelper.ShutdownDevice(deviceName, time, allDevicesSelected);                
                return Json(new { JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }

        public ActionResult CheckAgent(List<string> groupGuid, List<string> deviceName)
        {
            return CallHandlingJsonException(() =>
            {
                DiscoverAllDevices(ref groupGuid, ref deviceName);
                JobManagerHelper.CheckAgentDevice(deviceName);
                return Json(new { JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Reboot selected devices
        /// </summary>
        /// <param name="groupGuid"></param>
        /// <param name="deviceName"></param>
        /// <param name="time"></param>
        public ActionResult RebootDevice(List<string> groupGuid, List<string> deviceName, int time)
        {
            return CallHandlingJsonException(() =>
            {
                bool allDevicesSelected = DiscoverAllDevices(ref groupGuid, ref deviceName);
                JobManagerHelper.RebootDevice(deviceName, time, allDevicesSelected);                
                return Json(new { JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Toggle PatchManagement state
        /// </summary>
        /// <param name="deviceName"></param>
        /// <param name="status"></param>
        public ActionResult PMStatusForDevice(string deviceName, bool status)
        {
            return CallHandlingJsonException(() =>
            {
                DevicesHelper.ToggleServiceStatusForDevice(deviceName, ServiceTypeModel.PatchManagement, status);                
                return Json(new { JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Toggle AVManagement state
        /// </summary>
        /// <param name="deviceName"></param>
        /// <param name="status"></param>
        public ActionResult AVStatusForDevice(string deviceName, bool status)
        {
            return CallHandlingJsonException(() =>
            {
                DevicesHelper.ToggleServiceStatusForDevice(deviceName, ServiceTypeModel.AntiVirus, status);                
                return Json(new { JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Toggle ec state
        /// </summary>
        /// <param name="deviceName"></param>
        /// <param name="status"></param>
        public ActionResult ECStatusForDevice(string deviceName, bool status)
        {
            return CallHandlingJsonException(() =>
            {
                DevicesHelper.ToggleServiceStatusForDevice(deviceName, ServiceTypeModel.EndPointControl, status);                
                return Json(new { JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }


        /// <summary>
        /// Run PatchScan
        /// </summary>
        /// <param name="groupGuid"></param>
        /// <param name="deviceName"></param>
        public ActionResult RunPatchScan(List<string> groupGuid, List<string> deviceName)
        {
            return CallHandlingJsonException(() =>
            {
                //NOTE! Small gotcha, if user has an old url with a session open someone can call Run or other actions on it if it is present in the url
                ValidateToken();

                DiscoverAllDevices(ref groupGuid, ref deviceName, (group) => GroupsHelper.IsServiceEnabled(group, ServiceTypeModel.PatchManagement));                
                JobManagerHelper.RunPatchScan(deviceName);                
                return Json(new { JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Run AssetTrackingScan
        /// </summary>
        /// <param name="groupGuid"></param>
        /// <param name="deviceName"></param>
        public ActionResult RunAssetTrackingScan(List<string> groupGuid, List<string> deviceName)
        {
            return CallHandlingJsonException(() =>
            {
                DiscoverAllDevices(ref groupGuid, ref deviceName, (group) => GroupsHelper.IsServiceEnabled(group, ServiceTypeModel.AssetTracking));
                LogInfo("DevicesController - RunAssetTrackingScan devices:{0}", String.Join(",",deviceName));
                LogInfo("DevicesController - RunAssetTrackingScan before ValidateToken");
                //NOTE! Small gotcha, if user has an old url with a session open someone can call Run or other actions on it if it is present in the url
                ValidateToken();
                LogInfo("DevicesController - RunAssetTrackingScan before AssetTrackingHelper.RunAssetTrackingScan");
                AssetTrackingHelper.RunAssetTrackingScan(deviceName);                
                return Json(new { JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }

        public ActionResult RunCheckAgent(List<string> groupGuid, List<string> deviceName)
        {
            return CallHandlingJsonException(() =>
            {
                DiscoverAllDevices(ref groupGuid, ref deviceName, (group) => GroupsHelper.IsServiceEnabled(group, ServiceTypeModel.AssetTracking));
                LogInfo("DevicesController - RunCheckAgent devices:{0}", String.Join(",", deviceName));
                LogInfo("DevicesController - RunCheckAgent before ValidateToken");
                //NOTE! Small gotcha, if user has an old url with a session open someone can call Run or other actions on it if it is present in the url
                ValidateToken();
                LogInfo("DevicesController - RunCheckAgent before AssetTrackingHelper.RunAssetTrackingScan");
                return Json(new { JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Run Av QuickScan
        /// </summary>
        /// <param name="groupGuid"></param>
        /// <param name="deviceName"></param>
        public ActionResult RunAVQuickScan(List<string> groupGuid, List<string> deviceName)
        {
            return CallHandlingJsonException(() =>
            {
                //NOTE! Small gotcha, if user has an old url with a session open someone can call Run or other actions on it if it is present in the url
                ValidateToken();

                DiscoverAllDevices(ref groupGuid, ref deviceName, (group) => GroupsHelper.IsServiceEnabled(group, ServiceTypeModel.AntiVirus));
                JobManagerHelper.RunAVQuickScan(deviceName);                
                return Json(new { JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Run AV FullScan
        /// </summary>
        /// <param name="groupGuid"></param>
        /// <param name="deviceName"></param>
        public ActionResult RunAVFullScan(List<string> groupGuid, List<string> deviceName)
        {
            return CallHandlingJsonException(() =>
            {
                //NOTE! Small gotcha, if user has an old url with a session open someone can call Run or other actions on it if it is present in the url
                ValidateToken();

                DiscoverAllDevices(ref groupGuid, ref deviceName, (group) => GroupsHelper.IsServiceEnabled(group, ServiceTypeModel.AntiVirus));
                JobManagerHelper.RunAVFullScan(deviceName);                
                return Json(new { JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Update AV definitions
        /// </summary>
        /// <param name="groupGuid"></param>
        /// <param name="deviceName"></param>
        public ActionResult UpdateAVDefinitions(List<string> groupGuid, List<string> deviceName)
        {
            return CallHandlingJsonException(() =>
            {
                //NOTE! Small gotcha, if user has an old url with a session open someone can call Run or other actions on it if it is present in the url
                ValidateToken();

                DiscoverAllDevices(ref groupGuid, ref deviceName, (group) => GroupsHelper.IsServiceEnabled(group, ServiceTypeModel.AntiVirus));
                JobManagerHelper.UpdateAVDefinitions(deviceName);
                return Json(new { JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Search device tiles
        /// </summary>
        /// <param name="groupGuid">The group with devices </param>
        /// <param name="deviceName">The device for which we search</param>
        /// <returns>Returns tiles with devices that begin with search string </returns>
        public ActionResult SearchDevices(string groupGuid, string deviceName)
        {
            return CallHandlingJsonException(() =>
            {
                DeviceTilesInfoModel model = DevicesHelper.GetDeviceTilesInfoModel(new List<string> { groupGuid }.Union(GroupsHelper.GetGroupChildrenGuids(groupGuid)), deviceName, true);                
                return Json(new { JSON_OK,Result=model,Groups=new GroupTileInfoModel[0] }, JsonRequestBehavior.AllowGet);
            });
        }

        private bool DiscoverAllDevices(ref List<string> groupGuid, ref List<string> deviceName, Func<string, bool> groupGuidPredicate = null)
        {
            if (deviceName == null)
            {
                deviceName = new List<string>();
            }

            if (groupGuid == null)
            {
                groupGuid = new List<string>();
            }

            bool allDevicesSelected = (deviceName.Count == 1 && deviceName[0].StartsWith("*"));
            if (!allDevicesSelected)
            {
                deviceName.AddRange(DevicesHelper.GetDevicesInGroups(groupGuid, groupGuidPredicate));                
            }

            return allDevicesSelected;
        }

        /// <summary>
        /// Gets the exclusion list for a device
        /// </summary>
        /// <param name="deviceGUID">the device guid</param>
        public ActionResult GetDeviceExclusionList(string deviceGUID)
        {
            return CallHandlingJsonException(() =>
            {
                return Json(new
                {
                    JSON_OK,
                    Result = DevicesHelper.GetDeviceExclusionList(deviceGUID)
                },
                JsonRequestBehavior.AllowGet);
            });
        }
        /// <summary>
        /// Add an exclusion to a device
        /// </summary>
        /// <param name="deviceGuid">the device guid</param>
        /// <param name="path">the exclusion file path</param>
        /// <param name="comment">comment</param>
        public ActionResult AddExclusionToDevice(string deviceGuid, string path, string comment)
        {
            return CallHandlingJsonException(() =>
            {
                //NOTE! Small gotcha, if user has an old url with a session open someone can call Run or other actions on it if it is present in the url
                ValidateToken();

                if (AVHelper.ValidateExclusionFilePath(path))
                {
                    DevicesHelper.AddExclusionToDevice(deviceGuid, path, comment);
                    return Json(new { JSON_OK }, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    return Json(new { JSON_FAILED }, JsonRequestBehavior.AllowGet);
                }
            });
        }
        /// <summary>
        /// Edits an existing exclusion of a device
        /// </summary>
        /// <param name="deviceGuid">the device guid</param>
        /// <param name="path">exclusion path</param>
        /// <param name="comment">comment</param>
        public ActionResult EditExclusionOfDevice(string deviceGuid, string path, string comment)
        {
            return CallHandlingJsonException(() =>
            {
                //NOTE! Small gotcha, if user has an old url with a session open someone can call Run or other actions on it if it is present in the url
                ValidateToken();
                DevicesHelper.EditExclusionOfDevice(deviceGuid, path, comment);
                return Json(new { JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }
        /// <summary>
        /// Delete an exclusion of a Device
        /// </summary>
        /// <param name="deviceGuid">the device guid</param>
        /// <param name="path">the path to be deleted</param>
        public ActionResult DeleteExclusionOfDevice(string deviceGuid, string path)
        {
            return CallHandlingJsonException(() =>
            {
                //NOTE! Small gotcha, if user has an old url with a session open someone can call Run or other actions on it if it is present in the url
                ValidateToken();
                DevicesHelper.DeleteExclusionOfDevice(deviceGuid, path);
                return Json(new { JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }
    }
}
