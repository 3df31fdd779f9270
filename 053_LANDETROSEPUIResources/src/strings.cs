/*
 * Exposes each named text entry from resource data as a read-only static string property, where
 * every getter passes its own quoted key together with resourceCulture to
 * ResourceManager.GetString and returns whatever that lookup yields. Nothing is stored here, so
 * each property read repeats the lookup, and the culture held in resourceCulture at the moment of
 * the read decides the result. The properties share only ResourceManager and resourceCulture, and
 * they need no call order among themselves. A key prefix groups the entries, and the same suffix
 * under two prefixes names two separate entries.
 */
namespace LANDETRO.SEP.UI.Resources {
    internal partial class strings {
        
        /// <summary>
        /// The key is a hand-written string literal, not one derived with nameof. Renaming this
        /// property therefore leaves the lookup unchanged. Editing the quoted key means the
        /// resource entry must be renamed to match, or the lookup no longer finds it.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_ClearFilters {
            get {
                // resourceCulture is read on every call rather than captured once. After it
                // changes, the next read of this property runs a lookup for the new culture. A
                // string a caller already took from an earlier read keeps the earlier text.
                return ResourceManager.GetString("AntiVirusDashboardPageModel_ClearFilters", resourceCulture);
            }
        }
        
        /// <summary>
        /// Critical, High, Medium and Low under this prefix are four distinct keys, each fetched by
        /// its own GetString call. Nothing in this class ranks, orders or links them, so a severity
        /// order cannot be read off these properties.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_Critical {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_Critical", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like every getter here, this takes no arguments and depends on no other property.
        /// Reading it before or after any other entry gives the same result for the same
        /// resourceCulture.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_Date {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_Date", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key is separate from AV_Action_DeleteThreat further down. Changing the resource
        /// text under one name leaves the other unchanged, because no getter reads another getter's
        /// key.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_DeleteThreatHint {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_DeleteThreatHint", resourceCulture);
            }
        }
        
        /// <summary>
        /// Device and InfectedDevices are unrelated lookups. A key that is absent is not replaced
        /// by a similarly named one, because each getter asks only for its own exact literal.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_Device {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_Device", resourceCulture);
            }
        }
        
        /// <summary>
        /// The result is returned exactly as GetString hands it back. No trimming, formatting or
        /// concatenation happens in this class.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_Filename {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_Filename", resourceCulture);
            }
        }
        
        /// <summary>
        /// Filter and FiltersColon are two entries with two lookups. Neither text is built from the
        /// other here, so each must be present in the resource data on its own.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_Filter {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_Filter", resourceCulture);
            }
        }
        
        /// <summary>
        /// Because the suffix is part of the key, adding or removing a word in the property's key,
        /// such as Colon, points the lookup at a different entry altogether.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_FiltersColon {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_FiltersColon", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each access goes back to ResourceManager, so a UI that reads this property once and
        /// keeps the string will not see a later culture switch until it reads the property again.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_GatherData {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_GatherData", resourceCulture);
            }
        }
        
        /// <summary>
        /// Group here and AssignRoleViewModel_LblUsrGrp are independent keys. Sharing a meaning in
        /// the interface does not make them share storage in this class.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_Group {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_Group", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key text is used exactly as written, GroupRowsByPatchName included. The resource
        /// entry must carry the same name for the lookup to succeed.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_GroupRowsByPatchName {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_GroupRowsByPatchName", resourceCulture);
            }
        }
        
        /// <summary>
        /// Reading this property runs GetString("AntiVirusDashboardPageModel_High",
        /// resourceCulture), while AVGrpTabViewModel_High runs GetString("AVGrpTabViewModel_High",
        /// resourceCulture). The two can hold different text, and editing one leaves the other as
        /// it was.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_High {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_High", resourceCulture);
            }
        }
        
        /// <summary>
        /// Ignore and Install are neighbouring keys of the same prefix. Each getter is
        /// self-contained, so removing one property does not affect the other's lookup.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_Ignore {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_Ignore", resourceCulture);
            }
        }
        
        /// <summary>
        /// The property is internal, so only code in the same assembly can read it. It is static,
        /// so no instance of strings is needed.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_Impact {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_Impact", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like the other counts and labels here, this returns text only. Any number shown next to
        /// it is supplied elsewhere and not combined in this getter.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_InfectedDevices {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_InfectedDevices", resourceCulture);
            }
        }
        
        internal static string AntiVirusDashboardPageModel_Install {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_Install", resourceCulture);
            }
        }
        
        /// <summary>
        /// InsufficientData and NoThreatFound are separate entries. Choosing which one to show is
        /// not decided by anything in this class.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_InsufficientData {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_InsufficientData", resourceCulture);
            }
        }
        
        /// <summary>
        /// Low under this prefix is distinct from AVGrpTabViewModel_Low. With the same culture, the
        /// two reads may still return different strings, because they name different entries.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_Low {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_Low", resourceCulture);
            }
        }
        
        /// <summary>
        /// The getter returns whatever text is stored. It performs no action itself, despite the
        /// key's wording.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_ManageServices {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_ManageServices", resourceCulture);
            }
        }
        
        /// <summary>
        /// Medium under this prefix is matched against the resource data as the whole string
        /// "AntiVirusDashboardPageModel_Medium". Prefix and suffix are not looked up separately.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_Medium {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_Medium", resourceCulture);
            }
        }
        
        /// <summary>
        /// Whether this entry or another is shown is not decided here. This getter only performs
        /// the lookup for its own key.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_NoThreatFound {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_NoThreatFound", resourceCulture);
            }
        }
        
        /// <summary>
        /// Period is a single entry. Any list of period choices that accompanies it is not held in
        /// this class.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_Period {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_Period", resourceCulture);
            }
        }
        
        /// <summary>
        /// Quarantined here and AVGrpTabViewModel_Quarantine are different keys. They differ both
        /// in prefix and in suffix spelling, so they never resolve to the same entry.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_Quarantined {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_Quarantined", resourceCulture);
            }
        }
        
        /// <summary>
        /// The three hint keys (DeleteThreatHint, RescanThreatHint, RestoreHint) are each looked up
        /// on their own. They are not derived from the AV_Action_ keys.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_RescanThreatHint {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_RescanThreatHint", resourceCulture);
            }
        }
        
        /// <summary>
        /// RestoreHint and AV_Action_RestoreFile do not share a suffix. Matching one text to the
        /// other has to be done in the resource data, not in this class.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_RestoreHint {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_RestoreHint", resourceCulture);
            }
        }
        
        /// <summary>
        /// Search here and AVGrpTabViewModel_OtherAVSolutionsSearch are independent entries, so
        /// each needs its own translation in every culture the resources cover.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_Search {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_Search", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key ends in SelectGroupDot. The lookup uses that exact name, and any punctuation in
        /// the returned text comes from the resource entry, not from code here.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_SelectGroupDot {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_SelectGroupDot", resourceCulture);
            }
        }
        
        /// <summary>
        /// ServiceDisabled and ServiceDisabledMessage are two keys. A change to the short text does
        /// not carry over to the longer one, or back.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_ServiceDisabled {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_ServiceDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        /// The returned text is not passed through string.Format here. If the entry contains
        /// placeholders, filling them in is left to whoever reads this property.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_ServiceDisabledMessage {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_ServiceDisabledMessage", resourceCulture);
            }
        }
        
        /// <summary>
        /// Severity under this prefix is only a label lookup. It has no link to the Critical, High,
        /// Medium and Low properties above.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_Severity {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_Severity", resourceCulture);
            }
        }
        
        /// <summary>
        /// StartFullScan and StartQuickScan are separate from AVGrpTabViewModel_FullScan. Three
        /// keys mean three independent lookups, even where the wording overlaps.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_StartFullScan {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_StartFullScan", resourceCulture);
            }
        }
        
        internal static string AntiVirusDashboardPageModel_StartQuickScan {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_StartQuickScan", resourceCulture);
            }
        }
        
        /// <summary>
        /// Status is fetched fresh on each read, like every property here. Binding it repeatedly
        /// costs one ResourceManager call per read.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_Status {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_Status", resourceCulture);
            }
        }
        
        /// <summary>
        /// ThreatName, Type and Vendor are plain lookups. The key spelling must match the resource
        /// entry for each of them.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_ThreatName {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_ThreatName", resourceCulture);
            }
        }
        
        internal static string AntiVirusDashboardPageModel_Type {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_Type", resourceCulture);
            }
        }
        
        /// <summary>
        /// Unprocessed sits beside Quarantined as another independent key. No state value is mapped
        /// to text in this class.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_Unprocessed {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_Unprocessed", resourceCulture);
            }
        }
        
        /// <summary>
        /// Vendor here is distinct from AVGrpTabViewModel_OtherAVSolutionsVendor, even though both
        /// keys end in Vendor.
        /// </summary>
        internal static string AntiVirusDashboardPageModel_Vendor {
            get {
                return ResourceManager.GetString("AntiVirusDashboardPageModel_Vendor", resourceCulture);
            }
        }
        
        /// <summary>
        /// From here the keys use the AssetTrackingGrpTabViewModel_ prefix. Daily, Weekly and
        /// Monthly are three separate entries with no shared lookup.
        /// </summary>
        internal static string AssetTrackingGrpTabViewModel_Daily {
            get {
                return ResourceManager.GetString("AssetTrackingGrpTabViewModel_Daily", resourceCulture);
            }
        }
        
        /// <summary>
        /// Day is a key of its own. It is not built from any of the weekday abbreviations below.
        /// </summary>
        internal static string AssetTrackingGrpTabViewModel_Day {
            get {
                return ResourceManager.GetString("AssetTrackingGrpTabViewModel_Day", resourceCulture);
            }
        }
        
        /// <summary>
        /// EnableATForPolicy uses the key exactly as written. AT in it is part of the string, not
        /// expanded or interpreted by the lookup.
        /// </summary>
        internal static string AssetTrackingGrpTabViewModel_EnableATForPolicy {
            get {
                return ResourceManager.GetString("AssetTrackingGrpTabViewModel_EnableATForPolicy", resourceCulture);
            }
        }
        
        /// <summary>
        /// First and Last are separate entries. Nothing here orders them or ties them to
        /// OfTheMonth, which has its own lookup.
        /// </summary>
        internal static string AssetTrackingGrpTabViewModel_First {
            get {
                return ResourceManager.GetString("AssetTrackingGrpTabViewModel_First", resourceCulture);
            }
        }
        
        /// <summary>
        /// The weekday keys Fri, Mon, Sat, Sun, Thu, Tue and Wed appear here in key order, not
        /// weekday order. Any weekday sequence must come from the code that reads them.
        /// </summary>
        internal static string AssetTrackingGrpTabViewModel_Fri {
            get {
                return ResourceManager.GetString("AssetTrackingGrpTabViewModel_Fri", resourceCulture);
            }
        }
        
        /// <summary>
        /// GeneralSettings and GeneralSettingsDesc also exist under the AVGrpTabViewModel_ prefix.
        /// The prefix keeps each pair apart, so each of the four keys needs its own entry.
        /// </summary>
        internal static string AssetTrackingGrpTabViewModel_GeneralSettings {
            get {
                return ResourceManager.GetString("AssetTrackingGrpTabViewModel_GeneralSettings", resourceCulture);
            }
        }
        
        /// <summary>
        /// ATServicePageModel_GeneralSettingsDesc shares this suffix but is a separate key, so the
        /// three GeneralSettingsDesc entries can all differ.
        /// </summary>
        internal static string AssetTrackingGrpTabViewModel_GeneralSettingsDesc {
            get {
                return ResourceManager.GetString("AssetTrackingGrpTabViewModel_GeneralSettingsDesc", resourceCulture);
            }
        }
        
        /// <summary>
        /// Inherit here and AVGrpTabViewModel_Inherit resolve independently. Changing the text for
        /// asset tracking does not change the antivirus tab, or the other way round.
        /// </summary>
        internal static string AssetTrackingGrpTabViewModel_Inherit {
            get {
                return ResourceManager.GetString("AssetTrackingGrpTabViewModel_Inherit", resourceCulture);
            }
        }
        
        internal static string AssetTrackingGrpTabViewModel_Last {
            get {
                return ResourceManager.GetString("AssetTrackingGrpTabViewModel_Last", resourceCulture);
            }
        }
        
        /// <summary>
        /// Mon is one of seven weekday keys under this prefix. Each is read with its own GetString
        /// call, so a culture switch affects them all only when each is read again.
        /// </summary>
        internal static string AssetTrackingGrpTabViewModel_Mon {
            get {
                return ResourceManager.GetString("AssetTrackingGrpTabViewModel_Mon", resourceCulture);
            }
        }
        
        /// <summary>
        /// Monthly is one of three schedule words with separate keys. No enum or index links them
        /// in this class.
        /// </summary>
        internal static string AssetTrackingGrpTabViewModel_Monthly {
            get {
                return ResourceManager.GetString("AssetTrackingGrpTabViewModel_Monthly", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key keeps the spelling Occurance, as does AVGrpTabViewModel_Occurance. The resource
        /// entries must use that same spelling for either lookup to find its text.
        /// </summary>
        internal static string AssetTrackingGrpTabViewModel_Occurance {
            get {
                return ResourceManager.GetString("AssetTrackingGrpTabViewModel_Occurance", resourceCulture);
            }
        }
        
        /// <summary>
        /// OfTheMonth is a standalone entry. Joining it with First, Last or a weekday happens
        /// outside this getter.
        /// </summary>
        internal static string AssetTrackingGrpTabViewModel_OfTheMonth {
            get {
                return ResourceManager.GetString("AssetTrackingGrpTabViewModel_OfTheMonth", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key PolicyInheritedForGrp differs by spelling from
        /// AVGrpTabViewModel_PoliyInheritedForGrp, so the two are never the same entry, whatever
        /// their text.
        /// </summary>
        internal static string AssetTrackingGrpTabViewModel_PolicyInheritedForGrp {
            get {
                return ResourceManager.GetString("AssetTrackingGrpTabViewModel_PolicyInheritedForGrp", resourceCulture);
            }
        }
        
        /// <summary>
        /// RunScanImmediate only returns text. The getter starts nothing, and reading it has no
        /// effect beyond the lookup.
        /// </summary>
        internal static string AssetTrackingGrpTabViewModel_RunScanImmediate {
            get {
                return ResourceManager.GetString("AssetTrackingGrpTabViewModel_RunScanImmediate", resourceCulture);
            }
        }
        
        internal static string AssetTrackingGrpTabViewModel_Sat {
            get {
                return ResourceManager.GetString("AssetTrackingGrpTabViewModel_Sat", resourceCulture);
            }
        }
        
        /// <summary>
        /// ScheduleScanning and ScheduleScanningDescription are a title-and-body pair by name only.
        /// Each is fetched separately.
        /// </summary>
        internal static string AssetTrackingGrpTabViewModel_ScheduleScanning {
            get {
                return ResourceManager.GetString("AssetTrackingGrpTabViewModel_ScheduleScanning", resourceCulture);
            }
        }
        
        internal static string AssetTrackingGrpTabViewModel_ScheduleScanningDescription {
            get {
                return ResourceManager.GetString("AssetTrackingGrpTabViewModel_ScheduleScanningDescription", resourceCulture);
            }
        }
        
        internal static string AssetTrackingGrpTabViewModel_Sun {
            get {
                return ResourceManager.GetString("AssetTrackingGrpTabViewModel_Sun", resourceCulture);
            }
        }
        
        internal static string AssetTrackingGrpTabViewModel_Thu {
            get {
                return ResourceManager.GetString("AssetTrackingGrpTabViewModel_Thu", resourceCulture);
            }
        }
        
        /// <summary>
        /// Time is a label key. No time value or format is produced here.
        /// </summary>
        internal static string AssetTrackingGrpTabViewModel_Time {
            get {
                return ResourceManager.GetString("AssetTrackingGrpTabViewModel_Time", resourceCulture);
            }
        }
        
        internal static string AssetTrackingGrpTabViewModel_Tue {
            get {
                return ResourceManager.GetString("AssetTrackingGrpTabViewModel_Tue", resourceCulture);
            }
        }
        
        internal static string AssetTrackingGrpTabViewModel_Wed {
            get {
                return ResourceManager.GetString("AssetTrackingGrpTabViewModel_Wed", resourceCulture);
            }
        }
        
        /// <summary>
        /// Weekly completes the Daily, Weekly, Monthly trio under this prefix. Each of the three
        /// keys must be present for every culture the resources cover.
        /// </summary>
        internal static string AssetTrackingGrpTabViewModel_Weekly {
            get {
                return ResourceManager.GetString("AssetTrackingGrpTabViewModel_Weekly", resourceCulture);
            }
        }
        
        /// <summary>
        /// From here the keys use the AssignRoleViewModel_ prefix. The Btn, Lbl and Txt parts are
        /// simply part of each key string.
        /// </summary>
        internal static string AssignRoleViewModel_BtnAddOpRole {
            get {
                return ResourceManager.GetString("AssignRoleViewModel_BtnAddOpRole", resourceCulture);
            }
        }
        
        /// <summary>
        /// LblAppliesTo is returned unchanged. Any value that follows it in a layout is not part of
        /// this entry.
        /// </summary>
        internal static string AssignRoleViewModel_LblAppliesTo {
            get {
                return ResourceManager.GetString("AssignRoleViewModel_LblAppliesTo", resourceCulture);
            }
        }
        
        /// <summary>
        /// LblOpsRole and LblPlatRole are separate keys, and BtnAddOpRole is a third. None reads
        /// another's entry.
        /// </summary>
        internal static string AssignRoleViewModel_LblOpsRole {
            get {
                return ResourceManager.GetString("AssignRoleViewModel_LblOpsRole", resourceCulture);
            }
        }
        
        internal static string AssignRoleViewModel_LblPlatRole {
            get {
                return ResourceManager.GetString("AssignRoleViewModel_LblPlatRole", resourceCulture);
            }
        }
        
        /// <summary>
        /// LblUsrGrp and TxtUsrGrpEmptyMsg are different entries. Which of them is shown for an
        /// empty group is not chosen here.
        /// </summary>
        internal static string AssignRoleViewModel_LblUsrGrp {
            get {
                return ResourceManager.GetString("AssignRoleViewModel_LblUsrGrp", resourceCulture);
            }
        }
        
        /// <summary>
        /// PathToFldr is a lookup of label text only. No path is built or checked in this class.
        /// </summary>
        internal static string AssignRoleViewModel_PathToFldr {
            get {
                return ResourceManager.GetString("AssignRoleViewModel_PathToFldr", resourceCulture);
            }
        }
        
        /// <summary>
        /// PlatRoleOptFullAccess and PlatRoleOptReadOnly are two option keys. This class keeps no
        /// mapping from these texts to role values.
        /// </summary>
        internal static string AssignRoleViewModel_PlatRoleOptFullAccess {
            get {
                return ResourceManager.GetString("AssignRoleViewModel_PlatRoleOptFullAccess", resourceCulture);
            }
        }
        
        internal static string AssignRoleViewModel_PlatRoleOptReadOnly {
            get {
                return ResourceManager.GetString("AssignRoleViewModel_PlatRoleOptReadOnly", resourceCulture);
            }
        }
        
        /// <summary>
        /// Title under this prefix is unrelated to any other title key, such as
        /// AutoUpdateModel_ProgressTitle.
        /// </summary>
        internal static string AssignRoleViewModel_Title {
            get {
                return ResourceManager.GetString("AssignRoleViewModel_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The empty-message text comes only from this key. This class never returns a fallback
        /// text or substitutes another entry.
        /// </summary>
        internal static string AssignRoleViewModel_TxtUsrGrpEmptyMsg {
            get {
                return ResourceManager.GetString("AssignRoleViewModel_TxtUsrGrpEmptyMsg", resourceCulture);
            }
        }
        
        /// <summary>
        /// The ATServicePageModel_ prefix starts with capital AT. It is a different string from
        /// AssetTrackingGrpTabViewModel_, so keys with matching suffixes under the two prefixes
        /// stay separate.
        /// </summary>
        internal static string ATServicePageModel_Enable {
            get {
                return ResourceManager.GetString("ATServicePageModel_Enable", resourceCulture);
            }
        }
        
        internal static string ATServicePageModel_GeneralSettingsDesc {
            get {
                return ResourceManager.GetString("ATServicePageModel_GeneralSettingsDesc", resourceCulture);
            }
        }
        
        /// <summary>
        /// GeneralSettingsHead here and AVGrpTabViewModel_GeneralSettings end differently. They are
        /// not interchangeable keys.
        /// </summary>
        internal static string ATServicePageModel_GeneralSettingsHead {
            get {
                return ResourceManager.GetString("ATServicePageModel_GeneralSettingsHead", resourceCulture);
            }
        }
        
        /// <summary>
        /// PolicyActiveGroupsDesc is a single entry. Any group list or count shown with it is
        /// supplied elsewhere.
        /// </summary>
        internal static string ATServicePageModel_PolicyActiveGroupsDesc {
            get {
                return ResourceManager.GetString("ATServicePageModel_PolicyActiveGroupsDesc", resourceCulture);
            }
        }
        
        /// <summary>
        /// The AutoUpdateModel_ keys are read the same way as all the others. The footer text is
        /// whatever the resource entry holds for the current resourceCulture.
        /// </summary>
        internal static string AutoUpdateModel_FooterCopyright {
            get {
                return ResourceManager.GetString("AutoUpdateModel_FooterCopyright", resourceCulture);
            }
        }
        
        /// <summary>
        /// ProgressDetail and ProgressTitle are separate lookups. If either entry holds
        /// placeholders, they are not filled in here.
        /// </summary>
        internal static string AutoUpdateModel_ProgressDetail {
            get {
                return ResourceManager.GetString("AutoUpdateModel_ProgressDetail", resourceCulture);
            }
        }
        
        internal static string AutoUpdateModel_ProgressTitle {
            get {
                return ResourceManager.GetString("AutoUpdateModel_ProgressTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// In the AV_Action_ keys the extra underscore is just part of the literal. GetString
        /// matches the whole key and does not split it.
        /// </summary>
        internal static string AV_Action_DeleteThreat {
            get {
                return ResourceManager.GetString("AV_Action_DeleteThreat", resourceCulture);
            }
        }
        
        /// <summary>
        /// RescanThreat here is separate from AntiVirusDashboardPageModel_RescanThreatHint. Each
        /// must exist under its own name.
        /// </summary>
        internal static string AV_Action_RescanThreat {
            get {
                return ResourceManager.GetString("AV_Action_RescanThreat", resourceCulture);
            }
        }
        
        /// <summary>
        /// RestoreFile is the only AV_Action_ key without Threat in its name. It is matched exactly
        /// like the other two.
        /// </summary>
        internal static string AV_Action_RestoreFile {
            get {
                return ResourceManager.GetString("AV_Action_RestoreFile", resourceCulture);
            }
        }
        
        /// <summary>
        /// From here to the end the keys use the AVGrpTabViewModel_ prefix. It holds the most
        /// entries in this part of the class, and each one is still an independent lookup.
        /// </summary>
        internal static string AVGrpTabViewModel_ActionOnThreatDetected {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_ActionOnThreatDetected", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_ActiveProtection {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_ActiveProtection", resourceCulture);
            }
        }
        
        /// <summary>
        /// AddFileFolder, AdditionalAntivirusSettings and AddRecipients share a start but not a
        /// key. A lookup for one never returns another.
        /// </summary>
        internal static string AVGrpTabViewModel_AddFileFolder {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_AddFileFolder", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_AdditionalAntivirusSettings {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_AdditionalAntivirusSettings", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Description entry pairs with AdditionalAntivirusSettings by name only. Each needs
        /// its own resource entry.
        /// </summary>
        internal static string AVGrpTabViewModel_AdditionalAntivirusSettingsDescription {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_AdditionalAntivirusSettingsDescription", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_AddRecipients {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_AddRecipients", resourceCulture);
            }
        }
        
        /// <summary>
        /// AdvancedSettings is a label lookup. Nothing here shows or hides settings based on it.
        /// </summary>
        internal static string AVGrpTabViewModel_AdvancedSettings {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_AdvancedSettings", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_Alerts {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_Alerts", resourceCulture);
            }
        }
        
        /// <summary>
        /// AllFiles and AllFilesToolTip are two keys. The same split appears for FilesByExt and
        /// FilesByFormat, giving six entries in those three pairs.
        /// </summary>
        internal static string AVGrpTabViewModel_AllFiles {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_AllFiles", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_AllFilesToolTip {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_AllFilesToolTip", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_Archives {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_Archives", resourceCulture);
            }
        }
        
        /// <summary>
        /// BatteryPower is plain text. No power state is checked in this getter.
        /// </summary>
        internal static string AVGrpTabViewModel_BatteryPower {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_BatteryPower", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_BlockedFile {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_BlockedFile", resourceCulture);
            }
        }
        
        /// <summary>
        /// CheckForUpdates and CheckForUpdatesHours are separate entries. No hour count is stored
        /// or formatted here.
        /// </summary>
        internal static string AVGrpTabViewModel_CheckForUpdates {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_CheckForUpdates", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_CheckForUpdatesHours {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_CheckForUpdatesHours", resourceCulture);
            }
        }
        
        /// <summary>
        /// Comment and CommentDesc follow the same pattern, with two keys and two lookups.
        /// </summary>
        internal static string AVGrpTabViewModel_Comment {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_Comment", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_CommentDesc {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_CommentDesc", resourceCulture);
            }
        }
        
        /// <summary>
        /// Custom, High, Low and Medium each have a matching SecLvlDesc and SecLvlInfo key.
        /// Together with the four level names, that gives twelve security-level entries under this
        /// prefix.
        /// </summary>
        internal static string AVGrpTabViewModel_Custom {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_Custom", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_CustomList {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_CustomList", resourceCulture);
            }
        }
        
        /// <summary>
        /// CustomSecLvlDesc and CustomSecLvlInfo do not fall back to each other. A missing one is
        /// not filled from its partner.
        /// </summary>
        internal static string AVGrpTabViewModel_CustomSecLvlDesc {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_CustomSecLvlDesc", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_CustomSecLvlInfo {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_CustomSecLvlInfo", resourceCulture);
            }
        }
        
        /// <summary>
        /// DeepScan, LightScan and MediumScan are separate from the High, Low and Medium level
        /// keys. Nothing here maps scan depth to level.
        /// </summary>
        internal static string AVGrpTabViewModel_DeepScan {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_DeepScan", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_Delete {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_Delete", resourceCulture);
            }
        }
        
        /// <summary>
        /// DelOnDisinfectFail, Disinfect and Delete are three independent entries. No action is
        /// taken by reading any of them.
        /// </summary>
        internal static string AVGrpTabViewModel_DelOnDisinfectFail {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_DelOnDisinfectFail", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_Disinfect {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_Disinfect", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_Edit {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_Edit", resourceCulture);
            }
        }
        
        /// <summary>
        /// Edit and EditExclusion are separate keys, so the shorter text is not reused inside the
        /// longer one.
        /// </summary>
        internal static string AVGrpTabViewModel_EditExclusion {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_EditExclusion", resourceCulture);
            }
        }
        
        /// <summary>
        /// EmbeddedOLEObjects uses the key exactly as spelled, including the capital letters.
        /// </summary>
        internal static string AVGrpTabViewModel_EmbeddedOLEObjects {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_EmbeddedOLEObjects", resourceCulture);
            }
        }
        
        /// <summary>
        /// EnableAdvDisinfection and its Description entry are fetched separately, as are
        /// EnableSelfDefense and its Description.
        /// </summary>
        internal static string AVGrpTabViewModel_EnableAdvDisinfection {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_EnableAdvDisinfection", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_EnableAdvDisinfectionDescription {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_EnableAdvDisinfectionDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// EnableForPolicy here differs from AssetTrackingGrpTabViewModel_EnableATForPolicy, so the
        /// two texts can be maintained apart.
        /// </summary>
        internal static string AVGrpTabViewModel_EnableForPolicy {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_EnableForPolicy", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_EnableSelfDefense {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_EnableSelfDefense", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_EnableSelfDefenseDescription {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_EnableSelfDefenseDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// ExclusionList, ExclusionListDescription and NoExclusionList are three lookups. Choosing
        /// between the list and the empty text happens outside this class.
        /// </summary>
        internal static string AVGrpTabViewModel_ExclusionList {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_ExclusionList", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_ExclusionListDescription {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_ExclusionListDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// ExportList and ExportPolicy are separate keys, and ImportList and ImportPolicy further
        /// down mirror them. The four are linked only by their names.
        /// </summary>
        internal static string AVGrpTabViewModel_ExportList {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_ExportList", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_ExportPolicy {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_ExportPolicy", resourceCulture);
            }
        }
        
        /// <summary>
        /// FileFolderPath and FileOrFolder are label texts. No path handling happens in these
        /// getters.
        /// </summary>
        internal static string AVGrpTabViewModel_FileFolderPath {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_FileFolderPath", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_FileOrFolder {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_FileOrFolder", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_FilesByExt {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_FilesByExt", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_FilesByExtToolTip {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_FilesByExtToolTip", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_FilesByFormat {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_FilesByFormat", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_FilesByFormatToolTip {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_FilesByFormatToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// FileTypeToScan is the heading key, separate from the AllFiles, FilesByExt and
        /// FilesByFormat option keys.
        /// </summary>
        internal static string AVGrpTabViewModel_FileTypeToScan {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_FileTypeToScan", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_FullScan {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_FullScan", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_GeneralSettings {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_GeneralSettings", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_GeneralSettingsDesc {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_GeneralSettingsDesc", resourceCulture);
            }
        }
        
        /// <summary>
        /// GlobalList, GlobalListExclLocation and GlobalListTitle are three keys. CustomList above
        /// is a fourth, unrelated to them.
        /// </summary>
        internal static string AVGrpTabViewModel_GlobalList {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_GlobalList", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_GlobalListExclLocation {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_GlobalListExclLocation", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_GlobalListTitle {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_GlobalListTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// HeuristicAnalysis is returned as stored, with no other processing in this getter.
        /// </summary>
        internal static string AVGrpTabViewModel_HeuristicAnalysis {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_HeuristicAnalysis", resourceCulture);
            }
        }
        
        /// <summary>
        /// Compare with AntiVirusDashboardPageModel_High. The two reads name different entries, so
        /// the same culture can produce different text for each.
        /// </summary>
        internal static string AVGrpTabViewModel_High {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_High", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_HighSecLvlDesc {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_HighSecLvlDesc", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_HighSecLvlInfo {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_HighSecLvlInfo", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_ImportList {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_ImportList", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_ImportPolicy {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_ImportPolicy", resourceCulture);
            }
        }
        
        /// <summary>
        /// Inherit under this prefix and AssetTrackingGrpTabViewModel_Inherit are looked up
        /// independently.
        /// </summary>
        internal static string AVGrpTabViewModel_Inherit {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_Inherit", resourceCulture);
            }
        }
        
        /// <summary>
        /// InstallationPackages is a single label entry, separate from
        /// AntiVirusDashboardPageModel_Install.
        /// </summary>
        internal static string AVGrpTabViewModel_InstallationPackages {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_InstallationPackages", resourceCulture);
            }
        }
        
        /// <summary>
        /// InvalidRecipients is text only. No recipient checking takes place in this class.
        /// </summary>
        internal static string AVGrpTabViewModel_InvalidRecipients {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_InvalidRecipients", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_LightScan {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_LightScan", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_Low {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_Low", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_LowSecLvlDesc {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_LowSecLvlDesc", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_LowSecLvlInfo {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_LowSecLvlInfo", resourceCulture);
            }
        }
        
        /// <summary>
        /// MaxQuarantineSize and MaxRetentionDays return strings. Any numeric limit or unit belongs
        /// to the code that reads them, not to these getters.
        /// </summary>
        internal static string AVGrpTabViewModel_MaxQuarantineSize {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_MaxQuarantineSize", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_MaxRetentionDays {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_MaxRetentionDays", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_Medium {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_Medium", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_MediumScan {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_MediumScan", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_MediumSecLvlDesc {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_MediumSecLvlDesc", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_MediumSecLvlInfo {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_MediumSecLvlInfo", resourceCulture);
            }
        }
        
        /// <summary>
        /// Name is a short key under this prefix. Its full key string is AVGrpTabViewModel_Name,
        /// which is all that GetString sees.
        /// </summary>
        internal static string AVGrpTabViewModel_Name {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_Name", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_NoExclusionList {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_NoExclusionList", resourceCulture);
            }
        }
        
        /// <summary>
        /// Notifications and NotificationsDescriptions are two keys. The second ends in a plural,
        /// and the resource entry must match it.
        /// </summary>
        internal static string AVGrpTabViewModel_Notifications {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_Notifications", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_NotificationsDescriptions {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_NotificationsDescriptions", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_Occurance {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_Occurance", resourceCulture);
            }
        }
        
        /// <summary>
        /// Off is a standalone entry. It is not derived from any enable key.
        /// </summary>
        internal static string AVGrpTabViewModel_Off {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_Off", resourceCulture);
            }
        }
        
        /// <summary>
        /// The seven OtherAVSolutions keys (the bare name plus Description, NoResults, Product,
        /// Search, Summary and Vendor) are each independent. Removing one leaves the others'
        /// lookups unchanged.
        /// </summary>
        internal static string AVGrpTabViewModel_OtherAVSolutions {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_OtherAVSolutions", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_OtherAVSolutionsDescription {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_OtherAVSolutionsDescription", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_OtherAVSolutionsNoResults {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_OtherAVSolutionsNoResults", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_OtherAVSolutionsProduct {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_OtherAVSolutionsProduct", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_OtherAVSolutionsSearch {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_OtherAVSolutionsSearch", resourceCulture);
            }
        }
        
        /// <summary>
        /// If the Summary entry holds placeholders, filling them in is left to the caller, since
        /// the value is returned as stored.
        /// </summary>
        internal static string AVGrpTabViewModel_OtherAVSolutionsSummary {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_OtherAVSolutionsSummary", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_OtherAVSolutionsVendor {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_OtherAVSolutionsVendor", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key is spelled PeformIdleScan, and the resource entry must carry that exact spelling
        /// for the lookup to find it.
        /// </summary>
        internal static string AVGrpTabViewModel_PeformIdleScan {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_PeformIdleScan", resourceCulture);
            }
        }
        
        internal static string AVGrpTabViewModel_Policy {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_Policy", resourceCulture);
            }
        }
        
        /// <summary>
        /// The spelling PoliyInheritedForGrp is part of the key. Correcting it here without
        /// renaming the resource entry would send the lookup to a name the resource data does not
        /// contain.
        /// </summary>
        internal static string AVGrpTabViewModel_PoliyInheritedForGrp {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_PoliyInheritedForGrp", resourceCulture);
            }
        }
        
        /// <summary>
        /// Quarantine is the last entry in this part of the class. Like every other property here,
        /// it passes its literal key and resourceCulture to GetString on each read.
        /// </summary>
        internal static string AVGrpTabViewModel_Quarantine {
            get {
                return ResourceManager.GetString("AVGrpTabViewModel_Quarantine", resourceCulture);
            }
        }
    }
}
