/*
 * Serves the nagware messages as JSON to callers that hold the ConfigureSettings UI permission.
 * The messages are chosen by the signed-in user's profile language and the active tenant.
 */
using System.Web;
using System.Web.Mvc;

using LANDETRO.SEP.UI.Helpers;
using LANDETRO.SEP.UI.Helpers.WebProfile;
using LANDETRO.SEP.UI.Models.Group.Policies;
using LANDETRO.SEP.UI.Localization;
using LANDETRO.SEP.UI.Helpers.Exceptions;
using LANDETRO.SEP.UI.Models;
using LANDETRO.SEP.UI.Models.PostInstall;
using LANDETRO.SEP.UI.Models.Notifications;
using LANDETRO.SEP.UI.Models.Nagware;
using LANDETRO.SEP.UI.Models.Notifications.Page;

using LANDETRO.SEP.UI.Models.Device;
using LANDETRO.SEP.UI.Models.Services;
using LANDETRO.SEP.UI.Models.Settings;

namespace LANDETRO.SEP.UI.Controllers
{
    public class NagwareController : AuthorizationController
    {
        [AuthorizeAttribute, ALRADEXAuthorize(UIPermissionType.ConfigureSettings)]
        public ActionResult GetNagwareMessages()
        {
            return CallHandlingJsonException(() =>
            {

                // The language comes from the user's profile settings and the tenant from the
                // current authentication. Only the NagwareMessages collection of the returned
                // model goes out to the client.
                var model = NagwareHelper.GetMessages(ProfileBagHelper.GetProfileUserSettings().Language, AuthenticationHelper.ActiveTenant);

                return Json(new { status = JSON_OK, messages = model.NagwareMessages }, JsonRequestBehavior.AllowGet);
            });
        }

    }
}
