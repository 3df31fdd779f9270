using LANDETRO.SEP.UI.Helpers;
using LANDETRO.SEP.UI.Helpers.Exceptions;
using LANDETRO.SEP.UI.Models;
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;

namespace LANDETRO.SEP.UI.Controllers
{
    // used to protect agaksnst calling the controller without required rights
    // ATTENTION make sure all controlers that require auth derive from this
    public abstract class AuthorizationController : BaseController
    {
        //URL structure is defined by routes definitions in Implem Route.RegisterRoutes (Global.asax.cs)
        //defines values for possible controllers, action and company -> {controller}/{action}/{company}
        #region Private Properties
        private const string RouteDataKeyController = "controller";
        /// <summary>
        /// These names must match the route placeholders; the lookups in OnAuthorization call
        /// ToString on each value, so a route without a company value throws.
        /// </summary>
        private const string RouteDataKeyAction = "action";
        private const string RouteDataKeyCompany = "company";
        #endregion

        /// <summary>
        /// Make sure that for the current tenant we are master
        /// </summary>
        public void CheckIfActiveTenantIsMaster()
        {
            //user is not allowed
            if (!AuthenticationHelper.IsActiveTenantMaster) { throw new Exception("Only master tenant has access to this page"); }
        }

        //this function ensures that any unauthorized access to the controller will redirect to the logon page for the right tenant
        //NOTE code is called on each AJAX call and html navigation (because the page itself is an ajax call)
        protected override void OnAuthorization(AuthorizationContext filterContext)
        {
            string controller = filterContext.RouteData.Values[RouteDataKeyController].ToString();
            string action = filterContext.RouteData.Values[RouteDataKeyAction].ToString();
            string company = filterContext.RouteData.Values[RouteDataKeyCompany].ToString();
            LogInfo(string.Format("OnAuthorization() Controller {0} Action {1} Company {2}", controller, action, company));
            // postinstall and upgrade run before any tenant or database exists, so
            // AutoAuthenticateUser is told to run in setup mode.
            var setupMode = controller.Equals("postinstall", StringComparison.OrdinalIgnoreCase)
                || controller.Equals("upgrade", StringComparison.OrdinalIgnoreCase);
            var autoAuthRes = AuthenticationHelper.AutoAuthenticateUser(filterContext.HttpContext, company, setupMode);
            string locale = "en";
            // Culture is fixed to English on every request, whatever the browser asks for.
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo(locale);
            System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(locale);
            // When auto authentication succeeds, the thread principal is copied to the HttpContext
            // so that later MVC filters see an authenticated user.
            if (autoAuthRes)
            {
                //let MVC know user is authentified
                filterContext.HttpContext.User = Thread.CurrentPrincipal;
            }
            // Listed actions run without any redirect, so sign-in and setup pages can be reached
            // while logged out.
            if (SkipAuth(controller, action))
            {
                LogInfo("Skipping for {0}/{1}", controller, action);
                //never redirect on change password to avoid session invalidation
            }
            else if (controller.Equals("PostInstall", StringComparison.OrdinalIgnoreCase))
            {
                if (!autoAuthRes)
                {
                    // Session flags record where the user came from, so the logon flow can go back
                    // to setup afterwards.
                    HttpContext.Session["FromPostInstall"] = "true";
                    filterContext.Result = GetResultForRedirect(filterContext, "~/Account/Logon");
                }
            }
            else if (controller.Equals("Upgrade", StringComparison.OrdinalIgnoreCase))
            {
                if (!autoAuthRes)
                {
                    HttpContext.Session["FromUpgrade"] = "true";
                    filterContext.Result = GetResultForRedirect(filterContext, "~/Account/Logon");
                }
            }
            //define whats the redirrection to set in cas of nor authorized access
            else if (OnAuthorizationOtherController(filterContext, controller, action, autoAuthRes, company))
            {
                //nothing to do, standard return values were already set insde orother function
                return;
            }

            //call base controller
            base.OnAuthorization(filterContext);
        }

        private bool OnAuthorizationOtherController(AuthorizationContext filterContext, string controller, string action, bool autoAuthRes, string company)
        {
            LogInfo(string.Format("AUTH for {0}{1}", controller, action));
            // The order matters: no tenants sends the user to setup first, then database status is
            // checked, and only after that the sign-in.
            if (AuthenticationHelper.GetTenantNames().Length == 0)
            {
                LogInfo("Redirect to PostInstall as no tenant has been setup yet");
                filterContext.Result = new RedirectResult("~/PostInstall");
            }
            else if (!AuthenticationHelper.EndPointControlDatabaseStatusOK(autoAuthRes, Request, Response))
            {
                // If the tenant configuration can be updated in place, the setup info is saved and
                // the request goes on with no redirect.
                if (!EndPointControlHelper.UpdateTenantConfigurationIfEmbedded())
                {
                    LogInfo("Redirect to Upgrade to setup EndPoint Control");
                    filterContext.Result = new RedirectResult("~/Upgrade");
                }
                else
                {
                    EndPointControlHelper.PersistEndPointControlDatabaseSetupInfo(Request, Response);
                }
            }
            else if (!autoAuthRes)
            {
                // Without a company in the route the user goes to the general logon page; with
                // one, to that company's logon page.
                if (string.IsNullOrWhiteSpace(company))
                {
                    LogInfo("Not auth company null redirect to logon");
                    filterContext.Result = GetResultForRedirect(filterContext, "~/Account/Logon");
                }
                else
                {
                    LogInfo("Not auth company NOT null redirect to co logon");
                    filterContext.Result = GetResultForRedirect(filterContext, string.Format("~/{0}/Account/Logon", company));
                }
            }
            else if (!action.Equals("ChooseTenant", StringComparison.InvariantCultureIgnoreCase) && OnAuthorizationNoChooseTenant(filterContext, controller, action, company))
            {
                return true;
            }

            return false;
        }

        //check auth for other controller - no ChooseTenant
        private bool OnAuthorizationNoChooseTenant(AuthorizationContext filterContext, string controller, string action, string company)
        {
            if (!string.IsNullOrWhiteSpace(company))
            {
                //redirect non super user to logon as his tenant cannot be choosen
                if (AuthenticationHelper.LoggedInIsSuperUser && !AuthenticationHelper.SetActiveTenant(company))
                {
                    LogInfo("Tenant {0} not good for identity {1} redirecting to logon", company, Thread.CurrentPrincipal.Identity.Name);
                    filterContext.Result = GetResultForRedirect(filterContext, "~/Account/Logon");
                    return true;
                }
            }
            else
            {
                LogInfo("AUTH company null action not choose tenant");
                //it's not ChooseTenant
                var allowedTenants = AuthenticationHelper.GetSuperUserTenants();
                // More than one allowed tenant means the user has to pick one; exactly one leads
                // to a redirect into it; null means no session, so logon.
                if (allowedTenants != null && allowedTenants.Tenants.Count > 1)
                {
                    LogInfo(string.Format("Allowed tenants {0}", allowedTenants.Tenants.Count));
                    filterContext.Result = new RedirectResult("~/Account/ChooseTenant");
                }
                else if (allowedTenants != null)
                {
                    OnAuthorizationNoAllowedTenant(filterContext, controller, action, allowedTenants);
                }
                else
                {
                    LogInfo("Redirect ~/Account/Logon");
                    filterContext.Result = GetResultForRedirect(filterContext, "~/Account/Logon");
                }
            }

            return false;
        }

        /// <summary>
        /// Called only when the tenant list is non-null and has one entry or fewer; an empty list
        /// would make Tenants[0] throw.
        /// </summary>
        private void OnAuthorizationNoAllowedTenant(AuthorizationContext filterContext, string controller, string action, TenantsModel allowedTenants)
        {
            LogInfo("Allowed tenants 1");
            // home/Index goes to the tenant root rather than an explicit home/Index path.
            if (controller.Equals("home", StringComparison.InvariantCultureIgnoreCase) && action.Equals("Index", StringComparison.InvariantCultureIgnoreCase))
            {
                LogInfo(string.Format("Redirect ~/{0}", allowedTenants.Tenants[0].TenantName));
                filterContext.Result = new RedirectResult(string.Format("~/{0}", allowedTenants.Tenants[0].TenantName));
            }
            else
            {
                LogInfo(string.Format("Redirect ~/{0}/{1}/{2}", allowedTenants.Tenants[0].TenantName, controller, action));
                filterContext.Result = new RedirectResult(string.Format("~/{0}/{1}/{2}", allowedTenants.Tenants[0].TenantName, controller, action));
            }
        }

        //used to figure out if cetain controller do not require auth - such as logon
        private static bool SkipAuth(string controller, string action)
        {
            // Never check for auth if we are on Logon
            if (controller.Equals("Account", StringComparison.InvariantCultureIgnoreCase))
            {
                if (action.Equals("Logon", StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
                else if (action.Equals("Provision", StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
                else if (action.Equals("AddTenant", StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
                else if (action.Equals("LoginUser", StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
                else if (action.Equals("UnsupportedBrowser", StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
                else if (action.Equals("ChangePassword", StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }

            //don't check auth for postinstall as this is the first controller called nad requires to setup database as well as getting a user
            if (controller.Equals("PostInstall", StringComparison.OrdinalIgnoreCase))
            {
                if (action.Equals("SetupLocalDb", StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
                else if (action.Equals("RestartLocalDb", StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
                else if (action.Equals("DeleteLocalDb", StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }

            if (controller.Equals("Reports", StringComparison.OrdinalIgnoreCase) && action.Equals("GetReportFile", StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            return false;
        }

        //returns a result to redirect to in case the request is an ajax navigation or a normal navigation
        private ActionResult GetResultForRedirect(AuthorizationContext filterContext, string url)
        {
            // A normal navigation gets a plain redirect. An AJAX call can't follow a redirect to a
            // page, so it gets script that sets window.location.
            if (!filterContext.HttpContext.Request.IsAjaxRequest())
            {
                return new RedirectResult(url);
            }

            //also remove auth cookie
            try
            {
                AuthenticationHelper.ClearCSCache();
                AuthenticationHelper.ClearAuthCookie(Request, Response);
                SignOut();
            }
            catch (Exception er)
            {
                LogError("LogOut()", er);
            }
            // ToAbsolute turns the ~ path into an app-rooted path; for example
            // "~/Acme/Account/Logon" under root "/" becomes "/Acme/Account/Logon".
            string fullPath = VirtualPathUtility.ToAbsolute(url); // \Company\Account\Logon
            return JavaScript(string.Format("window.location.href = '{0}'", HttpUtility.JavaScriptStringEncode(fullPath)));
        }
    }
}
