/*
 * Builds raw HTML anchor strings for menus and action links, plus the URL of the user's theme
 * stylesheet. Each link helper fills a fixed format template: it gets a route path from
 * LinkHelper.GetRelativePathToAction, turns it into an absolute URL under the request's
 * application path, and substitutes the id, text and CSS classes. By default the anchors carry
 * unobtrusive-AJAX data attributes, so a click issues a GET, swaps the returned markup into the
 * page and then calls LoadPageScripts(). Passing partialViewLoad as true drops those attributes,
 * so the link navigates normally.
 */
using LANDETRO.SEP.UI.Helpers.WebProfile;
using System;
using System.Web;
using System.Web.Mvc;

namespace LANDETRO.SEP.UI.Helpers
{
    //This class extends the AJAX classes to make it easy to generate AJAX links, between other things
    public static class AjaxExtensions
    {
        /// <summary>
        /// Helper Function for generating <a> link
        /// </summary>
        /// <param name="ajaxHelper"></param>
        /// <param name="id"></param>
        /// <param name="controllerName"></param>
        /// <param name="actionName"></param>
        /// <param name="linkText"></param>
        /// <param name="className"></param>
        /// <param name="partialViewLoad"></param>
        /// <returns></returns>
        
        public static MvcHtmlString TopMenuActionLink(this AjaxHelper ajaxHelper, string id, string controllerName, string actionName, string linkText, string className, Boolean partialViewLoad = false)
        {
            // Placeholder mapping: {0} is the id, {3} the link text wrapped in a span (or
            // nothing), {4} the absolute URL and {5} the icon class on the leading <i>; the AJAX
            // response replaces the contents of the #updateContent element.
            string linkFormat = "<a id=\"{0}\" href=\"{4}\" data-ajax=\"true\" data-ajax-method=\"GET\" data-ajax-mode=\"replace\" data-ajax-update=\"#updateContent\" data-ajax-complete=\"LoadPageScripts();\"><i class='{5}'></i>{3}</a>";
            // The plain template keeps the same placeholder indices, so the argument array built
            // below serves both variants unchanged.
            if (partialViewLoad)
                linkFormat = "<a id=\"{0}\" href=\"{4}\"><i class='{5}'></i>{3}</a>";

            // The company route value, when present, becomes the first path segment, so tenant
            // pages link within their own tenant.
            string relativePath = LinkHelper.GetRelativePathToAction(ajaxHelper, controllerName, actionName);

            // With linkText "Home" the anchor ends in "<span>Home</span>"; with a null or
            // whitespace text only the icon is rendered.
            return new MvcHtmlString(String.Format(linkFormat, new object[] { id, controllerName, actionName,
                (!String.IsNullOrWhiteSpace(linkText)) ? "<span>" + linkText + "</span>" : "",
                System.Web.VirtualPathUtility.ToAbsolute(relativePath, ajaxHelper.ViewContext.HttpContext.Request.ApplicationPath),
                className}));
        }

        public static MvcHtmlString TopMenuCustomActionLink(this AjaxHelper ajaxHelper, string id, string controllerName, string actionName,
            string linkText, string className, string which_event, string response, Boolean partialViewLoad = false)
        {
            // {6} and {7} add one extra attribute named by which_event with the value response;
            // for example "onclick" and "track()" render onclick="track()" next to the href.
            string linkFormat = "<a id=\"{0}\" href=\"{4}\" {6}=\"{7}\" data-ajax=\"true\" data-ajax-method=\"GET\" data-ajax-mode=\"replace\" data-ajax-update=\"#updateContent\" data-ajax-complete=\"LoadPageScripts();\"><i class='{5}'></i>{3}</a>";
            if (partialViewLoad)
                linkFormat = "<a id=\"{0}\" href=\"{4}\" {6}=\"{7}\"><i class='{5}'></i>{3}</a>";

            string relativePath = LinkHelper.GetRelativePathToAction(ajaxHelper, controllerName, actionName);

            return new MvcHtmlString(string.Format(linkFormat, new object[] { id, controllerName, actionName,
                (!string.IsNullOrWhiteSpace(linkText)) ? "<span>" + linkText + "</span>" : "",
                VirtualPathUtility.ToAbsolute(relativePath, ajaxHelper.ViewContext.HttpContext.Request.ApplicationPath),
                className, which_event, response }));
        }

        public static MvcHtmlString CustomActionLink(this AjaxHelper ajaxHelper, string id, string controllerName, string actionName,
            string linkText, string linkClassName, string faClassName, string which_event, string response, Boolean partialViewLoad = false)
        {
            // Unlike the top-menu helpers, the class attribute {3}, icon {6} and event attribute
            // {7} are each optional, and the AJAX result goes to the target "main" rather than
            // #updateContent.
            string linkFormat = "<a id=\"{0}\" {3} href=\"{5}\" {7} data-ajax=\"true\" data-ajax-method=\"GET\" data-ajax-mode=\"replace\" data-ajax-update=\"main\" data-ajax-complete=\"LoadPageScripts();\">{6} {4}</a>";

            if (partialViewLoad)
                linkFormat = "<a id=\"{0}\" {3} href=\"{5}\" {7}>{6} {4}</a>";

            string relativePath = LinkHelper.GetRelativePathToAction(ajaxHelper, controllerName, actionName);
            // Each optional piece becomes an empty string when its input is null or whitespace. A
            // missing linkClassName therefore leaves no class attribute, and an empty which_event
            // drops the event attribute even if response is set.
            return new MvcHtmlString(string.Format(linkFormat, new object[] { id, 
                controllerName, 
                actionName,
                !String.IsNullOrWhiteSpace(linkClassName) ? string.Format("class=\"{0}\"", linkClassName) : "",
                !String.IsNullOrWhiteSpace(linkText) ? string.Format("<span>{0}</span>", linkText) : "",
                System.Web.VirtualPathUtility.ToAbsolute(relativePath, ajaxHelper.ViewContext.HttpContext.Request.ApplicationPath),
                !String.IsNullOrWhiteSpace(faClassName) ? string.Format("<i class='{0}'></i>", faClassName) : "",
                !String.IsNullOrWhiteSpace(which_event) ? string.Format("{0}=\"{1}\"", which_event, response)  : ""
                }));
        }

        /// <summary>
        /// Always AJAX with no partial-load option; className goes on the anchor itself and
        /// linkText is inserted as given, without a span or icon.
        /// </summary>
        public static MvcHtmlString ActionLink(this AjaxHelper ajaxHelper, string id, string controllerName, string actionName, string linkText, string className)
        {
            string linkFormat = "<a id=\"{0}\" class=\"{5}\" href=\"{4}\" data-ajax=\"true\" data-ajax-method=\"GET\" data-ajax-mode=\"replace\" data-ajax-update=\"#updateContent\" data-ajax-complete=\"LoadPageScripts();\">{3}</a>";
            string relativePath = LinkHelper.GetRelativePathToAction(ajaxHelper, controllerName, actionName);
            return new MvcHtmlString(string.Format(linkFormat, new object[] { id, controllerName, actionName, linkText, System.Web.VirtualPathUtility.ToAbsolute(relativePath, ajaxHelper.ViewContext.HttpContext.Request.ApplicationPath), className }));
        }

        /// <summary>
        /// Helper function for returning <a> tag for side menu item
        /// </summary>
        /// <param name="ajaxHelper"></param>
        /// <param name="id"></param>
        /// <param name="controllerName"></param>
        /// <param name="actionName"></param>
        /// <param name="linkText"></param>
        /// <param name="className"></param>
        /// <param name="partialViewLoad"></param>
        /// <returns></returns>
        public static MvcHtmlString SideMenuActionLink(this AjaxHelper ajaxHelper, string id, string controllerName, string actionName, string linkText, string className, Boolean partialViewLoad = false)
        {
            // The anchor always carries the mobile-side-menu-link class, and linkText is inserted
            // without a span wrapper.
            string linkFormat = "<a id=\"{0}\" class=\"mobile-side-menu-link\" href=\"{4}\" data-ajax=\"true\" data-ajax-method=\"GET\" data-ajax-mode=\"replace\" data-ajax-update=\"#updateContent\" data-ajax-complete=\"LoadPageScripts();\"><i class='{5}'></i>{3}</a>";
            if (partialViewLoad)
                linkFormat = "<a id=\"{0}\" class=\"mobile-side-menu-link\" href=\"{4}\"><i class='{5}'></i>{3}</a>";

            string relativePath = LinkHelper.GetRelativePathToAction(ajaxHelper, controllerName, actionName);

            return new MvcHtmlString(string.Format(linkFormat, new object[] { id, controllerName, actionName, linkText, System.Web.VirtualPathUtility.ToAbsolute(relativePath, ajaxHelper.ViewContext.HttpContext.Request.ApplicationPath), className }));
        }

        //Get the URL of the CSS file for the theme of the current user profile
        public static MvcHtmlString GetProfileThemeCSSURL(this AjaxHelper ajaxHelper)
        {
            // Any exception while reading the profile theme falls back to ~/Content/mirage.css, so
            // the page always gets a stylesheet URL.
            try
            {
                return new MvcHtmlString(VirtualPathUtility.ToAbsolute(
                    string.Format("~/Content/{0}.css", ProfileBagHelper.GetProfileUserSettings().Theme)));
            }
            catch { return new MvcHtmlString(VirtualPathUtility.ToAbsolute("~/Content/mirage.css", ajaxHelper.ViewContext.HttpContext.Request.ApplicationPath)); }
        }
    }
}
