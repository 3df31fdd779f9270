/*
 * Renders the About partial, filling its model with the version string read from the registry and
 * the list of third-party libraries from ThirdPartyLibrariesHelper.
 */
namespace LANDETRO.SEP.UI.Controllers
{
    using System.Web.Mvc;
    using LANDETRO.SEP.UI.Helpers;
    using LANDETRO.SEP.UI.Models.Misc;

    /// <summary>
    /// Defines the <see cref="MiscController" />.
    /// </summary>
    public class MiscController : AuthorizationController
    {
        /// <summary>
        /// The About.
        /// </summary>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [Authorize]
        public ActionResult About()
        {
            MiscModel model = new MiscModel();
            model.Version = RegistryHelper.GetVersion();
            model.ThirdPartyComponents = ThirdPartyLibrariesHelper.ThirdPartyLibraries;
            return PartialView("About", model);
        }
    }
}
