namespace LANDETRO.SEP.UI.Resources {
    internal partial class strings {
        
        internal static string LicensingSettingsViewModel_ShowPwdBtn {
            get {
                return ResourceManager.GetString("LicensingSettingsViewModel_ShowPwdBtn", resourceCulture);
            }
        }
        
        internal static string LicensingSettingsViewModel_StatusAttr {
            get {
                return ResourceManager.GetString("LicensingSettingsViewModel_StatusAttr", resourceCulture);
            }
        }
        
        internal static string LicensingSettingsViewModel_UsernameEmptyMsg {
            get {
                return ResourceManager.GetString("LicensingSettingsViewModel_UsernameEmptyMsg", resourceCulture);
            }
        }
        
        internal static string LicensingSettingsViewModel_UsernameLbl {
            get {
                return ResourceManager.GetString("LicensingSettingsViewModel_UsernameLbl", resourceCulture);
            }
        }
        
        internal static string LocalizableModel_GetDate_Days {
            get {
                return ResourceManager.GetString("LocalizableModel_GetDate_Days", resourceCulture);
            }
        }
        
        internal static string LocalizableModel_GetDate_Hours {
            get {
                return ResourceManager.GetString("LocalizableModel_GetDate_Hours", resourceCulture);
            }
        }
        
        internal static string LocalizableModel_GetDate_MaxDate {
            get {
                return ResourceManager.GetString("LocalizableModel_GetDate_MaxDate", resourceCulture);
            }
        }
        
        internal static string LocalizableModel_GetDate_Minutes {
            get {
                return ResourceManager.GetString("LocalizableModel_GetDate_Minutes", resourceCulture);
            }
        }
        
        internal static string LocalizableModel_GetDate_NA {
            get {
                return ResourceManager.GetString("LocalizableModel_GetDate_NA", resourceCulture);
            }
        }
        
        internal static string LocalizableModel_NA {
            get {
                return ResourceManager.GetString("LocalizableModel_NA", resourceCulture);
            }
        }
        
        internal static string LogonModel_ChangePwd_ChangeButton {
            get {
                return ResourceManager.GetString("LogonModel_ChangePwd_ChangeButton", resourceCulture);
            }
        }
        
        internal static string LogonModel_ChangePwd_NewPwd {
            get {
                return ResourceManager.GetString("LogonModel_ChangePwd_NewPwd", resourceCulture);
            }
        }
        
        internal static string LogonModel_ChangePwd_OldPwd {
            get {
                return ResourceManager.GetString("LogonModel_ChangePwd_OldPwd", resourceCulture);
            }
        }
        
        internal static string LogonModel_ChangePwd_Title {
            get {
                return ResourceManager.GetString("LogonModel_ChangePwd_Title", resourceCulture);
            }
        }
        
        internal static string LogonModel_ChangePwd_VerifyNewPwd {
            get {
                return ResourceManager.GetString("LogonModel_ChangePwd_VerifyNewPwd", resourceCulture);
            }
        }
        
        internal static string LogonModel_ChangingPwd {
            get {
                return ResourceManager.GetString("LogonModel_ChangingPwd", resourceCulture);
            }
        }
        
        internal static string LogonModel_Copyright {
            get {
                return ResourceManager.GetString("LogonModel_Copyright", resourceCulture);
            }
        }
        
        internal static string LogonModel_FieldRequired {
            get {
                return ResourceManager.GetString("LogonModel_FieldRequired", resourceCulture);
            }
        }
        
        internal static string LogonModel_H_PostInstall_Description {
            get {
                return ResourceManager.GetString("LogonModel_H_PostInstall_Description", resourceCulture);
            }
        }
        
        internal static string LogonModel_H_PostInstall_Title {
            get {
                return ResourceManager.GetString("LogonModel_H_PostInstall_Title", resourceCulture);
            }
        }
        
        internal static string LogonModel_H_Title {
            get {
                return ResourceManager.GetString("LogonModel_H_Title", resourceCulture);
            }
        }
        
        internal static string LogonModel_H_Upgrade_Title {
            get {
                return ResourceManager.GetString("LogonModel_H_Upgrade_Title", resourceCulture);
            }
        }
        
        internal static string LogonModel_KeepMeLoggedIn {
            get {
                return ResourceManager.GetString("LogonModel_KeepMeLoggedIn", resourceCulture);
            }
        }
        
        internal static string LogonModel_LoginButton {
            get {
                return ResourceManager.GetString("LogonModel_LoginButton", resourceCulture);
            }
        }
        
        internal static string LogonModel_Password {
            get {
                return ResourceManager.GetString("LogonModel_Password", resourceCulture);
            }
        }
        
        internal static string LogonModel_Username {
            get {
                return ResourceManager.GetString("LogonModel_Username", resourceCulture);
            }
        }
        
        internal static string LogonModel_Validating {
            get {
                return ResourceManager.GetString("LogonModel_Validating", resourceCulture);
            }
        }
        
        internal static string ManageServicesPageModel_BreadCrumbs_AntiVirus {
            get {
                return ResourceManager.GetString("ManageServicesPageModel_BreadCrumbs_AntiVirus", resourceCulture);
            }
        }
        
        internal static string ManageServicesPageModel_BreadCrumbs_AssetTracking {
            get {
                return ResourceManager.GetString("ManageServicesPageModel_BreadCrumbs_AssetTracking", resourceCulture);
            }
        }
        
        internal static string ManageServicesPageModel_BreadCrumbs_EndPointControl {
            get {
                return ResourceManager.GetString("ManageServicesPageModel_BreadCrumbs_EndPointControl", resourceCulture);
            }
        }
        
        internal static string ManageServicesPageModel_BreadCrumbs_Manage {
            get {
                return ResourceManager.GetString("ManageServicesPageModel_BreadCrumbs_Manage", resourceCulture);
            }
        }
        
        internal static string ManageServicesPageModel_BreadCrumbs_PatchManagement {
            get {
                return ResourceManager.GetString("ManageServicesPageModel_BreadCrumbs_PatchManagement", resourceCulture);
            }
        }
        
        internal static string ManageServicesPageModel_BreadCrumbs_Services {
            get {
                return ResourceManager.GetString("ManageServicesPageModel_BreadCrumbs_Services", resourceCulture);
            }
        }
        
        internal static string ManageServicesPageModel_SearchBtn {
            get {
                return ResourceManager.GetString("ManageServicesPageModel_SearchBtn", resourceCulture);
            }
        }
        
        internal static string ManageSvcOverviewTabPageModel_DevicesManaged {
            get {
                return ResourceManager.GetString("ManageSvcOverviewTabPageModel_DevicesManaged", resourceCulture);
            }
        }
        
        internal static string ManageSvcOverviewTabPageModel_GroupsManaged {
            get {
                return ResourceManager.GetString("ManageSvcOverviewTabPageModel_GroupsManaged", resourceCulture);
            }
        }
        
        internal static string ManageSvcOverviewTabPageModel_Overview {
            get {
                return ResourceManager.GetString("ManageSvcOverviewTabPageModel_Overview", resourceCulture);
            }
        }
        
        internal static string MiscModel_AboutSection_3rdPartyLicenses_Attr {
            get {
                return ResourceManager.GetString("MiscModel_AboutSection_3rdPartyLicenses_Attr", resourceCulture);
            }
        }
        
        internal static string MiscModel_AboutSection_3rdPartyLicenses_Desc {
            get {
                return ResourceManager.GetString("MiscModel_AboutSection_3rdPartyLicenses_Desc", resourceCulture);
            }
        }
        
        internal static string MiscModel_AboutSection_Attr {
            get {
                return ResourceManager.GetString("MiscModel_AboutSection_Attr", resourceCulture);
            }
        }
        
        internal static string MiscModel_AboutSection_ComponentLicense {
            get {
                return ResourceManager.GetString("MiscModel_AboutSection_ComponentLicense", resourceCulture);
            }
        }
        
        internal static string MiscModel_AboutSection_ComponentLicense_jQuery {
            get {
                return ResourceManager.GetString("MiscModel_AboutSection_ComponentLicense_jQuery", resourceCulture);
            }
        }
        
        internal static string MiscModel_AboutSection_ComponentLicense_jQueryUI {
            get {
                return ResourceManager.GetString("MiscModel_AboutSection_ComponentLicense_jQueryUI", resourceCulture);
            }
        }
        
        internal static string MiscModel_AboutSection_ComponentName {
            get {
                return ResourceManager.GetString("MiscModel_AboutSection_ComponentName", resourceCulture);
            }
        }
        
        internal static string MiscModel_AboutSection_ComponentName_jQuery {
            get {
                return ResourceManager.GetString("MiscModel_AboutSection_ComponentName_jQuery", resourceCulture);
            }
        }
        
        internal static string MiscModel_AboutSection_ComponentName_jQueryUI {
            get {
                return ResourceManager.GetString("MiscModel_AboutSection_ComponentName_jQueryUI", resourceCulture);
            }
        }
        
        internal static string MiscModel_AboutSection_Desc {
            get {
                return ResourceManager.GetString("MiscModel_AboutSection_Desc", resourceCulture);
            }
        }
        
        internal static string MiscModel_AboutSection_LANDETROAlraDex_Attr {
            get {
                return ResourceManager.GetString("MiscModel_AboutSection_LANDETROAlraDex_Attr", resourceCulture);
            }
        }
        
        internal static string MiscModel_AboutSection_LANDETROAlraDex_Daldario {
            get {
                return ResourceManager.GetString("MiscModel_AboutSection_LANDETROAlraDex_Daldario", resourceCulture);
            }
        }
        
        internal static string MiscModel_AboutSection_LANDETROAlraDex_Ltd {
            get {
                return ResourceManager.GetString("MiscModel_AboutSection_LANDETROAlraDex_Ltd", resourceCulture);
            }
        }
        
        internal static string MiscModel_AboutSection_LANDETROAlraDex_Rights {
            get {
                return ResourceManager.GetString("MiscModel_AboutSection_LANDETROAlraDex_Rights", resourceCulture);
            }
        }
        
        internal static string MiscModel_AboutSection_LANDETROAlraDex_Trademarks {
            get {
                return ResourceManager.GetString("MiscModel_AboutSection_LANDETROAlraDex_Trademarks", resourceCulture);
            }
        }
        
        internal static string MiscModel_AboutSection_LANDETROAlraDex_Version {
            get {
                return ResourceManager.GetString("MiscModel_AboutSection_LANDETROAlraDex_Version", resourceCulture);
            }
        }
        
        internal static string MiscModel_SignOut {
            get {
                return ResourceManager.GetString("MiscModel_SignOut", resourceCulture);
            }
        }
        
        internal static string MiscModel_Title {
            get {
                return ResourceManager.GetString("MiscModel_Title", resourceCulture);
            }
        }
        
        internal static string MoveGroupModel_BtnCancel {
            get {
                return ResourceManager.GetString("MoveGroupModel_BtnCancel", resourceCulture);
            }
        }
        
        internal static string MoveGroupModel_BtnMove {
            get {
                return ResourceManager.GetString("MoveGroupModel_BtnMove", resourceCulture);
            }
        }
        
        internal static string MoveGroupModel_NewGroup {
            get {
                return ResourceManager.GetString("MoveGroupModel_NewGroup", resourceCulture);
            }
        }
        
        internal static string MoveGroupModel_SearchGroup {
            get {
                return ResourceManager.GetString("MoveGroupModel_SearchGroup", resourceCulture);
            }
        }
        
        internal static string MoveGroupModel_SelectGroup {
            get {
                return ResourceManager.GetString("MoveGroupModel_SelectGroup", resourceCulture);
            }
        }
        
        internal static string Nagware_Action_BuyNow {
            get {
                return ResourceManager.GetString("Nagware_Action_BuyNow", resourceCulture);
            }
        }
        
        internal static string Nagware_Action_License {
            get {
                return ResourceManager.GetString("Nagware_Action_License", resourceCulture);
            }
        }
        
        internal static string Nagware_Action_ProxySetings {
            get {
                return ResourceManager.GetString("Nagware_Action_ProxySetings", resourceCulture);
            }
        }
        
        internal static string Nagware_Action_RenewNow {
            get {
                return ResourceManager.GetString("Nagware_Action_RenewNow", resourceCulture);
            }
        }
        
        internal static string Nagware_LicenseMessage_AccountsLandetroNonAccessible {
            get {
                return ResourceManager.GetString("Nagware_LicenseMessage_AccountsLandetroNonAccessible", resourceCulture);
            }
        }
        
        internal static string Nagware_LicenseMessage_Evaluation {
            get {
                return ResourceManager.GetString("Nagware_LicenseMessage_Evaluation", resourceCulture);
            }
        }
        
        internal static string Nagware_LicenseMessage_EvaluationExpired {
            get {
                return ResourceManager.GetString("Nagware_LicenseMessage_EvaluationExpired", resourceCulture);
            }
        }
        
        internal static string Nagware_LicenseMessage_ExpiresSoon {
            get {
                return ResourceManager.GetString("Nagware_LicenseMessage_ExpiresSoon", resourceCulture);
            }
        }
        
        internal static string Nagware_LicenseMessage_GracePeriod {
            get {
                return ResourceManager.GetString("Nagware_LicenseMessage_GracePeriod", resourceCulture);
            }
        }
        
        internal static string Nagware_LicenseMessage_InvalidLicense {
            get {
                return ResourceManager.GetString("Nagware_LicenseMessage_InvalidLicense", resourceCulture);
            }
        }
        
        internal static string Nagware_LicenseMessage_IsExpired {
            get {
                return ResourceManager.GetString("Nagware_LicenseMessage_IsExpired", resourceCulture);
            }
        }
        
        internal static string Nagware_LicenseMessage_Overage {
            get {
                return ResourceManager.GetString("Nagware_LicenseMessage_Overage", resourceCulture);
            }
        }
        
        internal static string NetworkControlViewModel_ControllerEndpoint {
            get {
                return ResourceManager.GetString("NetworkControlViewModel_ControllerEndpoint", resourceCulture);
            }
        }
        
        internal static string NetworkControlViewModel_ControllerEndpointDesc {
            get {
                return ResourceManager.GetString("NetworkControlViewModel_ControllerEndpointDesc", resourceCulture);
            }
        }
        
        internal static string NetworkControlViewModel_ControllerEndpointPort {
            get {
                return ResourceManager.GetString("NetworkControlViewModel_ControllerEndpointPort", resourceCulture);
            }
        }
        
        internal static string NetworkControlViewModel_Controllers {
            get {
                return ResourceManager.GetString("NetworkControlViewModel_Controllers", resourceCulture);
            }
        }
        
        internal static string NetworkControlViewModel_CredentialsFor {
            get {
                return ResourceManager.GetString("NetworkControlViewModel_CredentialsFor", resourceCulture);
            }
        }
        
        internal static string NetworkControlViewModel_DefaultCredentialsLbl {
            get {
                return ResourceManager.GetString("NetworkControlViewModel_DefaultCredentialsLbl", resourceCulture);
            }
        }
        
        internal static string NetworkControlViewModel_Edit {
            get {
                return ResourceManager.GetString("NetworkControlViewModel_Edit", resourceCulture);
            }
        }
        
        internal static string NetworkControlViewModel_HTTP {
            get {
                return ResourceManager.GetString("NetworkControlViewModel_HTTP", resourceCulture);
            }
        }
        
        internal static string NetworkControlViewModel_HTTPS {
            get {
                return ResourceManager.GetString("NetworkControlViewModel_HTTPS", resourceCulture);
            }
        }
        
        internal static string NetworkControlViewModel_IPAddress {
            get {
                return ResourceManager.GetString("NetworkControlViewModel_IPAddress", resourceCulture);
            }
        }
        
        internal static string NetworkControlViewModel_LastSeen {
            get {
                return ResourceManager.GetString("NetworkControlViewModel_LastSeen", resourceCulture);
            }
        }
        
        internal static string NetworkControlViewModel_NoNetworkControllers {
            get {
                return ResourceManager.GetString("NetworkControlViewModel_NoNetworkControllers", resourceCulture);
            }
        }
        
        internal static string NetworkControlViewModel_PasswordDescription {
            get {
                return ResourceManager.GetString("NetworkControlViewModel_PasswordDescription", resourceCulture);
            }
        }
        
        internal static string NetworkControlViewModel_PasswordHeader {
            get {
                return ResourceManager.GetString("NetworkControlViewModel_PasswordHeader", resourceCulture);
            }
        }
        
        internal static string NetworkControlViewModel_Port {
            get {
                return ResourceManager.GetString("NetworkControlViewModel_Port", resourceCulture);
            }
        }
        
        internal static string NetworkControlViewModel_Protocol {
            get {
                return ResourceManager.GetString("NetworkControlViewModel_Protocol", resourceCulture);
            }
        }
        
        internal static string NetworkControlViewModel_Remove {
            get {
                return ResourceManager.GetString("NetworkControlViewModel_Remove", resourceCulture);
            }
        }
        
        internal static string NetworkControlViewModel_RequiresAuthentication {
            get {
                return ResourceManager.GetString("NetworkControlViewModel_RequiresAuthentication", resourceCulture);
            }
        }
        
        internal static string NetworkControlViewModel_SectionDescription {
            get {
                return ResourceManager.GetString("NetworkControlViewModel_SectionDescription", resourceCulture);
            }
        }
        
        internal static string NetworkControlViewModel_SectionName {
            get {
                return ResourceManager.GetString("NetworkControlViewModel_SectionName", resourceCulture);
            }
        }
        
        internal static string NetworkControlViewModel_UseDefaultCredentials {
            get {
                return ResourceManager.GetString("NetworkControlViewModel_UseDefaultCredentials", resourceCulture);
            }
        }
        
        internal static string NetworkControlViewModel_UsernameDescription {
            get {
                return ResourceManager.GetString("NetworkControlViewModel_UsernameDescription", resourceCulture);
            }
        }
        
        internal static string NetworkControlViewModel_UsernameHeader {
            get {
                return ResourceManager.GetString("NetworkControlViewModel_UsernameHeader", resourceCulture);
            }
        }
        
        internal static string NewRoleViewModel_LblDescription {
            get {
                return ResourceManager.GetString("NewRoleViewModel_LblDescription", resourceCulture);
            }
        }
        
        internal static string NewRoleViewModel_LblName {
            get {
                return ResourceManager.GetString("NewRoleViewModel_LblName", resourceCulture);
            }
        }
        
        internal static string NewRoleViewModel_LblType {
            get {
                return ResourceManager.GetString("NewRoleViewModel_LblType", resourceCulture);
            }
        }
        
        internal static string NewRoleViewModel_ManagedGroupRoleDesc {
            get {
                return ResourceManager.GetString("NewRoleViewModel_ManagedGroupRoleDesc", resourceCulture);
            }
        }
        
        internal static string NewRoleViewModel_OpOperRole {
            get {
                return ResourceManager.GetString("NewRoleViewModel_OpOperRole", resourceCulture);
            }
        }
        
        internal static string NewRoleViewModel_OpPlatRole {
            get {
                return ResourceManager.GetString("NewRoleViewModel_OpPlatRole", resourceCulture);
            }
        }
        
        internal static string NewRoleViewModel_PlatformRoleDesc {
            get {
                return ResourceManager.GetString("NewRoleViewModel_PlatformRoleDesc", resourceCulture);
            }
        }
        
        internal static string NewRoleViewModel_Title {
            get {
                return ResourceManager.GetString("NewRoleViewModel_Title", resourceCulture);
            }
        }
        
        internal static string NewRoleViewModel_TxtDescEmptyMsg {
            get {
                return ResourceManager.GetString("NewRoleViewModel_TxtDescEmptyMsg", resourceCulture);
            }
        }
        
        internal static string NewRoleViewModel_TxtNameEmptyMsg {
            get {
                return ResourceManager.GetString("NewRoleViewModel_TxtNameEmptyMsg", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleInfoModel_99Plus {
            get {
                return ResourceManager.GetString("NotificationBubbleInfoModel_99Plus", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_ActiveThreatItemFound {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_ActiveThreatItemFound", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_AgentCheckFailed {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_AgentCheckFailed", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_AgentCheckSuccessful {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_AgentCheckSuccessful", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_AVScanFailed {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_AVScanFailed", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_AVScanSuccessful {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_AVScanSuccessful", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_AVScanSystemRestart {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_AVScanSystemRestart", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_AVUpdateFailed {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_AVUpdateFailed", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_AVUpdateSuccessful {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_AVUpdateSuccessful", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_BackupItemFound {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_BackupItemFound", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_CannotReachLandetroLicensing {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_CannotReachLandetroLicensing", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_ControllerCommunicationFailed {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_ControllerCommunicationFailed", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_DatabaseError {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_DatabaseError", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_DeviceConnected {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_DeviceConnected", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_DeviceDisconnected {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_DeviceDisconnected", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_DevicePatchFailed {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_DevicePatchFailed", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_DevicePatchInstalled {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_DevicePatchInstalled", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_DeviceServicesDisabled {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_DeviceServicesDisabled", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_DiscoverDevicesBrowserServiceStarted {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_DiscoverDevicesBrowserServiceStarted", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_DiscoverDevicesBrowserServiceStartFailed {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_DiscoverDevicesBrowserServiceStartFailed", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_DiscoverDevicesFailed {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_DiscoverDevicesFailed", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_DiscoveredDevices {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_DiscoveredDevices", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_DiscoveryFailedInvalidCredentials {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_DiscoveryFailedInvalidCredentials", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_DiscoveryFailedNoController {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_DiscoveryFailedNoController", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_ECAgentServiceStart {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_ECAgentServiceStart", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_ECAgentServiceStop {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_ECAgentServiceStop", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_ECAgentServiceStopError {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_ECAgentServiceStopError", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_ECAgentServiceStopShutdown {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_ECAgentServiceStopShutdown", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_EncryptedDeviceMounted {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_EncryptedDeviceMounted", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_EvaluationExpired {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_EvaluationExpired", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_EvaluationProcess {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_EvaluationProcess", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_EvaluationStarted {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_EvaluationStarted", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_FullAccessAllowed {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_FullAccessAllowed", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_FullAccessDenied {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_FullAccessDenied", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_GenerateReportFailed {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_GenerateReportFailed", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_GenerateReportSuccess {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_GenerateReportSuccess", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_InvalidPassword {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_InvalidPassword", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_MasterAgentInstallFailure {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_MasterAgentInstallFailure", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_MasterAgentInstallSuccess {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_MasterAgentInstallSuccess", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_MasterAgentUninstalled {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_MasterAgentUninstalled", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_MasterAgentUninstallFailure {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_MasterAgentUninstallFailure", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_MessageDeviceFailed {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_MessageDeviceFailed", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_MessageDeviceSuccess {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_MessageDeviceSuccess", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_MissingPatchesAvailable {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_MissingPatchesAvailable", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_QuarantineItemFound {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_QuarantineItemFound", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_ReadOnlyAccessAllowed {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_ReadOnlyAccessAllowed", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_ReadOnlyAccessDenied {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_ReadOnlyAccessDenied", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_RebootDeviceFailed {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_RebootDeviceFailed", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_RebootDeviceSuccess {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_RebootDeviceSuccess", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_ReportShared {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_ReportShared", resourceCulture);
            }
        }
        
        internal static string NotificationBubbleRowModel_ReasonTitle_ServiceEnableFailureLicExceeded {
            get {
                return ResourceManager.GetString("NotificationBubbleRowModel_ReasonTitle_ServiceEnableFailureLicExceeded", resourceCulture);
            }
        }
    }
}
