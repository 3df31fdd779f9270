/*
 * Builds two fixed descriptions of the site's icons for browsers: a web app manifest returned as
 * an MVC JsonResult, and a browserconfig XML document listing tile logos. Both resolve every image
 * path with VirtualPathUtility.ToAbsolute, so the URLs carry the application's virtual root. For
 * example, under a site mounted at /app, "~/images/favicon/ms-icon-70x70.png" becomes
 * "/app/images/favicon/ms-icon-70x70.png". The two methods share no state and can be called in any
 * order.
 */
using LANDETRO.SEP.UI.Gateway;
using System.Web.Mvc;
using System.Web;
using System.Xml.Linq;

namespace LANDETRO.SEP.UI.Helpers
{
    public class FavIconHelper
    {
        /// <summary>
        /// Get the AlraDex manifest's JSON definition.
        /// </summary>
        /// <remarks>Reference: https://developer.mozilla.org/en-US/docs/Web/Manifest
        /// JSON with one line text format is used because of the malformed format used for the
        /// "icons" property.
        /// </remarks>
        /// <returns></returns>
        public static JsonResult GetFavIcons()
        {
            // JsonRequestBehavior stays at its MVC default, which refuses GET requests, so a
            // caller answering a GET must set AllowGet before returning this result.
            var IconsJson = new JsonResult();
            // The anonymous property names are serialized as written, so they must match the
            // manifest keys exactly. Every icon entry uses the same property names in the same
            // order, which gives them one shared anonymous type, as an implicitly typed array
            // requires. Each density is the icon size divided by 48: 36/48 = 0.75, 72/48 = 1.5,
            // 192/48 = 4.0.
            IconsJson.Data = new
            {
                name = "LANDETRO AlraDex",
                //some of the properties must be arrays. due to this, I must use object literals, and not
                //.Net objects
                icons = new[]{
                              new{src = VirtualPathUtility.ToAbsolute("~/images/favicon/android-icon-36x36.png"),
                                    sizes= "36x36", type= "image/png", density= "0.75"},
                              new{src = VirtualPathUtility.ToAbsolute("~/images/favicon/android-icon-48x48.png"),
                                    sizes= "48x48", type= "image/png", density= "1.0"},
                              new{src = VirtualPathUtility.ToAbsolute("~/images/favicon/android-icon-72x72.png"),
                                    sizes= "72x72", type= "image/png", density= "1.5"},
                              new{src = VirtualPathUtility.ToAbsolute("~/images/favicon/android-icon-96x96.png"),
                                    sizes= "96x96", type= "image/png", density= "2.0"},
                              new{src = VirtualPathUtility.ToAbsolute("~/images/favicon/android-icon-144x144.png"),
                                    sizes= "144x144", type= "image/png", density= "3.0"},
                              new{src = VirtualPathUtility.ToAbsolute("~/images/favicon/android-icon-192x192.png"),
                                    sizes= "192x192", type= "image/png", density= "4.0"}
                             }
            };
            // Serialization of Data into JSON happens only when MVC executes the result, not here.
            return IconsJson;
        }

        public static XDocument GetBrowserConfig()
        {
            // The tree nests as browserconfig, then msapplication, then tile. The tile holds three
            // square logos, each carrying a src attribute, plus a white TileColor. XML names are
            // case-sensitive, so each element name must keep its exact spelling.
            XElement msApplication = new XElement("browserconfig",
                                                    new XElement("msapplication",
                                                        new XElement("tile",
                                                            new XElement("square70x70logo",
                                                                new XAttribute("src",
                                                                    VirtualPathUtility.ToAbsolute("~/images/favicon/ms-icon-70x70.png")
                                                                )
                                                            ),
                                                            new XElement("square150x150logo",
                                                                new XAttribute("src",
                                                                    VirtualPathUtility.ToAbsolute("~/images/favicon/ms-icon-150x150.png")
                                                                )
                                                            ),
                                                            new XElement("square310x310logo",
                                                                new XAttribute("src",
                                                                    VirtualPathUtility.ToAbsolute("~/images/favicon/ms-icon-310x310.png")
                                                                )
                                                            ),
                                                            new XElement("TileColor", "#ffffff")
                                                        )
                                                    )
                                                  );
            // No XDeclaration is supplied, so whether an XML declaration appears depends on how
            // the caller writes the document out.
            var xDoc = new XDocument(
                            msApplication
                       );
            return xDoc;
        }
    }
}
