/*
 * Holds one user's web UI preferences as an XML-serializable bag: language, theme, view and sort
 * choices for several lists, plus a few state flags. Each property is a plain wrapper over a
 * private field whose initializer is the default. An object created by XmlSerializer therefore
 * keeps those defaults for any element missing from the stored XML. The XmlElement names, not the
 * property names, define the stored format.
 */
using System.Web;
using System.Xml.Serialization;

namespace LANDETRO.SEP.UI.Helpers.WebProfile
{
    /// <summary>
    /// The root and element names are what saved profiles contain. Renaming one leaves existing
    /// stored values unread, and the property then falls back to its default.
    /// </summary>
    [XmlRoot("ProfileBag")]
    public class ProfileBag
    {
        /// <summary>
        /// Defaults for a new or partial profile: the language code en and the mirage theme.
        /// </summary>
        private string _language = "en";
        private string _theme = "mirage";

        /// <summary>
        /// The sort and tile flags default to true. WatchedVideo, ViewedManagedDevices and
        /// ConfiguredHomePage start false, and ShowOnStartup starts true.
        /// </summary>
        private bool _manageDevs_ViewServices = true;
        private bool _manageDevs_SortAscending = true;
        private bool _manageDevs_TileView = true;

        private bool _reports_SortAscending = true;
        private bool _reports_TileView = true;
        private bool _reports_WatchedVideo = false;
        private bool _reports_ViewedManagedDevices = false;

        private bool _gs_ConfiguredHomePage = false;
        private bool _gs_ShowOnStartup = true;

        /// <summary>
        /// Each predicate field holds the name of a sort key, such as Date_Ticks or
        /// StartTime_Ticks, and pairs with an ascending flag that defaults to true.
        /// </summary>
        private string _notif_Predicate = "Date_Ticks";
        private bool   _notif_SortAsc = true;

        private string _activity_Predicate = "StartTime_Ticks";
        private bool _activity_SortAsc = true;

        private string _patchd_Predicate = "Date_Ticks";
        private bool _patchd_SortAsc = true;
        /// <summary>
        /// A comma-separated list of column keys, stored as one string element, so its order and
        /// separators are kept exactly as set.
        /// </summary>
        private string _patchd_VisCol = "vimpact,date,type,vendor,as,ad";

        [XmlElement("Language")]
        public string Language { get { return _language; } set { _language = value; } }


        [XmlElement("Theme")]
        public string Theme { get { return _theme; } set { _theme = value; } }


        [XmlElement("MDViewServices")]
        public bool MDViewServices { get { return _manageDevs_ViewServices; } set { _manageDevs_ViewServices = value; } }

        [XmlElement("MDSortAscending")]
        public bool MDSortAscending { get { return _manageDevs_SortAscending; } set { _manageDevs_SortAscending = value; } }

        [XmlElement("MDTileView")]
        public bool MDTileView { get { return _manageDevs_TileView; } set { _manageDevs_TileView = value; } }


        [XmlElement("ReportsSortAscending")]
        public bool ReportsSortAscending { get { return _reports_SortAscending; } set { _reports_SortAscending = value; } }

        [XmlElement("ReportsTileView")]
        public bool ReportsTileView { get { return _reports_TileView; } set { _reports_TileView = value; } }

        [XmlElement("WatchedVideo")]
        public bool WatchedVideo { get { return _reports_WatchedVideo; } set { _reports_WatchedVideo = value; } }

        [XmlElement("ViewedManagedDevices")]
        public bool ViewedManagedDevices { get { return _reports_ViewedManagedDevices; } set { _reports_ViewedManagedDevices = value; } }


        [XmlElement("ConfiguredHomePage")]
        public bool ConfiguredHomePage { get { return _gs_ConfiguredHomePage; } set { _gs_ConfiguredHomePage = value; } }

        [XmlElement("ShowOnStartup")]
        public bool ShowOnStartup { get { return _gs_ShowOnStartup; } set { _gs_ShowOnStartup = value; } }


        [XmlElement("NotifPredicate")]
        public string NotifPredicate { get { return _notif_Predicate; } set { _notif_Predicate = value; } }

        [XmlElement("NotifSortAsc")]
        public bool NotifSortAsc { get { return _notif_SortAsc; } set { _notif_SortAsc = value; } }


        [XmlElement("ActivityPredicate")]
        public string ActivityPredicate { get { return _activity_Predicate; } set { _activity_Predicate = value; } }

        [XmlElement("ActivitySortAsc")]
        public bool ActivitySortAsc { get { return _activity_SortAsc; } set { _activity_SortAsc = value; } }


        [XmlElement("PatchDPredicate")]
        public string PatchDPredicate { get { return _patchd_Predicate; } set { _patchd_Predicate = value; } }

        [XmlElement("PatchDSortAsc")]
        public bool PatchDSortAsc { get { return _patchd_SortAsc; } set { _patchd_SortAsc = value; } }

        [XmlElement("PatchDVisCol")]
        public string PatchDVisCol { get { return _patchd_VisCol; } set { _patchd_VisCol = value; } }
    }
}
