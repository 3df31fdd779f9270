/*
 * Holds the strings for an antivirus group-policy tab, grouped by blank lines into general
 * settings, scan settings, active protection, other antivirus solutions, notifications,
 * quarantine, additional settings and exclusion lists. The class has no constructor or logic:
 * every property is an auto-property that stays null until assigned, and nothing ties related
 * pairs such as a heading and its description together. Because each property is public, its name
 * is part of the type's contract, including spellings like PoliyInheritedForGrp and Occurance, and
 * renaming one breaks every reference to it.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Group.Policies.Page
{
    [ExcludeFromCodeCoverage]
    public class AVGrpTabViewModel : LocalizableModel
    {
        public String GeneralSettings { get; set; }
        public String GeneralSettingsDesc { get; set; }
        public String Policy { get; set; }
        public String EnableForPolicy { get; set; }
        public String Inherit { get; set; }
        /// <summary>
        /// Spelled PoliyInheritedForGrp here, in ECGroupTabViewModel and in
        /// PatchMgmtGrpTabViewModel, but PolicyInheritedForGrp in AssetTrackingGrpTabViewModel, so
        /// code that reads these classes by member name needs each class's own spelling.
        /// </summary>
        public String PoliyInheritedForGrp { get; set; }
        public String ImportPolicy { get; set; }
        public String ExportPolicy { get; set; }

        public String ScanSettings { get; set; }
        public String ScanSettingsDescription { get; set; }
        public String SelectObjDetected { get; set; }

        /// <summary>
        /// These three category headers are declared apart from the eight ScanSettTable_ headers
        /// below, and the class itself records no link between a row header and its category.
        /// </summary>
        public String ScanSettTableCat_Malware_Header { get; set; }
        public String ScanSettTableCat_Adware_Header { get; set; }
        public String ScanSettTableCat_Compressed_Header { get; set; }

        public String ScanSettTable_Viruses_Header { get; set; }
        public String ScanSettTable_Adware_Header { get; set; }
        public String ScanSettTable_Files_Header { get; set; }
        public String ScanSettTable_Trojan_Header { get; set; }
        public String ScanSettTable_Autodialers_Header { get; set; }
        public String ScanSettTable_MultipackedFiles_Header { get; set; }
        public String ScanSettTable_Tools_Header { get; set; }
        public String ScanSettTable_Others_Header { get; set; }
        public String ActionOnThreatDetected { get; set; }
        public String Disinfect { get; set; }
        public String DelOnDisinfectFail { get; set; }
        public String SecurityLev { get; set; }
        /// <summary>
        /// High, Medium, Low and Custom each have a matching SecLvlDesc and SecLvlInfo string
        /// below; a new level would need all three properties to keep that pattern.
        /// </summary>
        public String High { get; set; }
        public String Medium { get; set; }
        public String Low { get; set; }
        public String Custom { get; set; }
        public String HighSecLvlDesc { get; set; }
        public String HighSecLvlInfo { get; set; }
        public String MediumSecLvlDesc { get; set; }
        public String MediumSecLvlInfo { get; set; }
        public String LowSecLvlDesc { get; set; }
        public String LowSecLvlInfo { get; set; }
        public String CustomSecLvlDesc { get; set; }
        public String CustomSecLvlInfo { get; set; }
        public String AdvancedSettings { get; set; }
        public String FileTypeToScan { get; set; }
        /// <summary>
        /// Each of the three file-type choices has a ToolTip companion declared right after it.
        /// </summary>
        public String AllFiles { get; set; }
        public String AllFilesToolTip { get; set; }
        public String FilesByFormat { get; set; }
        public String FilesByFormatToolTip { get; set; }
        public String FilesByExt { get; set; }
        public String FilesByExtToolTip { get; set; }
        public String HeuristicAnalysis { get; set; }
        public String DeepScan { get; set; }
        public String MediumScan { get; set; }
        public String LightScan { get; set; }
        public String Off { get; set; }
        public String ScanCompundFiles { get; set; }
        public String Archives { get; set; }
        public String InstallationPackages { get; set; }
        public String EmbeddedOLEObjects { get; set; }
        public String ScanActivity { get; set; }
        public String ScanActivityDescription { get; set; }
        public String ScanProfiles { get; set; }
        public String Name { get; set; }
        public String Occurance { get; set; }

        public String ActiveProtection { get; set; }
        public String Realtime { get; set; }
        public String QuickScan { get; set; }
        public String FullScan { get; set; }
        public String OtherAVSolutions { get; set; }
        public String OtherAVSolutionsDescription { get; set; }

        public String OtherAVSolutionsSummary { get; set; }
        public String OtherAVSolutionsSearch { get; set; }
        public String OtherAVSolutionsProduct { get; set; }
        public String OtherAVSolutionsVendor { get; set; }
        public String OtherAVSolutionsNoResults { get; set; }



        public String Notifications { get; set; }
        public String NotificationsDescriptions { get; set; }
        public String Alerts { get; set; }
        public String QuarantinedAdded { get; set; }
        public String UnprocessedFile { get; set; }
        public String BlockedFile { get; set; }
        public String UsersHaveAccess { get; set; }
        public String AddRecipients { get; set; }
        public String InvalidRecipients { get; set; }
        public String Quarantine { get; set; }
        public String QuarantineDescription { get; set; }
        public String QuarantineRescan { get; set; }
        public String QuarantineDeleted { get; set; }
        /// <summary>
        /// MaxRetentionDays and MaxQuarantineSize sit beside QuarantineDays and QuarantineGB, but
        /// only text is held here; no retention or size number is stored in this class.
        /// </summary>
        public String MaxRetentionDays { get; set; }
        public String QuarantineDays { get; set; }
        public String MaxQuarantineSize { get; set; }
        public String QuarantineGB { get; set; }
        public String AdditionalAntivirusSettings { get; set; }
        public String AdditionalAntivirusSettingsDescription { get; set; }
        public String PeformIdleScan { get; set; }
        public String EnableSelfDefense { get; set; }
        public String EnableSelfDefenseDescription { get; set; }
        public String EnableAdvDisinfection { get; set; }
        public String EnableAdvDisinfectionDescription { get; set; }
        public String BatteryPower { get; set; }
        public String ShowTrayIcon { get; set; }
        public String CheckForUpdates { get; set; }
        public String CheckForUpdatesHours { get; set; }

        /// <summary>
        /// The exclusion-list strings from here on are in alphabetical order, which makes a missing
        /// or duplicate name easy to spot when one is added.
        /// </summary>
        public String AddFileFolder { get; set; }
        public String Comment { get; set; }
        public String CommentDesc { get; set; }
        public String CustomList { get; set; }
        public String Delete { get; set; }
        public String Edit { get; set; }
        public String EditExclusion { get; set; }
        public String ExclusionList { get; set; }
        public String ExclusionListDescription { get; set; }
        public String ExportList { get; set; }
        public String FileFolderPath { get; set; }
        public String FileOrFolder { get; set; }
        public String GlobalList { get; set; }
        public String GlobalListExclLocation { get; set; }
        public String GlobalListTitle { get; set; }
        public String ImportList { get; set; }
        public String NoExclusionList { get; set; }
        public String SelectExclusionListToUse { get; set; }
    }
}
