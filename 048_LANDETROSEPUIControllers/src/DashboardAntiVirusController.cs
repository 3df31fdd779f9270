using LANDETRO.SEP.UI.Helpers;
using LANDETRO.SEP.UI.Helpers.Exceptions;
using LANDETRO.SEP.UI.Helpers.WebProfile;
using LANDETRO.SEP.UI.Models.Dashboard;
using LANDETRO.SEP.UI.Models.Dashboard.AntiVirus;
using LANDETRO.SEP.UI.Models.TempAccess;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Xml.Serialization;

namespace LANDETRO.SEP.UI.Controllers
{
    /// <summary>
    /// Controller for AntiVirus dashboard 
    /// </summary>
    public class DashboardAntiVirusController : AuthorizationController
    {
        /// <summary>
        /// Get Devices info for tab with specified device
        /// </summary>
        /// <param name="deviceName">Specified device</param>
        /// <returns>Anti virus dashboard tab model for device</returns>
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        [ALRADEXAuthorize(UIPermissionType.ManageAntiVirus)]
        public ActionResult GetAVDeviceTabInfo(string deviceName)
        {
            return CallHandlingJsonException(() =>
            {
                return Json(new { result = BaseController.JSON_OK, device = AntiVirusDashboardHelper.GetAVDeviceTabInfo(deviceName) }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Update Antivirus definitions for specified node
        /// </summary>
        /// <param name="deviceName">Select node name</param>
        /// <returns>Json result</returns>
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true )]
        [ALRADEXAuthorize(UIPermissionType.ManageAntiVirus)]
        public ActionResult UpdateAVDefinitions(List<string> deviceName)
        {
            return CallHandlingJsonException(() =>
            {
                ValidateToken();

                JobManagerHelper.UpdateAVDefinitions(deviceName);
                return Json(new { result = BaseController.JSON_OK }, JsonRequestBehavior.AllowGet);

            });
        }

        /// <summary>
        /// Get model for Dashboad AV Table
        /// </summary>
        /// <returns></returns>
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        [ALRADEXAuthorize(UIPermissionType.ManageAntiVirus)]
        public ActionResult GetAVDashboardTableInfo()
        {
            return CallHandlingJsonException(() =>
            {
                // Anti Virus device info
                return Json(new { result = BaseController.JSON_OK, devices = AntiVirusDashboardHelper.GetAVDashboardTableInfo() }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Gets model for pie chart depending on devices
        /// </summary>
        /// <returns></returns>
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        [ALRADEXAuthorize(UIPermissionType.ManageAntiVirus)]
        public ActionResult GetAVDashboardChartInfo()
        {
            return CallHandlingJsonException(() =>
            {
                // Anti Virus device info
                return Json(new { result = BaseController.JSON_OK, donut = AntiVirusDashboardHelper.GetAVDashboardChartInfo() }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Gets model for line chart depending on devices
        /// </summary>
        /// <returns></returns>
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        [ALRADEXAuthorize(UIPermissionType.ManageAntiVirus)]
        public ActionResult GetAVDashboardLineChartInfo()
        {
            return CallHandlingJsonException(() =>
            {
                // Anti Virus device info
                return Json(new { result = BaseController.JSON_OK, AVLine = AntiVirusDashboardHelper.GetAVDashboardLineChartInfo() }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Start Full scan on AV device
        /// </summary>
        /// <param name="deviceNames">Devices names</param>
        /// <returns>Json result</returns>
        [HttpPost]
        [ALRADEXAuthorize(UIPermissionType.ManageAntiVirus)]
        public ActionResult StartFullAVScan(List<string> deviceNames)
        {
            return CallHandlingJsonException(() =>
            {
                ValidateToken();

                JobManagerHelper.RunAVFullScan(deviceNames);

                return Json(new { result = BaseController.JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }


        /// <summary>
        /// Start Quick scan on AV device(s)
        /// </summary>
        /// <param name="deviceNames">Devices names</param>
        /// <returns>Json result</returns>
        [HttpPost]
        [ALRADEXAuthorize(UIPermissionType.ManageAntiVirus)]
        public ActionResult StartQuickAVScan(List<string> deviceNames)
        {
            return CallHandlingJsonException(() =>
            {
                ValidateToken();

                JobManagerHelper.RunAVQuickScan(deviceNames);

                return Json(new { result = BaseController.JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }


        /// <summary>
        /// Start Rescan threat job
        /// </summary>
        /// <param name="actionItems"></param>
        /// <returns>Json result</returns>
        [HttpPost]
        [ALRADEXAuthorize(UIPermissionType.ManageAntiVirus)]
        public ActionResult AVRescanThreat(List<AVActionModel> actionItems)
        {
            return CallHandlingJsonException(() =>
            {
                ValidateToken();

                if (actionItems != null)
                {
                    foreach (var actionItem in actionItems)
                    {
                        if (actionItem != null && actionItem.KaspListType != ThreatStatusEnumModel.InUserTrustedList && actionItem.KaspListType != ThreatStatusEnumModel.IsInDeleted)
                        {
                            JobManagerHelper.RunAVRescanThreat(actionItem.DeviceName, actionItem.KaspId, actionItem.KaspListType);
                        }
                    }
                }
                // A new job could be queued, let the client know that we should refresh the data table
                return Json(new { result = BaseController.JSON_OK, message = StringProvider.GetString("AV_Action_RescanThreat") });
            });
        }

        /// <summary>
        /// Start Restore file job
        /// </summary>
        /// <param name="actionItems"></param>
        /// <returns>Json result</returns>
        [HttpPost]
        [ALRADEXAuthorize(UIPermissionType.ManageAntiVirus)]
        public ActionResult AVRestoreFile(List<AVActionModel> actionItems)
        {
            return CallHandlingJsonException(() =>
            {
                ValidateToken();

                if (actionItems != null)
                {
                    foreach (var actionItem in actionItems)
                    {
                        if (actionItem != null && actionItem.KaspListType != ThreatStatusEnumModel.InUserTrustedList && actionItem.KaspListType != ThreatStatusEnumModel.HaveBeenFixed)
                        {
                            JobManagerHelper.RunAVRestoreFile(actionItem.DeviceName, actionItem.KaspId, actionItem.KaspListType);
                        }
                    }
                }
                // A new job could be queued, let the client know that we should refresh the data table
                return Json(new { result = BaseController.JSON_OK, message = StringProvider.GetString("AV_Action_RestoreFile") });
            });
        }


        /// <summary>
        /// Start Delete threat job
        /// </summary>
        /// <param name="actionItems"></param>
        /// <returns>Json result</returns>
        [HttpPost]
        [ALRADEXAuthorize(UIPermissionType.ManageAntiVirus)]
        public ActionResult AVDeleteThreat(List<AVActionModel> actionItems)
        {
            return CallHandlingJsonException(() =>
            {
                ValidateToken();

                if (actionItems != null)
                {
                    foreach (var actionItem in actionItems)
                    {
                        if (actionItem != null && actionItem.KaspListType != ThreatStatusEnumModel.InUserTrustedList)
                        {
                            JobManagerHelper.RunAVDeleteThreat(actionItem.DeviceName, actionItem.KaspId, actionItem.KaspListType);
                        }
                    }
                }
                // A new job could be queued, let the client know that we should refresh the data table
                return Json(new { result = BaseController.JSON_OK, message = StringProvider.GetString("AV_Action_DeleteThreat") });
            });
        }

        /// <summary>
        /// Gets info for threat
        /// </summary>
        /// <param name="daldarioId">Specified daldario ID</param>
        /// <returns>Threat card model</returns>
        [HttpPost]
        [ALRADEXAuthorize(UIPermissionType.ManageAntiVirus)]
        public ActionResult GetThreatInfo(string daldarioId)
        {
            return CallHandlingJsonException(() =>
            {
                return Json(new { result = BaseController.JSON_OK, threatGeneral = AntiVirusDashboardHelper.GetThreatInfo(daldarioId), language = (ProfileBagHelper.GetProfileUserSettings().Language) }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Gets Infected devices tab for threat card
        /// </summary>
        /// <param name="threatName">Specified threat</param>
        /// <returns>Threat card Infected devices model</returns>
        [HttpPost]
        [ALRADEXAuthorize(UIPermissionType.ManageAntiVirus)]
        public ActionResult GetInfectedDevices(string threatName)
        {
            return CallHandlingJsonException(() =>
            {
                return Json(new { result = BaseController.JSON_OK, model = AntiVirusDashboardHelper.GetThreatInfectedDevices(threatName) }, JsonRequestBehavior.AllowGet);
            });
        }
    }
}
