/*
 * Reads and writes per-user preferences through ProfileBagHelper for five areas: manage devices,
 * notifications, activity, the PM dashboard and the account profile. Each area has a getter and a
 * setter. Getters serialize the helper's object with no exception wrapper, and setters run inside
 * CallHandlingJsonException and answer Result = JSON_OK.
 */
using System.Web.Mvc;
using LANDETRO.SEP.UI.Helpers.WebProfile;
using LANDETRO.SEP.UI.Models.UserSettings;

namespace LANDETRO.SEP.UI.Controllers
{
    public class UserSettingsController : AuthorizationController
    {
        //Manage devices
        public ActionResult GetManageDevicesUserSettings()
        {
            // The settings object is the whole JSON body, with no Result field, unlike
            // GetProfileUserSettings.
            return Json(ProfileBagHelper.GetManageDevUserSettings(), JsonRequestBehavior.DenyGet);
        }

        public ActionResult SetManageDevicesUserSettings(ManageDevicesUserSettingsModel model)
        {
            return CallHandlingJsonException(() =>
                    {
                        // The model goes straight to the helper, and JSON_OK is returned only if
                        // the update does not throw.
                        ProfileBagHelper.UpdateManageDevUserSettings(model);
                        return Json(new { Result = JSON_OK }, JsonRequestBehavior.DenyGet);
                    });
        }

        //Notifications
        public ActionResult GetNotificationsUserSettings()
        {
            return Json(ProfileBagHelper.GetNotificationsUserSettings(), JsonRequestBehavior.DenyGet);
        }

        public ActionResult SetNotificationsUserSettings(NotificationsUserSettingsModel model)
        {
            return CallHandlingJsonException(() =>
                    {
                        ProfileBagHelper.UpdateNotificationsUserSettings(model);
                        return Json(new { Result = JSON_OK }, JsonRequestBehavior.DenyGet);
                    });
        }

        //Activity
        public ActionResult GetActivityUserSettings()
        {
            return Json(ProfileBagHelper.GetActivityUserSettings(), JsonRequestBehavior.DenyGet);
        }

        public ActionResult SetActivityUserSettings(ActivityUserSettingsModel model)
        {
            return CallHandlingJsonException(() =>
            {
                ProfileBagHelper.UpdateActivityUserSettings(model);
                return Json(new { Result = JSON_OK }, JsonRequestBehavior.DenyGet);
            });
        }

        //PM Dashboard
        public ActionResult GetPMDashUserSettings()
        {
            return Json(ProfileBagHelper.GetPMDashUserSettings(), JsonRequestBehavior.DenyGet);
        }

        public ActionResult SetPMDashUserSettings(PatchDashboardUserSettingsModel model)
        {
            return CallHandlingJsonException(() =>
            {
                ProfileBagHelper.UpdatePMDashUserSettings(model);
                return Json(new { Result = JSON_OK }, JsonRequestBehavior.DenyGet);
            });
        }

        //Account Profile
        public ActionResult GetProfileUserSettings()
        {
            // Only the profile getter wraps its data, under ProfileSettings next to Result =
            // JSON_OK. Clients must read this one differently from the other getters.
            return Json(new { Result = JSON_OK, ProfileSettings = ProfileBagHelper.GetProfileUserSettings() }, JsonRequestBehavior.DenyGet);
        }

        public ActionResult SetProfileUserSettings(ProfileUserSettingsModel model)
        {
            return CallHandlingJsonException(() =>
            {
                // Updates the stored profile settings from the posted model. An exception goes to
                // CallHandlingJsonException.
                ProfileBagHelper.UpdateProfileUserSettings(model);
                return Json(new { Result = JSON_OK }, JsonRequestBehavior.DenyGet);
            });
        }
    }
}
