/*
 * Builds default policies for antivirus, patch management, asset tracking and endpoint control,
 * plus the default endpoint-control rule. Each static property constructs a new object with a new
 * GUID string on every read, so two reads never share an ID, a list or a child item. All values
 * are set through object initializers, which run the same change-tracking setters that callers
 * use. DefaultEndPointControlPolicy reads DefaultEndPointControlPolicyRule to seed its rule
 * collection, so that policy always starts with exactly one fresh default rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.Policies
{
    public static class DefaultPolicyGenerator
    {
        /// <summary>
        /// Callers that need the same policy object twice must keep the returned reference, because
        /// each get builds a new one.
        /// </summary>
        public static AntivirusPolicy DefaultAntivirusPolicy
        {
            get
            {

                // The initializer replaces the constructor's empty lists with new empty lists.
                // Each of these is a different instance, so those setters raise EntityChanged, and
                // the returned policy already reports a change before anyone edits it. Settings
                // not named here, such as ScanArchives, ScanFileType, HeuristicAnalysis and
                // LastUpdated, keep whatever the constructor or the field defaults gave them.
                AntivirusPolicy newAvPolicy = new AntivirusPolicy()
                {
                    Guid = Guid.NewGuid().ToString(),
                    ActiveProtectionScanMode = ActiveProtectionScanMode.SmartMode,
                    AlertRecipients = new List<Recipient>(),
                    CustomExclusionEntries = new List<CustomExclusionEntry>(),
                    DeleteAfterFailedDisinfection = true,
                    DisableScheduledTasksOnBattery = true,
                    DisinfectDetectedThreats = true,
                    EnableAdvancedDisinfection = true,
                    EnableSelfDefense = true,
                    ExclusionListMode = ExclusionListMode.Global,
                    NotifyBlockedFile = true,
                    NotifyQuarantineAdded = true,
                    NotifyUnprocessedFile = true,
                    NotifyUsersWithAccess = true,
                    PerformIdleScan = true,
                    PeriodicUpdateCheck = true,
                    PeriodicUpdateCheckInterval = 1,
                    ProtectHardDrives = true,
                    ProtectNetworkDrives = true,
                    ProtectRemovableDrives = true,
                    QuarantineDayLimit = 30,
                    QuarantineSizeLimit = 1024,
                    RemoveThirdParty = false,
                    RescanAfterUpdate = false,
                    Schedules = new List<AntivirusSchedule>(),
                    SecurityLevel = SecurityLevel.Medium,
                    ShowTrayIcon = true,
                    ThirdPartyAntiviruses = new List<ThirdPartyAntivirus>(),
                    ThreatDetectionSettings = new List<ThreatDetection>(),
                    UseQuarantineDayLimit = true,
                    UseQuarantineSizeLimit = true,
                    EnableAlerts = true
                };
                // Eight entries are added, one per ThreatType, and all are detected except Others.
                // ChangeDetectionStateForThreat only edits existing entries by type, so a type
                // left out of this list could never be toggled through that method later.
                newAvPolicy.ThreatDetectionSettings.Add(new ThreatDetection()
                {
                    ThreatType = ThreatType.VirusesAndWorms,
                    Detect = true,
                });
                newAvPolicy.ThreatDetectionSettings.Add(new ThreatDetection()
                {
                    ThreatType = ThreatType.TrojanPrograms,
                    Detect = true,
                });
                newAvPolicy.ThreatDetectionSettings.Add(new ThreatDetection()
                {
                    ThreatType = ThreatType.MaliciousTools,
                    Detect = true,
                });
                newAvPolicy.ThreatDetectionSettings.Add(new ThreatDetection()
                {
                    ThreatType = ThreatType.Adware,
                    Detect = true,
                });
                newAvPolicy.ThreatDetectionSettings.Add(new ThreatDetection()
                {
                    ThreatType = ThreatType.Autodialers,
                    Detect = true,
                });
                // Others is the only threat type with detection off by default.
                newAvPolicy.ThreatDetectionSettings.Add(new ThreatDetection()
                {
                    ThreatType = ThreatType.Others,
                    Detect = false,
                });
                newAvPolicy.ThreatDetectionSettings.Add(new ThreatDetection()
                {
                    ThreatType = ThreatType.MultipackedFiles,
                    Detect = true,
                });
                newAvPolicy.ThreatDetectionSettings.Add(new ThreatDetection()
                {
                    ThreatType = ThreatType.FilesThatMayCauseHarm,
                    Detect = true,
                });

                // The full scan is monthly, with DayOfMonth.First and a DaysOfWeek list holding
                // only Tuesday. TimeSpan(19, 0, 0) is 19 hours, that is 19:00.
                newAvPolicy.Schedules.Add(new AntivirusSchedule()
                {
                    ScanMode = AntivirusScanMode.Full,
                    Schedule = new Schedule()
                    {
                        Occurrence = ScanOccurrence.Monthly,
                        DayOfMonth = DayOfMonth.First,
                        DaysOfWeek = new List<DayOfWeek>()
                            {
                                DayOfWeek.Tuesday
                            },
                        Time = new TimeSpan(19, 0, 0)
                    }
                });

                // The quick scan runs daily at TimeSpan(18, 0, 0), which is 18:00.
                // ChangeScanSchedule looks up schedules by ScanMode, so these two entries are the
                // ones it can replace; a mode not added here is ignored by it.
                newAvPolicy.Schedules.Add(new AntivirusSchedule()
                {
                    ScanMode = AntivirusScanMode.Quick,
                    Schedule = new Schedule()
                    {
                        Occurrence = ScanOccurrence.Daily,
                        Time = new TimeSpan(18, 0, 0)
                    }
                });

                // The threat settings and schedules were added to lists owned by this new policy
                // only, so editing them affects no other default instance.
                return newAvPolicy;
            }
        }

        public static PatchManagementPolicy DefaultPatchManagementPolicy
        {
            get
            {
                // TimeSpan(0, 17, 0, 0, 0) takes days, hours, minutes, seconds and milliseconds,
                // giving 17 hours, that is 17:00, for both the schedule and ImmediateScanTime. The
                // single DayOfWeek and the DaysOfWeek list are both set to Tuesday, so whichever
                // the schedule reads gives the same day.
                var newPolicy = new PatchManagementPolicy()
                {
                    Guid = System.Guid.NewGuid().ToString(),
                    Schedule = new Schedule()
                                    {
                                      Occurrence = ScanOccurrence.Weekly,
                                      DayOfWeek = DayOfWeek.Tuesday,
                                      DaysOfWeek = new List<DayOfWeek>() { DayOfWeek.Tuesday},
                                      Time = new TimeSpan(0, 17, 0, 0, 0)
                                    },
                    ImmediateScanOnNewDefs = false,
                    ImmediateScanTime = new TimeSpan(0, 17, 0, 0, 0),
                    ImmediateInstallIfMissed = true,
                    AutoReboot = false,
                    EnableAutoApprovals = true,
                    EnableAlerts = true,
                    SendAlertOnFailedPatchInstall = true,
                    ForwardAlertsToAllAdmins =  true,
                    SendEmailDigest =  false,
                    DigestFrequency = DigestFrequency.Weekly,
                    NotifySecurityUpdates = true,
                    NotifyNonSecurityUpdates = true,
                    NotifyServicePacks = true,
                    NotifyPatchSuccess = true,
                    NotifyPatchFailure = true,
                    NotifyNewPatches = true,
                    ForwardDigestToAllAdmins =  true                      
                };
                // A new instance and GUID are produced on every read, as with the other defaults.
                return newPolicy;
            }
        }
       
        public static AssetTrackingPolicy DefaultAssetTrackingPolicy
        {
            get
            {
                // The schedule is weekly on Tuesday at 17:00. DayOfMonth and MonthlyDayOfWeek are
                // also filled in, so those fields hold First and Monday if Occurrence is later
                // switched. The policy starts enabled with alerts off, an empty group assignment
                // list and Version 1.
                var assetTrackingPolicy = new AssetTrackingPolicy()
                {
                    Guid = Guid.NewGuid().ToString(),
                    Schedule = new Schedule()
                    {
                        Occurrence = ScanOccurrence.Weekly,
                        DayOfWeek = DayOfWeek.Tuesday,
                        DaysOfWeek = new List<DayOfWeek> { DayOfWeek.Tuesday },
                        Time = new TimeSpan(0, 17, 0, 0, 0),
                        DayOfMonth = DayOfMonth.First,
                        MonthlyDayOfWeek = DayOfWeek.Monday
                    },
                    EnableAlerts = false,
                    Enabled = true,
                    PolicyGroupAssignments = new List<GroupPolicyRelation>(),
                    Version = 1

                };

                return assetTrackingPolicy;
            }
        }

        /// <summary>
        /// The policy starts with alerts off and a rule list seeded by a fresh read of
        /// DefaultEndPointControlPolicyRule.
        /// </summary>
        public static EndPointControlProtectionPolicy DefaultEndPointControlPolicy
        {
            get
            {
                // PolicyRules = { ... } without new is a collection initializer on the existing
                // collection. It calls Add on whatever PolicyRules returns after construction, so
                // that collection must already exist, or this line throws NullReferenceException.
                var endPointControlProtectionPolicy = new EndPointControlProtectionPolicy()
                                                          {
                                                              Guid = Guid.NewGuid().ToString(),
                                                              EnableAlerts = false,
                                                              PolicyRules =
                                                                  {
                                                                      DefaultEndPointControlPolicyRule
                                                                  }
                                                          };
                return endPointControlProtectionPolicy;
            }
        }

        public static EndPointControlPolicyRule DefaultEndPointControlPolicyRule
        {
            get
            {
                // The default rule has priority 1 and IsDefaultRule set to true. It grants full
                // access to every device category and port listed, allows files through the file
                // filter and leaves content awareness, BitLocker support and volume encryption
                // off. The encryption settings (AES-256, password security on, minimum length 6)
                // are still preset, and alerts are off while every notify flag is on.
                var endPointControlPolicyRule = new EndPointControlPolicyRule
                                                    {
                                                        RuleName = "Default Rule",
                                                        RuleDescription =
                                                            "Default protection policy rule that applies to all users",
                                                        RulePriority = 1,
                                                        IsDefaultRule = true,

                                                        FloppyDisksAccess = AccessLevel.Full,
                                                        CDDVDsAccess = AccessLevel.Full,
                                                        StorageDevicesAccess = AccessLevel.Full,
                                                        PrintersAccess = AccessLevel.Full,
                                                        PDADevicesAccess = AccessLevel.Full,
                                                        NetworkAdaptersAccess = AccessLevel.Full,
                                                        ModemsAccess = AccessLevel.Full,
                                                        ImagingDevicesAccess = AccessLevel.Full,
                                                        HumanInterfaceDevicesAccess = AccessLevel.Full,
                                                        OtherDevicesAccess = AccessLevel.Full,

                                                        USBPortAccess = AccessLevel.Full,
                                                        FirewirePortAccess = AccessLevel.Full,
                                                        PCMCIAPortAccess = AccessLevel.Full,
                                                        BluetoothPortAccess = AccessLevel.Full,
                                                        SerialAndParallelPortAccess = AccessLevel.Full,
                                                        InfraredPortAccess = AccessLevel.Full,
                                                        SecureDigitalPortAccess = AccessLevel.Full,
                                                        InternalPortAccess = AccessLevel.Full,

                                                        FileFilterRestrictionType = FileFilterRestrictionType.Allow,
                                                        EnableContentAwareness = false,
                                                        MaxFileSize = 104857600, // 100 * 1024 * 1024
                                                        MaxArchiveNestingLevel = 10,
                                                        FileOptionsOperation = FileOptionsOperation.Ignore,

                                                        EnableBitLockerEncryptionSupport = false,
                                                        BitLockerFileRestrictionMode =
                                                            BitLockerFileFilterRestrictionMode.GlobalFileFilter,
                                                        BitLockerFileRestrictionType = FileFilterRestrictionType.Allow,

                                                        IsVolumeEncryptionEnabled = false,
                                                        VolumeEncryptionOperation = VolumeEncryptionOperation.AllInList,
                                                        VolumeEncryptionRecoveryKey = String.Empty,
                                                        VolumeEncryptionTravelerOperation =
                                                            VolumeEncryptionOperation.AllInList,
                                                        VolumeEncryptionAlgorithm = VolumeEncryptionAlgorithm.Aes256,
                                                        VolumeEncryptionIsPasswordSecurityEnabled = true,
                                                        VolumeEncryptionMinimumPasswordLength = 6,
                                                        BlacklistedExceptionsMode =
                                                            DeviceExceptionListMode.GlobalBlacklistedExceptions,
                                                        WhitelistedExceptionsMode =
                                                            DeviceExceptionListMode.GlobalWhitelistedExceptions,

                                                        EnableAlerts = false,
                                                        NotifyAllAdministrator = true,
                                                        NotifyWhenAccessEventsOccurs = true,
                                                        NotifyWhenBlockedEventOccurs = true,
                                                        NotifyWhenEncryptedDeviceIsMounted = true,
                                                        NotifyWhenErrorOccurs = true,
                                                        NotifyWhenViolationEventsOccurs = true,
                                                        AlertRecipients = new List<Recipient>()
                                                    };

                // Each read returns a separate rule object, so the rule placed in
                // DefaultEndPointControlPolicy is not shared with any other caller.
                return endPointControlPolicyRule;
            }
        }
    }
}
