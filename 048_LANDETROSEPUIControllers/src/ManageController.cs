/*
 * Builds the models for the management pages: Devices renders a partial with device, group and
 * service counts plus the unclassified group's tree entry. The four service actions (antivirus,
 * patch management, asset tracking, end-point control) follow one pattern. Each creates its
 * settings model and wraps it in a ManageServicesPageModel with that service's breadcrumbs. It
 * then preloads two JSON strings into ViewData by creating another controller, calling its action
 * and passing the JsonResult through GetJsonString. Finally, the partial flag chooses between the
 * full "Services" shell and the settings partial alone. Both branches use the same ViewData, so
 * the preloading happens whichever view is rendered.
 */
namespace LANDETRO.SEP.UI.Controllers
{
    using System.Web.Mvc;
    using LANDETRO.SEP.UI.Helpers;
    using LANDETRO.SEP.UI.Models;
    using LANDETRO.SEP.UI.Models.Group;
    using LANDETRO.SEP.UI.Models.Services.Page;

    /// <summary>
    /// Defines the <see cref="ManageController" />.
    /// </summary>
    public class ManageController : AuthorizationController
    {
        /// <summary>
        /// The Devices.
        /// </summary>
        /// <param name="joyride"></param>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [Authorize]
        public ActionResult Devices(bool? joyride)
        {
            // The counts and the unclassified group's data are read once, when the page model is
            // built, so the view shows a snapshot taken at request time.
            DevicesPageModel model = new DevicesPageModel()
            {
                TopBlackBar = new DevicesPgGeneralInfoModel()
                {
                    DevicesCount = DevicesHelper.GetDevicesCount(),
                    GroupsCount = GroupsHelper.GetGroupsCount(),
                    ServicesCount = ServicesHelper.GetServicesCount(),
                },
                SideTree = new GroupSideTreeModel()
                {
                    UnclassifiedName = StringProvider.GetString("GroupsController_UnClassifiedGroup"),
                    UnclassifiedDescription = StringProvider.GetString("GroupsController_UnClassifiedGroupDesc"),
                    UnclassifiedDeviceCount = DevicesHelper.GetTotalDevicesInAGroup(GroupsHelper.UnClassifiedGroupID),
                    UnclassifiedGuid = GroupsHelper.UnClassifiedGroupID
                }
            };

            // When joyride is absent from the request, LoadOnBoard keeps the model's default; only
            // an explicit true or false overrides it.
            if (joyride != null)
                model.LoadOnBoard = (bool)joyride;

            return PartialView("Devices", model);
        }

        /// <summary>
        /// The ServicesAV.
        /// </summary>
        /// <param name="partial">The partial<see cref="bool"/>.</param>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [Authorize]
        public ActionResult ServicesAV(bool partial = false)
        {
            // The same settings model instance serves both as the wrapped ModelOfPageToLoad and as
            // the direct model of the partial branch.
            AVServicePageModel avModel = new AVServicePageModel();
            ManageServicesPageModel pageModel = new ManageServicesPageModel()
            {
                PartialViewToLoad = @"Services/_AVServiceSettings",
                ModelOfPageToLoad = avModel,
            };

            // create the breadcrumbs
            pageModel.BreadCrumbsSectionToLoad = pageModel.BreadCrumbs_AntiVirus;

            // load the data
            ViewData["AllGroups"] = GetJsonString(new GroupsController().GetAllGroups() as JsonResult);
            // The "AllGroups" and "ServiceSettings" keys are set for both views, so any change to
            // these keys must match what both the shell and the partial read.
            ViewData["ServiceSettings"] = GetJsonString(new AVPolicyController().GetServiceSettings() as JsonResult);

            // partial=false (the default) renders the full "Services" shell, which itself names
            // the settings partial through PartialViewToLoad; partial=true renders only the
            // settings partial.
            if (!partial)
            {
                return PartialView("Services", pageModel);
            }
            else
            {
                return PartialView(@"Services/_AVServiceSettings", avModel);
            }
        }

        /// <summary>
        /// The ServicesPM.
        /// </summary>
        /// <param name="partial">The partial<see cref="bool"/>.</param>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [Authorize]
        public ActionResult ServicesPM(bool partial = false)
        {
            // Mirrors ServicesAV but uses the patch-management partial, breadcrumbs and
            // PatchManagementController for the service settings.
            PMServicePageModel pmModel = new PMServicePageModel();
            ManageServicesPageModel pageModel = new ManageServicesPageModel()
            {
                PartialViewToLoad = @"Services/_PMServiceSettings",
                ModelOfPageToLoad = pmModel,
            };

            // create the breadcrumbs
            pageModel.BreadCrumbsSectionToLoad = pageModel.BreadCrumbs_PatchManagement;
            
            // load the data
            ViewData["AllGroups"] = GetJsonString(new GroupsController().GetAllGroups() as JsonResult);
            ViewData["ServiceSettings"] = GetJsonString(new PatchManagementController().GetServiceSettings() as JsonResult);

            if (!partial)
            {
                return PartialView("Services", pageModel);
            }
            else
            {
                return PartialView(@"Services/_PMServiceSettings", pmModel);
            }
        }

        /// <summary>
        /// The ServicesAT.
        /// </summary>
        /// <param name="partial">The partial<see cref="bool"/>.</param>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [Authorize]
        public ActionResult ServicesAT(bool partial = false)
        {
            // Mirrors ServicesAV for asset tracking, with log entries added on both render paths.
            ATServicePageModel atModel = new ATServicePageModel();
            ManageServicesPageModel pageModel = new ManageServicesPageModel()
            {
                PartialViewToLoad = @"Services/_ATServiceSettings",
                ModelOfPageToLoad = atModel,
            };

            // create the breadcrumbs
            pageModel.BreadCrumbsSectionToLoad = pageModel.BreadCrumbs_AssetTracking;

            // load the data
            ViewData["AllGroups"] = GetJsonString(new GroupsController().GetAllGroups() as JsonResult);
            ViewData["ServiceSettings"] = GetJsonString(new AssetTrackingController().GetServiceSettings() as JsonResult);

            if (!partial)
            {
                LogInfo("ServicesAT PartialView pageModel");
                return PartialView("Services", pageModel);
            }
            else
            {
                LogInfo("ServicesAT PartialView model.");
                return PartialView(@"Services/_ATServiceSettings", atModel);
            }
        }

        /// <summary>
        /// The ServicesEC.
        /// </summary>
        /// <param name="partial">The partial<see cref="bool"/>.</param>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [Authorize]
        public ActionResult ServicesEC(bool partial = false)
        {
            // Mirrors ServicesAV for end-point control, with settings taken from
            // EndPointControlPolicyController.
            ECServicePageModel ecModel = new ECServicePageModel();
            ManageServicesPageModel pageModel = new ManageServicesPageModel()
            {
                PartialViewToLoad = @"Services/_ECServiceSettings",
                ModelOfPageToLoad = ecModel,
            };

            // create the breadcrumbs
            pageModel.BreadCrumbsSectionToLoad = pageModel.BreadCrumbs_EndPointControl;

            // load the data
            ViewData["AllGroups"] = GetJsonString(new GroupsController().GetAllGroups() as JsonResult);
            ViewData["ServiceSettings"] = GetJsonString(new EndPointControlPolicyController().GetServiceSettings() as JsonResult);

            if (!partial)
            {
                return PartialView("Services", pageModel);
            }
            else
            {
                return PartialView(@"Services/_ECServiceSettings", ecModel);
            }
        }
    }
}
