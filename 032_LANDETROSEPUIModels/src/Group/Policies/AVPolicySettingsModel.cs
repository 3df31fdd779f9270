using LANDETRO.SEP.UI.Models.Services;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// The model to represent the Antivirus policy settings
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class AVPolicySettingsModel : BaseReturnModel
    {
        /// <summary>
        /// Default constructor for the AV policy
        /// </summary>
        public AVPolicySettingsModel()
        {
            // Every scan category starts off, so ScanAllMalware, ScanAllSpyware and
            // ScanAllCompressed all start false.
            ScanViruses = false;
            ScanTrojans = false;
            ScanTools = false;
            ScanAdware = false;
            ScanAutodialers = false;
            ScanOthers = false;
            ScanFiles = false;
            ScanMultipacked = false;
            RegisterTrial = false;
            // Lists start empty so callers can add or enumerate without null checks.
            ChildGroupGuids = new List<String>();
            // New policies default to the High security level.
            SecurityLevel = SecurityLevelEnumModel.High;
            GlobalExclusionList = new List<ExclusionListModel>();
            CustomExclusionList = new List<ExclusionListModel>();
            ThirdPartyAntiviruses = new List<ThirdPartyAntivirusModel>();
            AlertRecipients = new List<string>();
            // Only the active protection profile is created here; the quick and full scan
            // schedules start null.
            ScanProfileActiveProtection = new ActiveProtectionModel();
        }

        /// <summary>
        /// If user is allowed to modify the current policy 
        /// </summary>
        public Boolean UserAllowedToModify { get; set; }

        /// <summary>
        /// If user is allowed to disable the current policy
        /// </summary>
        public Boolean UserAllowedToDisable { get; set; }

        /// <summary>
        /// If the user is allowed to define exceptions on the current policy
        /// </summary>
        public Boolean UserAllowedToDefineExceptions { get; set; }

        /// <summary>
        /// The group identifier for the current group
        /// </summary>
        public String GroupGuid { get; set; }

        /// <summary>
        /// The identifier of this policy
        /// </summary>
        public String Guid { get; set; }

        /// <summary>
        /// The name of this policy
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// The service type of this policy
        /// </summary>
        public String ServiceType { get; set; }

        /// <summary>
        /// If this policy is enabled or not
        /// </summary>
        public Boolean Enabled { get; set; }

        /// <summary>
        /// Whether the AV service itself is enabled, kept apart from the policy's own Enabled flag.
        /// </summary>
        public Boolean ServiceEnabled { get; set; }

        /// <summary>
        /// If this policy represents a trial version of the AV
        /// </summary>
        public Boolean RegisterTrial { get; set; }

        /// <summary>
        /// If the policy can be applied to all child groups
        /// </summary>
        public Boolean ApplyGroupPolicyEnabledToChildren { get; set; }

        /// <summary>
        /// The service license status of this policy
        /// </summary>
        public ServiceLicenseStatusEnumModel ServiceLicenseStatus { get; set; }

        /// <summary>
        /// The list of child groups that can have this policy enabled
        /// </summary>
        public List<String> ChildGroupGuids { get; set; }

        /// <summary>
        /// If this policy is inheriting its settings from its parent
        /// </summary>
        public Boolean InheritFromParent { get; set; }

        /// <summary>
        /// The group identifier for the parent policy
        /// </summary>
        public String InheritFromParentGuid { get; set; }

        /// <summary>
        /// The name of the parent policy
        /// </summary>
        public String InheritFromParentName { get; set; }

        /// <summary>
        /// If this policy scans all types of malware
        /// </summary>
        public Boolean ScanAllMalware
        {
            get
            {
                // True only when all three malware flags are set; clearing any one makes it false.
                // It has no setter, so set the individual flags.
                return ScanViruses &&
                    ScanTrojans &&
                    ScanTools;
            }
        }

        /// <summary>
        /// If this policy scans for viruses
        /// </summary>
        public Boolean ScanViruses { get; set; }

        /// <summary>
        /// If this policy scans for trojans
        /// </summary>
        public Boolean ScanTrojans { get; set; }

        /// <summary>
        /// If this policy scans for tools
        /// </summary>
        public Boolean ScanTools { get; set; }

        /// <summary>
        /// If this policy scans all types of spyware
        /// </summary>
        public Boolean ScanAllSpyware
        {
            get
            {
                // True only when adware, autodialers and others are all scanned; read-only.
                return ScanAdware &&
                    ScanAutodialers &&
                    ScanOthers;
            }
        }

        /// <summary>
        /// If this policy scans for adware
        /// </summary>
        public Boolean ScanAdware { get; set; }

        /// <summary>
        /// If this policy scans for autodialers
        /// </summary>
        public Boolean ScanAutodialers { get; set; }

        /// <summary>
        /// If this policy scans for other
        /// </summary>
        public Boolean ScanOthers { get; set; }

        /// <summary>
        /// If this policy scans all compressed files
        /// </summary>
        public Boolean ScanAllCompressed
        {
            get
            {
                // True only when both files and multipacked scanning are on; read-only.
                return ScanFiles &&
                    ScanMultipacked;
            }
        }

        /// <summary>
        /// If this policy scans for files
        /// </summary>
        public Boolean ScanFiles { get; set; }

        /// <summary>
        /// If this policy scans for multipacked
        /// </summary>
        public Boolean ScanMultipacked { get; set; }

        /// <summary>
        /// Shows if the AV should disinfect the threats
        /// </summary>
        public Boolean Disinfect { get; set; }

        /// <summary>
        /// Shows if the AV should delete the threat if the AV can't disinfect it
        /// </summary>
        public Boolean DeleteIfDisinfectionFails { get; set; }

        /// <summary>
        /// The security level
        /// </summary>
        public SecurityLevelEnumModel SecurityLevel { get; set; }

        /// <summary>
        /// If this policy should scan for all file types
        /// </summary>
        public ScanFileTypeEnumModel ScanFileType { get; set; }

        /// <summary>
        /// The level of heuristic analysis for this policy
        /// </summary>
        public HeuristicAnalysisEnumModel HeuristicAnalysis { get; set; }

        /// <summary>
        /// If this policy should scan for archives
        /// </summary>
        public Boolean ScanArchives { get; set; }

        /// <summary>
        /// If this policy should scan for installations and packages
        /// </summary>
        public Boolean ScanInstallationsAndPackages { get; set; }

        /// <summary>
        /// If this policy should scan for embedded OLE objects
        /// </summary>
        public Boolean ScanEmbeddedOleObjects { get; set; }

        /// <summary>
        /// The Active Profile Protection for this policy
        /// </summary>
        public ActiveProtectionModel ScanProfileActiveProtection { get; set; }

        /// <summary>
        /// The Quick Scan schedule for this policy
        /// </summary>
        public ScheduleModel ScanProfileQuickScan { get; set; }

        /// <summary>
        /// The Full Scan schedule for this policy
        /// </summary>
        public ScheduleModel ScanProfileFullScan { get; set; }

        /// <summary>
        /// If this policy should perform an idle scan
        /// </summary>
        public Boolean PerformIdleScan { get; set; }

        /// <summary>
        /// Shows if the policy has the self defense enabled
        /// </summary>
        public Boolean EnableSelfDefense { get; set; }

        /// <summary>
        /// Shows if the policy has the the advanced disinfection enabled
        /// </summary>
        public Boolean EnableAdvancedDisinfection { get; set; }

        /// <summary>
        /// A True value indicates that the AV will turn off all scheduled tasks when the device is unplugged
        /// </summary>
        public Boolean DisableScheduledTasksOnBattery { get; set; }

        /// <summary>
        /// A True value indicates that the AV will show the tray icon
        /// </summary>
        public Boolean ShowTrayIcon { get; set; }

        /// <summary>
        /// Indicates if the AV needs to perform automatic checks for updates
        /// </summary>
        public Boolean CheckForUpdatesEvery { get; set; }

        /// <summary>
        /// The interval in hours that the AV will check for updates when CheckForUpdatesEvery is true
        /// </summary>
        public Int32 CheckForUpdatesEveryHourInterval { get; set; }

        /// <summary>
        /// The enum that indicates the type of exceptions that the AV will operate with
        /// </summary>
        public ExclusionListToUseEnumModel ExclusionListToUse { get; set; }

        /// <summary>
        /// The global exclusions for this policy
        /// </summary>
        public List<ExclusionListModel> GlobalExclusionList { get; set; }

        /// <summary>
        /// The custom exclusions for this policy
        /// </summary>
        public List<ExclusionListModel> CustomExclusionList { get; set; }

        /// <summary>
        /// Shows if the policy will allow the AV to rescan everything after an update
        /// </summary>
        public Boolean RescanAfterUpdate { get; set; }

        /// <summary>
        /// Shows if the policy wants to limit the quarantine by days
        /// </summary>
        public Boolean UseQuarantineDayLimit { get; set; }

        /// <summary>
        /// The maximum days the quarantine should keep the threats
        /// </summary>
        public Int32 QuarantineDayLimit { get; set; }

        /// <summary>
        /// Shows if the policy wants to limit the quarantine by size
        /// </summary>
        public Boolean UseQuarantineSizeLimit { get; set; }

        /// <summary>
        /// The maximum number of megabytes allowed for quarantine
        /// </summary>
        public Int32 QuarantineSizeLimit { get; set; }

        /// <summary>
        /// Shows if the policy wants to remove the third part antivirus products if the agent detects any
        /// </summary>
        public Boolean RemoveThirdParty { get; set; }

        /// <summary>
        /// The list of third part antivirus software that the AV is trying to remove in favour of this one
        /// </summary>
        public List<ThirdPartyAntivirusModel> ThirdPartyAntiviruses { get; set; }

        /// <summary>
        /// Shows if the policy wants to notify any users when this things happen
        /// </summary>
        public Boolean AlertsOn { get; set; }

        /// <summary>
        /// Per-event alert flags, which are used only while AlertsOn is set.
        /// </summary>
        public Boolean NotifyQuarantineAdded { get; set; }

        public Boolean NotifyUnprocessedFile { get; set; }

        public Boolean NotifyBlockedFile { get; set; }

        /// <summary>
        /// If the policy wants to notify all administrators from this product
        /// </summary>
        public Boolean NotifyUsersWithAccess { get; set; }

        /// <summary>
        /// The exact list of users that will be notified when such alerts are enabled
        /// </summary>
        public List<String> AlertRecipients { get; set; }
    }
}
