using System;
using System.Web.Mvc;
using System.Web.Routing;
namespace LANDETRO.SEP.UI.Helpers
{
    /// <summary>
    /// Builds application paths that keep the tenant's company segment from the current route.
    /// </summary>
    public static class LinkHelper
    {

        /// <summary>
        /// This function is useful for generating links inside of ajax calls. 
        /// Links are generated from the curr controller
        /// </summary>
        /// <param name="ajaxHelper"></param>
        /// <param name="controllerName"></param>
        /// <param name="actionName"></param>
        /// <returns></returns>
        public static string GetRelativePathToAction(this AjaxHelper ajaxHelper, string controllerName, string actionName)
        {
            // Get company name fromCurr Route
            string companyName = null;
            // A missing company route value and an empty one are both treated as the default LAN.
            if (ajaxHelper.ViewContext.RouteData.Values["company"] != null)
                companyName = ajaxHelper.ViewContext.RouteData.Values["company"].ToString();

            // Example: company "acme", controller "Devices", action "Index" gives
            // ~/acme/Devices/Index; with no company it gives ~/Devices/Index.
            if (String.IsNullOrEmpty(companyName))
                // We are on default lan, so company name is null
                return String.Format("~/{0}/{1}", controllerName, actionName);
            else
                // We are on a tenant lan. We include its company name as tenant name
                return String.Format("~/{0}/{1}/{2}", companyName, controllerName, actionName);
        }

        //Get the absolute path to the action, including the company name of the current route
        public static string GetFullPathToAction(this AjaxHelper ajaxHelper, string controllerName, string actionName)
        {
            // Get company name fromCurr Route
            string companyName = null;
            if (ajaxHelper.ViewContext.RouteData.Values["company"] != null)
                companyName = ajaxHelper.ViewContext.RouteData.Values["company"].ToString();

            // Same tenant rule as GetRelativePathToAction, but the result is already resolved
            // against the application path.
            if (String.IsNullOrEmpty(companyName))
                // We are on default lan, so company name is null
                return System.Web.VirtualPathUtility.ToAbsolute(
                    String.Format("~/{0}/{1}", controllerName, actionName),
                    ajaxHelper.ViewContext.HttpContext.Request.ApplicationPath);
            else
                // We are on a tenant lan. We include its company name as tenant name
                return System.Web.VirtualPathUtility.ToAbsolute(
                    String.Format("~/{0}/{1}/{2}", companyName, controllerName, actionName),
                    ajaxHelper.ViewContext.HttpContext.Request.ApplicationPath);
        }

        /// <summary>
        /// Slot 1 holds extra attributes: AJAX wiring for in-console links, target='_blank' for
        /// outside links.
        /// </summary>
        const String nagwareLinkRefFormat = "<a class='button nagware-button' href='{0}' {1}>{2}</a>";

        /// <summary>
        /// This function is useful for generating links inside of ajax calls. 
        /// Links are generated for the given tenant
        /// </summary>
        /// <param name="tenantName"></param>
        /// <param name="controllerName"></param>
        /// <param name="actionName"></param>
        /// <param name="linkText"></param>
        /// <returns></returns>
        public static string GetNagwareButtonLink(String tenantName, string controllerName, string actionName, String linkText)
        {
            // The tenant is passed explicitly instead of read from the route, so callers outside a
            // view context can still build it.
            var href = System.Web.VirtualPathUtility.ToAbsolute(String.Format("~/{0}/{1}/{2}", tenantName, controllerName, actionName));
            return String.Format(nagwareLinkRefFormat, href,
                "data-ajax='true' data-ajax-method='GET' data-ajax-mode='replace' data-ajax-update='#updateContent' data-ajax-complete='LoadPageScripts();'",
                linkText);
        }

        /// <summary>
        /// Return Nagware link
        /// </summary>
        /// <param name="href"> path of the page</param>
        /// <param name="linkText"> text to be shown on the link</param>
        /// <returns></returns>
        public static string GetNagwareButtonLink(string href, String linkText)
        {
            // A null or empty href yields a no-op javascript link, so the button still renders but
            // goes nowhere.
            if (!String.IsNullOrEmpty(href))
            {
                return String.Format(nagwareLinkRefFormat, href, "target='_blank'", linkText);
            }
            else
            {
                return String.Format(nagwareLinkRefFormat, "javascript:void(0);", "target='_blank'", linkText);
            }
        }
    }
}
