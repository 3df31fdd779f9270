/*
 * Reads and writes per-user view settings for several pages in the ASP.NET profile of the current
 * request. Each Get method builds a fresh model and fills it from named profile properties. Each
 * Update method copies back only the model values that are set, so a partial model leaves the
 * other stored values unchanged. The property names are the only link between a Get and its
 * Update, so a name changed in one must change in the other and in the profile definition. Outside
 * a web request every method does nothing, and Get returns an unfilled model.
 */
using LANDETRO.SEP.UI.Models.UserSettings;
using System.Web;

namespace LANDETRO.SEP.UI.Helpers.WebProfile
{
    /// <summary>
    /// Class that wraps methods needed for updating user profile in web context
    /// </summary>
    public class ProfileBagHelper
    {
        /// <summary>
        /// Updates user settings for manage devices
        /// </summary>
        /// <param name="settingsModel"></param>
        public static void UpdateManageDevUserSettings(ManageDevicesUserSettingsModel settingsModel)
        {
            // HttpContext.Current is null outside a request, for example on a background thread,
            // and then no setting is written.
            var currentContext = HttpContext.Current;
            if (currentContext != null)
            {
                // Nullable flags mean "leave unchanged": only values the caller set are written,
                // so a model carrying just TileView = true updates MDTileView and keeps
                // MDViewServices and MDSortAscending as they were.
                if (settingsModel.ViewServices.HasValue)
                    currentContext.Profile.SetPropertyValue("MDViewServices", settingsModel.ViewServices.Value);
                if (settingsModel.SortAscending.HasValue)
                    currentContext.Profile.SetPropertyValue("MDSortAscending", settingsModel.SortAscending.Value);
                // None of the Update methods call Save on the profile; they only change values on
                // the current request's profile object.
                if (settingsModel.TileView.HasValue)
                    currentContext.Profile.SetPropertyValue("MDTileView", settingsModel.TileView.Value);
            }
        }

        /// <summary>
        /// Method that gets user settings for managed devices view
        /// </summary>
        /// <returns></returns>
        public static ManageDevicesUserSettingsModel GetManageDevUserSettings()
        {
            // A new model is returned on every call; when there is no context, its flags keep
            // whatever the model's constructor gives them.
            var settingsModel = new ManageDevicesUserSettingsModel();
            var currentContext = HttpContext.Current;
            if (currentContext != null)
            {
                // The direct cast to bool requires the profile property to be defined as bool and
                // to hold a value, and the name must match the one used in
                // UpdateManageDevUserSettings.
                settingsModel.ViewServices = (bool)currentContext.Profile.GetPropertyValue("MDViewServices");
                settingsModel.SortAscending = (bool)currentContext.Profile.GetPropertyValue("MDSortAscending");
                settingsModel.TileView = (bool)currentContext.Profile.GetPropertyValue("MDTileView");
            }
            // When a context exists, every flag was assigned, so a model read here and passed back
            // to UpdateManageDevUserSettings rewrites all three properties.
            return settingsModel;
        }

        /// <summary>
        /// Method that gets user settings for reports
        /// </summary>
        /// <returns></returns>
        public static ReportsUserSettingsModel GetReportsUserSettings()
        {
            // Same pattern as the managed-devices pair, with the Reports prefix keeping these sort
            // and view flags separate from MDSortAscending and MDTileView.
            var settingsModel = new ReportsUserSettingsModel();
            var currentContext = HttpContext.Current;
            if (currentContext != null)
            {
                settingsModel.SortAscending = (bool)currentContext.Profile.GetPropertyValue("ReportsSortAscending");
                settingsModel.TileView = (bool)currentContext.Profile.GetPropertyValue("ReportsTileView");
            }
            return settingsModel;
        }

        /// <summary>
        /// Method that gets user settings for getting started page view
        /// </summary>
        /// <returns></returns>
        public static GettingStartedSettingsModel GetGettingStartedSettings()
        {
            // The getting started keys carry no page prefix, unlike the other groups, so their
            // names must not clash with any other setting name.
            var settingsModel = new GettingStartedSettingsModel();
            var currentContext = HttpContext.Current;
            if (currentContext != null)
            {
                // GetPropertyValue throws for a name not defined in the profile, so one missing
                // name among these four fails the whole read.
                settingsModel.WatchedVideo = (bool)currentContext.Profile.GetPropertyValue("WatchedVideo");
                settingsModel.ViewedManagedDevices = (bool)currentContext.Profile.GetPropertyValue("ViewedManagedDevices");
                settingsModel.ConfiguredHomePage = (bool)currentContext.Profile.GetPropertyValue("ConfiguredHomePage");
                settingsModel.ShowOnStartup = (bool)currentContext.Profile.GetPropertyValue("ShowOnStartup");
            }
            // When a context exists, all four flags are set, so passing this model back unchanged
            // to UpdateGettingStartedSettings rewrites every property.
            return settingsModel;
        }

        /// <summary>
        /// Method for updating getting started page view settings
        /// </summary>
        /// <param name="settingsModel"></param>
        public static void UpdateGettingStartedSettings(GettingStartedSettingsModel settingsModel)
        {
            var currentContext = HttpContext.Current;
            if (currentContext != null)
            {
                // ShowOnStartup and the other flags can be switched off by passing false; only a
                // null flag means no change.
                if (settingsModel.WatchedVideo.HasValue)
                    currentContext.Profile.SetPropertyValue("WatchedVideo", settingsModel.WatchedVideo.Value);
                if (settingsModel.ViewedManagedDevices.HasValue)
                    currentContext.Profile.SetPropertyValue("ViewedManagedDevices", settingsModel.ViewedManagedDevices.Value);
                if (settingsModel.ConfiguredHomePage.HasValue)
                    currentContext.Profile.SetPropertyValue("ConfiguredHomePage", settingsModel.ConfiguredHomePage.Value);
                if (settingsModel.ShowOnStartup.HasValue)
                    currentContext.Profile.SetPropertyValue("ShowOnStartup", settingsModel.ShowOnStartup.Value);
            }  
        }

        /// <summary>
        /// Updates user settings for reports
        /// </summary>
        /// <param name="settingsModel"></param>
        public static void UpdateReportsUserSettings(ReportsUserSettingsModel settingsModel)
        {
            var currentContext = HttpContext.Current;
            if (currentContext != null)
            {
                if (settingsModel.SortAscending.HasValue)
                    currentContext.Profile.SetPropertyValue("ReportsSortAscending", settingsModel.SortAscending.Value);
                if (settingsModel.TileView.HasValue)
                    currentContext.Profile.SetPropertyValue("ReportsTileView", settingsModel.TileView.Value);
            }
        }

        /// <summary>
        /// Updates user settings for notifications
        /// </summary>
        /// <param name="settingsModel"></param>
        public static void UpdateNotificationsUserSettings(NotificationsUserSettingsModel settingsModel)
        {
            var currentContext = HttpContext.Current;
            if (currentContext != null)
            {
                // A string setting is written only when non-empty, so a Predicate cannot be
                // cleared through this method: passing "" keeps the stored predicate.
                if (!string.IsNullOrEmpty(settingsModel.Predicate))
                    currentContext.Profile.SetPropertyValue("NotifPredicate", settingsModel.Predicate);
                if (settingsModel.SortAscending.HasValue)
                    currentContext.Profile.SetPropertyValue("NotifSortAsc", settingsModel.SortAscending.Value);
            }
        }

        /// <summary>
        /// Method that gets user settings for notifications view
        /// </summary>
        /// <returns></returns>
        public static NotificationsUserSettingsModel GetNotificationsUserSettings()
        {
            var settingsModel = new NotificationsUserSettingsModel();
            var currentContext = HttpContext.Current;
            if (currentContext != null)
            {
                // ToString turns the stored value into the model's string; the property must hold
                // a non-null value, otherwise the call throws.
                settingsModel.Predicate = currentContext.Profile.GetPropertyValue("NotifPredicate").ToString();
                settingsModel.SortAscending = (bool)currentContext.Profile.GetPropertyValue("NotifSortAsc");
            }
            return settingsModel;
        }

        /// <summary>
        /// Updates user settings for activity
        /// </summary>
        /// <param name="settingsModel"></param>
        public static void UpdateActivityUserSettings(ActivityUserSettingsModel settingsModel)
        {
            var currentContext = HttpContext.Current;
            if (currentContext != null)
            {
                if (!string.IsNullOrEmpty(settingsModel.Predicate))
                    currentContext.Profile.SetPropertyValue("ActivityPredicate", settingsModel.Predicate);
                if (settingsModel.SortAscending.HasValue)
                    currentContext.Profile.SetPropertyValue("ActivitySortAsc", settingsModel.SortAscending.Value);
            }
        }

        /// <summary>
        /// Method that gets user settings for activity view
        /// </summary>
        /// <returns></returns>
        public static ActivityUserSettingsModel GetActivityUserSettings()
        {
            // Reads back the ActivityPredicate and ActivitySortAsc values written by
            // UpdateActivityUserSettings.
            var settingsModel = new ActivityUserSettingsModel();
            var currentContext = HttpContext.Current;
            if (currentContext != null)
            {
                settingsModel.Predicate = currentContext.Profile.GetPropertyValue("ActivityPredicate").ToString();
                settingsModel.SortAscending = (bool)currentContext.Profile.GetPropertyValue("ActivitySortAsc");
            }
            return settingsModel;
        }

        /// <summary>
        /// Updates user settings for pm dashboard
        /// </summary>
        /// <param name="settingsModel"></param>
        public static void UpdatePMDashUserSettings(PatchDashboardUserSettingsModel settingsModel)
        {
            var currentContext = HttpContext.Current;
            if (currentContext != null)
            {
                // Predicate and VisibleColumns are filtered differently: an empty Predicate is
                // skipped, while VisibleColumns is skipped only when null, so an empty string is
                // stored.
                if (!string.IsNullOrEmpty(settingsModel.Predicate))
                    currentContext.Profile.SetPropertyValue("PatchDPredicate", settingsModel.Predicate);
                if (settingsModel.SortAscending.HasValue)
                    currentContext.Profile.SetPropertyValue("PatchDSortAsc", settingsModel.SortAscending.Value);
                // VisibleColumns is written as given; its format is whatever the caller sends and
                // is not checked here.
                if (settingsModel.VisibleColumns != null)
                    currentContext.Profile.SetPropertyValue("PatchDVisCol", settingsModel.VisibleColumns);
            }
        }

        /// <summary>
        /// Method that gets user settings for pm dashboard view
        /// </summary>
        /// <returns></returns>
        public static PatchDashboardUserSettingsModel GetPMDashUserSettings()
        {
            var settingsModel = new PatchDashboardUserSettingsModel();
            var currentContext = HttpContext.Current;
            if (currentContext != null)
            {
                settingsModel.Predicate = currentContext.Profile.GetPropertyValue("PatchDPredicate").ToString();
                settingsModel.SortAscending = (bool)currentContext.Profile.GetPropertyValue("PatchDSortAsc");
                // VisibleColumns is read back through ToString, so the profile property is
                // expected to hold the string stored by UpdatePMDashUserSettings.
                settingsModel.VisibleColumns = currentContext.Profile.GetPropertyValue("PatchDVisCol").ToString();
            }
            return settingsModel;
        }

        /// <summary>
        /// Updates the user settings for the profile page
        /// </summary>
        /// <param name="settingsModel"></param>
        public static void UpdateProfileUserSettings(ProfileUserSettingsModel settingsModel)
        {
            var currentContext = HttpContext.Current;
            if (currentContext != null)
            {
                // Language and Theme are each written only when non-empty, so one can change
                // without resending the other.
                if (!string.IsNullOrEmpty(settingsModel.Language))
                    currentContext.Profile.SetPropertyValue("Language", settingsModel.Language);
                if (!string.IsNullOrEmpty(settingsModel.Theme))
                    currentContext.Profile.SetPropertyValue("Theme", settingsModel.Theme);
            }
        }

        /// <summary>
        /// Method that gets user settings for the profile page
        /// </summary>
        /// <returns></returns>
        public static ProfileUserSettingsModel GetProfileUserSettings()
        {
            var settingsModel = new ProfileUserSettingsModel();
            var currentContext = HttpContext.Current;
            if (currentContext != null)
            {
                // Language and Theme come back as strings; with no request context, both stay at
                // the model's initial values.
                settingsModel.Language = currentContext.Profile.GetPropertyValue("Language").ToString();
                settingsModel.Theme = currentContext.Profile.GetPropertyValue("Theme").ToString();
            }
            return settingsModel;
        }
    }
}
