/*
 * Backs the devices page view by combining page text with child models for device tiles,
 * filtering, group settings and group summary. It also holds a summary bar and a side tree that
 * are set from outside. The four child models are created on first read and then reused, and each
 * localizes itself in its own constructor using its own type name as the key prefix. Breadcrumbs
 * is rebuilt from the current BreadCrumbs_ strings on every read. GroupSummaryModel is a separate
 * localized label set.
 */
using System.Diagnostics.CodeAnalysis;
using LANDETRO.SEP.UI.Models.Group;
using LANDETRO.SEP.UI.Models.Device;
using LANDETRO.SEP.UI.Models.Device.Page;

namespace LANDETRO.SEP.UI.Models
{
    [ExcludeFromCodeCoverage]
    public class DevicesPageModel : LocalizableModel
    {
        #region control models

        /// <summary>
        /// Backing fields for the lazy getters below. A child exists only once its property is
        /// read, and the same instance is returned afterwards.
        /// </summary>
        private DeviceTileModel _deviceTile;
        private DevicesFilteringViewModel _filteringModel;
        private GroupSettingsModel _groupSettings;
        private GroupSummaryModel _groupSummary;
        /// <summary>
        /// TopBlackBar and SideTree are not created here and stay null until a caller assigns them.
        /// </summary>
        public DevicesPgGeneralInfoModel TopBlackBar { get; set; }
        public GroupSideTreeModel SideTree { get; set; }

        public DevicesFilteringViewModel FilteringModel
        {
            get
            {
                if (_filteringModel == null)
                {
                    _filteringModel = new DevicesFilteringViewModel();
                }
                return _filteringModel;
            }
        }

        public DeviceTileModel DeviceTile
        {
            get
            {
                if (_deviceTile == null)
                {
                    _deviceTile = new DeviceTileModel();
                }
                return _deviceTile;
            }
        }

        public GroupSummaryModel GroupSummary
        {
            get
            {
                if (_groupSummary == null)
                {
                    _groupSummary = new GroupSummaryModel();
                }
                return _groupSummary;
            }
        }

        public GroupSettingsModel GroupSettings
        {
            get
            {
                if (_groupSettings == null)
                {
                    _groupSettings = new GroupSettingsModel();
                }
                return _groupSettings;
            }
        }

        #endregion "control models"

        #region "localized"

        public string LoadingDevices { get; set; }
        public string NoResultFound { get; set; }
        public bool LoadOnBoard { get; set; }

        public string HideGroupServices { get; set; }
        public string Maximize { get; set; }
        public string ConfigureGroup { get; set; }
        public string CloseGroupSettings { get; set; }
        public string Search { get; set; }

        /// <summary>
        /// Builds a new BreadcrumbsModel on each read. The first level shows BreadCrumbs_Manage
        /// with a fixed icon class, followed by Groups and then DiscoveredDevices, so later changes
        /// to those strings appear on the next read.
        /// </summary>
        public BreadcrumbsModel Breadcrumbs
        {
            get
            {
                var mdl = new BreadcrumbsModel();
                mdl.Level1Class = "icon-pictos-117";
                mdl.Level1Text = this.BreadCrumbs_Manage;
                mdl.LevelsText = new string[]
                {
                    this.BreadCrumbs_Groups,
                    this.BreadCrumbs_DiscoveredDevices,
                };
                return mdl;
            }
        }
        public string BreadCrumbs_Manage { get; set; }
        public string BreadCrumbs_Groups { get; set; }
        public string BreadCrumbs_DiscoveredDevices { get; set; }

        //onboarding
        public string Back { get; set; }
        public string GetStarted { get; set; }
        public string Close { get; set; }
        public string ManageDevices { get; set; }
        public string ManageDevicesDescription { get; set; }
        public string StartTour { get; set; }
        public string Skip { get; set; }

        /// <summary>
        /// The base constructor has already localized every settable string before this body runs.
        /// LoadOnBoard is a bool, so that pass leaves it alone.
        /// </summary>
        public DevicesPageModel()
        {
            LoadOnBoard = false; //default can be changed in the controller
        }

        #endregion "localized"
    }

    /// <summary>
    /// Each property is filled at construction from a key such as
    /// GroupSummaryModel_PatchManagement.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class GroupSummaryModel : LocalizableModel
    {
        public string Devices { get; set; }
        public string ServicesGroup { get; set; }
        public string General { get; set; }
        public string Permissions { get; set; }
        public string PatchManagement { get; set; }
        public string AntiVirus { get; set; }
        public string EndPointControl { get; set; }
        public string AssetTracking { get; set; }
    }
}
