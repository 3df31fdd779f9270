namespace LANDETRO.SEP.UI.Resources {
    using System;
    
    
    internal partial class strings {

        /// <summary>
        ///   Looks up a localized string similar to Storage Devices.
        /// </summary>
        internal static string EnumRepeater_HardwareCategoryModel_StorageDevices {
            get {
                return ResourceManager.GetString("EnumRepeater_HardwareCategoryModel_StorageDevices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB Devices.
        /// </summary>
        internal static string EnumRepeater_HardwareCategoryModel_USBDevices {
            get {
                return ResourceManager.GetString("EnumRepeater_HardwareCategoryModel_USBDevices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Full Scan.
        /// </summary>
        internal static string EnumRepeater_LastScanDateModel_FullScan {
            get {
                return ResourceManager.GetString("EnumRepeater_LastScanDateModel_FullScan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quick Scan.
        /// </summary>
        internal static string EnumRepeater_LastScanDateModel_QuickScan {
            get {
                return ResourceManager.GetString("EnumRepeater_LastScanDateModel_QuickScan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PDF (Recommended).
        /// </summary>
        internal static string EnumRepeater_ReportFormatModel_PDF {
            get {
                return ResourceManager.GetString("EnumRepeater_ReportFormatModel_PDF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to XLS.
        /// </summary>
        internal static string EnumRepeater_ReportFormatModel_XLS {
            get {
                return ResourceManager.GetString("EnumRepeater_ReportFormatModel_XLS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Anti-Phishing.
        /// </summary>
        internal static string EnumRepeater_SoftwareCategoryModel_Antiphishing {
            get {
                return ResourceManager.GetString("EnumRepeater_SoftwareCategoryModel_Antiphishing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Anti-Spyware.
        /// </summary>
        internal static string EnumRepeater_SoftwareCategoryModel_Antispyware {
            get {
                return ResourceManager.GetString("EnumRepeater_SoftwareCategoryModel_Antispyware", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Antivirus.
        /// </summary>
        internal static string EnumRepeater_SoftwareCategoryModel_Antivirus {
            get {
                return ResourceManager.GetString("EnumRepeater_SoftwareCategoryModel_Antivirus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Backup.
        /// </summary>
        internal static string EnumRepeater_SoftwareCategoryModel_Backup {
            get {
                return ResourceManager.GetString("EnumRepeater_SoftwareCategoryModel_Backup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data Loss Prevention.
        /// </summary>
        internal static string EnumRepeater_SoftwareCategoryModel_DataLossPrevention {
            get {
                return ResourceManager.GetString("EnumRepeater_SoftwareCategoryModel_DataLossPrevention", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device Access Control.
        /// </summary>
        internal static string EnumRepeater_SoftwareCategoryModel_DeviceAccessControl {
            get {
                return ResourceManager.GetString("EnumRepeater_SoftwareCategoryModel_DeviceAccessControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disk Encryption.
        /// </summary>
        internal static string EnumRepeater_SoftwareCategoryModel_DiskEncryption {
            get {
                return ResourceManager.GetString("EnumRepeater_SoftwareCategoryModel_DiskEncryption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firewall.
        /// </summary>
        internal static string EnumRepeater_SoftwareCategoryModel_Firewall {
            get {
                return ResourceManager.GetString("EnumRepeater_SoftwareCategoryModel_Firewall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Health Agent.
        /// </summary>
        internal static string EnumRepeater_SoftwareCategoryModel_HealthAgent {
            get {
                return ResourceManager.GetString("EnumRepeater_SoftwareCategoryModel_HealthAgent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Instant Messenger.
        /// </summary>
        internal static string EnumRepeater_SoftwareCategoryModel_InstantMessenger {
            get {
                return ResourceManager.GetString("EnumRepeater_SoftwareCategoryModel_InstantMessenger", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Operating System.
        /// </summary>
        internal static string EnumRepeater_SoftwareCategoryModel_OperatingSystem {
            get {
                return ResourceManager.GetString("EnumRepeater_SoftwareCategoryModel_OperatingSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Other Applications.
        /// </summary>
        internal static string EnumRepeater_SoftwareCategoryModel_OtherApplications {
            get {
                return ResourceManager.GetString("EnumRepeater_SoftwareCategoryModel_OtherApplications", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Patch Management.
        /// </summary>
        internal static string EnumRepeater_SoftwareCategoryModel_PatchManagement {
            get {
                return ResourceManager.GetString("EnumRepeater_SoftwareCategoryModel_PatchManagement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Peer to Peer software.
        /// </summary>
        internal static string EnumRepeater_SoftwareCategoryModel_PeerToPeer {
            get {
                return ResourceManager.GetString("EnumRepeater_SoftwareCategoryModel_PeerToPeer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to URL Filtering.
        /// </summary>
        internal static string EnumRepeater_SoftwareCategoryModel_URLFiltering {
            get {
                return ResourceManager.GetString("EnumRepeater_SoftwareCategoryModel_URLFiltering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Virtual Machines.
        /// </summary>
        internal static string EnumRepeater_SoftwareCategoryModel_VirtualMachines {
            get {
                return ResourceManager.GetString("EnumRepeater_SoftwareCategoryModel_VirtualMachines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VPN Client.
        /// </summary>
        internal static string EnumRepeater_SoftwareCategoryModel_VPNClient {
            get {
                return ResourceManager.GetString("EnumRepeater_SoftwareCategoryModel_VPNClient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Web Browser.
        /// </summary>
        internal static string EnumRepeater_SoftwareCategoryModel_WebBrowser {
            get {
                return ResourceManager.GetString("EnumRepeater_SoftwareCategoryModel_WebBrowser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Access denied..
        /// </summary>
        internal static string ERROR_AccessDenied {
            get {
                return ResourceManager.GetString("ERROR_AccessDenied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An assignment of only one platform server or one platform Db role or setting up platform server Db host or platform Db address can be defined on a group..
        /// </summary>
        internal static string ERROR_AssOnlyOnePlatRole {
            get {
                return ResourceManager.GetString("ERROR_AssOnlyOnePlatRole", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An assignment of an operations role should be applied on a group belonging to platform server or platform BD assignments..
        /// </summary>
        internal static string ERROR_AssOpsRoleToGrp {
            get {
                return ResourceManager.GetString("ERROR_AssOpsRoleToGrp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to delete role. Remove users or user groups assigned to this role first, then try again..
        /// </summary>
        internal static string ERROR_CannotDeleteAssignedRole {
            get {
                return ResourceManager.GetString("ERROR_CannotDeleteAssignedRole", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot dissociate platform role because there should be at least one operation role assigned on a group with platform role relation..
        /// </summary>
        internal static string ERROR_CannotDissAssPlatformRole {
            get {
                return ResourceManager.GetString("ERROR_CannotDissAssPlatformRole", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A group with the specified name already exists..
        /// </summary>
        internal static string ERROR_DuplicateGroup {
            get {
                return ResourceManager.GetString("ERROR_DuplicateGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Setting pending scans failed since they are identical..
        /// </summary>
        internal static string ERROR_IdenticalJobs {
            get {
                return ResourceManager.GetString("ERROR_IdenticalJobs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is an already existing same scan job, setting pending scan failed..
        /// </summary>
        internal static string ERROR_JobAlreadyExists {
            get {
                return ResourceManager.GetString("ERROR_JobAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An assignment of more than one operations role should not be applied on the same group..
        /// </summary>
        internal static string ERROR_MoreThanOneOpsRoleAss {
            get {
                return ResourceManager.GetString("ERROR_MoreThanOneOpsRoleAss", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No devices exist in selected group to run antivirus scan. Add machines to group then try again..
        /// </summary>
        internal static string ERROR_NoDevicesNoGroupScan {
            get {
                return ResourceManager.GetString("ERROR_NoDevicesNoGroupScan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &quot;View&quot; permission cannot be unchecked because there is at least one checked permission from the supported permissions list..
        /// </summary>
        internal static string ERROR_NoDisablePermForGrp {
            get {
                return ResourceManager.GetString("ERROR_NoDisablePermForGrp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No devices with enabled patch management could be found in the specified group..
        /// </summary>
        internal static string ERROR_NoEnabledPMNoGroupScan {
            get {
                return ResourceManager.GetString("ERROR_NoEnabledPMNoGroupScan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No patches available to install. Perform a patch scan first..
        /// </summary>
        internal static string ERROR_NoPatches {
            get {
                return ResourceManager.GetString("ERROR_NoPatches", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please make sure you are logged in as the local machine administrator and then try again..
        /// </summary>
        internal static string Error_NotAnAdmin {
            get {
                return ResourceManager.GetString("Error_NotAnAdmin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User or recipient group has no role assigned..
        /// </summary>
        internal static string ERROR_NoUserAssignedRolesPermission {
            get {
                return ResourceManager.GetString("ERROR_NoUserAssignedRolesPermission", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The user does not have a platform server or platform Db role assigned on any group..
        /// </summary>
        internal static string ERROR_OnePlatRoleMustBeAss {
            get {
                return ResourceManager.GetString("ERROR_OnePlatRoleMustBeAss", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You do not have view access on parent group.  You cannot perform action on this group..
        /// </summary>
        internal static string ERROR_ParentDeviceGroupAccessDenied {
            get {
                return ResourceManager.GetString("ERROR_ParentDeviceGroupAccessDenied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to connect. Check the credentials and try again..
        /// </summary>
        internal static string ERROR_ProxySettingsTestFailed {
            get {
                return ResourceManager.GetString("ERROR_ProxySettingsTestFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Action cannot be performed. A role assignment relation already exists for this user group..
        /// </summary>
        internal static string ERROR_RoleAssForUsrGrpExists {
            get {
                return ResourceManager.GetString("ERROR_RoleAssForUsrGrpExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Role without permissions is not allowed..
        /// </summary>
        internal static string ERROR_RoleWithoutPermissionsNotAllowed {
            get {
                return ResourceManager.GetString("ERROR_RoleWithoutPermissionsNotAllowed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to send any notifications. Check the settings and try again..
        /// </summary>
        internal static string ERROR_SMTPTestFailed {
            get {
                return ResourceManager.GetString("ERROR_SMTPTestFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to send any notifications. Check the settings and try again. If no &apos;From&apos; email address was used, remove any &apos;To&apos; addressees from the SMTP settings, only have the &apos;From&apos; accounts and try again by leaving &apos;From&apos; email address blank..
        /// </summary>
        internal static string ERROR_SMTPTestFailedNoOrigEmail {
            get {
                return ResourceManager.GetString("ERROR_SMTPTestFailedNoOrigEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Some jobs could not be performed. Devices that are not available or in the &quot;secondaries&quot; group will not be scanned..
        /// </summary>
        internal static string ERROR_SomeJobsFailed {
            get {
                return ResourceManager.GetString("ERROR_SomeJobsFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You are not authorized..
        /// </summary>
        internal static string ERROR_Unauthorized {
            get {
                return ResourceManager.GetString("ERROR_Unauthorized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown error..
        /// </summary>
        internal static string ERROR_UNKNOWN {
            get {
                return ResourceManager.GetString("ERROR_UNKNOWN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &quot;View&quot; permission should be checked in add or modify permissions in which user account is being added or modified..
        /// </summary>
        internal static string ERROR_ViewPermOnAddAndMod {
            get {
                return ResourceManager.GetString("ERROR_ViewPermOnAddAndMod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Something went wrong..
        /// </summary>
        internal static string ErrorModel_SomethingWrong {
            get {
                return ResourceManager.GetString("ErrorModel_SomethingWrong", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! !!teaser!! .
        /// </summary>
        internal static string GettingStartedCardModel_CardDescription {
            get {
                return ResourceManager.GetString("GettingStartedCardModel_CardDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Welcome to LANDETRO LanGuard.
        /// </summary>
        internal static string GettingStartedCardModel_CardTitle {
            get {
                return ResourceManager.GetString("GettingStartedCardModel_CardTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close.
        /// </summary>
        internal static string GettingStartedCardModel_Close {
            get {
                return ResourceManager.GetString("GettingStartedCardModel_Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add the computer where you installed LANDETRO LanGuard and use your domain account credentials..
        /// </summary>
        internal static string GettingStartedCardModel_DomainCredentialsText {
            get {
                return ResourceManager.GetString("GettingStartedCardModel_DomainCredentialsText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Login with domain credentials.
        /// </summary>
        internal static string GettingStartedCardModel_DomainCredentialsTitle {
            get {
                return ResourceManager.GetString("GettingStartedCardModel_DomainCredentialsTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enhance your adminstration capabilities with the following different channels:.
        /// </summary>
        internal static string GettingStartedCardModel_FurtherKnowledge {
            get {
                return ResourceManager.GetString("GettingStartedCardModel_FurtherKnowledge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start here for monitoring and policy management..
        /// </summary>
        internal static string GettingStartedCardModel_HomePageText {
            get {
                return ResourceManager.GetString("GettingStartedCardModel_HomePageText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Go to home page.
        /// </summary>
        internal static string GettingStartedCardModel_HomePageTitle {
            get {
                return ResourceManager.GetString("GettingStartedCardModel_HomePageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Watch 3 min intro video.
        /// </summary>
        internal static string GettingStartedCardModel_IntroVideoTitle {
            get {
                return ResourceManager.GetString("GettingStartedCardModel_IntroVideoTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Knowledgebase Articles.
        /// </summary>
        internal static string GettingStartedCardModel_KnowledgeBaseArticles {
            get {
                return ResourceManager.GetString("GettingStartedCardModel_KnowledgeBaseArticles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Install the Remote Agents from Devices -> Install Agents to receive data on all parameters..
        /// </summary>
        internal static string GettingStartedCardModel_ManageDevicesText {
            get {
                return ResourceManager.GetString("GettingStartedCardModel_ManageDevicesText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manage your Devices.
        /// </summary>
        internal static string GettingStartedCardModel_ManageDevicesTitle {
            get {
                return ResourceManager.GetString("GettingStartedCardModel_ManageDevicesTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manuals.
        /// </summary>
        internal static string GettingStartedCardModel_OnlineDocumentation {
            get {
                return ResourceManager.GetString("GettingStartedCardModel_OnlineDocumentation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Read more.
        /// </summary>
        internal static string GettingStartedCardModel_ReadMore {
            get {
                return ResourceManager.GetString("GettingStartedCardModel_ReadMore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Obtain a 14 day trial key to start working..
        /// </summary>
        internal static string GettingStartedCardModel_ServicesTrialText {
            get {
                return ResourceManager.GetString("GettingStartedCardModel_ServicesTrialText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start the trial.
        /// </summary>
        internal static string GettingStartedCardModel_ServicesTrialTitle {
            get {
                return ResourceManager.GetString("GettingStartedCardModel_ServicesTrialTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Always show getting started page on startup.
        /// </summary>
        internal static string GettingStartedCardModel_ShowOnStartup {
            get {
                return ResourceManager.GetString("GettingStartedCardModel_ShowOnStartup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Login with Cloud Portal credentials.
        /// </summary>
        internal static string GettingStartedCardModel_SignInTitle {
            get {
                return ResourceManager.GetString("GettingStartedCardModel_SignInTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to total steps. You&apos;ve completed.
        /// </summary>
        internal static string GettingStartedCardModel_StepsLeft {
            get {
                return ResourceManager.GetString("GettingStartedCardModel_StepsLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your Activity Overview.
        /// </summary>
        internal static string GettingStartedCardModel_YourActivity {
            get {
                return ResourceManager.GetString("GettingStartedCardModel_YourActivity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Get started with a few notes about your activity.
        /// </summary>
        internal static string GettingStartedCardModel_YourActivityText {
            get {
                return ResourceManager.GetString("GettingStartedCardModel_YourActivityText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your Progress.
        /// </summary>
        internal static string GettingStartedCardModel_YourProgress {
            get {
                return ResourceManager.GetString("GettingStartedCardModel_YourProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear.
        /// </summary>
        internal static string GroupGeneralNotesModel_ClearBtn {
            get {
                return ResourceManager.GetString("GroupGeneralNotesModel_ClearBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save.
        /// </summary>
        internal static string GroupGeneralNotesModel_SaveBtn {
            get {
                return ResourceManager.GetString("GroupGeneralNotesModel_SaveBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Notes.
        /// </summary>
        internal static string GroupGeneralNotesModel_SectionTitle {
            get {
                return ResourceManager.GetString("GroupGeneralNotesModel_SectionTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No notifications available.
        /// </summary>
        internal static string GroupGeneralNotificationsModel_NoNotifications {
            get {
                return ResourceManager.GetString("GroupGeneralNotificationsModel_NoNotifications", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Notifications.
        /// </summary>
        internal static string GroupGeneralNotificationsModel_SectionTitle {
            get {
                return ResourceManager.GetString("GroupGeneralNotificationsModel_SectionTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to see all.
        /// </summary>
        internal static string GroupGeneralNotificationsModel_ShowAll {
            get {
                return ResourceManager.GetString("GroupGeneralNotificationsModel_ShowAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Root.
        /// </summary>
        internal static string GroupsController_RootGroup {
            get {
                return ResourceManager.GetString("GroupsController_RootGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Root group.
        /// </summary>
        internal static string GroupsController_RootGroupDescription {
            get {
                return ResourceManager.GetString("GroupsController_RootGroupDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unclassified.
        /// </summary>
        internal static string GroupsController_UnClassifiedGroup {
            get {
                return ResourceManager.GetString("GroupsController_UnClassifiedGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unclassified group.
        /// </summary>
        internal static string GroupsController_UnClassifiedGroupDesc {
            get {
                return ResourceManager.GetString("GroupsController_UnClassifiedGroupDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add child group.
        /// </summary>
        internal static string GroupSideTreeModel_AddChildGroup {
            get {
                return ResourceManager.GetString("GroupSideTreeModel_AddChildGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configure group.
        /// </summary>
        internal static string GroupSideTreeModel_ConfigureGroup {
            get {
                return ResourceManager.GetString("GroupSideTreeModel_ConfigureGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Group.
        /// </summary>
        internal static string GroupSideTreeModel_DeleteGroup {
            get {
                return ResourceManager.GetString("GroupSideTreeModel_DeleteGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rename group.
        /// </summary>
        internal static string GroupSideTreeModel_RenameGroup {
            get {
                return ResourceManager.GetString("GroupSideTreeModel_RenameGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Run Antivirus Scan.
        /// </summary>
        internal static string GroupSideTreeModel_RunAntivirusScan {
            get {
                return ResourceManager.GetString("GroupSideTreeModel_RunAntivirusScan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Run Patch Scan.
        /// </summary>
        internal static string GroupSideTreeModel_RunPatchScan {
            get {
                return ResourceManager.GetString("GroupSideTreeModel_RunPatchScan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System Groups.
        /// </summary>
        internal static string GroupSideTreeModel_SystemGroups {
            get {
                return ResourceManager.GetString("GroupSideTreeModel_SystemGroups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your Groups.
        /// </summary>
        internal static string GroupSideTreeModel_YourGroups {
            get {
                return ResourceManager.GetString("GroupSideTreeModel_YourGroups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Antivirus.
        /// </summary>
        internal static string GroupSummaryModel_AntiVirus {
            get {
                return ResourceManager.GetString("GroupSummaryModel_AntiVirus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Asset Tracking.
        /// </summary>
        internal static string GroupSummaryModel_AssetTracking {
            get {
                return ResourceManager.GetString("GroupSummaryModel_AssetTracking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Devices.
        /// </summary>
        internal static string GroupSummaryModel_Devices {
            get {
                return ResourceManager.GetString("GroupSummaryModel_Devices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Endpoint Control.
        /// </summary>
        internal static string GroupSummaryModel_EndPointControl {
            get {
                return ResourceManager.GetString("GroupSummaryModel_EndPointControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to General.
        /// </summary>
        internal static string GroupSummaryModel_General {
            get {
                return ResourceManager.GetString("GroupSummaryModel_General", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Patch Management.
        /// </summary>
        internal static string GroupSummaryModel_PatchManagement {
            get {
                return ResourceManager.GetString("GroupSummaryModel_PatchManagement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Permissions.
        /// </summary>
        internal static string GroupSummaryModel_Permissions {
            get {
                return ResourceManager.GetString("GroupSummaryModel_Permissions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Services Group.
        /// </summary>
        internal static string GroupSummaryModel_ServicesGroup {
            get {
                return ResourceManager.GetString("GroupSummaryModel_ServicesGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select.
        /// </summary>
        internal static string GroupTreeCardPageModel_Select {
            get {
                return ResourceManager.GetString("GroupTreeCardPageModel_Select", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Group.
        /// </summary>
        internal static string GroupTreeCardPageModel_SelectGroup {
            get {
                return ResourceManager.GetString("GroupTreeCardPageModel_SelectGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        internal static string GroupTreeModel_Cancel {
            get {
                return ResourceManager.GetString("GroupTreeModel_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Actions.
        /// </summary>
        internal static string HomeModel_Actions {
            get {
                return ResourceManager.GetString("HomeModel_Actions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add.
        /// </summary>
        internal static string HomeModel_Add {
            get {
                return ResourceManager.GetString("HomeModel_Add", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Added widgets.
        /// </summary>
        internal static string HomeModel_Added {
            get {
                return ResourceManager.GetString("HomeModel_Added", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Widget.
        /// </summary>
        internal static string HomeModel_AddWidget {
            get {
                return ResourceManager.GetString("HomeModel_AddWidget", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All.
        /// </summary>
        internal static string HomeModel_All {
            get {
                return ResourceManager.GetString("HomeModel_All", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Antivirus.
        /// </summary>
        internal static string HomeModel_Antivirus {
            get {
                return ResourceManager.GetString("HomeModel_Antivirus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Back.
        /// </summary>
        internal static string HomeModel_Back {
            get {
                return ResourceManager.GetString("HomeModel_Back", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Browse widgets.
        /// </summary>
        internal static string HomeModel_BrowseWidgets {
            get {
                return ResourceManager.GetString("HomeModel_BrowseWidgets", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        internal static string HomeModel_Cancel {
            get {
                return ResourceManager.GetString("HomeModel_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close.
        /// </summary>
        internal static string HomeModel_Close {
            get {
                return ResourceManager.GetString("HomeModel_Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Devices.
        /// </summary>
        internal static string HomeModel_Devices {
            get {
                return ResourceManager.GetString("HomeModel_Devices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Layout.
        /// </summary>
        internal static string HomeModel_EditLayout {
            get {
                return ResourceManager.GetString("HomeModel_EditLayout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Go to:.
        /// </summary>
        internal static string HomeModel_GoTo {
            get {
                return ResourceManager.GetString("HomeModel_GoTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Home.
        /// </summary>
        internal static string HomeModel_Home {
            get {
                return ResourceManager.GetString("HomeModel_Home", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Information.
        /// </summary>
        internal static string HomeModel_Information {
            get {
                return ResourceManager.GetString("HomeModel_Information", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to License Usage.
        /// </summary>
        internal static string HomeModel_LicenseUsage {
            get {
                return ResourceManager.GetString("HomeModel_LicenseUsage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Network.
        /// </summary>
        internal static string HomeModel_Network {
            get {
                return ResourceManager.GetString("HomeModel_Network", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No widgets found....
        /// </summary>
        internal static string HomeModel_NoWidgetsFound {
            get {
                return ResourceManager.GetString("HomeModel_NoWidgetsFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ok.
        /// </summary>
        internal static string HomeModel_Ok {
            get {
                return ResourceManager.GetString("HomeModel_Ok", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Overview.
        /// </summary>
        internal static string HomeModel_Overview {
            get {
                return ResourceManager.GetString("HomeModel_Overview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove.
        /// </summary>
        internal static string HomeModel_Remove {
            get {
                return ResourceManager.GetString("HomeModel_Remove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revert.
        /// </summary>
        internal static string HomeModel_Revert {
            get {
                return ResourceManager.GetString("HomeModel_Revert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save.
        /// </summary>
        internal static string HomeModel_Save {
            get {
                return ResourceManager.GetString("HomeModel_Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Search.
        /// </summary>
        internal static string HomeModel_Search {
            get {
                return ResourceManager.GetString("HomeModel_Search", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Security.
        /// </summary>
        internal static string HomeModel_Security {
            get {
                return ResourceManager.GetString("HomeModel_Security", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select All.
        /// </summary>
        internal static string HomeModel_SelectAll {
            get {
                return ResourceManager.GetString("HomeModel_SelectAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Services.
        /// </summary>
        internal static string HomeModel_Services {
            get {
                return ResourceManager.GetString("HomeModel_Services", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stack Horizontally.
        /// </summary>
        internal static string HomeModel_StackHorizontally {
            get {
                return ResourceManager.GetString("HomeModel_StackHorizontally", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stack Vertically.
        /// </summary>
        internal static string HomeModel_StackVertically {
            get {
                return ResourceManager.GetString("HomeModel_StackVertically", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tracking.
        /// </summary>
        internal static string HomeModel_Tracking {
            get {
                return ResourceManager.GetString("HomeModel_Tracking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scan Type.
        /// </summary>
        internal static string LastScanDateModel_ScanType {
            get {
                return ResourceManager.GetString("LastScanDateModel_ScanType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Evaluation.
        /// </summary>
        internal static string LicensePlanInfoModel_PlanName_Evaluation {
            get {
                return ResourceManager.GetString("LicensePlanInfoModel_PlanName_Evaluation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Monthly.
        /// </summary>
        internal static string LicensePlanInfoModel_PlanName_Monthly {
            get {
                return ResourceManager.GetString("LicensePlanInfoModel_PlanName_Monthly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MSP.
        /// </summary>
        internal static string LicensePlanInfoModel_PlanName_MSP {
            get {
                return ResourceManager.GetString("LicensePlanInfoModel_PlanName_MSP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Plan name unknown.
        /// </summary>
        internal static string LicensePlanInfoModel_PlanName_Unknown {
            get {
                return ResourceManager.GetString("LicensePlanInfoModel_PlanName_Unknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yearly.
        /// </summary>
        internal static string LicensePlanInfoModel_PlanName_Yearly {
            get {
                return ResourceManager.GetString("LicensePlanInfoModel_PlanName_Yearly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authenticated.
        /// </summary>
        internal static string LicensingAccountInfoModel_AccountStatusStr_Authenticated {
            get {
                return ResourceManager.GetString("LicensingAccountInfoModel_AccountStatusStr_Authenticated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authentication failed.
        /// </summary>
        internal static string LicensingAccountInfoModel_AccountStatusStr_AuthenticationFailed {
            get {
                return ResourceManager.GetString("LicensingAccountInfoModel_AccountStatusStr_AuthenticationFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authentication required.
        /// </summary>
        internal static string LicensingAccountInfoModel_AccountStatusStr_AuthenticationRequired {
            get {
                return ResourceManager.GetString("LicensingAccountInfoModel_AccountStatusStr_AuthenticationRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to License information failed.
        /// </summary>
        internal static string LicensingAccountInfoModel_AccountStatusStr_LicenseInfoCollectionFailed {
            get {
                return ResourceManager.GetString("LicensingAccountInfoModel_AccountStatusStr_LicenseInfoCollectionFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expired.
        /// </summary>
        internal static string LicensingServiceInfoModel_StatusStr_Expired {
            get {
                return ResourceManager.GetString("LicensingServiceInfoModel_StatusStr_Expired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Grace Period.
        /// </summary>
        internal static string LicensingServiceInfoModel_StatusStr_GracePeriod {
            get {
                return ResourceManager.GetString("LicensingServiceInfoModel_StatusStr_GracePeriod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid.
        /// </summary>
        internal static string LicensingServiceInfoModel_StatusStr_Invalid {
            get {
                return ResourceManager.GetString("LicensingServiceInfoModel_StatusStr_Invalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not Purchased.
        /// </summary>
        internal static string LicensingServiceInfoModel_StatusStr_NotPurchased {
            get {
                return ResourceManager.GetString("LicensingServiceInfoModel_StatusStr_NotPurchased", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Trial.
        /// </summary>
        internal static string LicensingServiceInfoModel_StatusStr_Trial {
            get {
                return ResourceManager.GetString("LicensingServiceInfoModel_StatusStr_Trial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Valid.
        /// </summary>
        internal static string LicensingServiceInfoModel_StatusStr_Valid {
            get {
                return ResourceManager.GetString("LicensingServiceInfoModel_StatusStr_Valid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Active Groups.
        /// </summary>
        internal static string LicensingSettingsViewModel_ActiveGrpsAttr {
            get {
                return ResourceManager.GetString("LicensingSettingsViewModel_ActiveGrpsAttr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add group.
        /// </summary>
        internal static string LicensingSettingsViewModel_AddGrpBtn {
            get {
                return ResourceManager.GetString("LicensingSettingsViewModel_AddGrpBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Antivirus.
        /// </summary>
        internal static string LicensingSettingsViewModel_Antivirus {
            get {
                return ResourceManager.GetString("LicensingSettingsViewModel_Antivirus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Endpoint Control.
        /// </summary>
        internal static string LicensingSettingsViewModel_EndPointControl {
            get {
                return ResourceManager.GetString("LicensingSettingsViewModel_EndPointControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expiry Date.
        /// </summary>
        internal static string LicensingSettingsViewModel_ExpiryDateAttr {
            get {
                return ResourceManager.GetString("LicensingSettingsViewModel_ExpiryDateAttr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To upgrade your license, you&apos;ll need to contact our sales team or benefit from a free trial license to test the additional functionality. An up-to-date license enables additional services such as technical support, alerting, license updates, and software updates..
        /// </summary>
        internal static string LicensingSettingsViewModel_LANDETROAccount_Description {
            get {
                return ResourceManager.GetString("LicensingSettingsViewModel_LANDETROAccount_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LANDETRO Account.
        /// </summary>
        internal static string LicensingSettingsViewModel_LANDETROAccount_Header {
            get {
                return ResourceManager.GetString("LicensingSettingsViewModel_LANDETROAccount_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Go to LANDETROAccounts.
        /// </summary>
        internal static string LicensingSettingsViewModel_LANDETROAccountsLink {
            get {
                return ResourceManager.GetString("LicensingSettingsViewModel_LANDETROAccountsLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hide credentials.
        /// </summary>
        internal static string LicensingSettingsViewModel_HideCredentialsBtn {
            get {
                return ResourceManager.GetString("LicensingSettingsViewModel_HideCredentialsBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to License details display the number of  purchased license seats for each service offering. Log into your LANDETROAccount to confirm your license purchase..
        /// </summary>
        internal static string LicensingSettingsViewModel_License_Description {
            get {
                return ResourceManager.GetString("LicensingSettingsViewModel_License_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to License.
        /// </summary>
        internal static string LicensingSettingsViewModel_License_Header {
            get {
                return ResourceManager.GetString("LicensingSettingsViewModel_License_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Admin Account.
        /// </summary>
        internal static string LicensingSettingsViewModel_LicenseUserAttr {
            get {
                return ResourceManager.GetString("LicensingSettingsViewModel_LicenseUserAttr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to out of.
        /// </summary>
        internal static string LicensingSettingsViewModel_OutOf {
            get {
                return ResourceManager.GetString("LicensingSettingsViewModel_OutOf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to out of.
        /// </summary>
        internal static string LicensingSettingsViewModel_OutOfDevices {
            get {
                return ResourceManager.GetString("LicensingSettingsViewModel_OutOfDevices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password cannot be empty..
        /// </summary>
        internal static string LicensingSettingsViewModel_PasswordEmptyMsg {
            get {
                return ResourceManager.GetString("LicensingSettingsViewModel_PasswordEmptyMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password.
        /// </summary>
        internal static string LicensingSettingsViewModel_PasswordLbl {
            get {
                return ResourceManager.GetString("LicensingSettingsViewModel_PasswordLbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Patch Management.
        /// </summary>
        internal static string LicensingSettingsViewModel_PatchMgmt {
            get {
                return ResourceManager.GetString("LicensingSettingsViewModel_PatchMgmt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Protecting.
        /// </summary>
        internal static string LicensingSettingsViewModel_ProtectingAttr {
            get {
                return ResourceManager.GetString("LicensingSettingsViewModel_ProtectingAttr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purchase.
        /// </summary>
        internal static string LicensingSettingsViewModel_PurchaseBtn {
            get {
                return ResourceManager.GetString("LicensingSettingsViewModel_PurchaseBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purchase more seats.
        /// </summary>
        internal static string LicensingSettingsViewModel_PurchaseSeatsBtn {
            get {
                return ResourceManager.GetString("LicensingSettingsViewModel_PurchaseSeatsBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Refresh.
        /// </summary>
        internal static string LicensingSettingsViewModel_RefreshBtn {
            get {
                return ResourceManager.GetString("LicensingSettingsViewModel_RefreshBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save password.
        /// </summary>
        internal static string LicensingSettingsViewModel_SavePwdBtn {
            get {
                return ResourceManager.GetString("LicensingSettingsViewModel_SavePwdBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to License.
        /// </summary>
        internal static string LicensingSettingsViewModel_SectionName {
            get {
                return ResourceManager.GetString("LicensingSettingsViewModel_SectionName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Advanced configuration empowers you to scan your network with LANDETRO LanGuard on a scheduled basis. Manage multi endpoint protection and control agents of connected computers..
        /// </summary>
        internal static string LicensingSettingsViewModel_Services_Description {
            get {
                return ResourceManager.GetString("LicensingSettingsViewModel_Services_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Services.
        /// </summary>
        internal static string LicensingSettingsViewModel_Services_Header {
            get {
                return ResourceManager.GetString("LicensingSettingsViewModel_Services_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Service Plan.
        /// </summary>
        internal static string LicensingSettingsViewModel_ServicesAttr {
            get {
                return ResourceManager.GetString("LicensingSettingsViewModel_ServicesAttr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show credentials.
        /// </summary>
        internal static string LicensingSettingsViewModel_ShowCredentialsBtn {
            get {
                return ResourceManager.GetString("LicensingSettingsViewModel_ShowCredentialsBtn", resourceCulture);
            }
        }
    }
}
