using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.WCF.Client;
using ML.Svc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.PEU.API;
using Service = LANDETRO.SEP.Core.ConfigurationService.Base.Service;

namespace LANDETRO.SEP.Core.PEU
{
    /// <summary>
    /// Plugin for the Service Manager to schedule policies
    /// </summary>
    public class PolicyScheduler : MarshalByRefObject, IServicePlugin
    {
        /// <summary>
        /// This category tags every log line written by the scheduler.
        /// </summary>
        private static string Category = "PEUPolicyScheduler";
        /// <summary>
        /// Maps "policy|group|schedule" identifiers to their one-shot timers.
        /// </summary>
        private Dictionary<string, Timer> allSchedules;
        private Dictionary<string, List<string>> schedulesPerPolicy;
        private IPolicyCache policyCache;
        private readonly object schedulesLock = new object();

        #region Constructors
        /// <summary>
        /// Constructor for the Policy Scheduler
        /// </summary>
        public PolicyScheduler()
        {
        }

        /// <summary>
        /// Constructor with optional parameters (Mainly for UnitTests)
        /// </summary>
        public PolicyScheduler(IPolicyCache policyCache)
        {
            this.policyCache = policyCache;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns the name of the plugin
        /// </summary>
        /// <returns>Plugin name</returns>
        public string GetPluginName()
        {
            return "PolicyScheduler";
        }

        /// <summary>
        /// Method to initialize the plugin
        /// </summary>
        /// <param name="host">Host for service</param>
        /// <returns>bool value for success or failure of initialization</returns>
        public bool Init(IServiceHost host)
        {
            // Init must run before Start, because the timer map is created only here.
            allSchedules = new Dictionary<string, Timer>();
            schedulesPerPolicy = new Dictionary<string, List<string>>();

            return true;
        }

        /// <summary>
        /// Method to Start the Plugin
        /// </summary>
        /// <returns>bool value for success or failure of starting the Plugin</returns>
        public bool Start()
        {
            Logger.Info("Start: PolicyScheduler >>", Category);

            StartAsync();

            Logger.Info("Start: PolicyScheduler <<", Category);
            return true;
        }

        /// <summary>
        /// Method to stop the Plugin
        /// </summary>
        public void Stop()
        {
            Logger.Info("Stop: PolicyScheduler >>", Category);

            // The change handler is detached and all timers are disposed. The cache is disposed
            // only when one has been assigned.
            var csPolicyCache = policyCache as CSPolicyCache;
            if (csPolicyCache != null)
            {
                csPolicyCache.PoliciesChangedGrouped -= RecalculateSchedules;
            }

            DisposeAllSchedules();

            if (policyCache != null)
            {
                policyCache.Dispose();
            }

            Logger.Info("Stop: PolicyScheduler <<", Category);
        }

        /// <summary>
        /// This Plugin lives forever
        /// </summary>
        /// <returns>null</returns>
        public override object InitializeLifetimeService()
        {
            // A null lease makes this remoting object live for as long as its AppDomain.
            return null;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// This method will attempt to initialize policy schedules in the background until it's successful
        /// </summary>
        private void StartAsync()
        {
            // The work runs on a pool task, so Start returns true before any schedule exists, even
            // if initialization later keeps failing.
            Task.Factory.StartNew(() =>
            {
                bool run = true;

                while (run)
                {
                    Logger.Info("StartAsync: Waiting 20 seconds for initialization >>", Category);
                    // The wait comes before every attempt, including the first one. Attempts
                    // repeat every 20 seconds until both cache creation and initial scheduling
                    // succeed.
                    Thread.Sleep(20000);
                    try
                    {
                        // This replaces any cache that was passed to the constructor, so the
                        // injected instance is used only until the first background attempt runs.
                        policyCache = CSPolicyCache.CreateInstance();
                        lock (schedulesLock)
                        {
                            DisposeAllSchedules();
                            StartAllPolicySchedules();
                        }
                        ((CSPolicyCache)policyCache).PoliciesChangedGrouped += RecalculateSchedules;
                        run = false;
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("StartAsync: Failed with [{0}]", Category, ex.ToString());
                    }

                    Logger.Info("StartAsync: <<", Category);
                }
            });
        }

        /// <summary>
        /// This method will calculate all policies schedules for all groups (Including root group) and for all tenants
        /// </summary>
        private void StartAllPolicySchedules()
        {
            foreach (var policyWithGroup in policyCache.GetAllPolicies<SchedulablePolicy>())
            {
                foreach (var policy in policyWithGroup.Value.OfType<SchedulablePolicy>())
                {
                    var policyRelationIdentifier = GetGroupPolicyIdentifier(policy.Guid, policyWithGroup.Key,
                        policy.Schedule.Guid);
                    // Dictionary.Add throws if the same policy, group and schedule key comes up
                    // twice.
                    allSchedules.Add(policyRelationIdentifier, CreateScheduleTimer(policyWithGroup.Key,
                        policy.Schedule, policy));

                    Logger.Info("StartAsync: Added policy with guid [{0}] for tenant [{1}] for group [{2}] and identifier [{3}], due in [{4}]",
                        Category,
                        policy.Guid, policy.TenantName, policyWithGroup.Key, policyRelationIdentifier, policy.Schedule.CalculateDueTime());
                }
            }

            foreach (var policyWithGroup in policyCache.GetAllPolicies<AntivirusPolicy>())
            {
                // Each antivirus policy is flattened into one entry per schedule. A policy with
                // two schedules gets two timers whose keys share the same "policy|group|" prefix.
                var policiesWithSchedules = policyWithGroup.Value.OfType<AntivirusPolicy>()
                    .Select(policy =>
                        policy.Schedules.Select(avSchedule => new AVSchedulePolicy(policy, avSchedule.Schedule, avSchedule.ScanMode)));

                foreach (var policies in policiesWithSchedules)
                {
                    foreach (var policy in policies)
                    {
                        var policyRelationIdentifier = GetGroupPolicyIdentifier(policy.Policy.Guid, policyWithGroup.Key,
                            policy.Schedule.Guid);
                        allSchedules.Add(policyRelationIdentifier, CreateScheduleTimer(policyWithGroup.Key,
                            policy.Schedule, policy.Policy));

                        Logger.Info("StartAsync: Added AV policy with guid [{0}] for tenant [{1}] for group [{2}]  and identifier [{3}], due in [{4}]",
                            Category,
                            policy.Policy.Guid, policy.Policy.TenantName, policyWithGroup.Key, policyRelationIdentifier, policy.Schedule.CalculateDueTime());
                    }
                }
            }
        }

        /// <summary>
        /// This method will be generate and execute all job requests for a selected policy and group
        /// If a null policy is returned, this will nullify the execution of a policy as this is used
        /// to stop the timer from the specified schedule
        /// </summary>
        /// <param name="obj">Object passed in from the timer containing the policy</param>
        private void RunPolicy(object obj)
        {
            var policyRelation = obj as TimerObject;

            Logger.Info("RunPolicy: >>", Category);

            try
            {
                if (policyRelation != null)
                {
                    var groupGuid = policyRelation.GroupGuid;
                    var policy = policyRelation.Policy;

                    if (policy.Enabled)
                    {
                        RunPolicyEnabled(policy, groupGuid, policyRelation);
                    }
                    else
                    {
                        Logger.Info("RunPolicy: Policy found disabled guid [{0}] and name [{1}], for group [{2}], for tenant [{3}]", 
                            Category, policy.Guid, policy.Name, groupGuid, policy.TenantName);
                    }
                }
                else
                {
                    Logger.Warn("RunPolicy: Invalid state passed [{0}]", Category, obj.GetType().ToString());
                }
            }
            catch (SEPPEUException ex)
            {
                var eventID = ex.GetMessageEventLogID();

                // Event ID 1001 is logged as a warning and any other SEPPEUException as an
                // error. Rescheduling still happens in finally.
                if (eventID == 1001)
                {
                    // This is a case where a previous job is still running under the same policy
                    // We cannot execute a job while there is one already running
                    Logger.Warn("RunPolicy: Job has already been submitted", Category);
                }
                else
                {
                    Logger.Error("RunPolicy: Failed with [{0}]", Category, ex.ToString());
                }
            }
            catch (Exception ex)
            {
                Logger.Error("RunPolicy: Failed with [{0}]", Category, ex.ToString());
            }
            finally
            {
                // Re-arming is in finally so a failed or skipped run still gets its next due time.
                // If this step is missing, the schedule stops after the first exception.
                RunPolicyFinalize(policyRelation);
            }

            Logger.Info("RunPolicy: <<", Category);
        }

        /// <summary>
        /// Generate all service requests for an enabled policy.
        /// </summary>
        /// <param name="policy">policy to be executed</param>
        /// <param name="groupGuid">group guid under which this policy runs</param>
        /// <param name="policyRelation">policy relation</param>
        private void RunPolicyEnabled(Policy policy, string groupGuid, TimerObject policyRelation)
        {
            Logger.Info("RunPolicy: Executing policy with guid [{0}] and name [{1}], for group [{2}], for tenant [{3}]",
                Category, policy.Guid, policy.Name, groupGuid, policy.TenantName);
            Logger.Info("RunPolicy: Resolving devices in group....", Category);
            var devices = policyCache.GetDevicesForGroup(groupGuid, policy.TenantName);

            // A null or empty device list sends nothing, but the finally block in RunPolicy still
            // reschedules.
            if (devices != null && devices.Count > 0)
            {
                Logger.Info("RunPolicy: Found [{0}] devices",
                    Category, devices.Count.ToString());
                // Patch management and asset tracking are mutually exclusive branches. The
                // antivirus call always runs and does nothing unless the policy is an
                // AntivirusPolicy.
                if (policy is PatchManagementPolicy)
                {
                    RunPolicyPatchManagement(devices, policy);
                }
                else if (policy is AssetTrackingPolicy)
                {
                    RunPolicyAssetTracking(devices, policy);
                }

                RunPolicyAntivirus(policy, devices, policyRelation);
            }
        }

        /// <summary>
        /// This method is necessary to re-queue the policies back into the scheduler
        /// Because these are recurrent policies we need to run this code even when encountering exceptions
        /// </summary>
        /// <param name="policyRelation"></param>
        private void RunPolicyFinalize(TimerObject policyRelation)
        {
            if (policyRelation != null)
            {
                var policyAsSchedulablePolicy = policyRelation.Policy as SchedulablePolicy;
                var policyAsAVPolicy = policyRelation.Policy as AntivirusPolicy;
                Schedule schedule = null;

                if (policyAsSchedulablePolicy != null)
                {
                    schedule = policyAsSchedulablePolicy.Schedule;
                }
                else if (policyAsAVPolicy != null)
                {
                    // The schedule that fired is looked up again by its guid. If it has been
                    // removed from the policy, a warning is logged and the timer is not re-armed.
                    var avSchedulePolicy = policyAsAVPolicy.Schedules.Find(s => s.Schedule.Guid == policyRelation.ScheduleGuid);
                    if (avSchedulePolicy != null)
                    {
                        schedule = avSchedulePolicy.Schedule;
                    }
                    else
                    {
                        Logger.Warn("No schedule found for policy relation with schedule GUID: {0}.", Category, policyRelation.ScheduleGuid);
                    }
                }
                

                // Returning here leaves the one-shot timer stopped for good.
                if (schedule == null)
                {
                    Logger.Warn("RunPolicy: Invalid policy provided..policy not schedulable policy or does not contain schedules",
                        Category);
                    return;
                }

                // Whichever cast succeeded provides the policy used to re-arm the timer.
                var policy = policyAsSchedulablePolicy ?? (Policy)policyAsAVPolicy;

                RecalculateScheduleForPolicy(policyRelation.GroupGuid, schedule, policy);
            }
            else
            {
                Logger.Warn("RunPolicy: Invalid policy relation provided..policy not schedulable policy", Category);
                return;
            }
        }

        /// <summary>
        /// Method to run policies for patch management
        /// </summary>
        /// <param name="devices">List of devices to run the policy under</param>
        /// <param name="policy">Policy to run</param>
        private static void RunPolicyPatchManagement(List<Device> devices, Policy policy)
        {
            if (policy == null)
            {
                throw new ArgumentNullException("policy");
            }

            Logger.Info("RunPolicy: Patch management policy found", Category);
            using (var jobManager = new SEPClient<IPatchManagement, SEPFormsInspector>(Authentication.None))
            {
                devices.ForEach(device => 
                {
                    // Only devices with patch management enabled get a job, and the others are
                    // logged. A single client connection is shared by every device in the group.
                    if (device.ServiceStatuses.Find(item => item.Service == Service.PatchManagement).Enabled)
                    {
                        Logger.Info("RunPolicy: Submitting policy for [{0}]", Category, device.FriendlyName);
                        jobManager.Client.RunPolicy(policy.Guid, device.FriendlyName, policy.TenantName);
                    }
                    else
                    {
                        Logger.Info("RunPolicy: Policy found disabled for specific device with name [{0}], for tenant [{1}]",
                            Category, device.FriendlyName, policy.TenantName);
                    }
                });
            }
        }

        /// <summary>
        /// Method to run policies for asset tracking
        /// </summary>
        /// <param name="devices">List of devices to run the policy under</param>
        /// <param name="policy">Policy to run</param>
        private static void RunPolicyAssetTracking(List<Device> devices, Policy policy)
        {
            if (policy == null)
            {
                throw new ArgumentNullException("policy");
            }

            Logger.Info("RunPolicy: Asset tracking policy found", Category);
            using (var jobManager = new SEPClient<IAssetTracking, SEPFormsInspector>(Authentication.None))
            {
                devices.ForEach(device =>
                {
                    // Only devices with asset management enabled get an asset scan.
                    if (device.ServiceStatuses.Find(item => item.Service == Service.AssetManagement).Enabled)
                    {
                        Logger.Info("RunPolicy: Submitting asset tracking policy for [{0}]", Category, device.FriendlyName);
                        jobManager.Client.StartScanAssetTracking(device.FriendlyName, policy.TenantName);
                    }
                    else
                    {
                        Logger.Info("RunPolicy: Policy found disabled for specific device with name [{0}], for tenant [{1}]",
                            Category, device.FriendlyName, policy.TenantName);
                    }
                });
            }
        }

        /// <summary>
        /// method to run policies for antivirus
        /// </summary>
        /// <param name="policy">Policy to run</param>
        /// <param name="devices">List of devices to run the policy under</param>
        /// <param name="policyRelation">Policy relation containing all scheduling information</param>
        private static void RunPolicyAntivirus(Policy policy, List<Device> devices, TimerObject policyRelation)
        {
            if (policy == null)
            {
                throw new ArgumentNullException("policy");
            }

            var avPolicy = policy as AntivirusPolicy;
            if (avPolicy != null)
            {
                Logger.Info("RunPolicy: Anti virus policy found", Category);
                using (var antivirus = new SEPClient<IAntivirus, SEPFormsInspector>(Authentication.None))
                {
                    devices.ForEach(device =>
                    {
                        // Only devices with antivirus enabled are scanned. The tenant is taken
                        // from the device, not from the policy.
                        if (device.ServiceStatuses.Find(item => item.Service == Service.AntiVirus).Enabled)
                        {
                            var scheduleGuid = policyRelation.ScheduleGuid;
                            // This picks the schedule that fired so its scan mode decides whether
                            // the scan is full or quick.
                            var policySchedule = avPolicy.Schedules.Find(avSchedule => avSchedule.Schedule.Guid.Equals(scheduleGuid, StringComparison.InvariantCultureIgnoreCase));
                            
                            if (policySchedule != null)
                            {
                                // Any scan mode other than Full results in a quick scan.
                                if (policySchedule.ScanMode == AntivirusScanMode.Full)
                                {
                                    antivirus.Client.RunPolicyFullScan(device.FriendlyName, device.TenantName);
                                }
                                else
                                {
                                    antivirus.Client.RunPolicyQuickScan(device.FriendlyName, device.TenantName);
                                }
                            }
                            else
                            {
                                Logger.Warn("RunPolicy: Could not find AV schedule with guid [{0}]", Category, scheduleGuid);
                            }
                        }
                        else
                        {
                            Logger.Info("RunPolicy: Policy found disabled for specific device with name [{0}], for tenant [{1}]",
                                Category, device.FriendlyName, policy.TenantName);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// method to calculate schedule for specific policy
        /// </summary>
        /// <param name="groupGuid">Guid of group this policy is targetting</param>
        /// <param name="schedule">Schedule of this policy</param>
        /// <param name="policy">Policy</param>
        /// <returns>Timer containing the policy</returns>
        private Timer CreateScheduleTimer(string groupGuid, Schedule schedule, Policy policy)
        {
            var policyRelation = new TimerObject(groupGuid, schedule.Guid, policy);

            // The period is Timeout.Infinite, so each timer fires only once. RunPolicyFinalize
            // re-arms it after every run, and nothing else makes it recur.
            return new Timer(RunPolicy, policyRelation, schedule.CalculateDueTime(), Timeout.Infinite);
        }

        /// <summary>
        /// method to recalculate all policies when there is a change in policies alltogether
        /// </summary>
        /// <param name="obj">Policies cache triggering this</param>
        /// <param name="peArgs">Policies</param>
        private void RecalculateSchedules(object obj, PolicyEventArgs peArgs)
        {
            lock (schedulesLock)
            try
            {
                if (peArgs != null)
                {
                    // this is a case when policy cache is refreshing its cache because of timeout
                    // Hence tell all schedules to recalculate and start their timers
                    if (peArgs.ClearExistingPolicies)
                    {
                        foreach (var schedule in allSchedules)
                        {
                            // Here we need to disable the timer before calling Dispose until this issue (in the bug section) is fixed
                            // http://netfx.codeplex.com/workitem/648
                            schedule.Value.Change(Timeout.Infinite, Timeout.Infinite);
                            schedule.Value.Dispose();
                            Logger.Info("RecalculateSchedules: Removed policy [{0}]", Category, schedule.Key);
                        }

                        allSchedules.Clear();
                        Logger.Info("RecalculateSchedules: Removed all schedules from local cache", Category);

                        StartAllPolicySchedules();
                    }
                    else if (peArgs.ListOfModifiedPolicies != null)
                    {
                        // Added policies are handled first, then modified ones, then removed ones.
                        // As a result, a policy that shows up in both the added and removed sets
                        // ends up without a timer.
                        RecalculateSchedulesNewPocilies(peArgs);
                        RecalculateSchedulesModifiedPolicies(peArgs);
                        RecalculateSchedulesRemovedPolicies(peArgs);
                    }
                }
                else
                {
                    Logger.Warn("RecalculateSchedules: Event has been triggered from an unknown source", Category);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are swallowed so a failing change event does not propagate into the
                // policy cache that raised it.
                Logger.Error("RecalculateSchedules: Failed to recalculate schedules with [{0}]", Category, ex.ToString());
            }
        }

        /// <summary>
        /// Method to handle the policies recalculation when there are new policies added
        /// </summary>
        /// <param name="peArgs">PolicyEventArgs for policies being sent</param>
        private void RecalculateSchedulesNewPocilies(PolicyEventArgs peArgs)
        {
            // A null added set means there is nothing to schedule. An empty set just logs a count
            // of zero.
            if (peArgs.ListOfModifiedPolicies.Changes.Added != null)
            {
                Logger.Info("RecalculateSchedules: New policies found - [{0}]", Category,
                    peArgs.ListOfModifiedPolicies.Changes.Added.Count.ToString());

                foreach (var policyWithGroup in peArgs.ListOfModifiedPolicies.Changes.Added)
                {
                    foreach (var policy in policyWithGroup.Value.OfType<SchedulablePolicy>())
                    {
                        // Adding a key that already exists throws, which is caught and logged in
                        // RecalculateSchedules.
                        var recalculatedTimer = CreateScheduleTimer(policyWithGroup.Key, policy.Schedule, policy);
                        allSchedules.Add(GetGroupPolicyIdentifier(policy.Guid, policyWithGroup.Key, policy.Schedule.Guid), recalculatedTimer);

                        Logger.Info("RecalculateSchedules: New policy added with guid [{0}], for tenant [{1}]",
                            Category, policy.Guid, policy.TenantName);
                    }

                    var avPoliciesWithSchedules = policyWithGroup.Value.OfType<AntivirusPolicy>()
                    .Select(policy =>
                        policy.Schedules.Select(avSchedule => new AVSchedulePolicy(policy, avSchedule.Schedule, avSchedule.ScanMode)));
                    foreach (var policySchedules in avPoliciesWithSchedules)
                    {
                        foreach (var policySchedule in policySchedules)
                        {
                            var newTimer = CreateScheduleTimer(policyWithGroup.Key, policySchedule.Schedule, policySchedule.Policy);
                            var newSchedule = GetGroupPolicyIdentifier(policySchedule.Policy.Guid, policyWithGroup.Key, policySchedule.Schedule.Guid);
                            allSchedules.Add(newSchedule, newTimer);

                            Logger.Info("RecalculateSchedules: New policy added with guid [{0}], for tenant [{1}]",
                                Category, newSchedule, policySchedule.Policy.TenantName);
                        }
                    }
                }
            }
            else
            {
                Logger.Info("RecalculateSchedules: No new schedules found", Category);
            }
        }

        private void RecalculateSchedulesModifiedPolicies(PolicyEventArgs policyEventArgs)
        {
            if (policyEventArgs.ListOfModifiedPolicies.Changes.Modified != null)
            {
                Logger.Info("RecalculateSchedules: Modified policies found - [{0}]", Category,
                    policyEventArgs.ListOfModifiedPolicies.Changes.Modified.Count.ToString());

                foreach (var policyWithGroup in policyEventArgs.ListOfModifiedPolicies.Changes.Modified)
                {
                    // Each modified schedulable policy is re-armed or re-created with its current
                    // schedule.
                    foreach (var policy in policyWithGroup.Value.OfType<SchedulablePolicy>())
                    {
                        RecalculateScheduleForPolicy(policyWithGroup.Key, policy.Schedule, policy);
                    }

                    var avPoliciesWithSchedules = policyWithGroup.Value.OfType<AntivirusPolicy>()
                    .Select(policy =>
                        policy.Schedules.Select(avSchedule => new AVSchedulePolicy(policy, avSchedule.Schedule, avSchedule.ScanMode)));
                    foreach (var policySchedules in avPoliciesWithSchedules)
                    {
                        foreach (var policySchedule in policySchedules)
                        {
                            // Each schedule of a modified antivirus policy is recalculated
                            // separately under its own key.
                            RecalculateScheduleForPolicy(policyWithGroup.Key, policySchedule.Schedule, policySchedule.Policy);
                        }
                    }
                }
            }
            else
            {
                Logger.Info("RecalculateSchedules: No new schedules found", Category);
            }
        }

        private void RecalculateSchedulesRemovedPolicies(PolicyEventArgs policyEventArgs)
        {
            if (policyEventArgs.ListOfModifiedPolicies.Changes.RemovedGrouped != null)
            {
                Logger.Info("RecalculateSchedules: Removed policies found - [{0}]", Category,
                    policyEventArgs.ListOfModifiedPolicies.Changes.RemovedGrouped.Count.ToString());

                // now to clean up all the policies inside local cache
                foreach(var removedPolicies in policyEventArgs.ListOfModifiedPolicies.Changes.RemovedGrouped)
                {
                    foreach(var removedPolicy in removedPolicies.Value)
                    {
                        var removedKey = GetGroupPolicyIdentifier(removedPolicy, removedPolicies.Key, string.Empty);
                        foreach (var allScheduleKey in allSchedules.Keys.ToList())
                        {
                            // A timer key starts with "policy|group|", so this prefix selects every
                            // schedule of the removed policy in the group of this entry.
                            if (allScheduleKey.StartsWith(removedKey, StringComparison.OrdinalIgnoreCase))
                            {
                                allSchedules[allScheduleKey].Change(Timeout.Infinite, Timeout.Infinite);
                                allSchedules[allScheduleKey].Dispose();
                                // The keys are enumerated from a copy, so every matching key is
                                // disposed and removed for each removed entry.
                                allSchedules.Remove(allScheduleKey);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method to recalculate policies with changes
        /// </summary>
        /// <param name="groupGuid">Group guid for policy</param>
        /// <param name="schedule">New schedule for policy</param>
        /// <param name="modifiedPolicy">Policy that has changed</param>
        private void RecalculateScheduleForPolicy(string groupGuid, Schedule schedule, Policy modifiedPolicy)
        {
            lock (schedulesLock)
            try
            {
                Timer recalculatedTimer;
                var policyIdentifier = GetGroupPolicyIdentifier(modifiedPolicy.Guid, groupGuid, schedule.Guid);
                // The existing timer is replaced by a new one, so the TimerObject handed to
                // RunPolicy carries the current policy and schedule.
                if (allSchedules.TryGetValue(policyIdentifier, out recalculatedTimer))
                {
                    var dueTime = schedule.CalculateDueTime();
                    recalculatedTimer.Change(Timeout.Infinite, Timeout.Infinite);
                    recalculatedTimer.Dispose();
                    allSchedules[policyIdentifier] = CreateScheduleTimer(groupGuid, schedule, modifiedPolicy);
                    Logger.Info("RecalculateScheduleForPolicy: Modified policy with guid [{0}], for tenant [{1}] due in [{2}]",
                        Category, policyIdentifier, schedule.TenantName, dueTime.ToString());
                }
                else
                {
                    // No timer exists under the full key, for example because the schedule guid
                    // changed. At most one timer for the same policy and group whose schedule no
                    // longer belongs to the policy is stopped, and a new one is added under the new key.
                    Logger.Warn("RecalculateScheduleForPolicy: Could not find policy to modify with identifier [{0}]. Removing all related policy schedules and creating new one",
                        Category, policyIdentifier);
                    if (allSchedules != null && allSchedules.Count > 0)
                    {
                        // This is the "policy|group|" prefix with an empty schedule guid, used to
                        // match any earlier schedule of this policy in this group.
                        var partialKey = GetGroupPolicyIdentifier(modifiedPolicy.Guid, groupGuid, string.Empty); 
                        var avPolicy = modifiedPolicy as AntivirusPolicy;
                        Logger.Warn("RecalculateScheduleForPolicy: Attempting to find policy without schedule guid in local cache using [{0}]",
                                Category, partialKey);
                        foreach (var schedulesKeys in allSchedules)
                        {
                            if (schedulesKeys.Key.Contains(partialKey) &&
                                (avPolicy == null || !avPolicy.Schedules.Any(s => schedulesKeys.Key == partialKey + s.Schedule.Guid)))
                            {
                                Logger.Warn("RecalculateScheduleForPolicy: Found, removing timer for [{0}]",
                                Category, schedulesKeys.Key);
                                schedulesKeys.Value.Change(Timeout.Infinite, Timeout.Infinite);
                                schedulesKeys.Value.Dispose();
                                // The dictionary is changed while it is being enumerated, so the
                                // loop must end right here. Calling MoveNext again after Remove
                                // would throw InvalidOperationException.
                                allSchedules.Remove(schedulesKeys.Key);
                                break;
                            }
                        }
                    }

                    // The new timer is added under the full identifier and computes its own due
                    // time. The dueTime below is only for logging.
                    allSchedules.Add(policyIdentifier, CreateScheduleTimer(groupGuid, schedule, modifiedPolicy));

                    var dueTime = schedule.CalculateDueTime();
                    Logger.Warn("RecalculateScheduleForPolicy: Modified policy with guid [{0}], for tenant [{1}] due in [{2}]",
                        Category, policyIdentifier, schedule.TenantName, dueTime.ToString());
                    Logger.Warn("RecalculateScheduleForPolicy: Total schedules in local cache [{0}]", Category, allSchedules.Count);
                }                
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so one bad policy does not stop the other
                // recalculations or the finally block in RunPolicy.
                Logger.Error("RecalculateScheduleForPolicy: Failed to recalculate schedule with [{0}]", Category, ex.ToString());
            }
        }

        /// <summary>
        /// Stops and disposes every timer and empties the local cache of schedules
        /// </summary>
        private void DisposeAllSchedules()
        {
            lock (schedulesLock)
            {
                if (allSchedules == null)
                {
                    return;
                }

                foreach (var schedule in allSchedules.Values)
                {
                    schedule.Change(Timeout.Infinite, Timeout.Infinite);
                    schedule.Dispose();
                }

                allSchedules.Clear();
            }
        }

        /// <summary>
        /// concatenates policy, group and schedule as unique identifier of a policy
        /// </summary>
        /// <param name="policyGuid">policy guid</param>
        /// <param name="groupGuid">group guid</param>
        /// <param name="scheduleGuid">schedule guid</param>
        /// <returns>concatenation of all params</returns>
        private string GetGroupPolicyIdentifier(string policyGuid, string groupGuid, string scheduleGuid)
        {
            // Builds the dictionary key as policy, group and schedule joined by '|'. For example,
            // policy "p1", group "g1" and schedule "s1" give "p1|g1|s1". An empty schedule guid
            // gives "p1|g1|", which is used as a prefix to find any schedule of that policy in
            // that group.
            return policyGuid + "|" + groupGuid + "|" + scheduleGuid;
        }
        #endregion

        #region Internal classes
        /// <summary>
        /// Class which is used to hold the initial policy (and information about the schedule within) that
        /// called the RunPolicy method and passed in through the state<T>
        /// </summary>
        protected sealed class TimerObject
        {
            /// <summary>
            /// Group Guid executing policy
            /// </summary>
            public string GroupGuid
            {
                get;
                set;
            }

            /// <summary>
            /// Schedule Guid executing policy
            /// </summary>
            public string ScheduleGuid
            {
                get;
                set;
            }

            /// <summary>
            /// the actual policy
            /// </summary>
            public Policy Policy
            {
                get;
                set;
            }

            /// <summary>
            /// constructor to create a timer object
            /// </summary>
            /// <param name="groupGuid">group of this policy</param>
            /// <param name="scheduleGuid">schedule of this policy</param>
            /// <param name="policy">policy</param>
            public TimerObject(string groupGuid, string scheduleGuid, Policy policy)
            {
                this.GroupGuid = groupGuid;
                this.ScheduleGuid = scheduleGuid;
                this.Policy = policy;
            }
        }

        /// <summary>
        /// Pairs an antivirus policy with one of its schedules and the scan mode of that schedule,
        /// so each schedule can get its own timer.
        /// </summary>
        private sealed class AVSchedulePolicy
        {
            /// <summary>
            /// the actual policy
            /// </summary>
            public Policy Policy
            {
                get;
                set;
            }

            public Schedule Schedule { get; set; }

            public AntivirusScanMode ScanMode { get; set; }

            /// <summary>
            /// constructor pairing an antivirus policy with one of its schedules
            /// </summary>
            /// <param name="policy">policy</param>
            /// <param name="schedule">schedule of this policy</param>
            /// <param name="scanMode">scan mode of this schedule</param>
            public AVSchedulePolicy(Policy policy, Schedule schedule, AntivirusScanMode scanMode)
            {
                this.Policy = policy;
                this.Schedule = schedule;
                this.ScanMode = scanMode;
            }
        }
        #endregion
    }
}
