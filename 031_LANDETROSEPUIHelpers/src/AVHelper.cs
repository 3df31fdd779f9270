/*
 * Static helpers behind the antivirus pages: they read policies, group relations, device statuses
 * and threat counts from remote singletons, turn them into UI models, and write edited models
 * back. Reading runs from GetPolicyModelSettingsForGrp into GetModel and then the Convert
 * overloads, which map each core enum, list and schedule to its UI counterpart. Saving runs from
 * SavePolicySettingsForGrp into UpdateNeccessaryFieldsFromModel, the reverse Convert overloads and
 * the two private Update...For helpers. Each remote access first obtains a singleton through
 * AuthenticationHelper.AutoAuthUserWithCurrContextActTen(), and no state is kept between calls
 * apart from the logging category constant. The save path uses ChildGroupGuids, which only the
 * read path fills, and both save methods log failures and rethrow them.
 */
namespace LANDETRO.SEP.UI.Helpers
{

    using LANDETRO.SEP.Core.ConfigurationService.Base;
    using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
    using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
    using LANDETRO.SEP.Core.Licensing.Base;
    using LANDETRO.SEP.UI.Gateway.Communication;
    using LANDETRO.SEP.UI.Helpers.Exceptions;
    using LANDETRO.SEP.UI.Localization;
    using LANDETRO.SEP.UI.Models;
    using LANDETRO.SEP.UI.Models.Group.Policies;
    using LANDETRO.SEP.UI.Models.Home.Antivirus;
    using LANDETRO.SEP.UI.Models.Services;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Web;
    using LANDETRO.SEP.Store.Base;
    using LANDETRO.SEP.UI.Models.Device;
    using LANDETRO.SEP.UI.Models.Reports;
    using ServiceStatus = LANDETRO.SEP.Core.ConfigurationService.Base.ServiceStatus;

    /// <summary>
    /// Helper class to handle logic for the Antivirus pages
    /// </summary>
    public class AVHelper
    {
        /// <summary>
        /// The category to log on.
        /// </summary>
        const string CATEGORY = "AVHelper";

        /// <summary>
        /// Get the data for the Anitvirus tile
        /// </summary>
        /// <returns></returns>
        public static AntivirusTileModel GetAntivirustTileData()
        {
            // Builds the antivirus tile from three sources: threat totals by storage location,
            // counts of managed devices and of devices with antivirus active, and the
            // license-derived default-enabled flag. StatusDonut is written without a null check,
            // so the model's constructor is relied on to create it.
            AntivirusTileModel avTileModel = new AntivirusTileModel();
            Dictionary<StorageLocation, int> threatStatusResult;

            RemoteAvReporting avreporting = RemoteAvReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()); 
            // GetThreatStatus returns counts keyed by storage location. The loop adds each count
            // onto the matching donut total and ignores every location other than Quarantine,
            // Blocked and UnprocessedFiles. Example: {Quarantine: 4, Blocked: 1} adds 4 to
            // TotalQuarantined and 1 to TotalBlocked, and leaves TotalUnprocessed as it was.
            threatStatusResult = avreporting.GetThreatStatus( );

            foreach( var track in threatStatusResult )
            {
                switch (track.Key)
                {
                    case StorageLocation.Quarantine:
                        avTileModel.StatusDonut.TotalQuarantined += track.Value;
                        break;

                    case StorageLocation.Blocked:
                        avTileModel.StatusDonut.TotalBlocked += track.Value;
                        break;

                    case StorageLocation.UnprocessedFiles:
                        avTileModel.StatusDonut.TotalUnprocessed += track.Value;
                        break;
                }
            }

            // Caches one flag per parent group GUID: whether that group has an enabled antivirus
            // relation. This means the remote policy lookup runs once per group rather than once
            // per device.
            Dictionary<string, bool> groupIdToAVPolicyEnabledDic = new Dictionary<string, bool>();
            List<Device> devices = DevicesHelper.GetAllDevices();
            // A null device list leaves both device counts at zero.
            if( devices != null )
            {
                foreach( Device device in devices )
                {
                    // Devices in the unclassified group are not counted as managed, and they can
                    // never count as antivirus devices either.
                    if( device.ParentGuid != GroupsHelper.UnClassifiedGroupID )
                    {
                        // Every other device counts as managed, even when it reports no service
                        // statuses at all.
                        avTileModel.TotalManagedDevices++;
                        if( device.ServiceStatuses != null )
                        {
                            //get policy status
                            if( !groupIdToAVPolicyEnabledDic.ContainsKey(device.ParentGuid) )
                            {
                                // The relation is looked up only on the first device seen from
                                // each group. Later devices of the same group read the cached flag
                                // instead.
                                GroupPolicyRelation policyForGroup = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies.FindGroupPolicyRelation(
                                                                                                    device.ParentGuid,
                                                                                                    LANDETRO.SEP.Core.ConfigurationService.Base.Service.AntiVirus);
                                // A null relation is stored as false, and so is a relation whose
                                // Enabled is not true.
                                groupIdToAVPolicyEnabledDic.Add( device.ParentGuid, policyForGroup != null && policyForGroup.Enabled == true );
                            }
                            bool serviceEnabledForGroup = groupIdToAVPolicyEnabledDic[device.ParentGuid];
                            // The group flag is folded into the Find predicate. When the group's
                            // antivirus relation is off, no status can match, so the device is not
                            // counted even if its own antivirus status is enabled. Example: two
                            // devices in group G both report antivirus enabled, but G's relation
                            // is disabled; the result is TotalManagedDevices 2 and
                            // TotalAntivirusDevices 0.
                            if( device.ServiceStatuses.Find( (ServiceStatus status) => serviceEnabledForGroup &&
                                                                                       status.Enabled == true && 
                                                                                       status.Service == LANDETRO.SEP.Core.ConfigurationService.Base.Service.AntiVirus ) != null )
                            {
                                // A device counts once no matter how many matching statuses it
                                // has, because Find stops at the first match.
                                avTileModel.TotalAntivirusDevices++;
                            }
                        }
                    }
                }
            }

            AVServiceStatusModel avServiceDetails = AVHelper.GetServiceSettings();
            // The tile's Enabled flag comes from the license-derived service info, not from any
            // group policy. A null result from GetServiceSettings gives false.
            avTileModel.Enabled = avServiceDetails != null && avServiceDetails.ServiceInfoModel.DefaultEnabled;

            return avTileModel;
        }

        /// <summary>
        /// Get the default AV policy
        /// </summary>
        /// <returns></returns>
        public static AntivirusPolicy GetDefaultAVPolicy()
        {
            // Builds a fresh policy with a new random GUID on each call. SavePolicySettingsForGrp
            // uses it when a group needs a policy of its own. Fields the initializer does not set,
            // such as ScanFileType, HeuristicAnalysis and ScanArchives, keep whatever the
            // AntivirusPolicy type gives them. The quarantine limits of 30 and 1024 lie inside the
            // ranges UpdateNeccessaryFieldsFromModel enforces, which are 1–10000 and 1–4000.
            AntivirusPolicy avPolicy = new AntivirusPolicy
            {
                Guid = Guid.NewGuid().ToString(),
                ActiveProtectionScanMode = LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ActiveProtectionScanMode.None,
                AlertRecipients = new List<Recipient>(),
                CustomExclusionEntries = new List<LANDETRO.SEP.Core.ConfigurationService.Base.Policies.CustomExclusionEntry>(),
                DeleteAfterFailedDisinfection = true,
                DisableScheduledTasksOnBattery = true,
                DisinfectDetectedThreats = true,
                EnableAdvancedDisinfection = true,
                EnableSelfDefense = true,
                ExclusionListMode = LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ExclusionListMode.Global,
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
                SecurityLevel = LANDETRO.SEP.Core.ConfigurationService.Base.Policies.SecurityLevel.SecurityRisks,
                ShowTrayIcon = true,
                ThirdPartyAntiviruses = new List<LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThirdPartyAntivirus>(),
                ThreatDetectionSettings = new List<LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatDetection>(),
                UseQuarantineDayLimit = true,
                UseQuarantineSizeLimit = true,
                EnableAlerts = true
            };

            // Adds one detection entry per threat type, eight in all, and every type is detected
            // except Others. GetModel reads these entries back into the Scan* flags by type.
            // UpdateThreatDetectionFor also finds them by type and updates only the first match,
            // so each type is meant to appear once.
            avPolicy.ThreatDetectionSettings.Add( new ThreatDetection { ThreatType = LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.VirusesAndWorms, Detect = true } );
            avPolicy.ThreatDetectionSettings.Add(new ThreatDetection { ThreatType = LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.TrojanPrograms, Detect = true });
            avPolicy.ThreatDetectionSettings.Add(new ThreatDetection { ThreatType = LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.MaliciousTools, Detect = true });
            avPolicy.ThreatDetectionSettings.Add(new ThreatDetection { ThreatType = LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.Adware, Detect = true });
            avPolicy.ThreatDetectionSettings.Add(new ThreatDetection { ThreatType = LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.Autodialers, Detect = true });
            avPolicy.ThreatDetectionSettings.Add(new ThreatDetection { ThreatType = LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.Others, Detect = false });
            avPolicy.ThreatDetectionSettings.Add(new ThreatDetection { ThreatType = LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.MultipackedFiles, Detect = true });
            avPolicy.ThreatDetectionSettings.Add(new ThreatDetection { ThreatType = LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.FilesThatMayCauseHarm, Detect = true });

            // Default full scan: weekly on Tuesday at 19:00. DayOfMonth is set to First even
            // though the occurrence is weekly.
            avPolicy.Schedules.Add(new AntivirusSchedule
            {
                ScanMode = AntivirusScanMode.Full,
                Schedule = new LANDETRO.SEP.Core.ConfigurationService.Base.Policies.Schedule()
                {
                    Occurrence = ScanOccurrence.Weekly,
                    DayOfMonth = DayOfMonth.First,
                    DaysOfWeek = new List<DayOfWeek> { DayOfWeek.Tuesday },
                    Time = new TimeSpan(19, 0, 0),
                }
            } );
            // Default quick scan: on weekdays at 18:00. No day fields are set, so they keep their
            // type defaults. Both of these schedules differ from GetDefaultSchedule (weekly,
            // Monday, 17:00), which the UI model falls back to when a policy has no schedule.
            avPolicy.Schedules.Add( new AntivirusSchedule
            {
                ScanMode = AntivirusScanMode.Quick,
                Schedule = new LANDETRO.SEP.Core.ConfigurationService.Base.Policies.Schedule()
                {
                    Occurrence = ScanOccurrence.WeekDays,
                    Time = new TimeSpan(18, 0, 0)
                }
            } );
            // The returned policy is not stored anywhere; the caller decides whether to add it.
            return avPolicy;
        }

        /// <summary>
        /// Get the Anitvirus policy model
        /// </summary>
        /// <param name="csPolicy"></param>
        /// <returns></returns>
        public static AVPolicySettingsModel GetModel(AntivirusPolicy csPolicy, List<LANDETRO.SEP.Core.ConfigurationService.Base.Services.GlobalExclusionEntry> globalExclLst)
        {
            // Copies a core policy into the UI model field by field, converting enums and lists
            // through the Convert overloads. Enabled is always true and InheritFromParent always
            // false here; GetPolicyModelSettingsForGrp overwrites both from the group relation.
            // The global exclusion list is not part of the policy and arrives as a separate
            // argument. InheritFromParentGuid, ChildGroupGuids, license status and the permission
            // flags are left for the caller to fill.
            AVPolicySettingsModel policyModel = new AVPolicySettingsModel()
            {
                Enabled = true,
                InheritFromParent = false,
                Name = csPolicy.Name,
                Guid = csPolicy.Guid,
                ServiceType = "Anti Virus",

                Disinfect = csPolicy.DisinfectDetectedThreats,
                DeleteIfDisinfectionFails = csPolicy.DeleteAfterFailedDisinfection,
                SecurityLevel = Convert( csPolicy.SecurityLevel ),
                ScanFileType = Convert(csPolicy.ScanFileType),
                HeuristicAnalysis = AVHelper.Convert( csPolicy.HeuristicAnalysis ),
                ScanArchives = csPolicy.ScanArchives,
                ScanInstallationsAndPackages = csPolicy.ScanInstallationsAndPackages,
                ScanEmbeddedOleObjects = csPolicy.ScanEmbeddedOleObjects,
                ScanProfileActiveProtection = new ActiveProtectionModel
                {
                    ActiveProtectionScanMode = Convert( csPolicy.ActiveProtectionScanMode ),
                    ProtectRemovableDrives = csPolicy.ProtectRemovableDrives,
                    ProtectHardDrives = csPolicy.ProtectHardDrives,
                    ProtectNetworkDrives = csPolicy.ProtectNetworkDrives
                },
                PerformIdleScan = csPolicy.PerformIdleScan,
                EnableSelfDefense = csPolicy.EnableSelfDefense,
                EnableAdvancedDisinfection = csPolicy.EnableAdvancedDisinfection,
                DisableScheduledTasksOnBattery = csPolicy.DisableScheduledTasksOnBattery,
                ShowTrayIcon = csPolicy.ShowTrayIcon,
                CheckForUpdatesEvery = csPolicy.PeriodicUpdateCheck,
                CheckForUpdatesEveryHourInterval = csPolicy.PeriodicUpdateCheckInterval,
                ExclusionListToUse = Convert( csPolicy.ExclusionListMode ),
                CustomExclusionList = Convert( csPolicy.CustomExclusionEntries ),
                GlobalExclusionList = ConvertGlobal( globalExclLst ),
                RescanAfterUpdate = csPolicy.RescanAfterUpdate,
                UseQuarantineDayLimit = csPolicy.UseQuarantineDayLimit,
                UseQuarantineSizeLimit = csPolicy.UseQuarantineSizeLimit,
                QuarantineDayLimit = csPolicy.QuarantineDayLimit,
                QuarantineSizeLimit = csPolicy.QuarantineSizeLimit,
                RemoveThirdParty = csPolicy.RemoveThirdParty,
                ThirdPartyAntiviruses = Convert( csPolicy.ThirdPartyAntiviruses ),
                AlertsOn = csPolicy.EnableAlerts,
                NotifyQuarantineAdded = csPolicy.NotifyQuarantineAdded,
                NotifyUnprocessedFile = csPolicy.NotifyUnprocessedFile,
                NotifyBlockedFile = csPolicy.NotifyBlockedFile,
                NotifyUsersWithAccess = csPolicy.NotifyUsersWithAccess,
                AlertRecipients = AVHelper.Convert( csPolicy.AlertRecipients )
            };

            // Maps each detection entry to its Scan* flag. A threat type missing from the policy
            // leaves its flag at the model's default. If a type appears more than once, the last
            // entry wins because each later assignment overwrites the earlier one.
            csPolicy.ThreatDetectionSettings.ForEach( (ThreatDetection threatDetSett) => 
            {
                switch (threatDetSett.ThreatType)
                {
                    case LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.VirusesAndWorms:
                        policyModel.ScanViruses = threatDetSett.Detect;
                        break;

                    case LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.TrojanPrograms:
                        policyModel.ScanTrojans = threatDetSett.Detect;
                        break;

                    case LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.MaliciousTools:
                        policyModel.ScanTools = threatDetSett.Detect;
                        break;

                    case LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.Adware:
                        policyModel.ScanAdware = threatDetSett.Detect;
                        break;

                    case LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.Autodialers:
                        policyModel.ScanAutodialers = threatDetSett.Detect;
                        break;

                    case LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.Others:
                        policyModel.ScanOthers = threatDetSett.Detect;
                        break;

                    case LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.MultipackedFiles:
                        policyModel.ScanMultipacked = threatDetSett.Detect;
                        break;

                    case LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.FilesThatMayCauseHarm:
                        policyModel.ScanFiles = threatDetSett.Detect;
                        break;
                }
            });

            // Picks the quick and full schedules by scan mode. When several schedules share a
            // mode, the last one wins, and schedules of any other mode are ignored. An entry whose
            // Schedule is null still yields a model, because Convert returns the default schedule
            // for null.
            csPolicy.Schedules.ForEach( (AntivirusSchedule schedule) =>
            {
                switch (schedule.ScanMode)
                {
                    case LANDETRO.SEP.Core.ConfigurationService.Base.Policies.AntivirusScanMode.Quick:
                        policyModel.ScanProfileQuickScan = AVHelper.Convert( schedule.Schedule );
                        break;

                    case LANDETRO.SEP.Core.ConfigurationService.Base.Policies.AntivirusScanMode.Full:
                        policyModel.ScanProfileFullScan = AVHelper.Convert( schedule.Schedule );
                        break;
                }
            });
            // A policy with no full or quick schedule still gets a model schedule, so the UI
            // always has both profiles. If the model is saved back unchanged,
            // UpdateAntivirusScheduleFor adds a schedule of that mode built from these defaults.
            if( policyModel.ScanProfileFullScan == null )
            {
                policyModel.ScanProfileFullScan = GetDefaultSchedule( );
            }
            if( policyModel.ScanProfileQuickScan == null )
            {
                policyModel.ScanProfileQuickScan = GetDefaultSchedule();
            }

            // The returned model is new, but its ReadOnly flags on custom exclusion rows are
            // false, since Convert is called here without setReadOnly.
            return policyModel;
        }

        /// <summary>
        /// Check if policy is inherited for given grp
        /// </summary>
        /// <param name="grpGuid"></param>
        /// <returns></returns>
        public static bool PolicyInheritedForGrp(string grpGuid)
        {
            // For the unclassified group this returns false without any remote call, because &&
            // short-circuits. Otherwise it asks RemoteConfiguration, scoped to
            // AuthenticationHelper.ActiveTenant, for the group's antivirus relation and returns
            // that relation's Inherited flag.
            return ( grpGuid != GroupsHelper.UnClassifiedGroupID && RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).FindGroupPolicyRelation(AuthenticationHelper.ActiveTenant, 
                                                                                                           grpGuid,
                                                                                                           LANDETRO.SEP.Core.ConfigurationService.Base.Service.AntiVirus)
                                                                                                   .Inherited ); 
        }

        /// <summary>
        /// Check if the Antivirus policy applied to the given group is enabled
        /// </summary>
        /// <param name="grpGuid"></param>
        /// <returns></returns>
        public static bool IsPolicyEnabled(string grpGuid)
        {
            // Returns the Enabled flag of the group's own antivirus relation, but only after
            // confirming that an antivirus policy can actually be reached. Every failed check is
            // logged and returns false.
            CSPolicies csPolicies = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies;

            var policyForGroup = csPolicies.FindGroupPolicyRelation(grpGuid, LANDETRO.SEP.Core.ConfigurationService.Base.Service.AntiVirus);
            if (policyForGroup.Inherited)
            {
                // For an inheriting group, this checks the relation that
                // GetAntivirusRelationForGroup returns for it. The value returned is still
                // policyForGroup.Enabled, the group's own flag, not avRel.Enabled.
                GroupPolicyRelation avRel = csPolicies.GetAntivirusRelationForGroup(grpGuid);
                if( avRel.Policies != null && 
                    avRel.Policies.Count > 0 )
                {
                    // When no policy has the AntiVirus service type, FirstOrDefault returns null,
                    // and `null is AntivirusPolicy` is false. That case therefore falls through to
                    // the log and the false result.
                    if( avRel.Policies.FirstOrDefault( (Policy policy) => policy.ServiceType == LANDETRO.SEP.Core.ConfigurationService.Base.Service.AntiVirus ) is AntivirusPolicy )
                    {
                        return policyForGroup.Enabled;
                    }
                    LogError("Relation returned for Group inheriting from has no Antivirus policy");
                }
                else
                {
                    LogError("Relation returned for Group inheriting from has no policy");
                }
            }
            else if( policyForGroup.Policies != null && 
                     policyForGroup.Policies.Count > 0 )
            {
                // A non-inheriting group is judged by the last policy in its own relation only, so
                // an antivirus policy earlier in the list does not count.
                // GetPolicyModelSettingsForGrp and SavePolicySettingsForGrp also take the last
                // policy.
                if( policyForGroup.Policies.Last() is AntivirusPolicy )
                {
                    return policyForGroup.Enabled;
                }
                LogError("Group called is marked as not inheriting policy but the relation does not have the Antivirus policy associated to it");
            }
            else
            {
                LogError("Group called is marked as not inheriting policy but the relation does not have a policy associated to it");
            }
            // Reached by every path that did not return early, so any missing relation or policy
            // reads as disabled.
            return false;
        }

        /// <summary>
        /// Get the AV model settings for a grp guid
        /// </summary>
        /// <param name="grpGuid"></param>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public static AVPolicySettingsModel GetPolicyModelSettingsForGrp(string grpGuid, out string groupName)
        {
            // Builds the full settings model for one group and returns the group's display name
            // through the out parameter. An inheriting group reads its policy from the relation
            // GetAntivirusRelationForGroup returns; a non-inheriting group reads the last policy
            // of its own relation. A missing relation policy is logged and yields null. Only a
            // non-null model is then enriched with service, license, child-group and permission
            // data.
            CSPolicies csPolicies = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies;
            Group grp = null;
            AVPolicySettingsModel policyModel = null;

            var policyForGroup = csPolicies.FindGroupPolicyRelation(grpGuid, LANDETRO.SEP.Core.ConfigurationService.Base.Service.AntiVirus);
            // Service settings are read only to pass their global exclusion list into GetModel.
            var existingServices = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSServices;
            // groupName is set before any branch, so callers get it even when the method returns
            // null.
            groupName = policyForGroup.Group.DisplayName;
            if ( policyForGroup.Inherited )
            {
                GroupPolicyRelation avRel = csPolicies.GetAntivirusRelationForGroup(grpGuid);
                if( avRel.Policies != null && 
                    avRel.Policies.Count > 0 )
                {
                    // Selects the policy by ServiceType and then casts with `as`. A policy of the
                    // right service type but a different runtime type also ends in the error
                    // branch.
                    var csAVPolicy = avRel.Policies.FirstOrDefault((Policy policy) => policy.ServiceType == LANDETRO.SEP.Core.ConfigurationService.Base.Service.AntiVirus) as AntivirusPolicy;
                    if( csAVPolicy != null )
                    {
                        // GetModel fixes Enabled and InheritFromParent to defaults, so the next
                        // two lines replace them with the relation's real values.
                        policyModel = AVHelper.GetModel(csAVPolicy, existingServices.AntivirusSettings.GlobalExclusionList);
                        policyModel.Enabled = policyForGroup.Enabled;
                        policyModel.InheritFromParent = policyForGroup.Inherited;
                        // For an inheriting group, the parent fields name the group that owns the
                        // relation the policy was read from.
                        policyModel.InheritFromParentGuid = avRel.Group.Guid;
                        policyModel.InheritFromParentName = avRel.Group.DisplayName;
                    }
                    else
                    {
                        LogError("Relation returned for Group inheriting from has no Antivirus policy");
                        policyModel = null;
                    }
                }
                else
                {
                    LogError("Relation returned for Group inheriting from has no policy");
                    policyModel = null;
                }
            }
            else if( policyForGroup.Policies != null && 
                     policyForGroup.Policies.Count > 0 )
            {
                // Same last-policy rule as IsPolicyEnabled. A last policy that is not an
                // AntivirusPolicy gives null here and the error branch below.
                var csAVPolicy = policyForGroup.Policies.Last() as AntivirusPolicy;
                if( csAVPolicy != null )
                {
                    policyModel = AVHelper.GetModel(csAVPolicy, existingServices.AntivirusSettings.GlobalExclusionList);
                    policyModel.Enabled = policyForGroup.Enabled;
                    policyModel.InheritFromParent = policyForGroup.Inherited;
                    grp = policyForGroup.Group;
                    // The root group has no parent, so it names itself as the inheritance source.
                    // The comparison ignores case.
                    if( grpGuid.Equals( GroupsHelper.RootGroupID, StringComparison.InvariantCultureIgnoreCase) )
                    {
                        policyModel.InheritFromParentGuid = grpGuid;
                        policyModel.InheritFromParentName = groupName;
                    }
                    else
                    {
                        // Other groups show the group of the antivirus relation resolved for their
                        // ParentGuid. This is the same lookup an inheriting group gets for itself
                        // in the branch above.
                        GroupPolicyRelation avRel = csPolicies.GetAntivirusRelationForGroup(grp.ParentGuid);
                        policyModel.InheritFromParentGuid = avRel.Group.Guid;
                        policyModel.InheritFromParentName = avRel.Group.DisplayName;
                    }
                }
                else
                {
                    LogError("Group called is marked as not inheriting policy but the relation does not have the Antivirus policy associated to it");
                    policyModel = null;
                }
            }
            else
            {
                LogError("Group called is marked as not inheriting policy but the relation does not have a policy associated to it");
                policyModel = null;
            }

            // The enrichment below needs further remote, license and permission calls, and it is
            // skipped entirely when the model is null.
            if( policyModel != null )
            {
                // ServiceEnabled is true when at least one group has the antivirus service
                // enabled, not necessarily this group.
                policyModel.ServiceEnabled = GroupsHelper.GetGroupsWithServiceEnabled( ServiceTypeModel.AntiVirus ).Count > 0;
                // The child GUIDs are stored so that SavePolicySettingsForGrp can apply the
                // enabled flag to them when ApplyGroupPolicyEnabledToChildren is set.
                policyModel.ChildGroupGuids = GroupsHelper.GetGroupChildrenGuids( null, null, grpGuid );
                policyModel.ServiceLicenseStatus = ServicesHelper.ExtractServiceInfoFromLicense( LicensingHelper.GetLicensingInfo( false, LicensingHelper.ExecuteMethodForSvc.Antivirus ) ).ServiceLicenseStatus;
                // These three permission flags describe the current user for this group.
                // SavePolicySettingsForGrp checks the disable permission again on its own when the
                // enabled state changes.
                policyModel.UserAllowedToModify = PermissionsHelper.IsUserAllowedToModifyPolicySettings(grpGuid);
                policyModel.UserAllowedToDisable = PermissionsHelper.IsUserAllowedToDisablePolicies(grpGuid);
                policyModel.UserAllowedToDefineExceptions = PermissionsHelper.IsUserAllowedToDefinePolicyExceptions(grpGuid);
            }

            return policyModel;
        }

        /// <summary>
        /// Update the custom exlusion list for the policy of given grp
        /// </summary>
        /// <param name="grpGuid"></param>
        /// <param name="lstExclList"></param>
        public static void SavePolicyCustExclListSettingsForGrp(string grpGuid, List<ExclusionListModel> lstExclList )
        {
            // Replaces only the custom exclusion list through a read-modify-write. The current
            // model is loaded, its list is swapped, and the whole model is saved, so every other
            // setting is written back with its current value. If no model can be built, the null
            // model makes the list assignment throw, and that failure is logged and rethrown like
            // any other.
            try
            {
                // groupName is only needed to satisfy the out parameter and is not used
                // afterwards.
                string groupName = "";
                AVPolicySettingsModel policyModel = GetPolicyModelSettingsForGrp(grpGuid, out groupName);
                policyModel.CustomExclusionList = lstExclList;
                // The loaded model carries ChildGroupGuids and the current Enabled and
                // InheritFromParent values, so the save reapplies those unchanged.
                SavePolicySettingsForGrp(grpGuid, policyModel);
            }
            catch( Exception ex )
            {
                LogError("Failed at SavePolicyCustExclListSettingsForGrp", ex);
                // A bare throw keeps the original exception and stack trace for the caller.
                throw;
            }
        }

        /// <summary>
        ///  Validate if the path given is valid in UI side
        /// </summary>
        /// <param name="dir"></param>
        /// <returns></returns>
        public static bool ValidateExclusionFilePath(string dir)
        {
            // Checks an exclusion path typed in the UI. The result starts true and each failed
            // rule sets it to false. The rules do not short-circuit, so later checks still run but
            // can never set the result back to true.
            bool isValid = true;
            if (string.IsNullOrWhiteSpace(dir))
            {
                // Empty or whitespace input is rejected before any indexing, which is what makes
                // dir[0] safe further down.
                isValid = false;
            }
            else
            {
                // The number of percent signs must be 0 or 2, which allows at most one
                // environment-variable reference. Example: "%TEMP%\x.log" has 2 and passes, while
                // "%TEMP%\%A" has 3 and fails.
                int noEnvironmentVariable = dir.Count(f => f == '%');

                if (noEnvironmentVariable != 0 && noEnvironmentVariable != 2)
                {
                    isValid = false;
                }
                else if (dir[0] != '%' && dir.Length > 2 && dir[1] != ':' && dir.Length > 3 && dir[2] != '\\' && !dir.Contains("."))
                {
                    isValid = false;
                }

                // A trailing dot, as in "file.", is rejected.
                if (dir.EndsWith("."))
                {
                    isValid = false;
                }

                // A leading colon or leading dot is rejected, as in ":abc" or ".txt".
                if (dir[0] == ':')
                {
                    isValid = false;
                }
                else if (dir[0] == '.')
                {
                    isValid = false;
                }

                //a wildcard is not allowed after the first dot
                int wildcardIndex = dir.IndexOf('*');
                int dotIndex = dir.IndexOf('.');
                // Both indexes are first occurrences. "*.tmp" passes (star at 0, dot at 1), while
                // "file.*" fails (star at 5, dot at 4). A path with a star but no dot, or with a
                // dot but no star, passes this rule.
                if (wildcardIndex >= 0 && dotIndex >= 0 && wildcardIndex > dotIndex)
                {
                    isValid = false;
                }

            }

            return isValid;
        }

        /// <summary>
        /// Save the passed settings for a grpGuid
        /// </summary>
        /// <param name="grpGuid"></param>
        /// <param name="updatedPolicyModel"></param>
        public static void SavePolicySettingsForGrp(string grpGuid, AVPolicySettingsModel updatedPolicyModel)
        {
            // Saves a model for one group in a fixed order: optional trial registration,
            // permission check, the enabled flag (also for children on request), the inherit flag,
            // the policy content when the group does not inherit, and finally the CSPolicies
            // write-back and license refresh. Any exception, including the access-denied one, is
            // logged and rethrown.
            CSGroups csGrps = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups;
            CSPolicies csPolicies = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies;
            Group grp = null;
            try
            {
                // RegisterTrial registers the antivirus service with licensing before anything
                // else. The registration therefore stays in effect even if a later step throws.
                if( updatedPolicyModel.RegisterTrial )
                {
                    RemoteLicensingInfo.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).RegisterService(ServiceCode.Antivirus);
                }
                // The group lookup ignores case. A GUID with no matching group leaves grp null,
                // the next line throws, and the catch block takes over.
                grp = csGrps.Groups.Where(g => g.Guid.Equals(grpGuid, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                // avRel is the antivirus relation GetAntivirusRelationForGroup returns for this
                // group, and its Group can be a different group from grpGuid. The last policy of
                // that relation is taken as the current one, or null when it is not an
                // AntivirusPolicy.
                GroupPolicyRelation avRel = csPolicies.GetAntivirusRelationForGroup(grp.Guid);
                Group grpAVPol = avRel.Group;
                var csAVPolicy = avRel.Policies.LastOrDefault() as AntivirusPolicy;
                bool isRefreshCacheSetAtTheEnd = false;

                // Disable/Enable
                if (avRel.Enabled != updatedPolicyModel.Enabled)
                {
                    // The disable permission is needed only when the model's Enabled differs from
                    // avRel.Enabled. It is checked before any enable, inherit or policy write, so
                    // a denied user changes no policy data.
                    if ( !PermissionsHelper.IsUserAllowedToDisablePolicies( grp.Guid ) )
                    {
                        throw new UIInternalException("AccessDenied");
                    }
                    // A change in enabled state also triggers the device license refresh at the
                    // end.
                    isRefreshCacheSetAtTheEnd = true;
                }
                // EnablePolicies runs on every save, whether or not the flag changed.
                csPolicies.EnablePolicies(grpGuid, updatedPolicyModel.Enabled, LANDETRO.SEP.Core.ConfigurationService.Base.Service.AntiVirus);
                if (updatedPolicyModel.ApplyGroupPolicyEnabledToChildren)
                {
                    // The child GUIDs come from the model as filled by
                    // GetPolicyModelSettingsForGrp, and each child gets the same enabled flag
                    // without a permission check of its own.
                    updatedPolicyModel.ChildGroupGuids.ForEach(childGrpGuid =>
                    {
                        csPolicies.EnablePolicies(childGrpGuid, updatedPolicyModel.Enabled, LANDETRO.SEP.Core.ConfigurationService.Base.Service.AntiVirus);
                    });
                }

                // Inherit
                if (grpGuid.Equals(GroupsHelper.RootGroupID, StringComparison.InvariantCultureIgnoreCase))
                {
                    // The root group is always saved as not inheriting, whatever the model says.
                    csPolicies.InheritPolicies(grpGuid, false, LANDETRO.SEP.Core.ConfigurationService.Base.Service.AntiVirus);
                }
                else
                {
                    csPolicies.InheritPolicies(grpGuid, updatedPolicyModel.InheritFromParent, LANDETRO.SEP.Core.ConfigurationService.Base.Service.AntiVirus);
                }
                
                // Update neccessary fields from model to cs Policy
                if (!updatedPolicyModel.InheritFromParent)
                {
                    AntivirusPolicy csAVPolNew = null;
                    // A new policy is added when no antivirus policy was found, or when the one
                    // found sits on another group's relation. In that case the group gets its own
                    // policy, built from GetDefaultAVPolicy plus the model, and the other group's
                    // policy is left unchanged.
                    if (csAVPolicy == null || !grpAVPol.Guid.Equals(grpGuid, StringComparison.InvariantCultureIgnoreCase))
                    {
                        LogInfo(string.Format("Adding policy for group {0} since no policy was specified for the group", grpGuid));
                        csAVPolNew = AVHelper.GetDefaultAVPolicy( );
                        // Defaults cover any field the model does not carry, such as the
                        // VirusesAndWorms and TrojanPrograms detection entries, which
                        // UpdateNeccessaryFieldsFromModel does not write.
                        csAVPolNew = UpdateNeccessaryFieldsFromModel(csAVPolNew, updatedPolicyModel);

                        // AddPolicy attaches the new policy to this group under the AntiVirus
                        // service.
                        csPolicies.AddPolicy(csAVPolNew, grpGuid, LANDETRO.SEP.Core.ConfigurationService.Base.Service.AntiVirus);
                    }
                    else
                    {
                        LogInfo(string.Format("Updating policy for group {0}", grpGuid));
                        // UpdateNeccessaryFieldsFromModel edits csAVPolicy in place and returns
                        // the same object, and UpdatePolicy then stores it for this group.
                        csAVPolicy = UpdateNeccessaryFieldsFromModel(csAVPolicy, updatedPolicyModel);

                        csPolicies.UpdatePolicy(csAVPolicy, grpGuid);
                    }
                }
                
                // Assigns the modified CSPolicies back through the RemoteConfiguration property
                // once all changes have been made.
                RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies = csPolicies;

                if (isRefreshCacheSetAtTheEnd)
                {
                    // Device license status is refreshed only when the enabled state changed.
                    LicensingHelper.UpdateDeviceLicenseStatus( );
                }
            }
            catch( Exception ex )
            {
                // The message names the method, and LogError appends the exception text.
                LogError("Failed at SavePolicySettingsForGrp", ex);
                throw;
            }
        }

        /// <summary>
        ///  update object model csAVPolicy 
        /// </summary>
        /// <param name="csAVPolicy"></param>
        /// <param name="updatedModel"></param>
        internal static AntivirusPolicy UpdateNeccessaryFieldsFromModel( AntivirusPolicy csAVPolicy, AVPolicySettingsModel updatedModel )
        {
            // updatedAVPolicy is the same object as csAVPolicy, so the caller's policy is modified
            // in place and also returned. LastUpdated is stamped with the current UTC time on
            // every call.
            AntivirusPolicy updatedAVPolicy = csAVPolicy;
            updatedAVPolicy.LastUpdated = DateTime.UtcNow;
            updatedAVPolicy.DisinfectDetectedThreats = updatedModel.Disinfect;
            updatedAVPolicy.DeleteAfterFailedDisinfection = updatedModel.DeleteIfDisinfectionFails;
            updatedAVPolicy.SecurityLevel = Convert( updatedModel.SecurityLevel );
            updatedAVPolicy.ScanFileType = Convert(updatedModel.ScanFileType);
            updatedAVPolicy.HeuristicAnalysis = AVHelper.Convert( updatedModel.HeuristicAnalysis );
            updatedAVPolicy.ScanArchives = updatedModel.ScanArchives;
            updatedAVPolicy.ScanInstallationsAndPackages = updatedModel.ScanInstallationsAndPackages;
            updatedAVPolicy.ScanEmbeddedOleObjects = updatedModel.ScanEmbeddedOleObjects;
            // ScanProfileActiveProtection is read without a null check, so the model is expected
            // to carry it, as GetModel always sets it.
            updatedAVPolicy.ActiveProtectionScanMode = AVHelper.Convert( updatedModel.ScanProfileActiveProtection.ActiveProtectionScanMode );
            updatedAVPolicy.ProtectRemovableDrives = updatedModel.ScanProfileActiveProtection.ProtectRemovableDrives;
            updatedAVPolicy.ProtectHardDrives = updatedModel.ScanProfileActiveProtection.ProtectHardDrives;
            updatedAVPolicy.ProtectNetworkDrives = updatedModel.ScanProfileActiveProtection.ProtectNetworkDrives;
            updatedAVPolicy.PerformIdleScan = updatedModel.PerformIdleScan;
            updatedAVPolicy.EnableSelfDefense = updatedModel.EnableSelfDefense;
            updatedAVPolicy.EnableAdvancedDisinfection = updatedModel.EnableAdvancedDisinfection;
            updatedAVPolicy.DisableScheduledTasksOnBattery = updatedModel.DisableScheduledTasksOnBattery;
            updatedAVPolicy.ShowTrayIcon = updatedModel.ShowTrayIcon;
            updatedAVPolicy.PeriodicUpdateCheck = updatedModel.CheckForUpdatesEvery;
            updatedAVPolicy.PeriodicUpdateCheckInterval = updatedModel.CheckForUpdatesEveryHourInterval;
            updatedAVPolicy.ExclusionListMode = AVHelper.Convert( updatedModel.ExclusionListToUse );
            // The custom list is replaced with new entries built from the model rows, in order,
            // and the old entries are dropped.
            updatedAVPolicy.CustomExclusionEntries = ConvertCust(updatedModel.CustomExclusionList);
            updatedAVPolicy.RescanAfterUpdate = updatedModel.RescanAfterUpdate;
            updatedAVPolicy.UseQuarantineDayLimit = updatedModel.UseQuarantineDayLimit;
            updatedAVPolicy.UseQuarantineSizeLimit = updatedModel.UseQuarantineSizeLimit;
            // The quarantine limits are clamped: days to 1–10000 and size to 1–4000. Examples: 0
            // days becomes 1, 20000 days becomes 10000, 45 stays 45; a size of 5000 becomes 4000
            // and -3 becomes 1. The Use...Limit flags are copied as given, regardless of the
            // values.
            updatedAVPolicy.QuarantineDayLimit = updatedModel.QuarantineDayLimit <= 0 ? 1 
                    : (updatedModel.QuarantineDayLimit > 10000 ? 10000 : updatedModel.QuarantineDayLimit);
            updatedAVPolicy.QuarantineSizeLimit = updatedModel.QuarantineSizeLimit <= 0 ? 1
                    : (updatedModel.QuarantineSizeLimit > 4000 ? 4000 : updatedModel.QuarantineSizeLimit);
            updatedAVPolicy.RemoveThirdParty = updatedModel.RemoveThirdParty;
            // The third-party list and the recipient list are both rebuilt from the model, so
            // entries removed in the UI disappear from the policy.
            updatedAVPolicy.ThirdPartyAntiviruses = AVHelper.Convert( updatedModel.ThirdPartyAntiviruses );
            updatedAVPolicy.EnableAlerts = updatedModel.AlertsOn;
            updatedAVPolicy.NotifyQuarantineAdded = updatedModel.NotifyQuarantineAdded;
            updatedAVPolicy.NotifyUnprocessedFile = updatedModel.NotifyUnprocessedFile;
            updatedAVPolicy.NotifyBlockedFile = updatedModel.NotifyBlockedFile;
            updatedAVPolicy.NotifyUsersWithAccess = updatedModel.NotifyUsersWithAccess;
            updatedAVPolicy.AlertRecipients = AVHelper.Convert( updatedModel.AlertRecipients );

            // Six threat types are written back by type. The VirusesAndWorms and TrojanPrograms
            // entries are not touched here, so they keep their stored Detect values.
            AVHelper.UpdateThreatDetectionFor( ref updatedAVPolicy, LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.Adware, updatedModel.ScanAdware );
            AVHelper.UpdateThreatDetectionFor( ref updatedAVPolicy, LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.Autodialers, updatedModel.ScanAutodialers );
            AVHelper.UpdateThreatDetectionFor( ref updatedAVPolicy, LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.FilesThatMayCauseHarm, updatedModel.ScanFiles );
            AVHelper.UpdateThreatDetectionFor( ref updatedAVPolicy, LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.MaliciousTools, updatedModel.ScanTools );
            AVHelper.UpdateThreatDetectionFor( ref updatedAVPolicy, LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.MultipackedFiles, updatedModel.ScanMultipacked );
            AVHelper.UpdateThreatDetectionFor( ref updatedAVPolicy, LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.Others, updatedModel.ScanOthers );

            // A null schedule profile leaves the policy's schedule of that mode untouched. A
            // non-null one updates the existing schedule or adds a new one.
            if( updatedModel.ScanProfileFullScan != null )
            {
                AVHelper.UpdateAntivirusScheduleFor( ref updatedAVPolicy, 
                                                     LANDETRO.SEP.Core.ConfigurationService.Base.Policies.AntivirusScanMode.Full,
                                                     AVHelper.Convert( updatedModel.ScanProfileFullScan ) );
            }
            if( updatedModel.ScanProfileQuickScan != null )
            {
                AVHelper.UpdateAntivirusScheduleFor( ref updatedAVPolicy,
                                                     LANDETRO.SEP.Core.ConfigurationService.Base.Policies.AntivirusScanMode.Quick,
                                                     AVHelper.Convert( updatedModel.ScanProfileQuickScan ) );
            }

            return updatedAVPolicy;
        }
        /// <summary>
        /// Finds the first detection entry of the given type and sets its Detect flag, or appends a
        /// new entry when the type is absent. Later entries of the same type stay unchanged.
        /// </summary>
        private static void UpdateThreatDetectionFor( ref AntivirusPolicy avPol, ThreatType threatType, bool detectValue )
        {
            var detToUpd = avPol.ThreatDetectionSettings
                                 .FirstOrDefault((ThreatDetection threat) => threat.ThreatType == threatType);
            if( detToUpd == null )
            {
                avPol.ThreatDetectionSettings.Add(new ThreatDetection
                {
                    ThreatType = threatType,
                    Detect = detectValue
                });
            }
            else
            {
                detToUpd.Detect = detectValue;
            }
        }
        /// <summary>
        /// Finds the first schedule with the given mode and adds a new one wrapping scheduleVal if
        /// there is none. Otherwise the existing AntivirusSchedule object is kept and its Schedule
        /// fields are overwritten one by one.
        /// </summary>
        private static void UpdateAntivirusScheduleFor( ref AntivirusPolicy avPol, AntivirusScanMode scanMode, 
                                                        LANDETRO.SEP.Core.ConfigurationService.Base.Policies.Schedule scheduleVal )
        {
            var scheduleToUpdate = avPol.Schedules.FirstOrDefault((AntivirusSchedule schedule) => schedule.ScanMode == scanMode);
            if (scheduleToUpdate == null)
            {
                avPol.Schedules.Add(new AntivirusSchedule { ScanMode = scanMode, Schedule = scheduleVal });
            }
            else
            {
                // An existing entry with a null Schedule first gets an empty Schedule so that the
                // field copies below have a target.
                if (scheduleToUpdate.Schedule == null)
                {
                    scheduleToUpdate.Schedule = new LANDETRO.SEP.Core.ConfigurationService.Base.Policies.Schedule();
                }
                // Only these seven fields are copied, so any other field on the stored Schedule
                // keeps its old value.
                scheduleToUpdate.Schedule.Date = scheduleVal.Date;
                scheduleToUpdate.Schedule.DayOfMonth = scheduleVal.DayOfMonth;
                scheduleToUpdate.Schedule.DayOfWeek = scheduleVal.DayOfWeek;
                scheduleToUpdate.Schedule.DaysOfWeek = scheduleVal.DaysOfWeek;
                scheduleToUpdate.Schedule.MonthlyDayOfWeek = scheduleVal.MonthlyDayOfWeek;
                scheduleToUpdate.Schedule.Occurrence = scheduleVal.Occurrence;
                scheduleToUpdate.Schedule.Time = scheduleVal.Time;
            }
        }

        /// <summary>
        /// log error messsages
        /// </summary>
        private static void LogError( string msg, Exception ex = null )
        {
            // Writes to System.Diagnostics.Trace under the category "AVHelper". With an exception,
            // String.Format uses the exception's ToString, so the line carries its type, message
            // and stack trace.
            if( ex == null )
            {
                Trace.WriteLine(String.Format("ERROR: {0}", msg), CATEGORY);
            }
            else
            {
                Trace.WriteLine(String.Format("ERROR: {0} - {1}", msg, ex), CATEGORY);
            }
        }

        /// <summary>
        /// log info messsages
        /// </summary>
        private static void LogInfo(string msg )
        {
            // Uses the same trace category as LogError, but with an "Info:" prefix.
            Trace.WriteLine(String.Format("Info: {0}", msg), CATEGORY);
        }

        /// <summary>
        /// Custom convert from logic to UI obj
        /// </summary>
        /// <param name="excEntry"></param>
        /// <returns></returns>
        public static ExclusionListModel ConvertCust(LANDETRO.SEP.Core.ConfigurationService.Base.Policies.CustomExclusionEntry excEntry, bool setReadOnly )
        {
            // Maps one core custom exclusion to a UI row. ReadOnly comes from the caller, because
            // the core entry has no such flag.
            return new ExclusionListModel()
            {
                Comment = excEntry.Comment,
                Path = excEntry.Path,
                ReadOnly = setReadOnly
            };
        }

        /// <summary>
        /// Custom convert from UI to logic obj
        /// </summary>
        /// <param name="excEntry"></param>
        /// <returns></returns>
        public static LANDETRO.SEP.Core.ConfigurationService.Base.Policies.CustomExclusionEntry ConvertCust(ExclusionListModel excEntry)
        {
            // The reverse mapping keeps only Comment and Path, so the row's ReadOnly flag is not
            // stored.
            return new LANDETRO.SEP.Core.ConfigurationService.Base.Policies.CustomExclusionEntry()
            {
                Comment = excEntry.Comment,
                Path = excEntry.Path
            };
        }

        /// <summary>
        /// Custom convert from logic to UI obj
        /// </summary>
        /// <param name="excEntryLst"></param>
        /// <param name="setReadOnly"></param>
        /// <returns></returns>
        public static List<ExclusionListModel> Convert(List<LANDETRO.SEP.Core.ConfigurationService.Base.Policies.CustomExclusionEntry> excEntryLst, bool setReadOnly = false)
        {
            // Builds a new list in the same order. setReadOnly defaults to false and applies to
            // every row.
            List<ExclusionListModel> exclList = new List<ExclusionListModel>();
            excEntryLst.ForEach((LANDETRO.SEP.Core.ConfigurationService.Base.Policies.CustomExclusionEntry excEntry) =>
            {
                exclList.Add(ConvertCust(excEntry, setReadOnly));
            });
            return exclList;
        }

        /// <summary>
        /// Convert from logic to UI obj
        /// </summary>
        /// <param name="exclusionEntries"></param>
        /// <returns></returns>
        public static List<ExclusionListModel>
            Convert(List<LANDETRO.SEP.Core.ConfigurationService.Base.AntivirusExclusionEntry> exclusionEntries)
        {
            // Unlike the other list conversions, this one turns a null input into an empty list.
            // Entries are copied by Comment and Path, with ReadOnly left at its default.
            List<ExclusionListModel> exclList = new List<ExclusionListModel>();
            if (exclusionEntries != null)
            {
                exclusionEntries.ForEach((LANDETRO.SEP.Core.ConfigurationService.Base.AntivirusExclusionEntry excEntry) =>
                {
                    exclList.Add(new ExclusionListModel() { Comment = excEntry.Comment, Path = excEntry.Path });
                });
            }
            return exclList;
        }

        /// <summary>
        /// Custom convert from UI to logic obj
        /// </summary>
        /// <param name="excEntryLst"></param>
        /// <returns></returns>
        public static List<LANDETRO.SEP.Core.ConfigurationService.Base.Policies.CustomExclusionEntry>
            ConvertCust(List<ExclusionListModel> excEntryLst)
        {
            // UpdateNeccessaryFieldsFromModel calls this, so the saved custom list is always a
            // fresh list of new entries in model order.
            List<LANDETRO.SEP.Core.ConfigurationService.Base.Policies.CustomExclusionEntry> exclList = 
                              new List<LANDETRO.SEP.Core.ConfigurationService.Base.Policies.CustomExclusionEntry>();
            excEntryLst.ForEach((ExclusionListModel excEntry) =>
            {
                exclList.Add(ConvertCust(excEntry));
            });
            return exclList;
        }

        /// <summary>
        /// Custom convert from logic to UI obj
        /// </summary>
        /// <param name="excEntry"></param>
        /// <returns></returns>
        public static ExclusionListModel ConvertGlobal(LANDETRO.SEP.Core.ConfigurationService.Base.Services.GlobalExclusionEntry excEntry)
        {
            // Global entries carry only Comment and Path, so the row's ReadOnly stays at its
            // default.
            return new ExclusionListModel() {
                Comment = excEntry.Comment,
                Path = excEntry.Path
            };
        }

        /// <summary>
        /// Custom convert from UI to logic obj
        /// </summary>
        /// <param name="excEntry"></param>
        /// <returns></returns>
        public static LANDETRO.SEP.Core.ConfigurationService.Base.Services.GlobalExclusionEntry ConvertGlobal(ExclusionListModel excEntry)
        {
            // Rebuilds a service-level global exclusion entry from a UI row, dropping ReadOnly.
            return new LANDETRO.SEP.Core.ConfigurationService.Base.Services.GlobalExclusionEntry()
            {
                Comment = excEntry.Comment,
                Path = excEntry.Path
            };
        }

        /// <summary>
        /// Custom convert from logic to UI obj
        /// </summary>
        /// <param name="excEntryLst"></param> 
        /// <returns></returns>
        public static List<ExclusionListModel> ConvertGlobal(List<LANDETRO.SEP.Core.ConfigurationService.Base.Services.GlobalExclusionEntry> excEntryLst)
        {
            // GetModel uses this to fill the model's global exclusion list from the service
            // settings, preserving order.
            List<ExclusionListModel> exclList = new List<ExclusionListModel>();
            excEntryLst.ForEach((LANDETRO.SEP.Core.ConfigurationService.Base.Services.GlobalExclusionEntry excEntry) =>
            {
                exclList.Add(ConvertGlobal(excEntry));
            });
            return exclList;
        }

        /// <summary>
        /// Custom convert from UI to logic obj
        /// </summary>
        /// <param name="excEntryLst"></param>
        /// <returns></returns>
        public static List<LANDETRO.SEP.Core.ConfigurationService.Base.Services.GlobalExclusionEntry>
            ConvertGlobal(List<ExclusionListModel> excEntryLst)
        {
            // Rebuilds the service-level global list from UI rows in order.
            List<LANDETRO.SEP.Core.ConfigurationService.Base.Services.GlobalExclusionEntry> exclList =
                              new List<LANDETRO.SEP.Core.ConfigurationService.Base.Services.GlobalExclusionEntry>();
            excEntryLst.ForEach((ExclusionListModel excEntry) =>
            {
                exclList.Add(ConvertGlobal(excEntry));
            });
            return exclList;
        }

        /// <summary>
        /// Convert from logic to UI obj
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        public static ExclusionListToUseEnumModel Convert(ExclusionListMode mode)
        {
            // Any value other than Global or Custom maps to GlobalList.
            switch( mode )
            {
                case ExclusionListMode.Global:
                    return ExclusionListToUseEnumModel.GlobalList;

                case ExclusionListMode.Custom:
                    return ExclusionListToUseEnumModel.CustomList;
            }
            return ExclusionListToUseEnumModel.GlobalList;
        }

        /// <summary>
        /// Convert from UI to logic obj
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        public static ExclusionListMode Convert(ExclusionListToUseEnumModel mode)
        {
            // Any value other than GlobalList or CustomList maps to Global, matching the opposite
            // direction above.
            switch (mode)
            {
                case ExclusionListToUseEnumModel.GlobalList:
                    return ExclusionListMode.Global;

                case ExclusionListToUseEnumModel.CustomList:
                    return ExclusionListMode.Custom;
            }
            return ExclusionListMode.Global;
        }

        /// <summary>
        /// Convert from logic to UI obj
        /// </summary>
        /// <param name="scanFileType"></param>
        /// <returns></returns>
        static ScanFileTypeEnumModel Convert(ScanFileType scanFileType)
        {
            // Any unrecognised value maps to All.
            switch (scanFileType)
            {
                case ScanFileType.All:
                    return ScanFileTypeEnumModel.All;
                case ScanFileType.Extension:
                    return ScanFileTypeEnumModel.Extension;
                case ScanFileType.Format:
                    return ScanFileTypeEnumModel.Format;
                default:
                    return ScanFileTypeEnumModel.All;
            }
        }

        /// <summary>
        /// Convert from UI to logic obj
        /// </summary>
        /// <param name="scanFileType"></param>
        /// <returns></returns>
        static ScanFileType Convert(ScanFileTypeEnumModel scanFileType)
        {
            // Any unrecognised value maps to All, so both directions share the same fallback.
            switch (scanFileType)
            {
                case ScanFileTypeEnumModel.All:
                    return ScanFileType.All;
                case ScanFileTypeEnumModel.Extension:
                    return ScanFileType.Extension;
                case ScanFileTypeEnumModel.Format:
                    return ScanFileType.Format;
                default:
                    return ScanFileType.All;
            }
        }

        /// <summary>
        /// Convert from logic to UI obj
        /// </summary>
        /// <param name="heuristicAnalysis"></param>
        /// <returns></returns>
        static HeuristicAnalysisEnumModel Convert(HeuristicAnalysis heuristicAnalysis)
        {
            // Off has no case of its own; Off and any unknown value both fall to the default,
            // which is Off.
            switch (heuristicAnalysis)
            {
                case HeuristicAnalysis.Deep:
                    return HeuristicAnalysisEnumModel.Deep;
                case HeuristicAnalysis.Light:
                    return HeuristicAnalysisEnumModel.Light;
                case HeuristicAnalysis.Medium:
                    return HeuristicAnalysisEnumModel.Medium;
                default:
                    return HeuristicAnalysisEnumModel.Off;
            }
        }

        /// <summary>
        /// Convert from UI to logic obj
        /// </summary>
        /// <param name="heuristicAnalysis"></param>
        /// <returns></returns>
        static HeuristicAnalysis Convert(HeuristicAnalysisEnumModel heuristicAnalysis)
        {
            // As above, Off is reached only through the default branch.
            switch (heuristicAnalysis)
            {
                case HeuristicAnalysisEnumModel.Deep:
                    return HeuristicAnalysis.Deep;
                case HeuristicAnalysisEnumModel.Light:
                    return HeuristicAnalysis.Light;
                case HeuristicAnalysisEnumModel.Medium:
                    return HeuristicAnalysis.Medium;
                default:
                    return HeuristicAnalysis.Off;
            }
        }

        /// <summary>
        /// Convert from logic to UI obj
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        static List<string> Convert(List<Recipient> list)
        {
            // Returns each recipient's Data string, in order. The returned list is new.
            List<string> result = new List<string>();
            foreach (Recipient recipient in list)
            {
                result.Add(recipient.Data);
            }
            return result;
        }

        /// <summary>
        /// Convert from UI to logic obj
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        static List<Recipient> Convert(List<string> list)
        {
            // Wraps each string in a new Recipient with only Data set.
            List<Recipient> result = new List<Recipient>();
            foreach (string recipient in list)
            {
                result.Add(new Recipient() { Data = recipient });
            }
            return result;
        }

        /// <summary>
        /// Convert from logic to UI obj
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        static List<ThirdPartyAntivirusModel> Convert(List<ThirdPartyAntivirus> list)
        {
            // Copies ProductName, Remove and VendorName into new UI models, in order.
            List<ThirdPartyAntivirusModel> result = new List<ThirdPartyAntivirusModel>();
            foreach (ThirdPartyAntivirus setting in list)
            {
                result.Add(new ThirdPartyAntivirusModel() {
                    ProductName = setting.ProductName,
                    Remove = setting.Remove,
                    VendorName = setting.VendorName
                });
            }
            return result;
        }

        /// <summary>
        /// Convert from UI to logic obj
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        static List<ThirdPartyAntivirus> Convert(List<ThirdPartyAntivirusModel> list)
        {
            // The reverse copy of the same three fields, so no other field of a stored third-party
            // entry survives a save.
            List<ThirdPartyAntivirus> result = new List<ThirdPartyAntivirus>();
            foreach (ThirdPartyAntivirusModel setting in list)
            {
                result.Add(new ThirdPartyAntivirus()
                {
                    ProductName = setting.ProductName,
                    Remove = setting.Remove,
                    VendorName = setting.VendorName
                });
            }
            return result;
        }

        /// <summary>
        /// Get the default schedule
        /// </summary>
        /// <returns></returns>
        static
            ScheduleModel GetDefaultSchedule( )
        {
            // The fallback schedule used when a policy's schedule is missing or null: weekly at
            // 17:00, with DayOfWeek and MonthlyDayOfWeek set to Monday but an empty DaysOfWeek
            // list. Date is the local time at the moment of the call, so two calls can differ.
            return new ScheduleModel()
            {
                Date = DateTime.Now,
                Time = "17:00",
                Occurrence = ScanOccurrenceEnumModel.Weekly,
                DayOfMonth = DayOfMonthEnumModel.First,
                DayOfWeek = DayOfWeekEnumModel.Monday,
                DaysOfWeek = new List<DayOfWeekEnumModel>(),
                MonthlyDayOfWeek = DayOfWeekEnumModel.Monday,
            };
        }

        /// <summary>
        /// Convert from logic to UI obj
        /// </summary>
        /// <param name="schedule"></param>
        /// <returns></returns>
        static ScheduleModel Convert(LANDETRO.SEP.Core.ConfigurationService.Base.Policies.Schedule schedule)
        {
            if (schedule == null)
            {
                // A null core schedule yields the default model rather than null, so GetModel
                // never gets a null profile from here.
                return GetDefaultSchedule( );
            }

            // Time is formatted to a string through BaseReturnModel, and every enum and day list
            // goes through ScheduleHelper.Convert.
            return new ScheduleModel()
            {
                Date = schedule.Date,
                Time = BaseReturnModel.GetStringFromTimeSpan(schedule.Time),
                Occurrence = ScheduleHelper.Convert(schedule.Occurrence),
                DayOfMonth = ScheduleHelper.Convert(schedule.DayOfMonth),
                DayOfWeek = ScheduleHelper.Convert(schedule.DayOfWeek),
                DaysOfWeek = ScheduleHelper.Convert(schedule.DaysOfWeek),
                MonthlyDayOfWeek = ScheduleHelper.Convert(schedule.MonthlyDayOfWeek)
            };
        }

        /// <summary>
        /// Convert from UI to logic obj
        /// </summary>
        /// <param name="schedule"></param>
        /// <returns></returns>
        static LANDETRO.SEP.Core.ConfigurationService.Base.Policies.Schedule Convert(ScheduleModel schedule)
        {
            // A null Time is replaced with "17:00" on the model object itself before parsing, so
            // the caller's model also changes.
            if (schedule.Time == null)
            {
                schedule.Time = "17:00";
            }

            // Time is parsed back into a TimeSpan by BaseReturnModel, and ScheduleHelper.Convert
            // maps the enums and day lists in the opposite direction.
            return new LANDETRO.SEP.Core.ConfigurationService.Base.Policies.Schedule()
            {
                Date = schedule.Date,
                Time = BaseReturnModel.GetTimeSpanFromString(schedule.Time),
                Occurrence = ScheduleHelper.Convert(schedule.Occurrence),
                DayOfMonth = ScheduleHelper.Convert(schedule.DayOfMonth),
                DayOfWeek = ScheduleHelper.Convert(schedule.DayOfWeek),
                DaysOfWeek = ScheduleHelper.Convert(schedule.DaysOfWeek),
                MonthlyDayOfWeek = ScheduleHelper.Convert(schedule.MonthlyDayOfWeek),
            };
        }

        /// <summary>
        /// Convert from logic to UI obj
        /// </summary>
        /// <param name="activeProtectionScanMode"></param>
        /// <returns></returns>
        static ActiveProtectionScanModeEnumModel Convert(LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ActiveProtectionScanMode activeProtectionScanMode)
        {
            // AskUser has no case of its own; it and any unknown value are reached through the
            // default branch.
            switch (activeProtectionScanMode)
            {
                case LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ActiveProtectionScanMode.Disinfect:
                    return ActiveProtectionScanModeEnumModel.Disinfect;
                case LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ActiveProtectionScanMode.Quarantine:
                    return ActiveProtectionScanModeEnumModel.Quarantine;
                case LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ActiveProtectionScanMode.None:
                    return ActiveProtectionScanModeEnumModel.None;

                default:
                    return ActiveProtectionScanModeEnumModel.AskUser;
            }
        }

        /// <summary>
        /// Convert from UI to logic obj
        /// </summary>
        /// <param name="activeProtectionScanMode"></param>
        /// <returns></returns>
        static LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ActiveProtectionScanMode Convert(ActiveProtectionScanModeEnumModel activeProtectionScanMode)
        {
            // Mirrors the method above, so AskUser again comes only from the default branch.
            switch (activeProtectionScanMode)
            {
                case ActiveProtectionScanModeEnumModel.Disinfect:
                    return LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ActiveProtectionScanMode.Disinfect;
                case ActiveProtectionScanModeEnumModel.Quarantine:
                    return LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ActiveProtectionScanMode.Quarantine;
                case ActiveProtectionScanModeEnumModel.None:
                    return LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ActiveProtectionScanMode.None;
                default:
                    return LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ActiveProtectionScanMode.AskUser;
            }
        }

        /// <summary>
        /// Convert from logic to UI obj
        /// </summary>
        /// <param name="securityLevel"></param>
        /// <returns></returns>
        public static SecurityLevelEnumModel Convert(LANDETRO.SEP.Core.ConfigurationService.Base.Policies.SecurityLevel securityLevel)
        {
            // Paranoid comes from the default branch, which also catches any unknown value.
            switch (securityLevel)
            {
                case LANDETRO.SEP.Core.ConfigurationService.Base.Policies.SecurityLevel.Normal:
                    return SecurityLevelEnumModel.Normal;
                case LANDETRO.SEP.Core.ConfigurationService.Base.Policies.SecurityLevel.UnwantedFiles:
                    return SecurityLevelEnumModel.UnwantedFiles;
                case LANDETRO.SEP.Core.ConfigurationService.Base.Policies.SecurityLevel.SecurityRisks:
                    return SecurityLevelEnumModel.SecurityRisks;

                default:
                    return SecurityLevelEnumModel.Paranoid;
            }
        }

        /// <summary>
        /// Convert from UI to logic obj
        /// </summary>
        /// <param name="securityLevel"></param>
        /// <returns></returns>
        public static LANDETRO.SEP.Core.ConfigurationService.Base.Policies.SecurityLevel Convert(SecurityLevelEnumModel securityLevel)
        {
            // Paranoid is likewise reached only through the default branch.
            switch (securityLevel)
            {
                case SecurityLevelEnumModel.Normal:
                    return LANDETRO.SEP.Core.ConfigurationService.Base.Policies.SecurityLevel.Normal;
                case SecurityLevelEnumModel.UnwantedFiles:
                    return LANDETRO.SEP.Core.ConfigurationService.Base.Policies.SecurityLevel.UnwantedFiles;
                case SecurityLevelEnumModel.SecurityRisks:
                    return LANDETRO.SEP.Core.ConfigurationService.Base.Policies.SecurityLevel.SecurityRisks;
                default:
                    return LANDETRO.SEP.Core.ConfigurationService.Base.Policies.SecurityLevel.Paranoid;
            }
        }

        /// <summary>
        /// Convert from logic to UI obj
        /// </summary>
        /// <param name="threatType"></param>
        /// <returns></returns>
        public static ThreatTypeEnumModel Convert(LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType threatType)
        {
            // Adware has no explicit case and comes from the default branch, which also catches
            // unknown values.
            switch (threatType)
            {
                case LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.Autodialers:
                    return ThreatTypeEnumModel.Autodialers;
                case LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.FilesThatMayCauseHarm:
                    return ThreatTypeEnumModel.FilesThatMayCauseHarm;
                case LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.MaliciousTools:
                    return ThreatTypeEnumModel.MaliciousTools;
                case LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.MultipackedFiles:
                    return ThreatTypeEnumModel.MultipackedFiles;
                case LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.Others:
                    return ThreatTypeEnumModel.Others;
                case LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.TrojanPrograms:
                    return ThreatTypeEnumModel.TrojanPrograms;
                case LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.VirusesAndWorms:
                    return ThreatTypeEnumModel.VirusesAndWorms;

                default:
                    return ThreatTypeEnumModel.Adware;
            }
        }

        /// <summary>
        /// Convert from UI to logic obj
        /// </summary>
        /// <param name="threatType"></param>
        /// <returns></returns>
        public static LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType Convert(ThreatTypeEnumModel threatType)
        {
            // Adware is likewise reached only through the default branch.
            switch (threatType)
            {
                case ThreatTypeEnumModel.Autodialers:
                    return LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.Autodialers;
                case ThreatTypeEnumModel.FilesThatMayCauseHarm:
                    return LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.FilesThatMayCauseHarm;
                case ThreatTypeEnumModel.MaliciousTools:
                    return LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.MaliciousTools;
                case ThreatTypeEnumModel.MultipackedFiles:
                    return LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.MultipackedFiles;
                case ThreatTypeEnumModel.Others:
                    return LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.Others;
                case ThreatTypeEnumModel.TrojanPrograms:
                    return LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.TrojanPrograms;
                case ThreatTypeEnumModel.VirusesAndWorms:
                    return LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.VirusesAndWorms;
                default:
                    return LANDETRO.SEP.Core.ConfigurationService.Base.Policies.ThreatType.Adware;
            }
        }

        #region Services

        /// <summary>
        /// Get the model with the service settings info
        /// </summary>
        /// <returns></returns>
        public static AVServiceStatusModel GetServiceSettings()
        {
            // Builds the service status model from the antivirus license information and adds the
            // global exclusion list from ServicesHelper. GetAntivirustTileData reads the model's
            // DefaultEnabled flag from here.
            return new AVServiceStatusModel( ServicesHelper.ExtractServiceInfoFromLicense( LicensingHelper.GetLicensingInfo( false, LicensingHelper.ExecuteMethodForSvc.Antivirus ) ) )
                       { GlobalExclusionList = ServicesHelper.GetGlobalExclusion( false ) };
        }

        /// <summary>
        /// Save given service settings
        /// </summary>
        /// <param name="svcStatusModel"></param>
        public static void SaveServiceSettings(AVServiceStatusModel svcStatusModel)
        {
            // Delegates the whole save to ServicesHelper.SaveServiceInfo.
            ServicesHelper.SaveServiceInfo( svcStatusModel );
        }

        #endregion
    }
}
