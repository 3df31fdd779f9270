using LANDETRO.SEP.UI.Helpers;
using LANDETRO.SEP.UI.Models;
using LANDETRO.SEP.UI.Models.AutoUpdate;
using System;
using System.Web;
using System.Web.Mvc;

namespace LANDETRO.SEP.UI.Controllers
{
    /// <summary>
    /// This controller derives from BaseController, not AuthorizationController, so its actions
    /// skip the tenant sign-in redirects.
    /// </summary>
    public class AutoUpdateController : BaseController
    {
        public ActionResult Index()
        {
            // in order to avoid auth, we don't do anything in here
            return View(new AutoUpdateModel());
        }

        /// <summary>
        /// Reachable without authentication, since the updater calls it around a UI restart when no
        /// user session exists.
        /// </summary>
        public ActionResult InstallationFinished()
        {
            return CallHandlingJsonException(() =>
            {
                // we can call this without auth
                // we will restart UI which calls this - just to make sure this gets executed
                return Json(new { Result = JSON_OK, remove = AutoUpdateHelper.InstallationFinished() }, JsonRequestBehavior.AllowGet);
            });
        }
    }
}
