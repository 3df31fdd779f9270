/*
 * Holds what the system settings page needs: the model and partial view of the section to load,
 * the breadcrumb texts and a sidebar. BreadCrumbs and SideBar are built on first read and then
 * cached. The breadcrumb texts must therefore be set before BreadCrumbs is first read.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Settings.Page
{
    [ExcludeFromCodeCoverage]    
    public class SystemSettingsPageModel : LocalizableModel
    {
        private BreadcrumbsModel _breadcrumbs;
        private SystemSettingsSidebarModel _sidebar;

        public object ModelOfPageToLoad;

        public string BreadCrumbsSettings { get; set; }
        public string BreadCrumbsSystemSettings { get; set; }
        public string BreadCrumbsSectionToLoad = "";

        public BreadcrumbsModel BreadCrumbs
        {
            get
            {
                if (_breadcrumbs == null)
                {
                    // The texts are taken into the breadcrumb at this point; assigning
                    // BreadCrumbsSettings, BreadCrumbsSystemSettings or BreadCrumbsSectionToLoad
                    // afterwards does not change the cached object.
                    _breadcrumbs = new BreadcrumbsModel()
                    {
                        Level1Class = "icon icon-pictos-515",
                        Level1Text = this.BreadCrumbsSettings,
                        LevelsText = new string[] { BreadCrumbsSystemSettings, BreadCrumbsSectionToLoad }
                    };
                }                
                return _breadcrumbs;
            }
        }
        public SystemSettingsSidebarModel SideBar {
            get {
                if (_sidebar == null)
                {
                    _sidebar = new SystemSettingsSidebarModel();
                }
                return _sidebar;
            }
        }
        public string PartialViewToLoad = "";
    }
}
