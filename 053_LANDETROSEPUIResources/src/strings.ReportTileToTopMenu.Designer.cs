namespace LANDETRO.SEP.UI.Resources {
    internal partial class strings {
        
        internal static string ReportTileModel_Name_InstalledUpdatesBySeverity {
            get {
                return ResourceManager.GetString("ReportTileModel_Name_InstalledUpdatesBySeverity", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_Name_LastScanDate {
            get {
                return ResourceManager.GetString("ReportTileModel_Name_LastScanDate", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_Name_MissingUpdatesByDevice {
            get {
                return ResourceManager.GetString("ReportTileModel_Name_MissingUpdatesByDevice", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_Name_MissingUpdatesBySeverity {
            get {
                return ResourceManager.GetString("ReportTileModel_Name_MissingUpdatesBySeverity", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_Name_NetworkPatchStatus {
            get {
                return ResourceManager.GetString("ReportTileModel_Name_NetworkPatchStatus", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_Name_SoftwareByCategory {
            get {
                return ResourceManager.GetString("ReportTileModel_Name_SoftwareByCategory", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_Name_SoftwareByDevice {
            get {
                return ResourceManager.GetString("ReportTileModel_Name_SoftwareByDevice", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_Name_SoftwareByGroup {
            get {
                return ResourceManager.GetString("ReportTileModel_Name_SoftwareByGroup", resourceCulture);
            }
        }
        
        internal static string RolesListViewModel_BtnDelRoleAss {
            get {
                return ResourceManager.GetString("RolesListViewModel_BtnDelRoleAss", resourceCulture);
            }
        }
        
        internal static string RolesListViewModel_BtnEditRoleAss {
            get {
                return ResourceManager.GetString("RolesListViewModel_BtnEditRoleAss", resourceCulture);
            }
        }
        
        internal static string RolesListViewModel_BtnNewRole {
            get {
                return ResourceManager.GetString("RolesListViewModel_BtnNewRole", resourceCulture);
            }
        }
        
        internal static string RolesListViewModel_DescHeader {
            get {
                return ResourceManager.GetString("RolesListViewModel_DescHeader", resourceCulture);
            }
        }
        
        internal static string RolesListViewModel_NameHeader {
            get {
                return ResourceManager.GetString("RolesListViewModel_NameHeader", resourceCulture);
            }
        }
        
        internal static string RolesListViewModel_NoRoles {
            get {
                return ResourceManager.GetString("RolesListViewModel_NoRoles", resourceCulture);
            }
        }
        
        internal static string RolesListViewModel_Title {
            get {
                return ResourceManager.GetString("RolesListViewModel_Title", resourceCulture);
            }
        }
        
        internal static string RolesListViewModel_TypeHeader {
            get {
                return ResourceManager.GetString("RolesListViewModel_TypeHeader", resourceCulture);
            }
        }
        
        internal static string RolesPermissionsPageModel_AssignBtn {
            get {
                return ResourceManager.GetString("RolesPermissionsPageModel_AssignBtn", resourceCulture);
            }
        }
        
        internal static string RolesPermissionsPageModel_RolesAssSection {
            get {
                return ResourceManager.GetString("RolesPermissionsPageModel_RolesAssSection", resourceCulture);
            }
        }
        
        internal static string RolesPermissionsPageModel_RolesAssSectionDesc {
            get {
                return ResourceManager.GetString("RolesPermissionsPageModel_RolesAssSectionDesc", resourceCulture);
            }
        }
        
        internal static string RolesPermissionsPageModel_RolesPermSection {
            get {
                return ResourceManager.GetString("RolesPermissionsPageModel_RolesPermSection", resourceCulture);
            }
        }
        
        internal static string RolesPermissionsPageModel_RolesPermSectionDesc {
            get {
                return ResourceManager.GetString("RolesPermissionsPageModel_RolesPermSectionDesc", resourceCulture);
            }
        }
        
        internal static string ScheduleModel_Daily {
            get {
                return ResourceManager.GetString("ScheduleModel_Daily", resourceCulture);
            }
        }
        
        internal static string ScheduleModel_friday {
            get {
                return ResourceManager.GetString("ScheduleModel_friday", resourceCulture);
            }
        }
        
        internal static string ScheduleModel_monday {
            get {
                return ResourceManager.GetString("ScheduleModel_monday", resourceCulture);
            }
        }
        
        internal static string ScheduleModel_Monthly_First {
            get {
                return ResourceManager.GetString("ScheduleModel_Monthly_First", resourceCulture);
            }
        }
        
        internal static string ScheduleModel_Monthly_Last {
            get {
                return ResourceManager.GetString("ScheduleModel_Monthly_Last", resourceCulture);
            }
        }
        
        internal static string ScheduleModel_Never {
            get {
                return ResourceManager.GetString("ScheduleModel_Never", resourceCulture);
            }
        }
        
        internal static string ScheduleModel_saturday {
            get {
                return ResourceManager.GetString("ScheduleModel_saturday", resourceCulture);
            }
        }
        
        internal static string ScheduleModel_sunday {
            get {
                return ResourceManager.GetString("ScheduleModel_sunday", resourceCulture);
            }
        }
        
        internal static string ScheduleModel_thursday {
            get {
                return ResourceManager.GetString("ScheduleModel_thursday", resourceCulture);
            }
        }
        
        internal static string ScheduleModel_tuesday {
            get {
                return ResourceManager.GetString("ScheduleModel_tuesday", resourceCulture);
            }
        }
        
        internal static string ScheduleModel_wednesday {
            get {
                return ResourceManager.GetString("ScheduleModel_wednesday", resourceCulture);
            }
        }
        
        internal static string ScheduleModel_Weekly {
            get {
                return ResourceManager.GetString("ScheduleModel_Weekly", resourceCulture);
            }
        }
        
        internal static string SearchForUserController_SearchUser {
            get {
                return ResourceManager.GetString("SearchForUserController_SearchUser", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureAborted_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureAborted_Tooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureAgentNotInstalled_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureAgentNotInstalled_Tooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureAlreadyExists_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureAlreadyExists_Tooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureAlreadyStarted_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureAlreadyStarted_Tooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureCheckFailed_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureCheckFailed_Tooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureComputerNotFound_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureComputerNotFound_Tooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureConnectFailed_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureConnectFailed_Tooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureControllerNotAvailable_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureControllerNotAvailable_Tooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureCopyFilesFailed_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureCopyFilesFailed_Tooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureDatabaseFailure_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureDatabaseFailure_Tooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureDebugFailed_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureDebugFailed_Tooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureDeploymentError_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureDeploymentError_Tooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureDeviceNotFound_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureDeviceNotFound_Tooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureDeviceNotManaged_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureDeviceNotManaged_Tooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureFileDigestNotFound_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureFileDigestNotFound_Tooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureInstallFailed_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureInstallFailed_Tooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureInstallServiceFailed_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureInstallServiceFailed_Tooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureInstallTimeout_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureInstallTimeout_Tooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureNoInteractiveLogin_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureNoInteractiveLogin_Tooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureProductLicenseNotValid_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureProductLicenseNotValid_Tooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureProxyServerFailed_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureProxyServerFailed_Tooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureRestartRequired_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureRestartRequired_Tooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureScanFailed_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureScanFailed_Tooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureServiceLicenseNotValid_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureServiceLicenseNotValid_Tooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureServiceNotEnabledForDevice_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureServiceNotEnabledForDevice_Tooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureServiceNotEnabledForGroup_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureServiceNotEnabledForGroup_Tooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureServiceNotFound_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureServiceNotFound_Tooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureSubagentDeploymentFailed_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureSubagentDeploymentFailed_Tooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureSubAgentNotInstalled_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureSubAgentNotInstalled_Tooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureSuccessRequireReboot_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureSuccessRequireReboot_Tooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_Aborted {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_Aborted", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_AgentNotInstalled {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_AgentNotInstalled", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_AlreadyExists {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_AlreadyExists", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_AlreadyStarted {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_AlreadyStarted", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_CheckFailed {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_CheckFailed", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_ComputerNotFound {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_ComputerNotFound", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_ConnectFailed {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_ConnectFailed", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_ControllerNotAvailable {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_ControllerNotAvailable", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_CopyFilesFailed {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_CopyFilesFailed", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_DatabaseFailure {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_DatabaseFailure", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_DebugFailed {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_DebugFailed", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_DeploymentError {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_DeploymentError", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_DeviceNotFound {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_DeviceNotFound", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_DeviceNotManaged {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_DeviceNotManaged", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_FailedRequireReboot {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_FailedRequireReboot", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_FailErrorTooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_FailErrorTooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_FileDigestNotFound {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_FileDigestNotFound", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_InstallFailed {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_InstallFailed", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_InstallServiceFailed {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_InstallServiceFailed", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_InstallTimeout {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_InstallTimeout", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_NoInteractiveLogin {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_NoInteractiveLogin", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_ProductLicenseNotValid {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_ProductLicenseNotValid", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_ProxyServerFailed {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_ProxyServerFailed", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_ScanFailed {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_ScanFailed", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_ServiceLicenseNotValid {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_ServiceLicenseNotValid", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_ServiceNotEnabledForDevice {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_ServiceNotEnabledForDevice", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_ServiceNotEnabledForGroup {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_ServiceNotEnabledForGroup", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_ServiceNotFound {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_ServiceNotFound", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_SubagentDeploymentFailed {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_SubagentDeploymentFailed", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_SubAgentNotInstalled {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_SubAgentNotInstalled", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_Success {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_Success", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_SuccessRequireReboot {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_SuccessRequireReboot", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_UninstallablePatch {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_UninstallablePatch", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_UnknownError {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_UnknownError", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureTypeModel_UpdateFailed {
            get {
                return ResourceManager.GetString("SEPJobFailureTypeModel_UpdateFailed", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureUninstallablePatch_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureUninstallablePatch_Tooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureUnknownError_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureUnknownError_Tooltip", resourceCulture);
            }
        }
        
        internal static string SEPJobFailureUpdateFailed_Tooltip {
            get {
                return ResourceManager.GetString("SEPJobFailureUpdateFailed_Tooltip", resourceCulture);
            }
        }
        
        internal static string ServiceModel_ConfigurePolicy {
            get {
                return ResourceManager.GetString("ServiceModel_ConfigurePolicy", resourceCulture);
            }
        }
        
        internal static string ServiceModel_Devices {
            get {
                return ResourceManager.GetString("ServiceModel_Devices", resourceCulture);
            }
        }
        
        internal static string ServiceModel_DevicesEnabled {
            get {
                return ResourceManager.GetString("ServiceModel_DevicesEnabled", resourceCulture);
            }
        }
        
        internal static string ServiceModel_InheritedPolicy {
            get {
                return ResourceManager.GetString("ServiceModel_InheritedPolicy", resourceCulture);
            }
        }
        
        internal static string SettingsController_ControllerEndPointUserPwdEmpty {
            get {
                return ResourceManager.GetString("SettingsController_ControllerEndPointUserPwdEmpty", resourceCulture);
            }
        }
        
        internal static string SystemSettingsPageModel_BreadCrumbsSettings {
            get {
                return ResourceManager.GetString("SystemSettingsPageModel_BreadCrumbsSettings", resourceCulture);
            }
        }
        
        internal static string SystemSettingsPageModel_BreadCrumbsSystemSettings {
            get {
                return ResourceManager.GetString("SystemSettingsPageModel_BreadCrumbsSystemSettings", resourceCulture);
            }
        }
        
        internal static string SystemSettingsPageModel_RolesPermSection {
            get {
                return ResourceManager.GetString("SystemSettingsPageModel_RolesPermSection", resourceCulture);
            }
        }
        
        internal static string SystemSettingsSidebarModel_Licensing {
            get {
                return ResourceManager.GetString("SystemSettingsSidebarModel_Licensing", resourceCulture);
            }
        }
        
        internal static string SystemSettingsSidebarModel_NetworkControl {
            get {
                return ResourceManager.GetString("SystemSettingsSidebarModel_NetworkControl", resourceCulture);
            }
        }
        
        internal static string SystemSettingsSidebarModel_Notifications {
            get {
                return ResourceManager.GetString("SystemSettingsSidebarModel_Notifications", resourceCulture);
            }
        }
        
        internal static string SystemSettingsSidebarModel_NotificSystemSettingsSidebarModel_PlatformUpdates {
            get {
                return ResourceManager.GetString("SystemSettingsSidebarModel_NotificSystemSettingsSidebarModel_PlatformUpdates", resourceCulture);
            }
        }
        
        internal static string SystemSettingsSidebarModel_PlatformUpdates {
            get {
                return ResourceManager.GetString("SystemSettingsSidebarModel_PlatformUpdates", resourceCulture);
            }
        }
        
        internal static string SystemSettingsSidebarModel_Proxy {
            get {
                return ResourceManager.GetString("SystemSettingsSidebarModel_Proxy", resourceCulture);
            }
        }
        
        internal static string SystemSettingsSidebarModel_RolesAndPerm {
            get {
                return ResourceManager.GetString("SystemSettingsSidebarModel_RolesAndPerm", resourceCulture);
            }
        }
        
        internal static string SystemSettingsSidebarModel_SMTP {
            get {
                return ResourceManager.GetString("SystemSettingsSidebarModel_SMTP", resourceCulture);
            }
        }
        
        internal static string SystemSettingsSidebarModel_Title {
            get {
                return ResourceManager.GetString("SystemSettingsSidebarModel_Title", resourceCulture);
            }
        }
        
        internal static string TempAccessRequestCodeInfo_AgentNotInstalled {
            get {
                return ResourceManager.GetString("TempAccessRequestCodeInfo_AgentNotInstalled", resourceCulture);
            }
        }
        
        internal static string TempAccessRequestCodeInfo_Error {
            get {
                return ResourceManager.GetString("TempAccessRequestCodeInfo_Error", resourceCulture);
            }
        }
        
        internal static string TempAccessRequestCodeInfo_InvalidKey {
            get {
                return ResourceManager.GetString("TempAccessRequestCodeInfo_InvalidKey", resourceCulture);
            }
        }
        
        internal static string TempAccessRequestCodeInfo_NoDevice {
            get {
                return ResourceManager.GetString("TempAccessRequestCodeInfo_NoDevice", resourceCulture);
            }
        }
        
        internal static string TenantsModel_ChooseTenant {
            get {
                return ResourceManager.GetString("TenantsModel_ChooseTenant", resourceCulture);
            }
        }
        
        internal static string TenantsModel_LoadData {
            get {
                return ResourceManager.GetString("TenantsModel_LoadData", resourceCulture);
            }
        }
        
        internal static string TenantsModel_SelectNetwork {
            get {
                return ResourceManager.GetString("TenantsModel_SelectNetwork", resourceCulture);
            }
        }
        
        internal static string TenantsModel_Title {
            get {
                return ResourceManager.GetString("TenantsModel_Title", resourceCulture);
            }
        }
        
        internal static string TenantsModel_Welcome {
            get {
                return ResourceManager.GetString("TenantsModel_Welcome", resourceCulture);
            }
        }
        
        internal static string ThreatCardPageModel_All {
            get {
                return ResourceManager.GetString("ThreatCardPageModel_All", resourceCulture);
            }
        }
        
        internal static string ThreatCardPageModel_Blocked {
            get {
                return ResourceManager.GetString("ThreatCardPageModel_Blocked", resourceCulture);
            }
        }
        
        internal static string ThreatCardPageModel_ClearFilters {
            get {
                return ResourceManager.GetString("ThreatCardPageModel_ClearFilters", resourceCulture);
            }
        }
        
        internal static string ThreatCardPageModel_Critical {
            get {
                return ResourceManager.GetString("ThreatCardPageModel_Critical", resourceCulture);
            }
        }
        
        internal static string ThreatCardPageModel_Date {
            get {
                return ResourceManager.GetString("ThreatCardPageModel_Date", resourceCulture);
            }
        }
        
        internal static string ThreatCardPageModel_Description {
            get {
                return ResourceManager.GetString("ThreatCardPageModel_Description", resourceCulture);
            }
        }
        
        internal static string ThreatCardPageModel_DeviceName {
            get {
                return ResourceManager.GetString("ThreatCardPageModel_DeviceName", resourceCulture);
            }
        }
        
        internal static string ThreatCardPageModel_Filename {
            get {
                return ResourceManager.GetString("ThreatCardPageModel_Filename", resourceCulture);
            }
        }
        
        internal static string ThreatCardPageModel_Filter {
            get {
                return ResourceManager.GetString("ThreatCardPageModel_Filter", resourceCulture);
            }
        }
        
        internal static string ThreatCardPageModel_FirstOccurance {
            get {
                return ResourceManager.GetString("ThreatCardPageModel_FirstOccurance", resourceCulture);
            }
        }
        
        internal static string ThreatCardPageModel_General {
            get {
                return ResourceManager.GetString("ThreatCardPageModel_General", resourceCulture);
            }
        }
        
        internal static string ThreatCardPageModel_Group {
            get {
                return ResourceManager.GetString("ThreatCardPageModel_Group", resourceCulture);
            }
        }
        
        internal static string ThreatCardPageModel_High {
            get {
                return ResourceManager.GetString("ThreatCardPageModel_High", resourceCulture);
            }
        }
        
        internal static string ThreatCardPageModel_InfectedDevices {
            get {
                return ResourceManager.GetString("ThreatCardPageModel_InfectedDevices", resourceCulture);
            }
        }
        
        internal static string ThreatCardPageModel_LastOccurance {
            get {
                return ResourceManager.GetString("ThreatCardPageModel_LastOccurance", resourceCulture);
            }
        }
        
        internal static string ThreatCardPageModel_Location {
            get {
                return ResourceManager.GetString("ThreatCardPageModel_Location", resourceCulture);
            }
        }
        
        internal static string ThreatCardPageModel_Low {
            get {
                return ResourceManager.GetString("ThreatCardPageModel_Low", resourceCulture);
            }
        }
        
        internal static string ThreatCardPageModel_Manufacturer {
            get {
                return ResourceManager.GetString("ThreatCardPageModel_Manufacturer", resourceCulture);
            }
        }
        
        internal static string ThreatCardPageModel_Medium {
            get {
                return ResourceManager.GetString("ThreatCardPageModel_Medium", resourceCulture);
            }
        }
        
        internal static string ThreatCardPageModel_NonSecurityUpdate {
            get {
                return ResourceManager.GetString("ThreatCardPageModel_NonSecurityUpdate", resourceCulture);
            }
        }
        
        internal static string ThreatCardPageModel_OperatingSystems {
            get {
                return ResourceManager.GetString("ThreatCardPageModel_OperatingSystems", resourceCulture);
            }
        }
        
        internal static string ThreatCardPageModel_Period {
            get {
                return ResourceManager.GetString("ThreatCardPageModel_Period", resourceCulture);
            }
        }
        
        internal static string ThreatCardPageModel_Quarantined {
            get {
                return ResourceManager.GetString("ThreatCardPageModel_Quarantined", resourceCulture);
            }
        }
        
        internal static string ThreatCardPageModel_Search {
            get {
                return ResourceManager.GetString("ThreatCardPageModel_Search", resourceCulture);
            }
        }
        
        internal static string ThreatCardPageModel_SecurityUpdate {
            get {
                return ResourceManager.GetString("ThreatCardPageModel_SecurityUpdate", resourceCulture);
            }
        }
        
        internal static string ThreatCardPageModel_SelectGroupDot {
            get {
                return ResourceManager.GetString("ThreatCardPageModel_SelectGroupDot", resourceCulture);
            }
        }
        
        internal static string ThreatCardPageModel_ServicePack {
            get {
                return ResourceManager.GetString("ThreatCardPageModel_ServicePack", resourceCulture);
            }
        }
        
        internal static string ThreatCardPageModel_Severity {
            get {
                return ResourceManager.GetString("ThreatCardPageModel_Severity", resourceCulture);
            }
        }
        
        internal static string ThreatCardPageModel_Status {
            get {
                return ResourceManager.GetString("ThreatCardPageModel_Status", resourceCulture);
            }
        }
        
        internal static string ThreatCardPageModel_Unprocessed {
            get {
                return ResourceManager.GetString("ThreatCardPageModel_Unprocessed", resourceCulture);
            }
        }
        
        internal static string ThreatCardPageModel_URL {
            get {
                return ResourceManager.GetString("ThreatCardPageModel_URL", resourceCulture);
            }
        }
        
        internal static string ThreatSeverityEnumModel_Critical {
            get {
                return ResourceManager.GetString("ThreatSeverityEnumModel_Critical", resourceCulture);
            }
        }
        
        internal static string ThreatSeverityEnumModel_High {
            get {
                return ResourceManager.GetString("ThreatSeverityEnumModel_High", resourceCulture);
            }
        }
        
        internal static string ThreatSeverityEnumModel_Low {
            get {
                return ResourceManager.GetString("ThreatSeverityEnumModel_Low", resourceCulture);
            }
        }
        
        internal static string ThreatSeverityEnumModel_Medium {
            get {
                return ResourceManager.GetString("ThreatSeverityEnumModel_Medium", resourceCulture);
            }
        }
        
        internal static string ThreatStatusEnumModel_Blocked {
            get {
                return ResourceManager.GetString("ThreatStatusEnumModel_Blocked", resourceCulture);
            }
        }
        
        internal static string ThreatStatusEnumModel_NotAvailable {
            get {
                return ResourceManager.GetString("ThreatStatusEnumModel_NotAvailable", resourceCulture);
            }
        }
        
        internal static string ThreatStatusEnumModel_Quarantined {
            get {
                return ResourceManager.GetString("ThreatStatusEnumModel_Quarantined", resourceCulture);
            }
        }
        
        internal static string ThreatStatusEnumModel_Unprocessed {
            get {
                return ResourceManager.GetString("ThreatStatusEnumModel_Unprocessed", resourceCulture);
            }
        }
        
        internal static string TopMenuModel_Activity {
            get {
                return ResourceManager.GetString("TopMenuModel_Activity", resourceCulture);
            }
        }
        
        internal static string TopMenuModel_Dashboard {
            get {
                return ResourceManager.GetString("TopMenuModel_Dashboard", resourceCulture);
            }
        }
        
        internal static string TopMenuModel_Dashboard_AntiVirus {
            get {
                return ResourceManager.GetString("TopMenuModel_Dashboard_AntiVirus", resourceCulture);
            }
        }
        
        internal static string TopMenuModel_Dashboard_EndpointControl {
            get {
                return ResourceManager.GetString("TopMenuModel_Dashboard_EndpointControl", resourceCulture);
            }
        }
    }
}
