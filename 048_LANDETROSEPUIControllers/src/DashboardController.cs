using LANDETRO.SEP.UI.Helpers;
using LANDETRO.SEP.UI.Helpers.Exceptions;
using LANDETRO.SEP.UI.Helpers.WebProfile;
using LANDETRO.SEP.UI.Localization;
using LANDETRO.SEP.UI.Models;
using LANDETRO.SEP.UI.Models.Dashboard;
using LANDETRO.SEP.UI.Models.Dashboard.AntiVirus.Page;
using LANDETRO.SEP.UI.Models.Dashboard.PatchManagement.Page;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;

namespace LANDETRO.SEP.UI.Controllers
{
    /// <summary>
    /// Controller for dashboards, can return multiple dashboard pages  
    /// </summary>
    public class DashboardController : AuthorizationController
    {        
        /// <summary>
        /// Partial view with Dashboard 
        /// </summary>
        /// <returns>Partial view as action result </returns>
        [ALRADEXAuthorize(UIPermissionType.ManagePatchManagement)]
        public ActionResult DashboardPM()
        {
            return PartialView("DashboardPM", new PatchManagementDashboardPageModel());
        }

        /// <summary>
        /// Partial view with Anti Virus Dashboard 
        /// </summary>
        /// <returns>Partial view as action result </returns>
        [ALRADEXAuthorize(UIPermissionType.ManagePatchManagement)]
        public ActionResult DashboardAV()
        {
            return PartialView("DashboardAV", new AntiVirusDashboardPageModel());
        }

        /// <summary>
        /// Partial view with Endpoint Control Dashboard 
        /// </summary>
        /// <returns>Partial view as action result </returns>
        [ALRADEXAuthorize(UIPermissionType.ManageEndPointControl)]
        public ActionResult DashboardEPS()
        {
            return PartialView("DashboardEPS", new Models.Dashboard.EndpointControl.Page.EndpointControlDashboardModel());
        }
    }
}
