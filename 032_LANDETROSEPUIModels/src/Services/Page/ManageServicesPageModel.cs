/*
 * View model for the manage services page: breadcrumb labels for each service, the partial view to
 * render and its model, and a breadcrumb trail built from those labels.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Services.Page
{
    [ExcludeFromCodeCoverage]
    public class ManageServicesPageModel : LocalizableModel
    {
        public string BreadCrumbs_Manage { get; set; }
        public string BreadCrumbs_Services { get; set; }
        public string BreadCrumbs_PatchManagement { get; set; }
        public string BreadCrumbs_AntiVirus { get; set; }
        public string BreadCrumbs_AssetTracking { get; set; }
        public string BreadCrumbs_EndPointControl { get; set; }
        public string SearchBtn { get; set; }
        /// <summary>
        /// Becomes the trail's last level; it starts empty, so a trail built before it is set ends
        /// with an empty level.
        /// </summary>
        public string BreadCrumbsSectionToLoad = "";
        /// <summary>
        /// Typed as object, so a consumer must cast it to the model its partial view expects.
        /// </summary>
        public object ModelOfPageToLoad;
        public string PartialViewToLoad = "";
        /// <summary>
        /// Cached on the first read of BreadCrumbs.
        /// </summary>
        BreadcrumbsModel _breadcrumbs;
        public BreadcrumbsModel BreadCrumbs
        {
            get
            {
                // Later changes to the labels or to BreadCrumbsSectionToLoad do not reach the
                // cached trail, so set them before the first read.
                if (_breadcrumbs == null)
                    _breadcrumbs = new BreadcrumbsModel()
                    {
                        Level1Class = "icon icon-pictos-117",
                        Level1Text = BreadCrumbs_Manage,
                        LevelsText = new string[]
                        {
                            BreadCrumbs_Services,
                            BreadCrumbsSectionToLoad
                        }
                    };
                return _breadcrumbs;
            }
        }
    }
}
