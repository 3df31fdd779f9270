#pragma warning disable 1591

namespace LANDETRO.SEP.UI.Resources {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class strings {
        
        internal static string TopMenuModel_Dashboard_PatchManagement {
            get {
                return ResourceManager.GetString("TopMenuModel_Dashboard_PatchManagement", resourceCulture);
            }
        }
        
        internal static string TopMenuModel_Help {
            get {
                return ResourceManager.GetString("TopMenuModel_Help", resourceCulture);
            }
        }
        
        internal static string TopMenuModel_Help_Community {
            get {
                return ResourceManager.GetString("TopMenuModel_Help_Community", resourceCulture);
            }
        }
        
        internal static string TopMenuModel_Help_FAQs {
            get {
                return ResourceManager.GetString("TopMenuModel_Help_FAQs", resourceCulture);
            }
        }
        
        internal static string TopMenuModel_Help_Knowledgebase {
            get {
                return ResourceManager.GetString("TopMenuModel_Help_Knowledgebase", resourceCulture);
            }
        }
        
        internal static string TopMenuModel_Help_Support {
            get {
                return ResourceManager.GetString("TopMenuModel_Help_Support", resourceCulture);
            }
        }
        
        internal static string TopMenuModel_Help_UserGuide {
            get {
                return ResourceManager.GetString("TopMenuModel_Help_UserGuide", resourceCulture);
            }
        }
        
        internal static string TopMenuModel_Home {
            get {
                return ResourceManager.GetString("TopMenuModel_Home", resourceCulture);
            }
        }
        
        internal static string TopMenuModel_Manage {
            get {
                return ResourceManager.GetString("TopMenuModel_Manage", resourceCulture);
            }
        }
        
        internal static string TopMenuModel_Manage_Devices {
            get {
                return ResourceManager.GetString("TopMenuModel_Manage_Devices", resourceCulture);
            }
        }
        
        internal static string TopMenuModel_Manage_Services {
            get {
                return ResourceManager.GetString("TopMenuModel_Manage_Services", resourceCulture);
            }
        }
        
        internal static string TopMenuModel_Misc_About {
            get {
                return ResourceManager.GetString("TopMenuModel_Misc_About", resourceCulture);
            }
        }
        
        internal static string TopMenuModel_Notifications {
            get {
                return ResourceManager.GetString("TopMenuModel_Notifications", resourceCulture);
            }
        }
        
        internal static string TopMenuModel_Reports {
            get {
                return ResourceManager.GetString("TopMenuModel_Reports", resourceCulture);
            }
        }
        
        internal static string TopMenuModel_Settings {
            get {
                return ResourceManager.GetString("TopMenuModel_Settings", resourceCulture);
            }
        }
        
        internal static string TopMenuModel_Settings_EmailSettings {
            get {
                return ResourceManager.GetString("TopMenuModel_Settings_EmailSettings", resourceCulture);
            }
        }
        
        internal static string TopMenuModel_Settings_NotificationsSettings {
            get {
                return ResourceManager.GetString("TopMenuModel_Settings_NotificationsSettings", resourceCulture);
            }
        }
        
        internal static string TopMenuModel_Settings_ProxySettings {
            get {
                return ResourceManager.GetString("TopMenuModel_Settings_ProxySettings", resourceCulture);
            }
        }
        
        internal static string TopMenuModel_Settings_RolesPermissions {
            get {
                return ResourceManager.GetString("TopMenuModel_Settings_RolesPermissions", resourceCulture);
            }
        }
        
        internal static string TopMenuModel_User_Profile {
            get {
                return ResourceManager.GetString("TopMenuModel_User_Profile", resourceCulture);
            }
        }
        
        internal static string TopMenuModel_User_SignOut {
            get {
                return ResourceManager.GetString("TopMenuModel_User_SignOut", resourceCulture);
            }
        }
        
        internal static string TopMenuModel_Utilities {
            get {
                return ResourceManager.GetString("TopMenuModel_Utilities", resourceCulture);
            }
        }
        
        internal static string TopMenuModel_Utilities_CommandLine {
            get {
                return ResourceManager.GetString("TopMenuModel_Utilities_CommandLine", resourceCulture);
            }
        }
        
        internal static string TopMenuModel_Utilities_Messaging {
            get {
                return ResourceManager.GetString("TopMenuModel_Utilities_Messaging", resourceCulture);
            }
        }
        
        internal static string TopMenuModel_Utilities_NSLookup {
            get {
                return ResourceManager.GetString("TopMenuModel_Utilities_NSLookup", resourceCulture);
            }
        }
        
        internal static string TopMenuModel_Utilities_Tracert {
            get {
                return ResourceManager.GetString("TopMenuModel_Utilities_Tracert", resourceCulture);
            }
        }
        
        internal static string UpgradeHelper_Database {
            get {
                return ResourceManager.GetString("UpgradeHelper_Database", resourceCulture);
            }
        }
        
        internal static string UpgradeModel_AdvancedDatabasesAdd {
            get {
                return ResourceManager.GetString("UpgradeModel_AdvancedDatabasesAdd", resourceCulture);
            }
        }
        
        internal static string UpgradeModel_AdvancedDatabasesAddConnectionString {
            get {
                return ResourceManager.GetString("UpgradeModel_AdvancedDatabasesAddConnectionString", resourceCulture);
            }
        }
        
        internal static string UpgradeModel_AdvancedDatabasesEndpointControlDb {
            get {
                return ResourceManager.GetString("UpgradeModel_AdvancedDatabasesEndpointControlDb", resourceCulture);
            }
        }
        
        internal static string UpgradeModel_AdvancedDatabasesEnterConnectionStringFor {
            get {
                return ResourceManager.GetString("UpgradeModel_AdvancedDatabasesEnterConnectionStringFor", resourceCulture);
            }
        }
        
        internal static string UpgradeModel_AdvancedDatabasesEnterValidConnection {
            get {
                return ResourceManager.GetString("UpgradeModel_AdvancedDatabasesEnterValidConnection", resourceCulture);
            }
        }
        
        internal static string UpgradeModel_Cancel {
            get {
                return ResourceManager.GetString("UpgradeModel_Cancel", resourceCulture);
            }
        }
        
        internal static string UpgradeModel_CompanyName {
            get {
                return ResourceManager.GetString("UpgradeModel_CompanyName", resourceCulture);
            }
        }
        
        internal static string UpgradeModel_ConnectionString {
            get {
                return ResourceManager.GetString("UpgradeModel_ConnectionString", resourceCulture);
            }
        }
        
        internal static string UpgradeModel_DatabaseUpgrade {
            get {
                return ResourceManager.GetString("UpgradeModel_DatabaseUpgrade", resourceCulture);
            }
        }
        
        internal static string UpgradeModel_DatabaseUpgradeDescription {
            get {
                return ResourceManager.GetString("UpgradeModel_DatabaseUpgradeDescription", resourceCulture);
            }
        }
        
        internal static string UpgradeModel_EndPointControlConnectionStrings {
            get {
                return ResourceManager.GetString("UpgradeModel_EndPointControlConnectionStrings", resourceCulture);
            }
        }
        
        internal static string UpgradeModel_FailedSettingUpDb {
            get {
                return ResourceManager.GetString("UpgradeModel_FailedSettingUpDb", resourceCulture);
            }
        }
        
        internal static string UpgradeModel_Finish {
            get {
                return ResourceManager.GetString("UpgradeModel_Finish", resourceCulture);
            }
        }
        
        internal static string UpgradeModel_FooterCopyright {
            get {
                return ResourceManager.GetString("UpgradeModel_FooterCopyright", resourceCulture);
            }
        }
        
        internal static string UpgradeModel_HelpSupport {
            get {
                return ResourceManager.GetString("UpgradeModel_HelpSupport", resourceCulture);
            }
        }
        
        internal static string UpgradeModel_Ok {
            get {
                return ResourceManager.GetString("UpgradeModel_Ok", resourceCulture);
            }
        }
        
        internal static string UserGroupListViewModel_BtnAssignRole {
            get {
                return ResourceManager.GetString("UserGroupListViewModel_BtnAssignRole", resourceCulture);
            }
        }
        
        internal static string UserGroupListViewModel_Delete {
            get {
                return ResourceManager.GetString("UserGroupListViewModel_Delete", resourceCulture);
            }
        }
        
        internal static string UserGroupListViewModel_Edit {
            get {
                return ResourceManager.GetString("UserGroupListViewModel_Edit", resourceCulture);
            }
        }
        
        internal static string UserGroupListViewModel_GroupRoles {
            get {
                return ResourceManager.GetString("UserGroupListViewModel_GroupRoles", resourceCulture);
            }
        }
        
        internal static string UserGroupListViewModel_NoGrpRoleAssignments {
            get {
                return ResourceManager.GetString("UserGroupListViewModel_NoGrpRoleAssignments", resourceCulture);
            }
        }
        
        internal static string UserGroupListViewModel_NoUserRoleAssignments {
            get {
                return ResourceManager.GetString("UserGroupListViewModel_NoUserRoleAssignments", resourceCulture);
            }
        }
        
        internal static string UserGroupListViewModel_Title {
            get {
                return ResourceManager.GetString("UserGroupListViewModel_Title", resourceCulture);
            }
        }
        
        internal static string UserGroupListViewModel_UserRoles {
            get {
                return ResourceManager.GetString("UserGroupListViewModel_UserRoles", resourceCulture);
            }
        }
        
        internal static string UserSettingsModel_LoginSection_Attr {
            get {
                return ResourceManager.GetString("UserSettingsModel_LoginSection_Attr", resourceCulture);
            }
        }
        
        internal static string UserSettingsModel_LoginSection_ChangePwd_Btn {
            get {
                return ResourceManager.GetString("UserSettingsModel_LoginSection_ChangePwd_Btn", resourceCulture);
            }
        }
        
        internal static string UserSettingsModel_LoginSection_Confirm {
            get {
                return ResourceManager.GetString("UserSettingsModel_LoginSection_Confirm", resourceCulture);
            }
        }
        
        internal static string UserSettingsModel_LoginSection_Confirm_Ph {
            get {
                return ResourceManager.GetString("UserSettingsModel_LoginSection_Confirm_Ph", resourceCulture);
            }
        }
        
        internal static string UserSettingsModel_LoginSection_Desc {
            get {
                return ResourceManager.GetString("UserSettingsModel_LoginSection_Desc", resourceCulture);
            }
        }
        
        internal static string UserSettingsModel_LoginSection_Email {
            get {
                return ResourceManager.GetString("UserSettingsModel_LoginSection_Email", resourceCulture);
            }
        }
        
        internal static string UserSettingsModel_LoginSection_Email_Ph {
            get {
                return ResourceManager.GetString("UserSettingsModel_LoginSection_Email_Ph", resourceCulture);
            }
        }
        
        internal static string UserSettingsModel_LoginSection_New {
            get {
                return ResourceManager.GetString("UserSettingsModel_LoginSection_New", resourceCulture);
            }
        }
        
        internal static string UserSettingsModel_LoginSection_New_Ph {
            get {
                return ResourceManager.GetString("UserSettingsModel_LoginSection_New_Ph", resourceCulture);
            }
        }
        
        internal static string UserSettingsModel_LoginSection_Pwd {
            get {
                return ResourceManager.GetString("UserSettingsModel_LoginSection_Pwd", resourceCulture);
            }
        }
        
        internal static string UserSettingsModel_LoginSection_Pwd_Ph {
            get {
                return ResourceManager.GetString("UserSettingsModel_LoginSection_Pwd_Ph", resourceCulture);
            }
        }
        
        internal static string UserSettingsModel_LoginSection_Save_Btn {
            get {
                return ResourceManager.GetString("UserSettingsModel_LoginSection_Save_Btn", resourceCulture);
            }
        }
        
        internal static string UserSettingsModel_Save {
            get {
                return ResourceManager.GetString("UserSettingsModel_Save", resourceCulture);
            }
        }
        
        internal static string UserSettingsModel_SettingsModified {
            get {
                return ResourceManager.GetString("UserSettingsModel_SettingsModified", resourceCulture);
            }
        }
        
        internal static string UserSettingsModel_SignOut {
            get {
                return ResourceManager.GetString("UserSettingsModel_SignOut", resourceCulture);
            }
        }
        
        internal static string UserSettingsModel_Title {
            get {
                return ResourceManager.GetString("UserSettingsModel_Title", resourceCulture);
            }
        }
        
        internal static string UserSettingsModel_UserPref_Attr {
            get {
                return ResourceManager.GetString("UserSettingsModel_UserPref_Attr", resourceCulture);
            }
        }
        
        internal static string UserSettingsModel_UserPref_ChoosePrefFontContrast {
            get {
                return ResourceManager.GetString("UserSettingsModel_UserPref_ChoosePrefFontContrast", resourceCulture);
            }
        }
        
        internal static string UserSettingsModel_UserPref_ChoosePrefFontSize {
            get {
                return ResourceManager.GetString("UserSettingsModel_UserPref_ChoosePrefFontSize", resourceCulture);
            }
        }
        
        internal static string UserSettingsModel_UserPref_ChoosePrefLang {
            get {
                return ResourceManager.GetString("UserSettingsModel_UserPref_ChoosePrefLang", resourceCulture);
            }
        }
        
        internal static string UserSettingsModel_UserPref_ChoosePrefTheme {
            get {
                return ResourceManager.GetString("UserSettingsModel_UserPref_ChoosePrefTheme", resourceCulture);
            }
        }
        
        internal static string UserSettingsModel_UserPref_Desc {
            get {
                return ResourceManager.GetString("UserSettingsModel_UserPref_Desc", resourceCulture);
            }
        }
        
        internal static string UserSettingsModel_UserPref_Lang_DE {
            get {
                return ResourceManager.GetString("UserSettingsModel_UserPref_Lang_DE", resourceCulture);
            }
        }
        
        internal static string UserSettingsModel_UserPref_Lang_EN {
            get {
                return ResourceManager.GetString("UserSettingsModel_UserPref_Lang_EN", resourceCulture);
            }
        }
        
        internal static string UserSettingsModel_UserPref_Lang_ES {
            get {
                return ResourceManager.GetString("UserSettingsModel_UserPref_Lang_ES", resourceCulture);
            }
        }
        
        internal static string UserSettingsModel_UserPref_Lang_FR {
            get {
                return ResourceManager.GetString("UserSettingsModel_UserPref_Lang_FR", resourceCulture);
            }
        }
        
        internal static string UserSettingsModel_UserPref_Lang_IT {
            get {
                return ResourceManager.GetString("UserSettingsModel_UserPref_Lang_IT", resourceCulture);
            }
        }
        
        internal static string UserSettingsModel_UserPref_Theme_Mirage {
            get {
                return ResourceManager.GetString("UserSettingsModel_UserPref_Theme_Mirage", resourceCulture);
            }
        }
        
        internal static string UserSettingsModel_UserPref_Theme_PaleSky {
            get {
                return ResourceManager.GetString("UserSettingsModel_UserPref_Theme_PaleSky", resourceCulture);
            }
        }
        
        internal static string UserSettingsModel_UserPref_Theme_SilverSand {
            get {
                return ResourceManager.GetString("UserSettingsModel_UserPref_Theme_SilverSand", resourceCulture);
            }
        }
    }
}

#pragma warning restore 1591
