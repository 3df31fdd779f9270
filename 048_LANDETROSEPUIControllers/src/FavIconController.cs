using System;
using System.Xml.Linq;
using System.Web.Mvc;
using LANDETRO.SEP.UI.Helpers;

namespace LANDETRO.SEP.UI.Controllers
{    /// <summary>
     /// the Fav Icon Controller for generating the manifest / browser config
     /// depending on the branding
     /// </summary>
    public class FavIconController : BaseController
    {
        /// <summary>
        /// Favicon controller order parts of the website..
        /// </summary>
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Generates the favicon for different devices
        /// </summary>
        /// <returns> a json file with the favicons needed for displaying the page with the assigned branding</returns>
        public ActionResult GetManifest()
        {
            return CallHandlingJsonException(() =>
            {
                return Json(new
                {
                    Result = JSON_OK,
                    Records = FavIconHelper.GetFavIcons(),
                    ErrMsg = ""
                }, JsonRequestBehavior.AllowGet);
            });
        }
        /// <summary>
        /// Getiing the browser configration which containes all the needed information for displaying the favicons and
        /// some extra infomation like tiles for windows
        /// </summary>
        /// <returns>XDocument old</returns>
        public XDocument GetBrowserConfig()
        {
            try
            {
                return FavIconHelper.GetBrowserConfig();
            }
            catch (Exception)
            {
                return new XDocument();
            }
        }
    }
}
