/*
 * Supplies the labels of the top navigation menu and, in ServiceModel, the text and figures for
 * one service entry. TopMenuModel holds only settable strings, so LocalizableModel fills all of
 * them at construction. Underscores in a property name stay in the key, so
 * Settings_RolesPermissions is read from TopMenuModel_Settings_RolesPermissions. The regions only
 * group members and do not change keys, but renaming any property changes the key it is read from.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models
{
    [ExcludeFromCodeCoverage]
    public class TopMenuModel : LocalizableModel
    {
        #region top menu 
        #region Dashboard
        public string Home { get; set; }

        #region Version 2.1 re-implementation for Monitor panels
        public string Dashboard { get; set; }

        public string Dashboard_PatchManagement { get; set; }

        public string Dashboard_AntiVirus { get; set; }

        public string Dashboard_EndpointControl { get; set; }
        #endregion Version 2.1 re-implementation for Monitor panels
        #endregion //Dashboard

        #region Manage
        public string Manage { get; set; }
        public string Manage_Devices { get; set; }
        public string Manage_Services { get; set; }
        public string Reports { get; set; }
        #endregion //Manage

        #region "User Settings"
            #region activity

            public string Activity { get; set; }

            #endregion activity

            #region Utilities
            public string Utilities { get; set; }
            public string Utilities_Messaging { get; set; }
            public string Utilities_CommandLine { get; set; }
            public string Utilities_Tracert { get; set; }
            public string Utilities_NSLookup { get; set; }

            #endregion Utilities
        
            #region Notifications
            public string Notifications { get; set; }
            #endregion Notifications

            #region Settings
            public string Settings { get; set; }
            public string Settings_RolesPermissions { get; set; }
            public string Settings_ProxySettings { get; set; }
            public string Settings_EmailSettings { get; set; }
            public string Settings_NotificationsSettings { get; set; }
            #endregion Settings

            #region Help
            public string Help { get; set; }
            public string Help_UserGuide { get; set; }
            public string Help_Support { get; set; }
            public string Help_Community { get; set; }
            public string Help_Knowledgebase { get; set; }
            public string Help_FAQs { get; set; }
            #endregion Help

            #region Profile, NetworkChanger, Signout
            public string User_Profile { get; set; }
            public string User_SignOut { get; set; }
            #endregion Profile, NetworkChanger, Signout
        #endregion "User Settings"

        #region Others
        public string Misc_About { get; set; }
        #endregion Others
        #endregion top menu 
    }

    /// <summary>
    /// The base constructor fills each settable string, including Name, Target, IconClass and
    /// Perfix, from ServiceModel_ keys. A caller that assigns them per service replaces those
    /// defaults. The int and bool members are not localized and start at 0 and false.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ServiceModel : LocalizableModel
    {
        public string IconClass { get; set; }
        public string Perfix { get; set; }
        public string Target { get; set; }
        public string Name { get; set; }
        public bool Enabled { get; set; }
        public bool Active { get; set; }
        public string InheritedPolicy { get; set; }
        public string ConfigurePolicy { get; set; }
        public string DevicesEnabled { get; set; }
        /// <summary>
        /// AssDevicesCount and AssDevicesPerc are independent integers; nothing here derives one
        /// from the other or keeps them in step.
        /// </summary>
        public int AssDevicesCount { get; set; }
        public int AssDevicesPerc { get; set; }        
        public string Devices { get; set; }
    }
}
