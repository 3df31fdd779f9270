/*
 * Serves the Endpoint Control dashboard's JSON endpoints. Each action runs its helper call inside
 * CallHandlingJsonException, so a thrown exception becomes a JSON reply with error "FAILED"
 * instead of an error page, and the client reads the "result" field to tell success from failure.
 * Every action needs the ManageEndPointControl permission. The reads reachable by GET send
 * no-store headers, so each call fetches fresh data, and HideDeviceAlerts checks the anti-forgery
 * token before it touches any alert.
 */
using LANDETRO.SEP.UI.Helpers;
using LANDETRO.SEP.UI.Helpers.WebProfile;
using LANDETRO.SEP.UI.Helpers.Exceptions;
using LANDETRO.SEP.UI.Models.Dashboard;
using LANDETRO.SEP.UI.Models.Dashboard.EndpointControl;
using LANDETRO.SEP.UI.Models.TempAccess;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Xml.Serialization;

namespace LANDETRO.SEP.UI.Controllers
{
    /// <summary>
    /// Controller for Endpoint Control Dashboard
    /// </summary>
    public class DashboardEndpointControlController : AuthorizationController
    {
        /// <summary>
        /// Gets if service is enabled or diabled for specified engine
        /// </summary>
        /// <returns>True or False</returns>
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        [ALRADEXAuthorize(UIPermissionType.ManageEndPointControl)]
        public ActionResult GetEPSServiceInfo()
        {
            // Duration 0 with NoStore means the flag is recomputed on every call. The flag is
            // nested under serviceResult.serviceStatus, so the client reads that path rather than
            // a top-level field.
            return CallHandlingJsonException(() =>
            {
                return Json(new
                {
                    result = BaseController.JSON_OK,
                    serviceResult = new
                    {
                        serviceStatus = EndPointControlDashboardHelper.IsECServiceEnabled()
                    }
                }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Get the model alert card for the alert id
        /// </summary>
        /// <param name="id">Alert id</param>
        /// <returns>The model alert card</returns>
        [HttpPost]
        [ALRADEXAuthorize(UIPermissionType.ManageEndPointControl)]
        public ActionResult GetAlertCardInfo(Int32 id)
        {
            // Because id is a non-nullable Int32, a request without it fails in MVC's parameter
            // binding before this wrapper runs, so that failure reaches OnException rather than
            // the JSON error path.
            return CallHandlingJsonException(() =>
            {
                return Json(new
                {
                    result = BaseController.JSON_OK,
                    card = EndPointControlDashboardHelper.GetAlertCardInfo(id)
                }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Gets Devices info for tab with specified device
        /// </summary>
        /// <param name="deviceName">Specified device</param>
        /// <returns>Endpoint control device tab info</returns>
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        [ALRADEXAuthorize(UIPermissionType.ManageEndPointControl)]
        public ActionResult GetECDeviceTabInfo(string deviceName)
        {
            return CallHandlingJsonException(() =>
            {
                return Json(new { result = BaseController.JSON_OK, device = EndPointControlDashboardHelper.GetECDeviceTabInfo(deviceName) }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Function Hide specified alerts on device.
        /// </summary>
        /// <param name="deviceAlertIds">Alert IDs to hide </param>
        /// <returns>JSon result</returns>
        [HttpPost]
        [ALRADEXAuthorize(UIPermissionType.ManageEndPointControl)]
        public ActionResult HideDeviceAlerts(List<int> deviceAlertIds)
        {
            return CallHandlingJsonException(() =>
            {
                // The check runs inside the wrapper on purpose. A missing or mismatched token
                // throws, the catch turns it into a FAILED JSON reply, and HideDeviceAlertsFunc is
                // never reached, so no alert is hidden.
                ValidateToken();

                return HideDeviceAlertsFunc(deviceAlertIds);
            });
        }

        /// <summary>
        /// Holds only the hide-and-reply step. It does no token check and passes a null or empty
        /// list straight to the helper.
        /// </summary>
        private ActionResult HideDeviceAlertsFunc(List<int> deviceAlertIds)
        {
            EndPointControlDashboardHelper.HideDeviceAlerts(deviceAlertIds);
            // No AllowGet here: MVC's JsonResult refuses GET requests by default, which matches
            // the POST-only action.
            return Json(new { result = BaseController.JSON_OK });
        }

        /// <summary>
        /// Get model for Dashboad Chart
        /// </summary>
        /// <returns>The model for Dashboad Chart</returns>
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        [ALRADEXAuthorize(UIPermissionType.ManageEndPointControl)]
        public ActionResult GetDeviceControlChartInfo()
        {
            return CallHandlingJsonException(() =>
            {
                return Json(new { result = BaseController.JSON_OK, donut = EndPointControlDashboardHelper.GetDeviceControlChartInfo() }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Get model for Dashboad Table
        /// </summary>
        /// <returns>The model for Dashboad Table</returns>
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        [ALRADEXAuthorize(UIPermissionType.ManageEndPointControl)]
        public ActionResult GetAlertTableInfo()
        {
            return CallHandlingJsonException(() =>
            {
                var json = Json(new { result = BaseController.JSON_OK, alerts = EndPointControlDashboardHelper.GetAlertTableInfo() }, JsonRequestBehavior.AllowGet);
                // The serializer's default limit is 2,097,152 characters, which a long alert table
                // can exceed. The limit is applied when MVC executes the result, after the wrapper
                // has returned, so an oversize error there would reach OnException rather than the
                // wrapper's catch.
                json.MaxJsonLength = Int32.MaxValue;
                return json;
            });
        }

        /// <summary>
        /// Get model for Device Control Dashboad Chart
        /// </summary>
        /// <returns>The model for Dashboad Chart</returns>
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        [ALRADEXAuthorize(UIPermissionType.ManageEndPointControl)]
        public ActionResult GetDeviceControlLineChartInfo()
        {
            return CallHandlingJsonException(() =>
            {
                return Json(new { result = BaseController.JSON_OK, EPSLine = EndPointControlDashboardHelper.GetDeviceControlLineChartInfo() }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Looks up request code details for requestKey through the helper and returns them under
        /// requestCodeInfo. The action can be called by GET, and its response is never cached.
        /// </summary>
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        [ALRADEXAuthorize(UIPermissionType.ManageEndPointControl)]
        public ActionResult GetRequestCodeInfo(string requestKey)
        {
            return CallHandlingJsonException(() =>
            {
                return Json(new { result = BaseController.JSON_OK, requestCodeInfo = EndPointControlDashboardHelper.GetRequestCodeInfo(requestKey) }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// The key structure is model-bound from the posted body. The reply omits AllowGet, which
        /// fits because the action accepts POST alone.
        /// </summary>
        [HttpPost]
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        [ALRADEXAuthorize(UIPermissionType.ManageEndPointControl)]
        public ActionResult GetTempAccessKey(TempAccessKeyStructure keyStructure)
        {
            return CallHandlingJsonException(() =>
            {
                return Json(new { result = JSON_OK, tempAccessKey = EndPointControlDashboardHelper.GetAcccessCode(keyStructure) });
            });
        }
    }
}
