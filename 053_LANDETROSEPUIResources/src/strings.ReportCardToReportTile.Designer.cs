namespace LANDETRO.SEP.UI.Resources {
    internal partial class strings {
        
        internal static string ReportCardViewModel_Fri {
            get {
                return ResourceManager.GetString("ReportCardViewModel_Fri", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_GeneratedOn {
            get {
                return ResourceManager.GetString("ReportCardViewModel_GeneratedOn", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_InvalidRecipients {
            get {
                return ResourceManager.GetString("ReportCardViewModel_InvalidRecipients", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_Last {
            get {
                return ResourceManager.GetString("ReportCardViewModel_Last", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_LinkToReport {
            get {
                return ResourceManager.GetString("ReportCardViewModel_LinkToReport", resourceCulture);
            }
        }

        internal static string ReportCardViewModel_Loading {
            get {
                return ResourceManager.GetString("ReportCardViewModel_Loading", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_Mon {
            get {
                return ResourceManager.GetString("ReportCardViewModel_Mon", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_Monthly {
            get {
                return ResourceManager.GetString("ReportCardViewModel_Monthly", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_Occurance {
            get {
                return ResourceManager.GetString("ReportCardViewModel_Occurance", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_OfTheMonth {
            get {
                return ResourceManager.GetString("ReportCardViewModel_OfTheMonth", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_Once {
            get {
                return ResourceManager.GetString("ReportCardViewModel_Once", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_ReportMailing {
            get {
                return ResourceManager.GetString("ReportCardViewModel_ReportMailing", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_ReportMailingDescription {
            get {
                return ResourceManager.GetString("ReportCardViewModel_ReportMailingDescription", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_ReportSchedule {
            get {
                return ResourceManager.GetString("ReportCardViewModel_ReportSchedule", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_ReportScheduleDescription {
            get {
                return ResourceManager.GetString("ReportCardViewModel_ReportScheduleDescription", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_ReportSharing {
            get {
                return ResourceManager.GetString("ReportCardViewModel_ReportSharing", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_ReportSharingDescription {
            get {
                return ResourceManager.GetString("ReportCardViewModel_ReportSharingDescription", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_RunOn {
            get {
                return ResourceManager.GetString("ReportCardViewModel_RunOn", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_Sat {
            get {
                return ResourceManager.GetString("ReportCardViewModel_Sat", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_SaveReport {
            get {
                return ResourceManager.GetString("ReportCardViewModel_SaveReport", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_SendNotificationWhenGenerated {
            get {
                return ResourceManager.GetString("ReportCardViewModel_SendNotificationWhenGenerated", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_SharedWith {
            get {
                return ResourceManager.GetString("ReportCardViewModel_SharedWith", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_ShareLink {
            get {
                return ResourceManager.GetString("ReportCardViewModel_ShareLink", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_Sun {
            get {
                return ResourceManager.GetString("ReportCardViewModel_Sun", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_Thu {
            get {
                return ResourceManager.GetString("ReportCardViewModel_Thu", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_Time {
            get {
                return ResourceManager.GetString("ReportCardViewModel_Time", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_Tue {
            get {
                return ResourceManager.GetString("ReportCardViewModel_Tue", resourceCulture);
            }
        }

        internal static string ReportCardViewModel_Wed {
            get {
                return ResourceManager.GetString("ReportCardViewModel_Wed", resourceCulture);
            }
        }
        
        internal static string ReportCardViewModel_Weekly {
            get {
                return ResourceManager.GetString("ReportCardViewModel_Weekly", resourceCulture);
            }
        }
        
        internal static string ReportsFilteringViewModel_All {
            get {
                return ResourceManager.GetString("ReportsFilteringViewModel_All", resourceCulture);
            }
        }
        
        internal static string ReportsFilteringViewModel_Category {
            get {
                return ResourceManager.GetString("ReportsFilteringViewModel_Category", resourceCulture);
            }
        }
        
        internal static string ReportsFilteringViewModel_ClearFilters {
            get {
                return ResourceManager.GetString("ReportsFilteringViewModel_ClearFilters", resourceCulture);
            }
        }
        
        internal static string ReportsFilteringViewModel_Compliance {
            get {
                return ResourceManager.GetString("ReportsFilteringViewModel_Compliance", resourceCulture);
            }
        }
        
        internal static string ReportsFilteringViewModel_Filter {
            get {
                return ResourceManager.GetString("ReportsFilteringViewModel_Filter", resourceCulture);
            }
        }
        
        internal static string ReportsFilteringViewModel_Filters {
            get {
                return ResourceManager.GetString("ReportsFilteringViewModel_Filters", resourceCulture);
            }
        }
        
        internal static string ReportsFilteringViewModel_Format {
            get {
                return ResourceManager.GetString("ReportsFilteringViewModel_Format", resourceCulture);
            }
        }
        
        internal static string ReportsFilteringViewModel_FullAudit {
            get {
                return ResourceManager.GetString("ReportsFilteringViewModel_FullAudit", resourceCulture);
            }
        }
        
        internal static string ReportsFilteringViewModel_General {
            get {
                return ResourceManager.GetString("ReportsFilteringViewModel_General", resourceCulture);
            }
        }
        
        internal static string ReportsFilteringViewModel_Gridview {
            get {
                return ResourceManager.GetString("ReportsFilteringViewModel_Gridview", resourceCulture);
            }
        }
        
        internal static string ReportsFilteringViewModel_Listview {
            get {
                return ResourceManager.GetString("ReportsFilteringViewModel_Listview", resourceCulture);
            }
        }
        
        internal static string ReportsFilteringViewModel_NetworkHistory {
            get {
                return ResourceManager.GetString("ReportsFilteringViewModel_NetworkHistory", resourceCulture);
            }
        }
        
        internal static string ReportsFilteringViewModel_NetworkSecurity {
            get {
                return ResourceManager.GetString("ReportsFilteringViewModel_NetworkSecurity", resourceCulture);
            }
        }
        
        internal static string ReportsFilteringViewModel_PatchManagement {
            get {
                return ResourceManager.GetString("ReportsFilteringViewModel_PatchManagement", resourceCulture);
            }
        }
        
        internal static string ReportsFilteringViewModel_Period {
            get {
                return ResourceManager.GetString("ReportsFilteringViewModel_Period", resourceCulture);
            }
        }
        
        internal static string ReportsFilteringViewModel_Shared {
            get {
                return ResourceManager.GetString("ReportsFilteringViewModel_Shared", resourceCulture);
            }
        }
        
        internal static string ReportsFilteringViewModel_SoftwareAudit {
            get {
                return ResourceManager.GetString("ReportsFilteringViewModel_SoftwareAudit", resourceCulture);
            }
        }
        
        internal static string ReportsFilteringViewModel_SortAscending {
            get {
                return ResourceManager.GetString("ReportsFilteringViewModel_SortAscending", resourceCulture);
            }
        }
        
        internal static string ReportsFilteringViewModel_SortDescending {
            get {
                return ResourceManager.GetString("ReportsFilteringViewModel_SortDescending", resourceCulture);
            }
        }
        
        internal static string ReportsFilteringViewModel_VulnerabilityStatus {
            get {
                return ResourceManager.GetString("ReportsFilteringViewModel_VulnerabilityStatus", resourceCulture);
            }
        }
        
        internal static string ReportsPageModel_ActiveFilters {
            get {
                return ResourceManager.GetString("ReportsPageModel_ActiveFilters", resourceCulture);
            }
        }
        
        internal static string ReportsPageModel_All {
            get {
                return ResourceManager.GetString("ReportsPageModel_All", resourceCulture);
            }
        }
        
        internal static string ReportsPageModel_Categories {
            get {
                return ResourceManager.GetString("ReportsPageModel_Categories", resourceCulture);
            }
        }
        
        internal static string ReportsPageModel_ClearFilters {
            get {
                return ResourceManager.GetString("ReportsPageModel_ClearFilters", resourceCulture);
            }
        }
        
        internal static string ReportsPageModel_Customize {
            get {
                return ResourceManager.GetString("ReportsPageModel_Customize", resourceCulture);
            }
        }

        internal static string ReportsPageModel_Duplicate {
            get {
                return ResourceManager.GetString("ReportsPageModel_Duplicate", resourceCulture);
            }
        }
        
        internal static string ReportsPageModel_Generate {
            get {
                return ResourceManager.GetString("ReportsPageModel_Generate", resourceCulture);
            }
        }
        
        internal static string ReportsPageModel_GroupBy {
            get {
                return ResourceManager.GetString("ReportsPageModel_GroupBy", resourceCulture);
            }
        }
        
        internal static string ReportsPageModel_LoadingReports {
            get {
                return ResourceManager.GetString("ReportsPageModel_LoadingReports", resourceCulture);
            }
        }
        
        internal static string ReportsPageModel_MoreActions {
            get {
                return ResourceManager.GetString("ReportsPageModel_MoreActions", resourceCulture);
            }
        }
        
        internal static string ReportsPageModel_Personal {
            get {
                return ResourceManager.GetString("ReportsPageModel_Personal", resourceCulture);
            }
        }
        
        internal static string ReportsPageModel_ReportsTitle {
            get {
                return ResourceManager.GetString("ReportsPageModel_ReportsTitle", resourceCulture);
            }
        }
        
        internal static string ReportsPageModel_Schedule {
            get {
                return ResourceManager.GetString("ReportsPageModel_Schedule", resourceCulture);
            }
        }
        
        internal static string ReportsPageModel_Search {
            get {
                return ResourceManager.GetString("ReportsPageModel_Search", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_AddFilters {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_AddFilters", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_All {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_All", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_BillingCode {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_BillingCode", resourceCulture);
            }
        }

        internal static string ReportsSettingsCardModel_Custom {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_Custom", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_Daily {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_Daily", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_EnterDescription {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_EnterDescription", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_FaxLine {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_FaxLine", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_Format {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_Format", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_From {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_From", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_General {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_General", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_GeneralDescription {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_GeneralDescription", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_Generate {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_Generate", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_GroupBy {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_GroupBy", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_HostName {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_HostName", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_Last15Days {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_Last15Days", resourceCulture);
            }
        }

        internal static string ReportsSettingsCardModel_Last30Days {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_Last30Days", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_Last7Days {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_Last7Days", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_Monthly {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_Monthly", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_Occurance {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_Occurance", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_Once {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_Once", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_ReportFor {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_ReportFor", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_ReportFormat {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_ReportFormat", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_ReportGroups {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_ReportGroups", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_ReportScope {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_ReportScope", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_SaveAsCustom {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_SaveAsCustom", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_Schedule {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_Schedule", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_ScheduleReport {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_ScheduleReport", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_ScheduleReportDescription {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_ScheduleReportDescription", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_Scope {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_Scope", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_Send {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_Send", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_SendNow {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_SendNow", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_SendNowDescription {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_SendNowDescription", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_SendTo {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_SendTo", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_StartingOn {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_StartingOn", resourceCulture);
            }
        }

        internal static string ReportsSettingsCardModel_Status {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_Status", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_To {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_To", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_UserEmail {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_UserEmail", resourceCulture);
            }
        }
        
        internal static string ReportsSettingsCardModel_Weekly {
            get {
                return ResourceManager.GetString("ReportsSettingsCardModel_Weekly", resourceCulture);
            }
        }
        
        internal static string ReportsSidebarItemModel_All {
            get {
                return ResourceManager.GetString("ReportsSidebarItemModel_All", resourceCulture);
            }
        }
        
        internal static string ReportsSidebarItemModel_AntiVirus {
            get {
                return ResourceManager.GetString("ReportsSidebarItemModel_AntiVirus", resourceCulture);
            }
        }
        
        internal static string ReportsSidebarItemModel_AssetTracking {
            get {
                return ResourceManager.GetString("ReportsSidebarItemModel_AssetTracking", resourceCulture);
            }
        }

        internal static string ReportsSidebarItemModel_EndPointControl {
            get {
                return ResourceManager.GetString("ReportsSidebarItemModel_EndPointControl", resourceCulture);
            }
        }
        
        internal static string ReportsSidebarItemModel_PatchManagement {
            get {
                return ResourceManager.GetString("ReportsSidebarItemModel_PatchManagement", resourceCulture);
            }
        }
        
        internal static string ReportsSidebarViewModel_DefaultReports {
            get {
                return ResourceManager.GetString("ReportsSidebarViewModel_DefaultReports", resourceCulture);
            }
        }
        
        internal static string ReportsSidebarViewModel_MyReports {
            get {
                return ResourceManager.GetString("ReportsSidebarViewModel_MyReports", resourceCulture);
            }
        }
        
        internal static string ReportsSidebarViewModel_MyReports_Custom {
            get {
                return ResourceManager.GetString("ReportsSidebarViewModel_MyReports_Custom", resourceCulture);
            }
        }
        
        internal static string ReportsSidebarViewModel_MyReports_Favourites {
            get {
                return ResourceManager.GetString("ReportsSidebarViewModel_MyReports_Favourites", resourceCulture);
            }
        }
        
        internal static string ReportsSidebarViewModel_MyReports_Generated {
            get {
                return ResourceManager.GetString("ReportsSidebarViewModel_MyReports_Generated", resourceCulture);
            }
        }
        
        internal static string ReportsSidebarViewModel_MyReports_Scheduled {
            get {
                return ResourceManager.GetString("ReportsSidebarViewModel_MyReports_Scheduled", resourceCulture);
            }
        }
        
        internal static string ReportsSidebarViewModel_MyReports_Shared {
            get {
                return ResourceManager.GetString("ReportsSidebarViewModel_MyReports_Shared", resourceCulture);
            }
        }
        
        internal static string ReportsTileViewModel_Category {
            get {
                return ResourceManager.GetString("ReportsTileViewModel_Category", resourceCulture);
            }
        }
        
        internal static string ReportsTileViewModel_Customize {
            get {
                return ResourceManager.GetString("ReportsTileViewModel_Customize", resourceCulture);
            }
        }
        
        internal static string ReportsTileViewModel_Date {
            get {
                return ResourceManager.GetString("ReportsTileViewModel_Date", resourceCulture);
            }
        }
        
        internal static string ReportsTileViewModel_Generate {
            get {
                return ResourceManager.GetString("ReportsTileViewModel_Generate", resourceCulture);
            }
        }

        internal static string ReportsTileViewModel_NoReportsFound {
            get {
                return ResourceManager.GetString("ReportsTileViewModel_NoReportsFound", resourceCulture);
            }
        }
        
        internal static string ReportsTileViewModel_ReportName {
            get {
                return ResourceManager.GetString("ReportsTileViewModel_ReportName", resourceCulture);
            }
        }
        
        internal static string ReportsTileViewModel_Type {
            get {
                return ResourceManager.GetString("ReportsTileViewModel_Type", resourceCulture);
            }
        }
        
        internal static string ReportsTileViewModel_ViewDetails {
            get {
                return ResourceManager.GetString("ReportsTileViewModel_ViewDetails", resourceCulture);
            }
        }
        
        internal static string ReportsViewModel_All {
            get {
                return ResourceManager.GetString("ReportsViewModel_All", resourceCulture);
            }
        }
        
        internal static string ReportsViewModel_NoReportsInCategory {
            get {
                return ResourceManager.GetString("ReportsViewModel_NoReportsInCategory", resourceCulture);
            }
        }
        
        internal static string ReportsViewModel_ReportsTitle {
            get {
                return ResourceManager.GetString("ReportsViewModel_ReportsTitle", resourceCulture);
            }
        }
        
        internal static string ReportsViewModel_Search {
            get {
                return ResourceManager.GetString("ReportsViewModel_Search", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_CAT_AssetTracking {
            get {
                return ResourceManager.GetString("ReportTileModel_CAT_AssetTracking", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_CAT_PatchManagement {
            get {
                return ResourceManager.GetString("ReportTileModel_CAT_PatchManagement", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_ChartType_area {
            get {
                return ResourceManager.GetString("ReportTileModel_ChartType_area", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_ChartType_bar {
            get {
                return ResourceManager.GetString("ReportTileModel_ChartType_bar", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_ChartType_line {
            get {
                return ResourceManager.GetString("ReportTileModel_ChartType_line", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_ChartType_pie {
            get {
                return ResourceManager.GetString("ReportTileModel_ChartType_pie", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_ChartType_table {
            get {
                return ResourceManager.GetString("ReportTileModel_ChartType_table", resourceCulture);
            }
        }

        internal static string ReportTileModel_Desc_AllHardwareDevicesByDevice {
            get {
                return ResourceManager.GetString("ReportTileModel_Desc_AllHardwareDevicesByDevice", resourceCulture);
            }
        }

        internal static string ReportTileModel_Desc_AllHardwareDevicesByGroup {
            get {
                return ResourceManager.GetString("ReportTileModel_Desc_AllHardwareDevicesByGroup", resourceCulture);
            }
        }

        internal static string ReportTileModel_Desc_ComputersSummary {
            get {
                return ResourceManager.GetString("ReportTileModel_Desc_ComputersSummary", resourceCulture);
            }
        }

        internal static string ReportTileModel_Desc_DetectedMalware {
            get {
                return ResourceManager.GetString("ReportTileModel_Desc_DetectedMalware", resourceCulture);
            }
        }

        internal static string ReportTileModel_Desc_DeviceMalware {
            get {
                return ResourceManager.GetString("ReportTileModel_Desc_DeviceMalware", resourceCulture);
            }
        }

        internal static string ReportTileModel_Desc_EncryptionAlertsAttachedToGroup {
            get {
                return ResourceManager.GetString("ReportTileModel_Desc_EncryptionAlertsAttachedToGroup", resourceCulture);
            }
        }

        internal static string ReportTileModel_Desc_EncryptionAlertsByDevice {
            get {
                return ResourceManager.GetString("ReportTileModel_Desc_EncryptionAlertsByDevice", resourceCulture);
            }
        }

        internal static string ReportTileModel_Desc_EPCDetailedReport {
            get {
                return ResourceManager.GetString("ReportTileModel_Desc_EPCDetailedReport", resourceCulture);
            }
        }

        internal static string ReportTileModel_Desc_GroupPatchDetailed {
            get {
                return ResourceManager.GetString("ReportTileModel_Desc_GroupPatchDetailed", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_Desc_GroupPatchSummary {
            get {
                return ResourceManager.GetString("ReportTileModel_Desc_GroupPatchSummary", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_Desc_HardwareByCategory {
            get {
                return ResourceManager.GetString("ReportTileModel_Desc_HardwareByCategory", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_Desc_HardwareByDevice {
            get {
                return ResourceManager.GetString("ReportTileModel_Desc_HardwareByDevice", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_Desc_HardwareByGroup {
            get {
                return ResourceManager.GetString("ReportTileModel_Desc_HardwareByGroup", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_Desc_HardwareDeviceUsageByDevice {
            get {
                return ResourceManager.GetString("ReportTileModel_Desc_HardwareDeviceUsageByDevice", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_Desc_HardwareDeviceUsageByGroup {
            get {
                return ResourceManager.GetString("ReportTileModel_Desc_HardwareDeviceUsageByGroup", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_Desc_HardwareDeviceUsageSummary {
            get {
                return ResourceManager.GetString("ReportTileModel_Desc_HardwareDeviceUsageSummary", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_Desc_InstalledUpdatesByDevice {
            get {
                return ResourceManager.GetString("ReportTileModel_Desc_InstalledUpdatesByDevice", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_Desc_InstalledUpdatesBySeverity {
            get {
                return ResourceManager.GetString("ReportTileModel_Desc_InstalledUpdatesBySeverity", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_Desc_LastScanDate {
            get {
                return ResourceManager.GetString("ReportTileModel_Desc_LastScanDate", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_Desc_Malware {
            get {
                return ResourceManager.GetString("ReportTileModel_Desc_Malware", resourceCulture);
            }
        }

        internal static string ReportTileModel_Desc_MissingUpdatesByDevice {
            get {
                return ResourceManager.GetString("ReportTileModel_Desc_MissingUpdatesByDevice", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_Desc_MissingUpdatesBySeverity {
            get {
                return ResourceManager.GetString("ReportTileModel_Desc_MissingUpdatesBySeverity", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_Desc_NetworkPatchStatus {
            get {
                return ResourceManager.GetString("ReportTileModel_Desc_NetworkPatchStatus", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_Desc_SoftwareByCategory {
            get {
                return ResourceManager.GetString("ReportTileModel_Desc_SoftwareByCategory", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_Desc_SoftwareByDevice {
            get {
                return ResourceManager.GetString("ReportTileModel_Desc_SoftwareByDevice", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_Desc_SoftwareByGroup {
            get {
                return ResourceManager.GetString("ReportTileModel_Desc_SoftwareByGroup", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_Name {
            get {
                return ResourceManager.GetString("ReportTileModel_Name", resourceCulture);
            }
        }

        internal static string ReportTileModel_Name_AllHardwareDevicesByDevice {
            get {
                return ResourceManager.GetString("ReportTileModel_Name_AllHardwareDevicesByDevice", resourceCulture);
            }
        }

        internal static string ReportTileModel_Name_AllHardwareDevicesByGroup {
            get {
                return ResourceManager.GetString("ReportTileModel_Name_AllHardwareDevicesByGroup", resourceCulture);
            }
        }

        internal static string ReportTileModel_Name_ComputersSummary {
            get {
                return ResourceManager.GetString("ReportTileModel_Name_ComputersSummary", resourceCulture);
            }
        }

        internal static string ReportTileModel_Name_DetectedMalware {
            get {
                return ResourceManager.GetString("ReportTileModel_Name_DetectedMalware", resourceCulture);
            }
        }

        internal static string ReportTileModel_Name_DeviceMalware {
            get {
                return ResourceManager.GetString("ReportTileModel_Name_DeviceMalware", resourceCulture);
            }
        }

        internal static string ReportTileModel_Name_EncryptionAlertsAttachedToGroup {
            get {
                return ResourceManager.GetString("ReportTileModel_Name_EncryptionAlertsAttachedToGroup", resourceCulture);
            }
        }

        internal static string ReportTileModel_Name_EncryptionAlertsByDevice {
            get {
                return ResourceManager.GetString("ReportTileModel_Name_EncryptionAlertsByDevice", resourceCulture);
            }
        }

        internal static string ReportTileModel_Name_EPCDetailedReport {
            get {
                return ResourceManager.GetString("ReportTileModel_Name_EPCDetailedReport", resourceCulture);
            }
        }

        internal static string ReportTileModel_Name_GroupPatchDetailed {
            get {
                return ResourceManager.GetString("ReportTileModel_Name_GroupPatchDetailed", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_Name_GroupPatchSummary {
            get {
                return ResourceManager.GetString("ReportTileModel_Name_GroupPatchSummary", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_Name_HardwareByCategory {
            get {
                return ResourceManager.GetString("ReportTileModel_Name_HardwareByCategory", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_Name_HardwareByDevice {
            get {
                return ResourceManager.GetString("ReportTileModel_Name_HardwareByDevice", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_Name_HardwareByGroup {
            get {
                return ResourceManager.GetString("ReportTileModel_Name_HardwareByGroup", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_Name_HardwareDeviceUsageByDevice {
            get {
                return ResourceManager.GetString("ReportTileModel_Name_HardwareDeviceUsageByDevice", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_Name_HardwareDeviceUsageByGroup {
            get {
                return ResourceManager.GetString("ReportTileModel_Name_HardwareDeviceUsageByGroup", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_Name_HardwareDeviceUsageSummary {
            get {
                return ResourceManager.GetString("ReportTileModel_Name_HardwareDeviceUsageSummary", resourceCulture);
            }
        }
        
        internal static string ReportTileModel_Name_InstalledUpdatesByDevice {
            get {
                return ResourceManager.GetString("ReportTileModel_Name_InstalledUpdatesByDevice", resourceCulture);
            }
        }
    }
}
