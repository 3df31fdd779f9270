namespace LANDETRO.SEP.UI.Controllers
{
    using System.Collections.Generic;
    using System.Web.Mvc;
    using LANDETRO.SEP.UI.Helpers;
    using LANDETRO.SEP.UI.Models.Settings.Licensing;

    /// <summary>
    /// Defines the <see cref="LicensingController" />.
    /// </summary>
    public class LicensingController : AuthorizationController
    {
        /// <summary>
        /// The GetLicensingInfo.
        /// </summary>
        /// <param name="forceRefresh">The forceRefresh<see cref="bool"/>.</param>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.ConfigureSettings)]
        public ActionResult GetLicensingInfo(bool forceRefresh)
        {
            return CallHandlingJsonException(() =>
            {
                // Each licensing action first calls CheckIfActiveTenantIsMaster, which runs inside
                // the wrapper, so any exception it raises comes back as a JSON error and stops the
                // action.
                CheckIfActiveTenantIsMaster();
                // When forceRefresh is true it is handed to the helper, asking for newer licensing
                // data instead of the ordinary lookup.
                return Json(new { result = JSON_OK, model = LicensingHelper.GetLicensingInfo(forceRefresh) }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// The RegsiterLANDETROAccount.
        /// </summary>
        /// <param name="username">The username<see cref="string"/>.</param>
        /// <param name="password">The password<see cref="string"/>.</param>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.ConfigureSettings)]
        public ActionResult RegsiterLANDETROAccount(string username, string password)
        {
            return CallHandlingJsonException(() =>
            {
                CheckIfActiveTenantIsMaster();
                // The username and password pass straight to the helper, and its return value is
                // sent back as the model.
                return Json(new { result = JSON_OK, model = LicensingHelper.RegisterLANDETROAccount(username, password) }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// The UpdateServicesSettings.
        /// </summary>
        /// <param name="servicesSettings">The servicesSettings<see cref="List{LicensingServiceSettingModel}"/>.</param>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [Authorize]
        [ALRADEXAuthorize(UIPermissionType.ConfigureSettings)]
        public ActionResult UpdateServicesSettings(List<LicensingServiceSettingModel> servicesSettings)
        {
            return CallHandlingJsonException(() =>
            {
                CheckIfActiveTenantIsMaster();
                LicensingHelper.UpdateServicesSettings(servicesSettings);
                // On success, errorMessage holds JSON_OK as well as result, and clients may read
                // either field.
                return Json(new { result = JSON_OK, errorMessage = JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// The GetShoppingCartUrl.
        /// </summary>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [Authorize]
        public ActionResult GetShoppingCartUrl()
        {
            // This action needs only Authorize; unlike the other licensing actions, it carries no
            // ALRADEXAuthorize permission.
            return CallHandlingJsonException(() =>
            {
                CheckIfActiveTenantIsMaster();
                return Json(new
                {
                    result = JSON_OK,
                    url = LicensingHelper.GetShoppingCartURL()
                }, JsonRequestBehavior.AllowGet);
            });
        }
    }
}
