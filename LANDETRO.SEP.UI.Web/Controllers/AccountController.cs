using System;
using System.Web.Mvc;
using LANDETRO.SEP.UI.Controllers;
using LANDETRO.SEP.UI.Gateway.Communication;
using LANDETRO.SEP.UI.Helpers;
using LANDETRO.SEP.UI.Models;
using LANDETRO.SEP.UI.Models.Account;

namespace LANDETRO.SEP.UI.Web.Controllers
{
    /// <summary>
    /// Sign-in, tenant choice, password change and tenant provisioning. AuthorizationController lets
    /// Logon, LoginUser, ChangePassword, Provision and AddTenant through unauthenticated;
    /// ChooseTenant needs a signed-in user.
    /// </summary>
    public class AccountController : AuthorizationController
    {
        private string Company
        {
            get { return Convert.ToString(RouteData.Values["company"]); }
        }

        [HttpGet]
        public ActionResult Logon()
        {
            return View("Logon", new LogonModel
            {
                FromPostInstall = "true".Equals(Session["FromPostInstall"] as string),
                FromUpgrade = "true".Equals(Session["FromUpgrade"] as string)
            });
        }

        [HttpPost]
        public ActionResult LoginUser(string username, string password, bool keepMeLoggedIn = false)
        {
            LogInfo("LoginUser [{0}] company [{1}]", username, Company);
            // A sign-in that the setup or the upgrade asked for is a domain administrator's, and goes back there.
            string setup = "true".Equals(Session["FromPostInstall"] as string) ? "PostInstall" : "true".Equals(Session["FromUpgrade"] as string) ? "Upgrade" : null;
            string result = AuthenticationHelper.AuthenticateUser(username, password, keepMeLoggedIn, string.IsNullOrWhiteSpace(Company) ? null : Company, setup != null);
            if (setup != null && result == AuthResult.Authenticated.ToString())
            {
                Session.Remove("From" + setup);
                return Redirect("~/" + setup);
            }
            return AfterSignIn(result, "Logon", new LogonModel());
        }

        [HttpGet]
        public ActionResult ChooseTenant()
        {
            // A user who is no super user has the one tenant signed in to.
            return View("ChooseTenant", AuthenticationHelper.GetSuperUserTenants()
                ?? new TenantsModel { Tenants = { new TenantModel { TenantName = AuthenticationHelper.ActiveTenant } } });
        }

        [HttpGet]
        public ActionResult ChangePassword()
        {
            return View("ChangePassword", new LogonModel());
        }

        [HttpPost]
        public ActionResult ChangePassword(string username, string oldPassword, string newPassword, string confirmPassword)
        {
            LogInfo("ChangePassword [{0}] company [{1}]", username, Company);
            string result = AuthenticationHelper.ChangePasswordAndAuthenticate(username, oldPassword, newPassword, confirmPassword, false,
                string.IsNullOrWhiteSpace(Company) ? null : Company);
            return AfterSignIn(result, "ChangePassword", new LogonModel());
        }

        [HttpGet]
        public ActionResult Provision()
        {
            return View("Provision", new ProvisionModel());
        }

        [HttpPost]
        public ActionResult AddTenant(string tenantDisplayName, string username, string password)
        {
            LogInfo("AddTenant [{0}]", tenantDisplayName);
            AuthenticationHelper.AddTenant(tenantDisplayName, username, password);
            return Redirect("~/Account/Logon");
        }

        /// <summary>
        /// A signed-in user goes to the home page of the tenant in the route (or to the console's
        /// root, which picks the tenant); otherwise the page is shown again with the result.
        /// </summary>
        private ActionResult AfterSignIn(string result, string viewName, LogonModel model)
        {
            if (result == AuthResult.Authenticated.ToString())
            {
                return Redirect(string.IsNullOrWhiteSpace(Company) ? "~/" : string.Format("~/{0}", Company));
            }
            ViewBag.Result = result;
            return View(viewName, model);
        }
    }
}
