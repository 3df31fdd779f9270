/*
 * Plain data types for an antivirus policy and its path exclusions, supplied by the host through
 * OnGetAntivirusSettings. AntivirusAgent copies an instance field by field into the protobuf
 * policy. The Flags enums become uint bit masks and the other enums are cast by number, so the
 * member values here must match the agent's numbering.
 */
using System;
using System.Collections.Generic;

namespace AgentFramework
{
    /// <summary>
    /// Each exclusion is copied to the protobuf policy with all three fields unchanged.
    /// </summary>
    public class AntivirusExclusion
    {
        public string path;
        public bool includeSubfolder;
        public string objName;
    }

    public class AntivirusSettingsPolicy
    {
        /// <summary>
        /// Members are single bits that can be combined: MaliciousTools | Other is 0x9, and None is
        /// an empty mask.
        /// </summary>
        [Flags]
        public enum DetectedObjects
        {
            None = 0x0000,
            MaliciousTools = 0x0001,
            AdWare = 0x0002,
            AutoDialers = 0x0004,
            Other = 0x0008,
            PackedFiles = 0x0010,
            MultiPackedFiles = 0x0020
        }

        /// <summary>
        /// Sanitize | Delete gives 0x3 with both bits set.
        /// </summary>
        [Flags]
        public enum DetectionAction
        {
            None = 0x0000,
            Sanitize = 0x0001,
            Delete = 0x0002,
        }

        public enum SecurityLevel
        {
            Custom = 0,
            Low = 1,
            Medium = 2,
            High = 3
        }

        public enum FileScanType
        {
            AllFiles = 0,
            FilesScanedByFormat = 1,
            FilesScanedByExtension = 2
        }

        public enum Heuristic
        {
            Off = 0,
            Light = 1,
            Medium = 2,
            Deep = 3
        }

        /// <summary>
        /// Bits combine the same way, so Archives | Ole is sent as 5.
        /// </summary>
        [Flags]
        public enum CompoundScanning
        {
            None = 0x0000,
            Archives = 0x0001,
            InstallPackages = 0x0002,
            Ole = 0x0004
        }

        public enum ScanMode
        {
            SmartMode = 0,
            OnAccessAndModification = 1,
            OnAccessOnly = 2,
            OnExecution = 3
        }

        /// <summary>
        /// Drive kinds combine as bits; HardDrives | NetworkDrives is 6.
        /// </summary>
        [Flags]
        public enum ProtectionScope
        {
            None = 0x0000,
            RemovableDrives = 0x0001,
            HardDrives = 0x0002,
            NetworkDrives = 0x0004
        }

        /// <summary>
        /// Each set bit selects one notification kind; all four together are 0xF.
        /// </summary>
        [Flags]
        public enum Notification
        {
            None = 0x0000,
            UnprocessedFiles = 0x0001,
            BackupItemsFound = 0x0002,
            QuarantinedItems = 0x0004,
            BlockedFile = 0x0008,
        }

        public DetectedObjects detectedObjects;
        public DetectionAction detectionActions;
        public SecurityLevel securityLevel;
        public FileScanType fileScanType;
        public Heuristic heuristic;
        public CompoundScanning compoundScanning;
        public ScanMode scanMode;
        public ProtectionScope protectionScope;
        public Notification notifications;
        public bool realTimeProtection;
        public bool idleScan;
        public bool selfDefense;
        public bool advancedDisinfection;
        public bool conserveBattery;
        public bool showTrayIcon;
        public uint  checkUpdateIntervalHours;
        public bool quarantineRestartAfterUpdate;
        public uint quarantineStoreSpanDays;
        public uint quarantineStoreSizeMB;
        /// <summary>
        /// Each entry becomes one protobuf exclusion, in the same order, when the policy is
        /// converted.
        /// </summary>
        public List<AntivirusExclusion> exclusionList;
    }
}
