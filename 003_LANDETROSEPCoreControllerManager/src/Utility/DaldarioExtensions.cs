/*
 * Translates antivirus settings and events between two models: the console-side policy classes and
 * the settings, list and event types used on the agent side. ConvertToPolicySettings is the main
 * entry point. It fills each field of an AntivirusSettingsPolicy by calling the smaller converters
 * here: some OR boolean policy switches into flag enums, others map one enum to another, and those
 * throw on any value they do not list. ConvertToAntivirusEvent and the two ConvertListType
 * overloads go the other way, turning agent quarantine and backup list items into AntivirusEvent
 * records. The class keeps no state, so the methods can be called in any order.
 */
using AgentFramework;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ControllerManager.Base;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.ControllerManager.Utility
{
    /// <summary>
    /// Holds only static extension methods, so each converter is called on the source value itself,
    /// such as policy.ConvertScanMode().
    /// </summary>
    public static class DaldarioExtensions
    {
        /// <summary>
        /// A null list gives null, not an empty list, because of the ?. operator. Each entry keeps
        /// only its Path; includeSubfolder is forced to true and objName to an empty string. Only
        /// this overload is used by ConvertToPolicySettings below.
        /// </summary>
        public static List<AntivirusExclusion> ConvertExclusionList(this List<CustomExclusionEntry> entries)
        {
            return entries?.Select(e => new AntivirusExclusion
            {
                includeSubfolder = true,
                objName = string.Empty,
                path = e.Path
            }).ToList();
        }

        /// <summary>
        /// Same mapping as the overload above, for AntivirusExclusionEntry items: only Path is
        /// kept, includeSubfolder is true and objName is empty, and a null list gives null.
        /// </summary>
        public static List<AntivirusExclusion> ConvertExclusionList(this List<AntivirusExclusionEntry> entries)
        {
            return entries?.Select(e => new AntivirusExclusion
            {
                includeSubfolder = true,
                objName = string.Empty,
                path = e.Path
            }).ToList();
        }

        /// <summary>
        /// Builds one flag value from a list of per-threat switches. A null or empty list gives
        /// None.
        /// </summary>
        public static AntivirusSettingsPolicy.DetectedObjects ToDetectedObjects(this List<ThreatDetection> threatDetections)
        {
            var objects = AntivirusSettingsPolicy.DetectedObjects.None;

            if (threatDetections != null && threatDetections.Count > 0)
            {
                // Only look at those items set to TRUE
                foreach (var threatType in threatDetections.Where(det => det.Detect))
                {
                    // Flags are ORed together, so several entries add up. For example, Adware and
                    // PackedFiles with Detect true give AdWare | PackedFiles, and a TrojanPrograms
                    // entry adds None and changes nothing. An exception from ConvertThreatType
                    // ends the whole loop.
                    objects |= threatType.ThreatType.ConvertThreatType();
                }
            }

            return objects;
        }

        /// <summary>
        /// Maps one console threat type to a single detected-object flag; ToDetectedObjects is the
        /// only caller.
        /// </summary>
        private static AntivirusSettingsPolicy.DetectedObjects ConvertThreatType(this ThreatType type)
        {
            switch (type)
            {
                case ThreatType.Adware: return AntivirusSettingsPolicy.DetectedObjects.AdWare;
                case ThreatType.Autodialers: return AntivirusSettingsPolicy.DetectedObjects.AutoDialers;
                // MaliciousTools and FilesThatMayCauseHarm both map to MaliciousTools; enabling either one turns it on.
                case ThreatType.MaliciousTools:
                case ThreatType.FilesThatMayCauseHarm: return AntivirusSettingsPolicy.DetectedObjects.MaliciousTools;
                case ThreatType.PackedFiles: return AntivirusSettingsPolicy.DetectedObjects.PackedFiles;
                case ThreatType.MultipackedFiles: return AntivirusSettingsPolicy.DetectedObjects.MultiPackedFiles;
                case ThreatType.Others: return AntivirusSettingsPolicy.DetectedObjects.Other;
                // These types return None, so enabling them in the console sets no bit in the
                // result.
                case ThreatType.TrojanPrograms: // The following items are not supported
                case ThreatType.VirusesAndWorms: return AntivirusSettingsPolicy.DetectedObjects.None;

                // Any ThreatType not listed above throws, which in turn fails ToDetectedObjects
                // and ConvertToPolicySettings.
                default: throw new Exception(string.Format("Unhandled ThreatType: {0}", type));
            }
        }

        /// <summary>
        /// Each true switch on the policy adds its own bit. For example, ScanArchives and
        /// ScanEmbeddedOleObjects true with ScanInstallationsAndPackages false give Archives | Ole.
        /// A null policy gives None instead of throwing.
        /// </summary>
        public static AntivirusSettingsPolicy.CompoundScanning ConvertCompoundScanning(this AntivirusPolicy policy)
        {
            var result = AntivirusSettingsPolicy.CompoundScanning.None;
            if (policy is null) return result;

            // bit flags
            if (policy.ScanArchives) result |= AntivirusSettingsPolicy.CompoundScanning.Archives;
            if (policy.ScanInstallationsAndPackages) result |= AntivirusSettingsPolicy.CompoundScanning.InstallPackages;
            if (policy.ScanEmbeddedOleObjects) result |= AntivirusSettingsPolicy.CompoundScanning.Ole;

            return result;
        }

        /// <summary>
        /// Both switches are checked on their own. DisinfectDetectedThreats and
        /// DeleteAfterFailedDisinfection both true give Sanitize | Delete; if only the second is
        /// true, the result is Delete alone.
        /// </summary>
        public static AntivirusSettingsPolicy.DetectionAction ConvertDetectionAction(this AntivirusPolicy policy)
        {
            var result = AntivirusSettingsPolicy.DetectionAction.None;
            if (policy is null) return result;

            // bit flag settins
            if (policy.DisinfectDetectedThreats) result |= AntivirusSettingsPolicy.DetectionAction.Sanitize;
            if (policy.DeleteAfterFailedDisinfection) result |= AntivirusSettingsPolicy.DetectionAction.Delete;
            
            return result;
        }

        /// <summary>
        /// Maps each listed value one-to-one; any other value throws rather than falling back to a
        /// default.
        /// </summary>
        public static AntivirusSettingsPolicy.FileScanType ConvertFileScanType(this ScanFileType fileType)
        {
            switch (fileType)
            {
                case ScanFileType.Format: return AntivirusSettingsPolicy.FileScanType.FilesScanedByFormat;
                case ScanFileType.Extension: return AntivirusSettingsPolicy.FileScanType.FilesScanedByExtension;
                case ScanFileType.All: return AntivirusSettingsPolicy.FileScanType.AllFiles;

                default: throw new Exception(string.Format("Unhandled ScanFileType: {0}", fileType));
            }
        }

        /// <summary>
        /// Maps each heuristic level by the same name. Values outside the four listed throw, so no
        /// level is picked silently.
        /// </summary>
        public static AntivirusSettingsPolicy.Heuristic ConvertHeuristic(this HeuristicAnalysis analysis)
        {
            switch (analysis)
            {
                case HeuristicAnalysis.Off: return AntivirusSettingsPolicy.Heuristic.Off;
                case HeuristicAnalysis.Medium: return AntivirusSettingsPolicy.Heuristic.Medium;
                case HeuristicAnalysis.Deep: return AntivirusSettingsPolicy.Heuristic.Deep;
                case HeuristicAnalysis.Light: return AntivirusSettingsPolicy.Heuristic.Light;

                default: throw new Exception(string.Format("Unhandled HeuristicAnalysis: {0}", analysis));
            }
        }

        /// <summary>
        /// ORs one bit per true notification switch. For example, NotifyUnprocessedFile and
        /// NotifyBlockedFile true give UnprocessedFiles | BlockedFile. A null policy gives None.
        /// </summary>
        public static AntivirusSettingsPolicy.Notification ConvertNotifications(this AntivirusPolicy policy)
        {
            var result = AntivirusSettingsPolicy.Notification.None;
            if (policy is null) return result;

            // bit flag values 
            if (policy.NotifyUnprocessedFile) result |= AntivirusSettingsPolicy.Notification.UnprocessedFiles;
            if (policy.NotifyQuarantineAdded) result |= AntivirusSettingsPolicy.Notification.QuarantinedItems;
            if (policy.NotifyBlockedFile) result |= AntivirusSettingsPolicy.Notification.BlockedFile;

            return result;
        }

        /// <summary>
        /// Each true drive switch adds its bit, so hard and removable drives together give
        /// HardDrives | RemovableDrives. With every switch false, or a null policy, the result is
        /// None.
        /// </summary>
        public static AntivirusSettingsPolicy.ProtectionScope ConvertProtectionScope(this AntivirusPolicy policy)
        {
            var result = AntivirusSettingsPolicy.ProtectionScope.None;
            if (policy is null) return result;

            // bit flags - do all of them
            if (policy.ProtectHardDrives) result |= AntivirusSettingsPolicy.ProtectionScope.HardDrives;
            if (policy.ProtectNetworkDrives) result |= AntivirusSettingsPolicy.ProtectionScope.NetworkDrives;
            if (policy.ProtectRemovableDrives) result |= AntivirusSettingsPolicy.ProtectionScope.RemovableDrives;

            return result;
        }

        /// <summary>
        /// Only the last three modes choose when scanning happens; every other listed mode falls to
        /// SmartMode.
        /// </summary>
        public static AntivirusSettingsPolicy.ScanMode ConvertScanMode(this ActiveProtectionScanMode scanMode)
        {
            switch (scanMode)
            {
                // The console's modes name what is done with a detected object (detectionActions
                // carries that), not when files are scanned, so they take the default SmartMode.
                case ActiveProtectionScanMode.Disinfect:
                case ActiveProtectionScanMode.Quarantine:
                case ActiveProtectionScanMode.None:
                case ActiveProtectionScanMode.AskUser:
                case ActiveProtectionScanMode.SmartMode: return AntivirusSettingsPolicy.ScanMode.SmartMode;
                case ActiveProtectionScanMode.AccessAndModification: return AntivirusSettingsPolicy.ScanMode.OnAccessAndModification;
                case ActiveProtectionScanMode.AccessOnly: return AntivirusSettingsPolicy.ScanMode.OnAccessOnly;
                case ActiveProtectionScanMode.Execution: return AntivirusSettingsPolicy.ScanMode.OnExecution;

                default: throw new Exception(string.Format("Unhandled ActiveProtectionScanMode: {0}", scanMode));
            }
        }

        /// <summary>
        /// Several console levels share one target level, so the mapping cannot be reversed
        /// exactly.
        /// </summary>
        public static AntivirusSettingsPolicy.SecurityLevel ConvertSecurityLevel(this SecurityLevel level)
        {
            switch (level)
            {
                // The console's levels rise from Normal to Paranoid; its default SecurityRisks is
                // the default Medium, the two below it are Low and Paranoid is High.
                case SecurityLevel.Paranoid:
                case SecurityLevel.High: return AntivirusSettingsPolicy.SecurityLevel.High;
                case SecurityLevel.Normal:
                case SecurityLevel.UnwantedFiles:
                case SecurityLevel.Low: return AntivirusSettingsPolicy.SecurityLevel.Low;
                case SecurityLevel.SecurityRisks:
                case SecurityLevel.Medium: return AntivirusSettingsPolicy.SecurityLevel.Medium;
                case SecurityLevel.Custom: return AntivirusSettingsPolicy.SecurityLevel.Custom;

                default: throw new Exception(string.Format("Unhandled SecurityLevel: {0}", level));
            }
        }

        /// <summary>
        /// The policy is dereferenced directly, unlike the smaller converters that return None for
        /// null. Any converter that throws on an unlisted enum value makes the whole conversion
        /// throw.
        /// </summary>
        public static AntivirusSettingsPolicy ConvertToPolicySettings(this AntivirusPolicy policy)
        {
            return new AntivirusSettingsPolicy
            {                
                advancedDisinfection = policy.EnableAdvancedDisinfection,
                checkUpdateIntervalHours = policy.PeriodicUpdateCheck ? Convert.ToUInt32(policy.PeriodicUpdateCheckInterval) : 0,                
                compoundScanning = policy.ConvertCompoundScanning(),                
                conserveBattery = policy.DisableScheduledTasksOnBattery,
                detectionActions = policy.ConvertDetectionAction(),
                detectedObjects = policy.ThreatDetectionSettings.ToDetectedObjects(),
                exclusionList = policy.CustomExclusionEntries.ConvertExclusionList(),
                fileScanType = policy.ScanFileType.ConvertFileScanType(),
                heuristic = policy.HeuristicAnalysis.ConvertHeuristic(),
                idleScan = policy.PerformIdleScan,                
                // notification - assemble the bit-flag value                
                notifications = policy.ConvertNotifications(),
                // scope - assemble the bit-flag value
                protectionScope = policy.ConvertProtectionScope(),
                quarantineRestartAfterUpdate = policy.RescanAfterUpdate,
                quarantineStoreSizeMB = policy.UseQuarantineSizeLimit ? Convert.ToUInt32(policy.QuarantineSizeLimit) : 0,
                quarantineStoreSpanDays = policy.UseQuarantineDayLimit ? Convert.ToUInt32(policy.QuarantineDayLimit) : 0,
                scanMode = policy.ActiveProtectionScanMode.ConvertScanMode(),
                securityLevel = policy.SecurityLevel.ConvertSecurityLevel(),
                selfDefense = policy.EnableSelfDefense,
                showTrayIcon = policy.ShowTrayIcon
            };
        }

        /// <summary>
        /// Copies a list item from the agent into an event, stamped with the device and tenant
        /// names given by the caller. A null item gives null.
        /// </summary>
        public static AntivirusEvent ConvertToAntivirusEvent(this AntivirusAgent.AddedListItem item, string deviceName, string tenantName)
        {
            AntivirusEvent newItem = null;
            if (item != null)
            {
                newItem = new AntivirusEvent();
                newItem.Description = item.description;
                newItem.FileTitle = item.fileTitle;
                newItem.Id = item.id;
                newItem.LastCheckDataBase = item.lastCheckDataBase;
                newItem.RestorePath = item.restorePath;
                newItem.StoreTime = item.storeTime;
                newItem.User = item.user;
                newItem.VirusName = item.virusName;
                newItem.DeviceName = deviceName;
                newItem.TenantName = tenantName;
                newItem.ListType = item.listType.ConvertListType();
            }

            // Returns here for a null item, before the switch reads item.status.
            if (newItem == null) return null;

            // Statuses map name for name. A status not listed here leaves Status at whatever the
            // AntivirusEvent constructor set.
            switch (item.status)
            {
                case AntivirusAgent.ObjectStatus.NotAvailable:
                    newItem.Status = AVObjectStatus.NotAvailable;
                    break;
                case AntivirusAgent.ObjectStatus.Infected:
                    newItem.Status = AVObjectStatus.Infected;                    
                    break;

                case AntivirusAgent.ObjectStatus.Warning:
                    newItem.Status = AVObjectStatus.Warning;
                    break;
                case AntivirusAgent.ObjectStatus.Suspicious:
                    newItem.Status = AVObjectStatus.Suspicious;
                    break;
                case AntivirusAgent.ObjectStatus.ByUser:
                    newItem.Status = AVObjectStatus.ByUser;
                    break;
                case AntivirusAgent.ObjectStatus.FalseAlarm:
                    newItem.Status = AVObjectStatus.FalseAlarm;
                    break;
                case AntivirusAgent.ObjectStatus.Cured:
                    newItem.Status = AVObjectStatus.Cured;
                    break;
                case AntivirusAgent.ObjectStatus.Clean:
                    newItem.Status = AVObjectStatus.Clean;
                    break;
                case AntivirusAgent.ObjectStatus.PasswordProtected:
                    newItem.Status = AVObjectStatus.PasswordProtected;
                    break;
                case AntivirusAgent.ObjectStatus.Deleted:
                    newItem.Status = AVObjectStatus.Deleted;
                    break;
                case AntivirusAgent.ObjectStatus.NeedSendToKL:
                    newItem.Status = AVObjectStatus.NeedSendToKL;
                    break;
            }

            return newItem;
        }

        public static AVListType ConvertListType(this AntivirusAgent.ListType listType)
        {
            // A list type not matched below returns default(AVListType).
            AVListType itemType = default(AVListType);
            switch (listType)
            {
                case AntivirusAgent.ListType.UnprocessedFiles:
                    itemType = AVListType.UnprocessedFiles;
                    break;
                case AntivirusAgent.ListType.Quarantine:
                    itemType = AVListType.Quarantine;
                    break;
                case AntivirusAgent.ListType.Backup:
                    itemType = AVListType.Backup;
                    break;
            }

            return itemType;
        }

        /// <summary>
        /// Reverse of the overload above. Any AVListType not listed falls back to UnprocessedFiles.
        /// </summary>
        public static AntivirusAgent.ListType ConvertListType(this AVListType listType)
        {
            AntivirusAgent.ListType itemType = AntivirusAgent.ListType.UnprocessedFiles;
            switch (listType)
            {
                case AVListType.UnprocessedFiles:
                    itemType = AntivirusAgent.ListType.UnprocessedFiles;
                    break;
                case AVListType.Quarantine:
                    itemType = AntivirusAgent.ListType.Quarantine;
                    break;
                case AVListType.Backup:
                    itemType = AntivirusAgent.ListType.Backup;
                    break;
            }

            return itemType;
        }
    }
}
