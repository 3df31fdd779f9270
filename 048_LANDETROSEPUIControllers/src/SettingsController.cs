/*
 * Backs the system settings screens: each section (roles and permissions, licensing, proxy, email,
 * notifications, network control, platform updates) has a view action plus JSON actions that read,
 * save, test or delete its data through SettingsHelper or a sibling controller. A view action
 * first calls the section's own read actions, turns each JsonResult into a string with
 * GetJsonString and stores it in ViewData, so the page starts with its data already loaded. It
 * then returns either the whole "SystemSettings" shell wrapping the section or only the section's
 * partial view. Save, test and delete actions run inside CallHandlingJsonException and answer
 * Result = JSON_OK when the helper call returns.
 */
using System;
using System.Collections.Generic;
using LANDETRO.SEP.UI.Helpers;
using LANDETRO.SEP.UI.Models;
using LANDETRO.SEP.UI.Models.Settings;
using LANDETRO.SEP.UI.Models.Settings.Page;
using LANDETRO.SEP.UI.Models.Settings.Email;
using LANDETRO.SEP.UI.Models.Settings.Email.Page;
using LANDETRO.SEP.UI.Models.Settings.Licensing.Page;
using LANDETRO.SEP.UI.Models.Settings.NetworkControl;
using LANDETRO.SEP.UI.Models.Settings.NetworkControl.Page;
using LANDETRO.SEP.UI.Models.Settings.Notifications;
using LANDETRO.SEP.UI.Models.Settings.Notifications.Page;
using LANDETRO.SEP.UI.Models.Settings.PlatformUpdates;
using LANDETRO.SEP.UI.Models.Settings.PlatformUpdates.Page;
using LANDETRO.SEP.UI.Models.Settings.Proxy;
using LANDETRO.SEP.UI.Models.Settings.Proxy.Page;
using LANDETRO.SEP.UI.Models.Settings.RolesPermissions.Page;
using System.Web.Mvc;

namespace LANDETRO.SEP.UI.Controllers
{
    /// <summary>
    /// Every action here needs [Authorize]. All except LogOutForUpdate also carry ALRADEXAuthorize:
    /// RolesPermissions with ConfigureRolesAndPermissions, the rest with ConfigureSettings.
    /// </summary>
    public class SettingsController : AuthorizationController
    {
        /// <summary>
        /// Sent to the client in place of a stored password, so the page can tell a password exists
        /// without receiving its value.
        /// </summary>
        private const string PASSWORD_ALREADY_SET = "already_set";

        #region Views

        /// <summary>
        /// View actions follow one pattern. OutputCache with NoStore and Duration 0 stops the
        /// response being cached, so each visit reloads current settings. With partial = false the
        /// section is wrapped in "SystemSettings", which gets the breadcrumb section, the partial
        /// view path and the model. With partial = true only the section view is returned.
        /// </summary>
        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.ConfigureRolesAndPermissions)]
        [OutputCache(NoStore = true, Duration = 0)]
        public ActionResult RolesPermissions(bool partial = false)
        {
            RolesPermissionsPageModel model = new RolesPermissionsPageModel();
            // Each line creates a new RolesPermissionsController instance. The `as JsonResult`
            // cast gives null when an action returns some other ActionResult, and that null is
            // what reaches GetJsonString.
            ViewData["IsFailSafe"] = GetJsonString(new RolesPermissionsController().IsFailSafe() as JsonResult);
            ViewData["AllRoleAssignments"] = GetJsonString(new RolesPermissionsController().GetAllRoleAssignments() as JsonResult);
            ViewData["AllRoles"] = GetJsonString(new RolesPermissionsController().GetAllRoles() as JsonResult);

            // Unlike the other sections, the breadcrumb comes from RolesPermSection, not
            // SectionName.
            if (!partial)
                return PartialView(
                    "SystemSettings",
                    new SystemSettingsPageModel() { BreadCrumbsSectionToLoad = model.RolesPermSection, PartialViewToLoad = "RolesPermissions/_RolesPermissions", ModelOfPageToLoad = model }
                );

            return PartialView("RolesPermissions/_RolesPermissions", model);
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.ConfigureSettings)]
        [OutputCache(NoStore = true, Duration = 0)]
        public ActionResult LicensingSettings(bool partial = false)
        {
            LicensingSettingsViewModel model = new LicensingSettingsViewModel();

            // CheckIfActiveTenantIsMaster runs before the partial branch, so it runs for both the
            // full and the partial request.
            ViewData["LicensingInfo"] = GetJsonString(new LicensingController().GetLicensingInfo(false) as JsonResult);
            CheckIfActiveTenantIsMaster();

            if (!partial)
                return PartialView(
                    "SystemSettings",
                    new SystemSettingsPageModel() { BreadCrumbsSectionToLoad = model.SectionName, PartialViewToLoad = "Licensing/_LicensingSettings", ModelOfPageToLoad = model }
                );
            return PartialView("Licensing/_LicensingSettings", model);
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.ConfigureSettings)]
        [OutputCache(NoStore = true, Duration = 0)]
        public ActionResult ProxySettings(bool partial = false)
        {
            ProxyViewModel model = new ProxyViewModel();

            // Reuses this controller's own GetProxySettings action, so the preloaded data has the
            // same shape as the JSON the page would fetch later.
            ViewData["ProxySettings"] = GetJsonString(GetProxySettings() as JsonResult);

            if (!partial)
                return PartialView(
                    "SystemSettings",
                    new SystemSettingsPageModel() { BreadCrumbsSectionToLoad = model.SectionName, PartialViewToLoad = "_ProxySettings", ModelOfPageToLoad = model }
                );
            return PartialView("_ProxySettings", model);
        }

        /// <summary>
        /// Read actions answer with DenyGet. MVC refuses such a JsonResult when it is executed for
        /// an HTTP GET, so clients must POST. The view actions only pass these results to
        /// GetJsonString.
        /// </summary>
        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.ConfigureSettings)]
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        public ActionResult GetProxySettings()
        {
            return CallHandlingJsonException(() =>
                Json(new { Result = JSON_OK, Settings = SettingsHelper.GetProxySettings() }, JsonRequestBehavior.DenyGet));
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.ConfigureSettings)]
        public ActionResult SaveProxySettings(ProxySettingsModel model)
        {
            return CallHandlingJsonException(() =>
            {
                // JSON_OK is returned only when the save returns normally; an exception is left to
                // CallHandlingJsonException.
                SettingsHelper.SaveProxySettings(model);
                return Json(new { Result = JSON_OK }, JsonRequestBehavior.DenyGet);
            });
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.ConfigureSettings)]
        public ActionResult TestProxySettings(ProxySettingsModel model)
        {
            return CallHandlingJsonException(() =>
            {
                // The proxy test gets the active tenant as well as the model; the SMTP test below
                // gets only the model.
                SettingsHelper.TestProxySettings(model, AuthenticationHelper.ActiveTenant);
                return Json(new { Result = JSON_OK }, JsonRequestBehavior.DenyGet);
            });
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.ConfigureSettings)]
        [OutputCache(NoStore = true, Duration = 0)]
        public ActionResult EmailSettings(bool partial = false)
        {
            EmailSettingsViewModel model = new EmailSettingsViewModel();

            ViewData["SMTPSettings"] = GetJsonString(GetSMTPSettings() as JsonResult);

            if (!partial)
                return PartialView(
                    "SystemSettings",
                    new SystemSettingsPageModel() { BreadCrumbsSectionToLoad = model.SectionName, PartialViewToLoad = "_EmailSettings", ModelOfPageToLoad = model }
                );
            return PartialView("_EmailSettings", model);
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.ConfigureSettings)]
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        public ActionResult GetSMTPSettings()
        {
            return CallHandlingJsonException(() =>
                Json(new { Result = JSON_OK, Settings = SettingsHelper.GetSMTPSettings() }, JsonRequestBehavior.DenyGet));
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.ConfigureSettings)]
        public ActionResult SaveSMTPSettings(SMTPSettingsModel model)
        {
            return CallHandlingJsonException(() =>
            {
                SettingsHelper.SaveSMTPSettings(model);
                return Json(new { Result = JSON_OK }, JsonRequestBehavior.DenyGet);
            });
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.ConfigureSettings)]
        public ActionResult TestSMTPSettings(SMTPSettingsModel model)
        {
            return CallHandlingJsonException(() =>
            {
                SettingsHelper.TestSMTPSettings(model);
                return Json(new { Result = JSON_OK }, JsonRequestBehavior.DenyGet);
            });
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.ConfigureSettings)]
        [OutputCache(NoStore = true, Duration = 0)]
        public ActionResult Notifications(bool partial = false)
        {
            NotificationsViewModel model = new NotificationsViewModel();

            // Admin entries are exposed under "Admins", not "Settings".
            ViewData["NotificationAdmins"] = GetJsonString(GetNotificationAdmins() as JsonResult);

            if (!partial)
                return PartialView(
                    "SystemSettings",
                    new SystemSettingsPageModel() { BreadCrumbsSectionToLoad = model.SectionName, PartialViewToLoad = "_NotificationsSettings", ModelOfPageToLoad = model }
                );
            return PartialView("_NotificationsSettings", model);
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.ConfigureSettings)]
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        public ActionResult GetNotificationAdmins()
        {
            return CallHandlingJsonException(() =>
                Json(new { Result = JSON_OK, Admins = SettingsHelper.GetNotificationAdmins() }, JsonRequestBehavior.DenyGet));
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.ConfigureSettings)]
        public ActionResult SaveNotificationAdmins(List<AdminNotEmailModel> adminList)
        {
            return CallHandlingJsonException(() =>
            {
                // Saving takes the whole submitted list. DeleteNotificationAdmins removes entries
                // by a ctrlGuid string, and ClearNotificationAdmins takes no argument.
                SettingsHelper.SaveNotificationAdmins(adminList);
                return Json(new { Result = JSON_OK }, JsonRequestBehavior.DenyGet);
            });
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.ConfigureSettings)]
        public ActionResult DeleteNotificationAdmins(string ctrlGuid)
        {
            return CallHandlingJsonException(() =>
            {
                SettingsHelper.DeleteNotificationAdmins(ctrlGuid);
                return Json(new { Result = JSON_OK }, JsonRequestBehavior.DenyGet);
            });
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.ConfigureSettings)]
        public ActionResult ClearNotificationAdmins()
        {
            return CallHandlingJsonException(() =>
            {
                SettingsHelper.ClearNotificationAdmins();
                return Json(new { Result = JSON_OK }, JsonRequestBehavior.DenyGet);
            });
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.ConfigureSettings)]
        [OutputCache(NoStore = true, Duration = 0)]
        public ActionResult NetworkControl(bool partial = false)
        {
            NetworkControlViewModel model = new NetworkControlViewModel();

            ViewData["NetworkControlSettings"] = GetJsonString(GetNetworkControlSettings() as JsonResult);

            if (!partial)
                return PartialView(
                    "SystemSettings",
                    new SystemSettingsPageModel() { BreadCrumbsSectionToLoad = model.SectionName, PartialViewToLoad = "_NetworkControl", ModelOfPageToLoad = model }
                );
            return PartialView("_NetworkControl", model);
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.ConfigureSettings)]
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        public ActionResult GetNetworkControlSettings()
        {
            return CallHandlingJsonException(() =>
                {
                    // The stored settings are read first, then both password fields are replaced
                    // before serialization.
                    NetworkControlModel settings = SettingsHelper.GetNetworkControlSettings();

                    // Blank or whitespace becomes null and anything else becomes the sentinel. For
                    // example, a stored Password "x1" goes out as "already_set", and "  " goes out
                    // as null.
                    settings.Password = string.IsNullOrWhiteSpace(settings.Password) == true ? null : PASSWORD_ALREADY_SET;
                    settings.ControllerEndpointPassword = string.IsNullOrWhiteSpace(settings.ControllerEndpointPassword) == true ? null : PASSWORD_ALREADY_SET;

                    return Json(new { Result = JSON_OK, Settings = settings }, JsonRequestBehavior.DenyGet);
                });
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.ConfigureSettings)]
        public ActionResult SaveNetworkControlSettings(NetworkControlModel model)
        {
            return CallHandlingJsonException(() =>
                {
                    // The model reaches the helper unchanged, so a password field the client
                    // echoes back arrives as the literal PASSWORD_ALREADY_SET value.
                    SettingsHelper.SaveNetworkControlSettings(model);
                    return Json(new { Result = JSON_OK }, JsonRequestBehavior.DenyGet);
                });
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.ConfigureSettings)]
        public ActionResult DeleteController(string ctrlGuid)
        {
            return CallHandlingJsonException(() =>
            {
                // Removes a controller entry by ctrlGuid, using the same helper that handles
                // network control settings.
                SettingsHelper.DeleteController(ctrlGuid);
                return Json(new { Result = JSON_OK }, JsonRequestBehavior.DenyGet);
            });
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.ConfigureSettings)]
        [OutputCache(NoStore = true, Duration = 0)]
        public ActionResult PlatformUpdates(bool partial = false)
        {
            PlatformUpdatesViewModel model = new PlatformUpdatesViewModel();

            // Four read actions run in sequence, each going to SettingsHelper, and each result
            // fills its own ViewData key.
            ViewData["InstalledUpdates"] = GetJsonString(GetInstalledUpdates() as JsonResult);
            ViewData["AvailableUpdates"] = GetJsonString(GetAvailableUpdates() as JsonResult);
            ViewData["ManualMajorUpgrade"] = GetJsonString(GetManualMajorUpgrade() as JsonResult);
            ViewData["PlatformUpdatesSettings"] = GetJsonString(GetPlatformUpdatesSettings() as JsonResult);

            if (!partial)
                return PartialView(
                    "SystemSettings",
                    new SystemSettingsPageModel() { BreadCrumbsSectionToLoad = model.SectionName, PartialViewToLoad = "_PlatformUpdates", ModelOfPageToLoad = model }
                );
            return PartialView("_PlatformUpdates", model);
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.ConfigureSettings)]
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        public ActionResult GetInstalledUpdates()
        {
            return CallHandlingJsonException(() =>
                Json(new { Result = JSON_OK, Updates = SettingsHelper.GetInstalledUpdates() }, JsonRequestBehavior.DenyGet));
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.ConfigureSettings)]
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        public ActionResult GetAvailableUpdates()
        {
            return CallHandlingJsonException(() =>
                Json(new { Result = JSON_OK, Updates = SettingsHelper.GetAvailableUpdates() }, JsonRequestBehavior.DenyGet));
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.ConfigureSettings)]
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        public ActionResult GetManualMajorUpgrade()
        {
            return CallHandlingJsonException(() =>
                Json(new { Result = JSON_OK, Upgrade = SettingsHelper.GetManualMajorUpgrade() }, JsonRequestBehavior.DenyGet));
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.ConfigureSettings)]
        public ActionResult InstallAvailableUpdates()
        {
            return CallHandlingJsonException(() =>
            {
                // JSON_OK is returned once InstallAvailableUpdates returns. Any exception goes to
                // CallHandlingJsonException.
                SettingsHelper.InstallAvailableUpdates();
                return Json(new { Result = JSON_OK }, JsonRequestBehavior.DenyGet);
            });
        }

        /// <summary>
        /// Needs only an authenticated user, without the ConfigureSettings check. It clears the
        /// session and the cached state, signs the user out, and then sends the client to
        /// AutoUpdate/Index.
        /// </summary>
        [Authorize]
        public ActionResult LogOutForUpdate()
        {
            try
            {
                // Session can be null, so it is cleared only when present.
                if (Session != null)
                {
                    Session.Clear();
                }

                // ClearCSCache runs whether or not a principal is set, but the cookie removal and
                // SignOut below run only when one is.
                AuthenticationHelper.ClearCSCache();

                if (AuthenticationHelper.IsLANDETROPrincipalSet())
                {
                    AuthenticationHelper.ClearAuthCookie(Request, Response);
                    SignOut();
                }
            }
            catch (Exception e)
            {
                // The exception is logged and swallowed, so the client still gets the redirect URL
                // even if the logout only partly finished.
                LogError("LogOutForUpdate()", e);
            }

            // The URL is built after the try block, so every outcome above ends in the same JSON
            // response.
            return Json(new { url = Url.Action("Index", "AutoUpdate") }, JsonRequestBehavior.DenyGet);
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.ConfigureSettings)]
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        public ActionResult GetPlatformUpdatesSettings()
        {
            // Platform update settings are read from SettingsHelper and sent under "Settings".
            return CallHandlingJsonException(() =>
                Json(new { Result = JSON_OK, Settings = SettingsHelper.GetPlatformUpdatesSettings() }, JsonRequestBehavior.DenyGet));
        }

        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.ConfigureSettings)]
        public ActionResult SavePlatformUpdatesSettings(PlatformUpdatesSettingsModel model)
        {
            return CallHandlingJsonException(() =>
            {
                // The posted model goes straight to the helper; nothing is checked here before
                // saving.
                SettingsHelper.SavePlatformUpdatesSettings(model);
                return Json(new { Result = JSON_OK }, JsonRequestBehavior.DenyGet);
            });
        }
        #endregion
    }
}
