namespace LANDETRO.SEP.UI.Resources {
    internal partial class strings {
        
        internal static string ECGroupTabPolicyCardViewModel_ApplyButton {
            get {
                return ResourceManager.GetString("ECGroupTabPolicyCardViewModel_ApplyButton", resourceCulture);
            }
        }
        
        internal static string ECGroupTabPolicyCardViewModel_ArchivesAndCompressedFiles {
            get {
                return ResourceManager.GetString("ECGroupTabPolicyCardViewModel_ArchivesAndCompressedFiles", resourceCulture);
            }
        }
        
        internal static string ECGroupTabPolicyCardViewModel_ContentAwarenessBlockFiles {
            get {
                return ResourceManager.GetString("ECGroupTabPolicyCardViewModel_ContentAwarenessBlockFiles", resourceCulture);
            }
        }
        
        internal static string ECGroupTabPolicyCardViewModel_Description {
            get {
                return ResourceManager.GetString("ECGroupTabPolicyCardViewModel_Description", resourceCulture);
            }
        }
        
        internal static string ECGroupTabPolicyCardViewModel_DiscardButton {
            get {
                return ResourceManager.GetString("ECGroupTabPolicyCardViewModel_DiscardButton", resourceCulture);
            }
        }
        
        internal static string ECGroupTabPolicyCardViewModel_EditECPolicyRuleTitle {
            get {
                return ResourceManager.GetString("ECGroupTabPolicyCardViewModel_EditECPolicyRuleTitle", resourceCulture);
            }
        }
        
        internal static string ECGroupTabPolicyCardViewModel_EnableContentAwareness {
            get {
                return ResourceManager.GetString("ECGroupTabPolicyCardViewModel_EnableContentAwareness", resourceCulture);
            }
        }
        
        internal static string ECGroupTabPolicyCardViewModel_ExtensionCol {
            get {
                return ResourceManager.GetString("ECGroupTabPolicyCardViewModel_ExtensionCol", resourceCulture);
            }
        }
        
        internal static string ECGroupTabPolicyCardViewModel_FileOptionsBlockLarger {
            get {
                return ResourceManager.GetString("ECGroupTabPolicyCardViewModel_FileOptionsBlockLarger", resourceCulture);
            }
        }
        
        internal static string ECGroupTabPolicyCardViewModel_FileOptionsIgnoreLarger {
            get {
                return ResourceManager.GetString("ECGroupTabPolicyCardViewModel_FileOptionsIgnoreLarger", resourceCulture);
            }
        }
        
        internal static string ECGroupTabPolicyCardViewModel_FileTypesAllow {
            get {
                return ResourceManager.GetString("ECGroupTabPolicyCardViewModel_FileTypesAllow", resourceCulture);
            }
        }
        
        internal static string ECGroupTabPolicyCardViewModel_FileTypesBlock {
            get {
                return ResourceManager.GetString("ECGroupTabPolicyCardViewModel_FileTypesBlock", resourceCulture);
            }
        }
        
        internal static string ECGroupTabPolicyCardViewModel_ListOfFileTypesToAllow {
            get {
                return ResourceManager.GetString("ECGroupTabPolicyCardViewModel_ListOfFileTypesToAllow", resourceCulture);
            }
        }
        
        internal static string ECGroupTabPolicyCardViewModel_ListOfFileTypesToBlock {
            get {
                return ResourceManager.GetString("ECGroupTabPolicyCardViewModel_ListOfFileTypesToBlock", resourceCulture);
            }
        }
        
        internal static string ECGroupTabPolicyCardViewModel_MaxFileSize {
            get {
                return ResourceManager.GetString("ECGroupTabPolicyCardViewModel_MaxFileSize", resourceCulture);
            }
        }
        
        internal static string ECGroupTabPolicyCardViewModel_NoContentTemplates {
            get {
                return ResourceManager.GetString("ECGroupTabPolicyCardViewModel_NoContentTemplates", resourceCulture);
            }
        }
        
        internal static string ECGroupTabPolicyCardViewModel_NoFileTypesAdded {
            get {
                return ResourceManager.GetString("ECGroupTabPolicyCardViewModel_NoFileTypesAdded", resourceCulture);
            }
        }
        
        internal static string ECGroupTabPolicyCardViewModel_RuleName {
            get {
                return ResourceManager.GetString("ECGroupTabPolicyCardViewModel_RuleName", resourceCulture);
            }
        }
        
        internal static string ECGroupTabPolicyCardViewModel_SearchInArchives {
            get {
                return ResourceManager.GetString("ECGroupTabPolicyCardViewModel_SearchInArchives", resourceCulture);
            }
        }
        
        internal static string ECGroupTabPolicyCardViewModel_SearchLevels {
            get {
                return ResourceManager.GetString("ECGroupTabPolicyCardViewModel_SearchLevels", resourceCulture);
            }
        }
        
        internal static string ECGroupTabPolicyCardViewModel_SpecifyFileOptions {
            get {
                return ResourceManager.GetString("ECGroupTabPolicyCardViewModel_SpecifyFileOptions", resourceCulture);
            }
        }
        
        internal static string ECGroupTabPolicyCardViewModel_SpecifyFileTypeRestriction {
            get {
                return ResourceManager.GetString("ECGroupTabPolicyCardViewModel_SpecifyFileTypeRestriction", resourceCulture);
            }
        }
        
        internal static string ECGroupTabPolicyCardViewModel_SpecifyMaxFileSize {
            get {
                return ResourceManager.GetString("ECGroupTabPolicyCardViewModel_SpecifyMaxFileSize", resourceCulture);
            }
        }
        
        internal static string ECGroupTabPolicyCardViewModel_Template {
            get {
                return ResourceManager.GetString("ECGroupTabPolicyCardViewModel_Template", resourceCulture);
            }
        }
        
        internal static string ECGroupTabPolicyCardViewModel_TitleContentAwarenessDesc {
            get {
                return ResourceManager.GetString("ECGroupTabPolicyCardViewModel_TitleContentAwarenessDesc", resourceCulture);
            }
        }
        
        internal static string ECGroupTabPolicyCardViewModel_TitleFileFiltersDesc {
            get {
                return ResourceManager.GetString("ECGroupTabPolicyCardViewModel_TitleFileFiltersDesc", resourceCulture);
            }
        }
        
        internal static string ECGroupTabPolicyCardViewModel_TitleFileOptionsDec {
            get {
                return ResourceManager.GetString("ECGroupTabPolicyCardViewModel_TitleFileOptionsDec", resourceCulture);
            }
        }
        
        internal static string ECGroupTabPolicyCardViewModel_TitleGeneralSettingsDesc {
            get {
                return ResourceManager.GetString("ECGroupTabPolicyCardViewModel_TitleGeneralSettingsDesc", resourceCulture);
            }
        }
        
        internal static string ECGroupTabPolicyCardViewModel_TitleUserGroupsDesc {
            get {
                return ResourceManager.GetString("ECGroupTabPolicyCardViewModel_TitleUserGroupsDesc", resourceCulture);
            }
        }
        
        internal static string ECGroupTabViewModel_AccessRules {
            get {
                return ResourceManager.GetString("ECGroupTabViewModel_AccessRules", resourceCulture);
            }
        }
        
        internal static string ECGroupTabViewModel_AccessRulesDesc {
            get {
                return ResourceManager.GetString("ECGroupTabViewModel_AccessRulesDesc", resourceCulture);
            }
        }
        
        internal static string ECGroupTabViewModel_AddRule {
            get {
                return ResourceManager.GetString("ECGroupTabViewModel_AddRule", resourceCulture);
            }
        }
        
        internal static string ECGroupTabViewModel_AllGrpsAndUsers {
            get {
                return ResourceManager.GetString("ECGroupTabViewModel_AllGrpsAndUsers", resourceCulture);
            }
        }
        
        internal static string ECGroupTabViewModel_AppliesToColHead {
            get {
                return ResourceManager.GetString("ECGroupTabViewModel_AppliesToColHead", resourceCulture);
            }
        }
        
        internal static string ECGroupTabViewModel_ApplyingPolicy {
            get {
                return ResourceManager.GetString("ECGroupTabViewModel_ApplyingPolicy", resourceCulture);
            }
        }
        
        internal static string ECGroupTabViewModel_CheckUser {
            get {
                return ResourceManager.GetString("ECGroupTabViewModel_CheckUser", resourceCulture);
            }
        }
        
        internal static string ECGroupTabViewModel_ClearResults {
            get {
                return ResourceManager.GetString("ECGroupTabViewModel_ClearResults", resourceCulture);
            }
        }
        
        internal static string ECGroupTabViewModel_DefaultPolicy {
            get {
                return ResourceManager.GetString("ECGroupTabViewModel_DefaultPolicy", resourceCulture);
            }
        }
        
        internal static string ECGroupTabViewModel_DescColHead {
            get {
                return ResourceManager.GetString("ECGroupTabViewModel_DescColHead", resourceCulture);
            }
        }
        
        internal static string ECGroupTabViewModel_EnableForPolicy {
            get {
                return ResourceManager.GetString("ECGroupTabViewModel_EnableForPolicy", resourceCulture);
            }
        }
        
        internal static string ECGroupTabViewModel_ExportPolicy {
            get {
                return ResourceManager.GetString("ECGroupTabViewModel_ExportPolicy", resourceCulture);
            }
        }
        
        internal static string ECGroupTabViewModel_GeneralSettings {
            get {
                return ResourceManager.GetString("ECGroupTabViewModel_GeneralSettings", resourceCulture);
            }
        }
        
        internal static string ECGroupTabViewModel_GeneralSettingsDesc {
            get {
                return ResourceManager.GetString("ECGroupTabViewModel_GeneralSettingsDesc", resourceCulture);
            }
        }
        
        internal static string ECGroupTabViewModel_ImportPolicy {
            get {
                return ResourceManager.GetString("ECGroupTabViewModel_ImportPolicy", resourceCulture);
            }
        }
        
        internal static string ECGroupTabViewModel_Inherit {
            get {
                return ResourceManager.GetString("ECGroupTabViewModel_Inherit", resourceCulture);
            }
        }
        
        internal static string ECGroupTabViewModel_NameColHead {
            get {
                return ResourceManager.GetString("ECGroupTabViewModel_NameColHead", resourceCulture);
            }
        }
        
        internal static string ECGroupTabViewModel_NoRuleDefined {
            get {
                return ResourceManager.GetString("ECGroupTabViewModel_NoRuleDefined", resourceCulture);
            }
        }
        
        internal static string ECGroupTabViewModel_PoliyInheritedForGrp {
            get {
                return ResourceManager.GetString("ECGroupTabViewModel_PoliyInheritedForGrp", resourceCulture);
            }
        }
        
        internal static string ECGroupTabViewModel_PriorityColHead {
            get {
                return ResourceManager.GetString("ECGroupTabViewModel_PriorityColHead", resourceCulture);
            }
        }
        
        internal static string ECGroupTabViewModel_Rules {
            get {
                return ResourceManager.GetString("ECGroupTabViewModel_Rules", resourceCulture);
            }
        }
        
        internal static string ECGroupTabViewModel_SelectRule {
            get {
                return ResourceManager.GetString("ECGroupTabViewModel_SelectRule", resourceCulture);
            }
        }
        
        internal static string ECGroupTabViewModel_UserPolChecker {
            get {
                return ResourceManager.GetString("ECGroupTabViewModel_UserPolChecker", resourceCulture);
            }
        }
        
        internal static string ECGroupTabViewModel_UserPolCheckerDesc {
            get {
                return ResourceManager.GetString("ECGroupTabViewModel_UserPolCheckerDesc", resourceCulture);
            }
        }
        
        internal static string ECJumpListViewModel_JumpTo {
            get {
                return ResourceManager.GetString("ECJumpListViewModel_JumpTo", resourceCulture);
            }
        }
        
        internal static string ECJumpListViewModel_TitleBlacklistDvcs {
            get {
                return ResourceManager.GetString("ECJumpListViewModel_TitleBlacklistDvcs", resourceCulture);
            }
        }
        
        internal static string ECJumpListViewModel_TitleContentAwareness {
            get {
                return ResourceManager.GetString("ECJumpListViewModel_TitleContentAwareness", resourceCulture);
            }
        }
        
        internal static string ECJumpListViewModel_TitleContolledDvcCategories {
            get {
                return ResourceManager.GetString("ECJumpListViewModel_TitleContolledDvcCategories", resourceCulture);
            }
        }
        
        internal static string ECJumpListViewModel_TitleControlledConnctPorts {
            get {
                return ResourceManager.GetString("ECJumpListViewModel_TitleControlledConnctPorts", resourceCulture);
            }
        }
        
        internal static string ECJumpListViewModel_TitleEncryption {
            get {
                return ResourceManager.GetString("ECJumpListViewModel_TitleEncryption", resourceCulture);
            }
        }
        
        internal static string ECJumpListViewModel_TitleFileFilters {
            get {
                return ResourceManager.GetString("ECJumpListViewModel_TitleFileFilters", resourceCulture);
            }
        }
        
        internal static string ECJumpListViewModel_TitleFileOptions {
            get {
                return ResourceManager.GetString("ECJumpListViewModel_TitleFileOptions", resourceCulture);
            }
        }
        
        internal static string ECJumpListViewModel_TitleGeneralSettings {
            get {
                return ResourceManager.GetString("ECJumpListViewModel_TitleGeneralSettings", resourceCulture);
            }
        }
        
        internal static string ECJumpListViewModel_TitleNotifications {
            get {
                return ResourceManager.GetString("ECJumpListViewModel_TitleNotifications", resourceCulture);
            }
        }
        
        internal static string ECJumpListViewModel_TitleUsersGroups {
            get {
                return ResourceManager.GetString("ECJumpListViewModel_TitleUsersGroups", resourceCulture);
            }
        }
        
        internal static string ECJumpListViewModel_TitleWhitelistDvcs {
            get {
                return ResourceManager.GetString("ECJumpListViewModel_TitleWhitelistDvcs", resourceCulture);
            }
        }
        
        internal static string ECNotificationsViewModel_Alerts {
            get {
                return ResourceManager.GetString("ECNotificationsViewModel_Alerts", resourceCulture);
            }
        }
        
        internal static string ECNotificationsViewModel_AllAdministrators {
            get {
                return ResourceManager.GetString("ECNotificationsViewModel_AllAdministrators", resourceCulture);
            }
        }
        
        internal static string ECNotificationsViewModel_InvalidRecipients {
            get {
                return ResourceManager.GetString("ECNotificationsViewModel_InvalidRecipients", resourceCulture);
            }
        }
        
        internal static string ECNotificationsViewModel_SendEmailOnAccessEvent {
            get {
                return ResourceManager.GetString("ECNotificationsViewModel_SendEmailOnAccessEvent", resourceCulture);
            }
        }
        
        internal static string ECNotificationsViewModel_SendEmailOnAgentError {
            get {
                return ResourceManager.GetString("ECNotificationsViewModel_SendEmailOnAgentError", resourceCulture);
            }
        }
        
        internal static string ECNotificationsViewModel_SendEmailOnBlockedEvent {
            get {
                return ResourceManager.GetString("ECNotificationsViewModel_SendEmailOnBlockedEvent", resourceCulture);
            }
        }
        
        internal static string ECNotificationsViewModel_SendEmailOnEncDvcMount {
            get {
                return ResourceManager.GetString("ECNotificationsViewModel_SendEmailOnEncDvcMount", resourceCulture);
            }
        }
        
        internal static string ECNotificationsViewModel_SendEmailOnViolationEvent {
            get {
                return ResourceManager.GetString("ECNotificationsViewModel_SendEmailOnViolationEvent", resourceCulture);
            }
        }
        
        internal static string ECNotificationsViewModel_SpecifyDigestRecipients {
            get {
                return ResourceManager.GetString("ECNotificationsViewModel_SpecifyDigestRecipients", resourceCulture);
            }
        }
        
        internal static string ECNotificationsViewModel_TitleNotificationsDesc {
            get {
                return ResourceManager.GetString("ECNotificationsViewModel_TitleNotificationsDesc", resourceCulture);
            }
        }
        
        internal static string ECServicePageModel_AddDeviceException {
            get {
                return ResourceManager.GetString("ECServicePageModel_AddDeviceException", resourceCulture);
            }
        }
        
        internal static string ECServicePageModel_DeviceCategoryHead {
            get {
                return ResourceManager.GetString("ECServicePageModel_DeviceCategoryHead", resourceCulture);
            }
        }
        
        internal static string ECServicePageModel_DeviceDescriptionHead {
            get {
                return ResourceManager.GetString("ECServicePageModel_DeviceDescriptionHead", resourceCulture);
            }
        }
        
        internal static string ECServicePageModel_Enable {
            get {
                return ResourceManager.GetString("ECServicePageModel_Enable", resourceCulture);
            }
        }
        
        internal static string ECServicePageModel_FieldAutoPopulatingDesc {
            get {
                return ResourceManager.GetString("ECServicePageModel_FieldAutoPopulatingDesc", resourceCulture);
            }
        }
        
        internal static string ECServicePageModel_GeneralSettingsDesc {
            get {
                return ResourceManager.GetString("ECServicePageModel_GeneralSettingsDesc", resourceCulture);
            }
        }
        
        internal static string ECServicePageModel_HardwareIDHead {
            get {
                return ResourceManager.GetString("ECServicePageModel_HardwareIDHead", resourceCulture);
            }
        }
        
        internal static string ECServicePageModel_NoDeviceExceptions {
            get {
                return ResourceManager.GetString("ECServicePageModel_NoDeviceExceptions", resourceCulture);
            }
        }
        
        internal static string ECServicePageModel_PolicyActiveGroupsDesc {
            get {
                return ResourceManager.GetString("ECServicePageModel_PolicyActiveGroupsDesc", resourceCulture);
            }
        }
        
        internal static string ECServicePageModel_PolicyGlobalBlacklistDesc {
            get {
                return ResourceManager.GetString("ECServicePageModel_PolicyGlobalBlacklistDesc", resourceCulture);
            }
        }
        
        internal static string ECServicePageModel_PolicyGlobalBlacklistHead {
            get {
                return ResourceManager.GetString("ECServicePageModel_PolicyGlobalBlacklistHead", resourceCulture);
            }
        }
        
        internal static string ECServicePageModel_PolicyGlobalWhitelistDesc {
            get {
                return ResourceManager.GetString("ECServicePageModel_PolicyGlobalWhitelistDesc", resourceCulture);
            }
        }
        
        internal static string ECServicePageModel_PolicyGlobalWhitelistHead {
            get {
                return ResourceManager.GetString("ECServicePageModel_PolicyGlobalWhitelistHead", resourceCulture);
            }
        }
        
        internal static string ECServicePageModel_PolicyLicensingDesc {
            get {
                return ResourceManager.GetString("ECServicePageModel_PolicyLicensingDesc", resourceCulture);
            }
        }
        
        internal static string ECServicePageModel_ProductIDHead {
            get {
                return ResourceManager.GetString("ECServicePageModel_ProductIDHead", resourceCulture);
            }
        }
        
        internal static string ECServicePageModel_VendorIDHead {
            get {
                return ResourceManager.GetString("ECServicePageModel_VendorIDHead", resourceCulture);
            }
        }
        
        internal static string EmailSettingsViewModel_EmailAddress {
            get {
                return ResourceManager.GetString("EmailSettingsViewModel_EmailAddress", resourceCulture);
            }
        }
        
        internal static string EmailSettingsViewModel_EmailAddressEmptyMsg {
            get {
                return ResourceManager.GetString("EmailSettingsViewModel_EmailAddressEmptyMsg", resourceCulture);
            }
        }
        
        internal static string EmailSettingsViewModel_NoneDD {
            get {
                return ResourceManager.GetString("EmailSettingsViewModel_NoneDD", resourceCulture);
            }
        }
        
        internal static string EmailSettingsViewModel_OutgoingSmtpHeader {
            get {
                return ResourceManager.GetString("EmailSettingsViewModel_OutgoingSmtpHeader", resourceCulture);
            }
        }
        
        internal static string EmailSettingsViewModel_OutgoingSmtpHeaderEmptyMsg {
            get {
                return ResourceManager.GetString("EmailSettingsViewModel_OutgoingSmtpHeaderEmptyMsg", resourceCulture);
            }
        }
        
        internal static string EmailSettingsViewModel_PasswordHeader {
            get {
                return ResourceManager.GetString("EmailSettingsViewModel_PasswordHeader", resourceCulture);
            }
        }
        
        internal static string EmailSettingsViewModel_PasswordHeaderEmptyMsg {
            get {
                return ResourceManager.GetString("EmailSettingsViewModel_PasswordHeaderEmptyMsg", resourceCulture);
            }
        }
        
        internal static string EmailSettingsViewModel_RequiresAuthChkHeader {
            get {
                return ResourceManager.GetString("EmailSettingsViewModel_RequiresAuthChkHeader", resourceCulture);
            }
        }
        
        internal static string EmailSettingsViewModel_SectionDescription {
            get {
                return ResourceManager.GetString("EmailSettingsViewModel_SectionDescription", resourceCulture);
            }
        }
        
        internal static string EmailSettingsViewModel_SectionName {
            get {
                return ResourceManager.GetString("EmailSettingsViewModel_SectionName", resourceCulture);
            }
        }
        
        internal static string EmailSettingsViewModel_SecurityHeader {
            get {
                return ResourceManager.GetString("EmailSettingsViewModel_SecurityHeader", resourceCulture);
            }
        }
        
        internal static string EmailSettingsViewModel_SMTPPortHeader {
            get {
                return ResourceManager.GetString("EmailSettingsViewModel_SMTPPortHeader", resourceCulture);
            }
        }
        
        internal static string EmailSettingsViewModel_SMTPPortHeaderEmptyMsg {
            get {
                return ResourceManager.GetString("EmailSettingsViewModel_SMTPPortHeaderEmptyMsg", resourceCulture);
            }
        }
        
        internal static string EmailSettingsViewModel_SSLDD {
            get {
                return ResourceManager.GetString("EmailSettingsViewModel_SSLDD", resourceCulture);
            }
        }
        
        internal static string EmailSettingsViewModel_TestEmailBtn {
            get {
                return ResourceManager.GetString("EmailSettingsViewModel_TestEmailBtn", resourceCulture);
            }
        }
        
        internal static string EmailSettingsViewModel_TLSDD {
            get {
                return ResourceManager.GetString("EmailSettingsViewModel_TLSDD", resourceCulture);
            }
        }
        
        internal static string EmailSettingsViewModel_UsernameHeader {
            get {
                return ResourceManager.GetString("EmailSettingsViewModel_UsernameHeader", resourceCulture);
            }
        }
        
        internal static string EmailSettingsViewModel_UsernameHeaderEmptyMsg {
            get {
                return ResourceManager.GetString("EmailSettingsViewModel_UsernameHeaderEmptyMsg", resourceCulture);
            }
        }
        
        internal static string EndpointControlDashboardModel_AccessAlerts {
            get {
                return ResourceManager.GetString("EndpointControlDashboardModel_AccessAlerts", resourceCulture);
            }
        }
        
        internal static string EndpointControlDashboardModel_All {
            get {
                return ResourceManager.GetString("EndpointControlDashboardModel_All", resourceCulture);
            }
        }
        
        internal static string EndpointControlDashboardModel_Allowed {
            get {
                return ResourceManager.GetString("EndpointControlDashboardModel_Allowed", resourceCulture);
            }
        }
        
        internal static string EndpointControlDashboardModel_ApplicationName {
            get {
                return ResourceManager.GetString("EndpointControlDashboardModel_ApplicationName", resourceCulture);
            }
        }
        
        internal static string EndpointControlDashboardModel_Blocked {
            get {
                return ResourceManager.GetString("EndpointControlDashboardModel_Blocked", resourceCulture);
            }
        }
        
        internal static string EndpointControlDashboardModel_Breadcrumbs_Dashboard {
            get {
                return ResourceManager.GetString("EndpointControlDashboardModel_Breadcrumbs_Dashboard", resourceCulture);
            }
        }
        
        internal static string EndpointControlDashboardModel_Breadcrumbs_EndpointControl {
            get {
                return ResourceManager.GetString("EndpointControlDashboardModel_Breadcrumbs_EndpointControl", resourceCulture);
            }
        }
        
        internal static string EndpointControlDashboardModel_ClearFilter {
            get {
                return ResourceManager.GetString("EndpointControlDashboardModel_ClearFilter", resourceCulture);
            }
        }
        
        internal static string EndpointControlDashboardModel_Date {
            get {
                return ResourceManager.GetString("EndpointControlDashboardModel_Date", resourceCulture);
            }
        }
        
        internal static string EndpointControlDashboardModel_Description {
            get {
                return ResourceManager.GetString("EndpointControlDashboardModel_Description", resourceCulture);
            }
        }
        
        internal static string EndpointControlDashboardModel_Device {
            get {
                return ResourceManager.GetString("EndpointControlDashboardModel_Device", resourceCulture);
            }
        }
        
        internal static string EndpointControlDashboardModel_Filter {
            get {
                return ResourceManager.GetString("EndpointControlDashboardModel_Filter", resourceCulture);
            }
        }
        
        internal static string EndpointControlDashboardModel_GrantTemporaryAccess {
            get {
                return ResourceManager.GetString("EndpointControlDashboardModel_GrantTemporaryAccess", resourceCulture);
            }
        }
        
        internal static string EndpointControlDashboardModel_InsufficientData {
            get {
                return ResourceManager.GetString("EndpointControlDashboardModel_InsufficientData", resourceCulture);
            }
        }
        
        internal static string EndpointControlDashboardModel_Machine {
            get {
                return ResourceManager.GetString("EndpointControlDashboardModel_Machine", resourceCulture);
            }
        }
        
        internal static string EndpointControlDashboardModel_ManageServices {
            get {
                return ResourceManager.GetString("EndpointControlDashboardModel_ManageServices", resourceCulture);
            }
        }
        
        internal static string EndpointControlDashboardModel_NoAlerts {
            get {
                return ResourceManager.GetString("EndpointControlDashboardModel_NoAlerts", resourceCulture);
            }
        }
        
        internal static string EndpointControlDashboardModel_Search {
            get {
                return ResourceManager.GetString("EndpointControlDashboardModel_Search", resourceCulture);
            }
        }
        
        internal static string EndpointControlDashboardModel_ServiceDisabled {
            get {
                return ResourceManager.GetString("EndpointControlDashboardModel_ServiceDisabled", resourceCulture);
            }
        }
        
        internal static string EndpointControlDashboardModel_ServiceDisabledMessage {
            get {
                return ResourceManager.GetString("EndpointControlDashboardModel_ServiceDisabledMessage", resourceCulture);
            }
        }
        
        internal static string EndpointControlDashboardModel_Status {
            get {
                return ResourceManager.GetString("EndpointControlDashboardModel_Status", resourceCulture);
            }
        }
        
        internal static string EndpointControlDashboardModel_User {
            get {
                return ResourceManager.GetString("EndpointControlDashboardModel_User", resourceCulture);
            }
        }
        
        internal static string EndPointControlPolicyController_CheckUserErrorMessage {
            get {
                return ResourceManager.GetString("EndPointControlPolicyController_CheckUserErrorMessage", resourceCulture);
            }
        }
        
        internal static string EnumRepeater_AccessType_Allow {
            get {
                return ResourceManager.GetString("EnumRepeater_AccessType_Allow", resourceCulture);
            }
        }
        
        internal static string EnumRepeater_AccessType_Both {
            get {
                return ResourceManager.GetString("EnumRepeater_AccessType_Both", resourceCulture);
            }
        }
        
        internal static string EnumRepeater_AccessType_Deny {
            get {
                return ResourceManager.GetString("EnumRepeater_AccessType_Deny", resourceCulture);
            }
        }
        
        internal static string EnumRepeater_DeviceCategory_CDDVD {
            get {
                return ResourceManager.GetString("EnumRepeater_DeviceCategory_CDDVD", resourceCulture);
            }
        }
        
        internal static string EnumRepeater_DeviceCategory_FloppyDisk {
            get {
                return ResourceManager.GetString("EnumRepeater_DeviceCategory_FloppyDisk", resourceCulture);
            }
        }
        
        internal static string EnumRepeater_DeviceCategory_HID {
            get {
                return ResourceManager.GetString("EnumRepeater_DeviceCategory_HID", resourceCulture);
            }
        }
        
        internal static string EnumRepeater_DeviceCategory_ImagingDevices {
            get {
                return ResourceManager.GetString("EnumRepeater_DeviceCategory_ImagingDevices", resourceCulture);
            }
        }
        
        internal static string EnumRepeater_DeviceCategory_Modems {
            get {
                return ResourceManager.GetString("EnumRepeater_DeviceCategory_Modems", resourceCulture);
            }
        }
        
        internal static string EnumRepeater_DeviceCategory_NetworkAdapters {
            get {
                return ResourceManager.GetString("EnumRepeater_DeviceCategory_NetworkAdapters", resourceCulture);
            }
        }
        
        internal static string EnumRepeater_DeviceCategory_Others {
            get {
                return ResourceManager.GetString("EnumRepeater_DeviceCategory_Others", resourceCulture);
            }
        }
        
        internal static string EnumRepeater_DeviceCategory_PDA {
            get {
                return ResourceManager.GetString("EnumRepeater_DeviceCategory_PDA", resourceCulture);
            }
        }
        
        internal static string EnumRepeater_DeviceCategory_Printers {
            get {
                return ResourceManager.GetString("EnumRepeater_DeviceCategory_Printers", resourceCulture);
            }
        }
        
        internal static string EnumRepeater_DeviceCategory_StorageDevices {
            get {
                return ResourceManager.GetString("EnumRepeater_DeviceCategory_StorageDevices", resourceCulture);
            }
        }
        
        internal static string EnumRepeater_DeviceMalwareModel_All {
            get {
                return ResourceManager.GetString("EnumRepeater_DeviceMalwareModel_All", resourceCulture);
            }
        }
        
        internal static string EnumRepeater_DeviceMalwareModel_Blocked {
            get {
                return ResourceManager.GetString("EnumRepeater_DeviceMalwareModel_Blocked", resourceCulture);
            }
        }
        
        internal static string EnumRepeater_DeviceMalwareModel_Deleted {
            get {
                return ResourceManager.GetString("EnumRepeater_DeviceMalwareModel_Deleted", resourceCulture);
            }
        }
        
        internal static string EnumRepeater_DeviceMalwareModel_Quarantine {
            get {
                return ResourceManager.GetString("EnumRepeater_DeviceMalwareModel_Quarantine", resourceCulture);
            }
        }
        
        internal static string EnumRepeater_DeviceMalwareModel_Restored {
            get {
                return ResourceManager.GetString("EnumRepeater_DeviceMalwareModel_Restored", resourceCulture);
            }
        }
        
        internal static string EnumRepeater_DeviceMalwareModel_Unprocessed {
            get {
                return ResourceManager.GetString("EnumRepeater_DeviceMalwareModel_Unprocessed", resourceCulture);
            }
        }
        
        internal static string EnumRepeater_HardwareCategoryModel_AllHardware {
            get {
                return ResourceManager.GetString("EnumRepeater_HardwareCategoryModel_AllHardware", resourceCulture);
            }
        }
        
        internal static string EnumRepeater_HardwareCategoryModel_DisplayAdapters {
            get {
                return ResourceManager.GetString("EnumRepeater_HardwareCategoryModel_DisplayAdapters", resourceCulture);
            }
        }
        
        internal static string EnumRepeater_HardwareCategoryModel_LocalDrives {
            get {
                return ResourceManager.GetString("EnumRepeater_HardwareCategoryModel_LocalDrives", resourceCulture);
            }
        }
        
        internal static string EnumRepeater_HardwareCategoryModel_Memory {
            get {
                return ResourceManager.GetString("EnumRepeater_HardwareCategoryModel_Memory", resourceCulture);
            }
        }
        
        internal static string EnumRepeater_HardwareCategoryModel_Motherboards {
            get {
                return ResourceManager.GetString("EnumRepeater_HardwareCategoryModel_Motherboards", resourceCulture);
            }
        }
        
        internal static string EnumRepeater_HardwareCategoryModel_NetworkDevices {
            get {
                return ResourceManager.GetString("EnumRepeater_HardwareCategoryModel_NetworkDevices", resourceCulture);
            }
        }
        
        internal static string EnumRepeater_HardwareCategoryModel_OtherDevices {
            get {
                return ResourceManager.GetString("EnumRepeater_HardwareCategoryModel_OtherDevices", resourceCulture);
            }
        }
        
        internal static string EnumRepeater_HardwareCategoryModel_Processors {
            get {
                return ResourceManager.GetString("EnumRepeater_HardwareCategoryModel_Processors", resourceCulture);
            }
        }
    }
}
