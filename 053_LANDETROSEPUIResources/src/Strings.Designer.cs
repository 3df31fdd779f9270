namespace LANDETRO.SEP.UI.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal partial class strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal strings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LANDETRO.SEP.UI.Resources.strings", typeof(strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ActivityJobStatusModel_CheckingAgent {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_CheckingAgent", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_Completed {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_Completed", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_Deleting {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_Deleting", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_Dequeued {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_Dequeued", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_Failed {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_Failed", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_InstallingAgent {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_InstallingAgent", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_InstallingAntiVirus {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_InstallingAntiVirus", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_InstallingAssetTracking {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_InstallingAssetTracking", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_InstallingEndPointControl {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_InstallingEndPointControl", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_InstallingMissingPatches {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_InstallingMissingPatches", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_InstallingPatchManagement {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_InstallingPatchManagement", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_InstallingSubagent {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_InstallingSubagent", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_Invalid {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_Invalid", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_DaldarioDefinitionsUpdateStarted {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_DaldarioDefinitionsUpdateStarted", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_DaldarioFullScanScheduled {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_DaldarioFullScanScheduled", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_DaldarioFullScanStarted {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_DaldarioFullScanStarted", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_DaldarioQuickScanScheduled {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_DaldarioQuickScanScheduled", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_DaldarioQuickScanStarted {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_DaldarioQuickScanStarted", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_None {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_None", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_NotificationCreating {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_NotificationCreating", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_NotificationMarkingAsDelete {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_NotificationMarkingAsDelete", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_NotificationReportCreating {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_NotificationReportCreating", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_NotificationSettingReadStatus {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_NotificationSettingReadStatus", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_PerformingScan {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_PerformingScan", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_RebootDevice {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_RebootDevice", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_ReportConfigurationCreated {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_ReportConfigurationCreated", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_ReportCreating {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_ReportCreating", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_ReportScheduled {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_ReportScheduled", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_Restoring {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_Restoring", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_SendingMessage {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_SendingMessage", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_ShutdownDevice {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_ShutdownDevice", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_StartingRescan {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_StartingRescan", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_StoringAssetTrackingResults {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_StoringAssetTrackingResults", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_StoringScanResults {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_StoringScanResults", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_Submitted {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_Submitted", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_UninstallingAgent {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_UninstallingAgent", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_UninstallingAntiVirus {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_UninstallingAntiVirus", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_UninstallingAssetTracking {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_UninstallingAssetTracking", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_UninstallingEndPointControl {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_UninstallingEndPointControl", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_UninstallingPatch {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_UninstallingPatch", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_UninstallingPatchManagement {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_UninstallingPatchManagement", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_UninstallingSubagent {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_UninstallingSubagent", resourceCulture);
            }
        }
        
        internal static string ActivityJobStatusModel_UpdatingDefinitions {
            get {
                return ResourceManager.GetString("ActivityJobStatusModel_UpdatingDefinitions", resourceCulture);
            }
        }
        
        internal static string ActivityJobTypeModel_AssetTrackingScanStart {
            get {
                return ResourceManager.GetString("ActivityJobTypeModel_AssetTrackingScanStart", resourceCulture);
            }
        }
        
        internal static string ActivityJobTypeModel_AVDefinitionUpdateStart {
            get {
                return ResourceManager.GetString("ActivityJobTypeModel_AVDefinitionUpdateStart", resourceCulture);
            }
        }
        
        internal static string ActivityJobTypeModel_AVDelete {
            get {
                return ResourceManager.GetString("ActivityJobTypeModel_AVDelete", resourceCulture);
            }
        }
        
        internal static string ActivityJobTypeModel_AVFullScanStart {
            get {
                return ResourceManager.GetString("ActivityJobTypeModel_AVFullScanStart", resourceCulture);
            }
        }
        
        internal static string ActivityJobTypeModel_AVQuickScanStart {
            get {
                return ResourceManager.GetString("ActivityJobTypeModel_AVQuickScanStart", resourceCulture);
            }
        }
        
        internal static string ActivityJobTypeModel_AVRescan {
            get {
                return ResourceManager.GetString("ActivityJobTypeModel_AVRescan", resourceCulture);
            }
        }
        
        internal static string ActivityJobTypeModel_AVRestore {
            get {
                return ResourceManager.GetString("ActivityJobTypeModel_AVRestore", resourceCulture);
            }
        }
        
        internal static string ActivityJobTypeModel_AVRunPolicyFullScan {
            get {
                return ResourceManager.GetString("ActivityJobTypeModel_AVRunPolicyFullScan", resourceCulture);
            }
        }
        
        internal static string ActivityJobTypeModel_AVRunPolicyQuickScan {
            get {
                return ResourceManager.GetString("ActivityJobTypeModel_AVRunPolicyQuickScan", resourceCulture);
            }
        }
        
        internal static string ActivityJobTypeModel_ChangeAgent {
            get {
                return ResourceManager.GetString("ActivityJobTypeModel_ChangeAgent", resourceCulture);
            }
        }
        
        internal static string ActivityJobTypeModel_ChangePatch {
            get {
                return ResourceManager.GetString("ActivityJobTypeModel_ChangePatch", resourceCulture);
            }
        }
        
        internal static string ActivityJobTypeModel_ChangeSubAgent {
            get {
                return ResourceManager.GetString("ActivityJobTypeModel_ChangeSubAgent", resourceCulture);
            }
        }
        
        internal static string ActivityJobTypeModel_CheckAgent {
            get {
                return ResourceManager.GetString("ActivityJobTypeModel_CheckAgent", resourceCulture);
            }
        }
        
        internal static string ActivityJobTypeModel_GenerateReport {
            get {
                return ResourceManager.GetString("ActivityJobTypeModel_GenerateReport", resourceCulture);
            }
        }
        
        internal static string ActivityJobTypeModel_GenerateReportConfig {
            get {
                return ResourceManager.GetString("ActivityJobTypeModel_GenerateReportConfig", resourceCulture);
            }
        }
        
        internal static string ActivityJobTypeModel_GenerateReportSchedule {
            get {
                return ResourceManager.GetString("ActivityJobTypeModel_GenerateReportSchedule", resourceCulture);
            }
        }
        
        internal static string ActivityJobTypeModel_InstallAgent {
            get {
                return ResourceManager.GetString("ActivityJobTypeModel_InstallAgent", resourceCulture);
            }
        }
        
        internal static string ActivityJobTypeModel_InstallSubAgent {
            get {
                return ResourceManager.GetString("ActivityJobTypeModel_InstallSubAgent", resourceCulture);
            }
        }
        
        internal static string ActivityJobTypeModel_InstallSubagentWithAgent {
            get {
                return ResourceManager.GetString("ActivityJobTypeModel_InstallSubagentWithAgent", resourceCulture);
            }
        }
        
        internal static string ActivityJobTypeModel_NotificationCreate {
            get {
                return ResourceManager.GetString("ActivityJobTypeModel_NotificationCreate", resourceCulture);
            }
        }
        
        internal static string ActivityJobTypeModel_NotificationCreateReport {
            get {
                return ResourceManager.GetString("ActivityJobTypeModel_NotificationCreateReport", resourceCulture);
            }
        }
        
        internal static string ActivityJobTypeModel_NotificationDelete {
            get {
                return ResourceManager.GetString("ActivityJobTypeModel_NotificationDelete", resourceCulture);
            }
        }
        
        internal static string ActivityJobTypeModel_NotificationRead {
            get {
                return ResourceManager.GetString("ActivityJobTypeModel_NotificationRead", resourceCulture);
            }
        }
        
        internal static string ActivityJobTypeModel_RebootDevice {
            get {
                return ResourceManager.GetString("ActivityJobTypeModel_RebootDevice", resourceCulture);
            }
        }
        
        internal static string ActivityJobTypeModel_RunPolicy {
            get {
                return ResourceManager.GetString("ActivityJobTypeModel_RunPolicy", resourceCulture);
            }
        }
        
        internal static string ActivityJobTypeModel_SendMessage {
            get {
                return ResourceManager.GetString("ActivityJobTypeModel_SendMessage", resourceCulture);
            }
        }
        
        internal static string ActivityJobTypeModel_ShutDownDevice {
            get {
                return ResourceManager.GetString("ActivityJobTypeModel_ShutDownDevice", resourceCulture);
            }
        }
        
        internal static string ActivityJobTypeModel_StartScan {
            get {
                return ResourceManager.GetString("ActivityJobTypeModel_StartScan", resourceCulture);
            }
        }
        
        internal static string ActivityJobTypeModel_UninstallAgent {
            get {
                return ResourceManager.GetString("ActivityJobTypeModel_UninstallAgent", resourceCulture);
            }
        }
        
        internal static string ActivityJobTypeModel_UninstallSubAgent {
            get {
                return ResourceManager.GetString("ActivityJobTypeModel_UninstallSubAgent", resourceCulture);
            }
        }
        
        internal static string ActivityJobTypeModel_Unknown {
            get {
                return ResourceManager.GetString("ActivityJobTypeModel_Unknown", resourceCulture);
            }
        }
        
        internal static string ActivityResultFailure_Custom {
            get {
                return ResourceManager.GetString("ActivityResultFailure_Custom", resourceCulture);
            }
        }
        
        internal static string ActivitySideMenuViewModel_All {
            get {
                return ResourceManager.GetString("ActivitySideMenuViewModel_All", resourceCulture);
            }
        }
        
        internal static string ActivitySideMenuViewModel_Complete {
            get {
                return ResourceManager.GetString("ActivitySideMenuViewModel_Complete", resourceCulture);
            }
        }
        
        internal static string ActivitySideMenuViewModel_Dequeued {
            get {
                return ResourceManager.GetString("ActivitySideMenuViewModel_Dequeued", resourceCulture);
            }
        }
        
        internal static string ActivitySideMenuViewModel_Failed {
            get {
                return ResourceManager.GetString("ActivitySideMenuViewModel_Failed", resourceCulture);
            }
        }
        
        internal static string ActivitySideMenuViewModel_InProgress {
            get {
                return ResourceManager.GetString("ActivitySideMenuViewModel_InProgress", resourceCulture);
            }
        }
        
        internal static string ActivitySideMenuViewModel_Older {
            get {
                return ResourceManager.GetString("ActivitySideMenuViewModel_Older", resourceCulture);
            }
        }
        
        internal static string ActivitySideMenuViewModel_Pending {
            get {
                return ResourceManager.GetString("ActivitySideMenuViewModel_Pending", resourceCulture);
            }
        }
        
        internal static string ActivitySideMenuViewModel_RecentlyAdded {
            get {
                return ResourceManager.GetString("ActivitySideMenuViewModel_RecentlyAdded", resourceCulture);
            }
        }
        
        internal static string ActivitySideMenuViewModel_TypeTitle {
            get {
                return ResourceManager.GetString("ActivitySideMenuViewModel_TypeTitle", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_ActivityMonitorTitle {
            get {
                return ResourceManager.GetString("ActivityViewModel_ActivityMonitorTitle", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_All {
            get {
                return ResourceManager.GetString("ActivityViewModel_All", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_AvtivityDevicesHead {
            get {
                return ResourceManager.GetString("ActivityViewModel_AvtivityDevicesHead", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_AvtivityJobTypeHead {
            get {
                return ResourceManager.GetString("ActivityViewModel_AvtivityJobTypeHead", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_AvtivityProgressHead {
            get {
                return ResourceManager.GetString("ActivityViewModel_AvtivityProgressHead", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_AvtivityStartTimeHead {
            get {
                return ResourceManager.GetString("ActivityViewModel_AvtivityStartTimeHead", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_AvtivityStatusDetailsHead {
            get {
                return ResourceManager.GetString("ActivityViewModel_AvtivityStatusDetailsHead", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_AvtivityStatusHead {
            get {
                return ResourceManager.GetString("ActivityViewModel_AvtivityStatusHead", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_ClearFilters {
            get {
                return ResourceManager.GetString("ActivityViewModel_ClearFilters", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_Delete {
            get {
                return ResourceManager.GetString("ActivityViewModel_Delete", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_DeviceName {
            get {
                return ResourceManager.GetString("ActivityViewModel_DeviceName", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_DeviceTitle {
            get {
                return ResourceManager.GetString("ActivityViewModel_DeviceTitle", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_Filter {
            get {
                return ResourceManager.GetString("ActivityViewModel_Filter", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_Filters {
            get {
                return ResourceManager.GetString("ActivityViewModel_Filters", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_NoNewActivity {
            get {
                return ResourceManager.GetString("ActivityViewModel_NoNewActivity", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_Search {
            get {
                return ResourceManager.GetString("ActivityViewModel_Search", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_SelectAll {
            get {
                return ResourceManager.GetString("ActivityViewModel_SelectAll", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_StatusCompleted {
            get {
                return ResourceManager.GetString("ActivityViewModel_StatusCompleted", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_StatusDequeued {
            get {
                return ResourceManager.GetString("ActivityViewModel_StatusDequeued", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_StatusFailed {
            get {
                return ResourceManager.GetString("ActivityViewModel_StatusFailed", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_StatusInstallingAgent {
            get {
                return ResourceManager.GetString("ActivityViewModel_StatusInstallingAgent", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_StatusInstallingAntiVirus {
            get {
                return ResourceManager.GetString("ActivityViewModel_StatusInstallingAntiVirus", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_StatusInstallingAssetTracking {
            get {
                return ResourceManager.GetString("ActivityViewModel_StatusInstallingAssetTracking", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_StatusInstallingMissingPatches {
            get {
                return ResourceManager.GetString("ActivityViewModel_StatusInstallingMissingPatches", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_StatusInstallingPatchManagement {
            get {
                return ResourceManager.GetString("ActivityViewModel_StatusInstallingPatchManagement", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_StatusInstallingSubagent {
            get {
                return ResourceManager.GetString("ActivityViewModel_StatusInstallingSubagent", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_StatusInvalid {
            get {
                return ResourceManager.GetString("ActivityViewModel_StatusInvalid", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_StatusDaldarioDefinitionsUpdateStarted {
            get {
                return ResourceManager.GetString("ActivityViewModel_StatusDaldarioDefinitionsUpdateStarted", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_StatusDaldarioFullScanScheduled {
            get {
                return ResourceManager.GetString("ActivityViewModel_StatusDaldarioFullScanScheduled", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_StatusDaldarioFullScanStarted {
            get {
                return ResourceManager.GetString("ActivityViewModel_StatusDaldarioFullScanStarted", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_StatusDaldarioQuickScanScheduled {
            get {
                return ResourceManager.GetString("ActivityViewModel_StatusDaldarioQuickScanScheduled", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_StatusDaldarioQuickScanStarted {
            get {
                return ResourceManager.GetString("ActivityViewModel_StatusDaldarioQuickScanStarted", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_StatusNotificationReportCreating {
            get {
                return ResourceManager.GetString("ActivityViewModel_StatusNotificationReportCreating", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_StatusPerformingScan {
            get {
                return ResourceManager.GetString("ActivityViewModel_StatusPerformingScan", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_StatusReportConfigurationCreated {
            get {
                return ResourceManager.GetString("ActivityViewModel_StatusReportConfigurationCreated", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_StatusReportCreating {
            get {
                return ResourceManager.GetString("ActivityViewModel_StatusReportCreating", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_StatusReportScheduled {
            get {
                return ResourceManager.GetString("ActivityViewModel_StatusReportScheduled", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_StatusStoringAssetTrackingResults {
            get {
                return ResourceManager.GetString("ActivityViewModel_StatusStoringAssetTrackingResults", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_StatusStoringScanResults {
            get {
                return ResourceManager.GetString("ActivityViewModel_StatusStoringScanResults", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_StatusSubmitted {
            get {
                return ResourceManager.GetString("ActivityViewModel_StatusSubmitted", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_StatusUninstallingAgent {
            get {
                return ResourceManager.GetString("ActivityViewModel_StatusUninstallingAgent", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_StatusUninstallingAntiVirus {
            get {
                return ResourceManager.GetString("ActivityViewModel_StatusUninstallingAntiVirus", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_StatusUninstallingAssetTracking {
            get {
                return ResourceManager.GetString("ActivityViewModel_StatusUninstallingAssetTracking", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_StatusUninstallingPatch {
            get {
                return ResourceManager.GetString("ActivityViewModel_StatusUninstallingPatch", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_StatusUninstallingPatchManagement {
            get {
                return ResourceManager.GetString("ActivityViewModel_StatusUninstallingPatchManagement", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_StatusUninstallingSubagent {
            get {
                return ResourceManager.GetString("ActivityViewModel_StatusUninstallingSubagent", resourceCulture);
            }
        }
        
        internal static string ActivityViewModel_StatusUpdatingDefinitions {
            get {
                return ResourceManager.GetString("ActivityViewModel_StatusUpdatingDefinitions", resourceCulture);
            }
        }
        
        internal static string AddGroupModel_AddBtn {
            get {
                return ResourceManager.GetString("AddGroupModel_AddBtn", resourceCulture);
            }
        }
        
        internal static string AddGroupModel_AddNewGrp {
            get {
                return ResourceManager.GetString("AddGroupModel_AddNewGrp", resourceCulture);
            }
        }
        
        internal static string AddGroupModel_CancelBtn {
            get {
                return ResourceManager.GetString("AddGroupModel_CancelBtn", resourceCulture);
            }
        }
        
        internal static string AddGroupModel_NewGrpBeingAdded {
            get {
                return ResourceManager.GetString("AddGroupModel_NewGrpBeingAdded", resourceCulture);
            }
        }
        
        internal static string AddGroupModel_NewGrpName {
            get {
                return ResourceManager.GetString("AddGroupModel_NewGrpName", resourceCulture);
            }
        }
        
        internal static string AddGroupModel_SpecifyNewGrpName {
            get {
                return ResourceManager.GetString("AddGroupModel_SpecifyNewGrpName", resourceCulture);
            }
        }
        
        internal static string AlertCardPageModel_AccessMask {
            get {
                return ResourceManager.GetString("AlertCardPageModel_AccessMask", resourceCulture);
            }
        }
        
        internal static string AlertCardPageModel_Application {
            get {
                return ResourceManager.GetString("AlertCardPageModel_Application", resourceCulture);
            }
        }
        
        internal static string AlertCardPageModel_Category {
            get {
                return ResourceManager.GetString("AlertCardPageModel_Category", resourceCulture);
            }
        }
        
        internal static string AlertCardPageModel_ConnectivityPort {
            get {
                return ResourceManager.GetString("AlertCardPageModel_ConnectivityPort", resourceCulture);
            }
        }
        
        internal static string AlertCardPageModel_Description {
            get {
                return ResourceManager.GetString("AlertCardPageModel_Description", resourceCulture);
            }
        }
        
        internal static string AlertCardPageModel_Device {
            get {
                return ResourceManager.GetString("AlertCardPageModel_Device", resourceCulture);
            }
        }
        
        internal static string AlertCardPageModel_DeviceName {
            get {
                return ResourceManager.GetString("AlertCardPageModel_DeviceName", resourceCulture);
            }
        }
        
        internal static string AlertCardPageModel_FilePath {
            get {
                return ResourceManager.GetString("AlertCardPageModel_FilePath", resourceCulture);
            }
        }
        
        internal static string AlertCardPageModel_General {
            get {
                return ResourceManager.GetString("AlertCardPageModel_General", resourceCulture);
            }
        }
        
        internal static string AlertCardPageModel_ProcessId {
            get {
                return ResourceManager.GetString("AlertCardPageModel_ProcessId", resourceCulture);
            }
        }
        
        internal static string AlertCardPageModel_ProductID {
            get {
                return ResourceManager.GetString("AlertCardPageModel_ProductID", resourceCulture);
            }
        }
        
        internal static string AlertCardPageModel_RequestAccess {
            get {
                return ResourceManager.GetString("AlertCardPageModel_RequestAccess", resourceCulture);
            }
        }
        
        internal static string AlertCardPageModel_Serial {
            get {
                return ResourceManager.GetString("AlertCardPageModel_Serial", resourceCulture);
            }
        }
        
        internal static string AlertCardPageModel_SystemClass {
            get {
                return ResourceManager.GetString("AlertCardPageModel_SystemClass", resourceCulture);
            }
        }
        
        internal static string AlertCardPageModel_TimeStamp {
            get {
                return ResourceManager.GetString("AlertCardPageModel_TimeStamp", resourceCulture);
            }
        }
        
        internal static string AlertCardPageModel_UserName {
            get {
                return ResourceManager.GetString("AlertCardPageModel_UserName", resourceCulture);
            }
        }
        
        internal static string AlertCardPageModel_VendorID {
            get {
                return ResourceManager.GetString("AlertCardPageModel_VendorID", resourceCulture);
            }
        }
        
        internal static string AlertStatusEnumModel_Allow {
            get {
                return ResourceManager.GetString("AlertStatusEnumModel_Allow", resourceCulture);
            }
        }
        
        internal static string AlertStatusEnumModel_Block {
            get {
                return ResourceManager.GetString("AlertStatusEnumModel_Block", resourceCulture);
            }
        }
        
        internal static string AntiVirusDashboardPageModel_Actions {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_Actions", resourceCulture);
            }
        }
        
        internal static string AntiVirusDashboardPageModel_ActionsDot {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_ActionsDot", resourceCulture);
            }
        }
        
        internal static string AntiVirusDashboardPageModel_AffectedDevices {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_AffectedDevices", resourceCulture);
            }
        }
        
        internal static string AntiVirusDashboardPageModel_AffectedSoftware {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_AffectedSoftware", resourceCulture);
            }
        }
        
        internal static string AntiVirusDashboardPageModel_All {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_All", resourceCulture);
            }
        }
        
        internal static string AntiVirusDashboardPageModel_AntivirusThreats {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_AntivirusThreats", resourceCulture);
            }
        }
        
        internal static string AntiVirusDashboardPageModel_Approve {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_Approve", resourceCulture);
            }
        }
        
        internal static string AntiVirusDashboardPageModel_Blocked {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_Blocked", resourceCulture);
            }
        }
        
        internal static string AntiVirusDashboardPageModel_BreadCrumbs_AntiVirus {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_BreadCrumbs_AntiVirus", resourceCulture);
            }
        }
        
        internal static string AntiVirusDashboardPageModel_BreadCrumbs_Dashboard {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_BreadCrumbs_Dashboard", resourceCulture);
            }
        }
    }
}
