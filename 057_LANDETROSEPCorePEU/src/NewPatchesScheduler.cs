/*
 * Schedules patch-management scans for devices whose last scan is older than the newest published
 * patch definitions for their recorded version. Start runs on a background task: it reads the
 * interval and due time from app settings and starts a repeating timer. That timer calls Process,
 * which downloads the definitions feed into lanGuardLastUpdateDates. Start also creates a daily
 * timer, keyed "groupGuid|policyGuid" in groupScanTimers, for each policy with immediate scanning
 * enabled. Each policy timer calls RunScan, which gathers that policy's group devices and hands
 * them to ProcessDevices to compare scan dates with feed dates and ask the patch-management
 * service to run the policy. UpdateSchedules, subscribed to policy changes, adds, reschedules and
 * disposes policy timers, while Stop disposes the definitions timer and any cache that was made.
 */
using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.WCF.Client;
using LANDETRO.SEP.Core.PEU.Base.Proxy;
using LANDETRO.SEP.Core.PEU.API;
using LANDETRO.SEP.Provisioning.Base;
using ML.Svc;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Remoting;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace LANDETRO.SEP.Core.PEU
{
    public class NewPatchesScheduler : MarshalByRefObject, IServicePlugin, IDisposable
    {

        private static string LoggingCategory = "PEUNewPatchesScheduler";
        /// <summary>
        /// The cache is made on the first read of Value, which in normal use happens inside Start's
        /// background task; the two-argument constructor swaps in a Lazy that just returns the
        /// given instance.
        /// </summary>
        private Lazy<IPolicyCache> policyCache = new Lazy<IPolicyCache>(CreatePolicyCache);
        private static CSPolicyCache CreatePolicyCache()
        {
            return CSPolicyCache.CreateInstance();
        }
        private ISEPWebClient webClient = null;
        private Timer definitionUpdateTimer = null;
        /// <summary>
        /// Static, so one URL is shared by every instance; it holds the empty string until Init
        /// runs.
        /// </summary>
        private static string LanGuardUrl = string.Empty;
        /// <summary>
        /// Keys are "groupGuid|policyGuid"; entries are added by InitializeGroupScanTimers and
        /// UpdateSchedules, and removed and disposed only when UpdateSchedules sees the policy
        /// removed.
        /// </summary>
        protected Dictionary<string, Timer> groupScanTimers = new Dictionary<string, Timer>();
        /// <summary>
        /// Maps each feed product name to its last patch update date; LoadLANGuardData replaces the
        /// whole dictionary on success, and until Process first succeeds it is empty, so
        /// ProcessDevices finds no version and runs nothing.
        /// </summary>
        protected Dictionary<string, DateTime> lanGuardLastUpdateDates = new Dictionary<string, DateTime>();

        public NewPatchesScheduler()
        {
            webClient = new SEPWebClient();
        }

        public NewPatchesScheduler(IPolicyCache policyCache, ISEPWebClient webClient)
        {
            this.policyCache = new Lazy<IPolicyCache>(() => policyCache);
            this.webClient = webClient;
        }
        
        /// <summary>
        /// Returns false only if reading the configuration throws; a missing or empty setting falls
        /// back to the built-in feed URL.
        /// </summary>
        public bool Init(IServiceHost host)
        {
            try
            {
                LanGuardUrl = ConfigurationManager.AppSettings["LANGuardUrl"];
                if (string.IsNullOrEmpty(LanGuardUrl))
                {
                    LanGuardUrl = "http://lnsupdate.example/lnsupdate/lnss11updateinfo.xml";
                }
                Logger.Info("NewPatchesScheduler Init: LanGuard Url set to [{0}]", LoggingCategory, LanGuardUrl);
                return true;
            }
            catch (Exception e)
            {
                Logger.Error("NewPAtchesScheduler Init: An error has occurred during initialization: {0}.", LoggingCategory, e.ToString());
                return false;
            }
        }

        /// <summary>
        /// The task is started and true returned at once, so a true result does not mean the timers
        /// exist; any failure inside the task is only logged.
        /// </summary>
        public bool Start()
        {
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    Logger.Info("NewPatchesScheduler: Waiting 20 seconds for initialization >>", LoggingCategory);
                    var DefsTime = ConfigurationManager.AppSettings["DelayNewPatchesScheduler"];
                    var checkInterval = ConfigurationManager.AppSettings["NewPatchesSchedulerInterval"];
                    var defInterval = -1L;
                    // The interval is in milliseconds; a missing or non-numeric setting gives one
                    // day, that is 86,400,000 ms.
                    if (!long.TryParse(checkInterval, out defInterval))
                    {
                        defInterval = Convert.ToInt64(TimeSpan.FromDays(1).TotalMilliseconds);
                    }
                    Logger.Info("NewPatchesScheduler Init: NewPatchesSchedulerInterval set to [{0}]", LoggingCategory, defInterval.ToString());

                    var Due = ConfigurationManager.AppSettings["NewPatchesSchedulerDue"];
                    var defDue = -1L;
                    if (!long.TryParse(Due, out defDue))
                    {
                        // Without a setting, the first download waits a random 10,000 to just
                        // under 36,000,000 ms, from 10 seconds to nearly 10 hours.
                        defDue = new Random().Next(10000, 36000000);
                    }
                    Logger.Info("NewPatchesScheduler Init: NewPatchesSchedulerDue set to [{0}]", LoggingCategory, defDue.ToString());

                    // Process runs on a thread-pool thread first after defDue ms and then every
                    // defInterval ms.
                    definitionUpdateTimer =
                        new System.Threading.Timer(Process, null,
                                                    defDue,
                                                    defInterval);

                    Logger.Info("NewPatchesScheduler Start >>", LoggingCategory);

                    Logger.Info("NewPatchesScheduler Start: Initializing timers...", LoggingCategory);
                    // Timers are first built from the policies cached now; later additions, edits
                    // and removals arrive only through the PoliciesChangedGrouped event subscribed
                    // next.
                    InitializeGroupScanTimers(policyCache.Value.GetAllPolicies<PatchManagementPolicy>());
                    policyCache.Value.PoliciesChangedGrouped += UpdateSchedules;

                    Logger.Info("NewPatchesScheduler Start <<", LoggingCategory);
                }
                catch (Exception e)
                {
                    Logger.Error("An exception took place when starting NewPatchesScheduler: {0}.", LoggingCategory, e.ToString());
                }
            });
            return true;
        }

        public void Stop()
        {
            Logger.Info("Stop: NewPatchesScheduler >>", LoggingCategory);
            Dispose(true);
            Logger.Info("Stop: NewPatchesScheduler <<", LoggingCategory);
        }

        public string GetPluginName()
        {
            return "NewPatchesScheduler";
        }

        /// <summary>
        /// Returning null gives the remoting object an infinite lease, so the host's proxy to it
        /// does not expire.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Logger.Info("Stop: disposing timer", LoggingCategory);
                // The timer is null if Start's task has not reached, or failed before, creating
                // it.
                if (definitionUpdateTimer != null)
                {
                    definitionUpdateTimer.Dispose();
                }

                Logger.Info("Stop: disposing CS", LoggingCategory);
                // Only a cache that was made is disposed (making one would open a channel to the
                // configuration service while the host stops).
                if (policyCache.IsValueCreated && policyCache.Value != null)
                {
                    policyCache.Value.Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The dictionary is keyed by group guid; only policies with ImmediateScanOnNewDefs get a
        /// timer, and a key already present is rescheduled instead of added again, since Add would
        /// throw on a duplicate.
        /// </summary>
        protected void InitializeGroupScanTimers(Dictionary<string, PatchManagementPolicy[]> policies)
        {
            Logger.Info("Initializing timers for {0} policies.", LoggingCategory, policies.Count);
            foreach (var keyPolicyPair in policies)
            {
                foreach (var policy in keyPolicyPair.Value)
                {
                    if (policy.ImmediateScanOnNewDefs)
                    {
                        Logger.Info("NewPatchesScheduler Init: Adding scan timer for patch management policy with GUID {0}.", LoggingCategory, policy.Guid);
                        var groupPolicyKey = keyPolicyPair.Key + "|" + policy.Guid;

                        if (!groupScanTimers.ContainsKey(groupPolicyKey))
                        {
                            groupScanTimers.Add(groupPolicyKey, CreatePolicyTimer(groupPolicyKey, policy));
                        }
                        else
                        {
                            RecalculateScheduleForPolicy(keyPolicyPair.Key, policy);
                        }
                    }
                    else
                    {
                        Logger.Info("NewPatchesScheduler Init: Patch management policy with GUID {0} immediate scan disabled.", LoggingCategory, policy.Guid);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the delay, in local time, to the next occurrence of the policy's scan time of
        /// day. At 14:30 with a scan time of 09:00, 09:00 is earlier, so the target is tomorrow
        /// 09:00 and the delay is 18:30. With a scan time of 16:00, the target is today and the
        /// delay is 1:30. A scan time equal to the current time of day counts as today.
        /// </summary>
        private static TimeSpan CalculateNextDate(PatchManagementPolicy policy)
        {
            var dateTime = DateTime.Now;
            var scanTime = policy.ImmediateScanTime;
            var currentTimeFromNow = DateTime.Now;
            if (scanTime < currentTimeFromNow.TimeOfDay)
            {
                currentTimeFromNow = DateTime.Now;
                currentTimeFromNow = currentTimeFromNow.AddDays(1);
                dateTime = currentTimeFromNow.Date + policy.ImmediateScanTime;
            }
            else
            {
                currentTimeFromNow = DateTime.Now;
                dateTime = currentTimeFromNow.Date + policy.ImmediateScanTime;
            }
            return dateTime - DateTime.Now;
        }

        /// <summary>
        /// Restarts an existing timer so it fires after the newly computed delay and then every
        /// day; a key with no timer is only logged.
        /// </summary>
        protected void RecalculateScheduleForPolicy(string groupGuid, PatchManagementPolicy policy)
        {
            var groupPolicyKey = groupGuid + "|" + policy.Guid;
            if (groupScanTimers.ContainsKey(groupPolicyKey))
            {
                var nextDate = CalculateNextDate(policy);
                // Both values are passed in milliseconds, the period being 86,400,000 ms.
                groupScanTimers[groupPolicyKey].Change(Convert.ToInt64(nextDate.TotalMilliseconds), Convert.ToInt64(TimeSpan.FromDays(1).TotalMilliseconds));
            }
            else
            {
                Logger.Warn("Timer with key {0} does not exist.", LoggingCategory, groupPolicyKey);
            }
        }

        protected Timer CreatePolicyTimer(string groupPolicyKey, PatchManagementPolicy policy)
        {
            var nextDate = CalculateNextDate(policy);

            // Fires daily at the policy's scan time, starting after the computed delay, and scans
            // only the group and policy of its "groupGuid|policyGuid" key.
            return new Timer(RunScan, groupPolicyKey, nextDate, TimeSpan.FromDays(1));
        }

        /// <summary>
        /// The feed's root element must hold one element per product. Each product needs a name
        /// attribute and an UpdateSection named PATCHES with an UpdateDate child. A missing
        /// attribute or section throws, as does a product name seen twice on Add. LoadLANGuardData
        /// catches these and keeps the previous dictionary.
        /// </summary>
        private Dictionary<string, DateTime> ProcessLANGuardData(ISEPWebClient wc)
        {
            var lastUpdateDates = new Dictionary<string, DateTime>();
            DateTime lastUpdateDate = default(DateTime);
            using (var str = new MemoryStream(webClient.DownloadData(LanGuardUrl)))
            using (var xr = new XmlTextReader(str) { XmlResolver = null })
            {
                XDocument.Load(xr).Root.Nodes().OfType<XElement>().ToList().ForEach(
                    product =>
                    {
                        var productName = product.Attribute("name").Value;
                        var lastUpdateString =
                            product.Elements("UpdateSection").First(
                                updateSection => updateSection.Attribute("name").Value == "PATCHES").Element(
                                    "UpdateDate").Value;
                        if (!string.IsNullOrEmpty(lastUpdateString))
                        {
                            // The date must be day/month/year with 24-hour time, parsed with the
                            // current culture. A failed parse sets DateTime.MinValue, which is not
                            // later than any scan date, so that product triggers no scans.
                            DateTime.TryParseExact(lastUpdateString, "dd/MM/yyyy HH:mm:ss", null,
                                System.Globalization.DateTimeStyles.None, out lastUpdateDate);
                        }
                        else
                        {
                            Logger.Warn("ProcessLANGuardData: Could not retrieve last update date for [{0}]",
                                LoggingCategory, productName);
                        }
                        lastUpdateDates.Add(productName, lastUpdateDate);
                    });
            }
            return lastUpdateDates;
        }

        /// <summary>
        /// For each device whose last scan predates the definitions for its recorded version, runs
        /// the given policy (the scan timer's own) on it if enabled. One client is shared across all
        /// devices; an exception stops the remaining devices in this group.
        /// </summary>
        private void ProcessDevices(IEnumerable<string> devicesInGroup, string tenantName, PatchManagementPolicy[] groupPolicies)
        {
            // One client serves every device in the group and is disposed in the finally block,
            // even when a call throws.
            SEPClient<IPatchManagement, SEPFormsInspector> pmClient = null;
            try
            {
                pmClient = new SEPClient<IPatchManagement, SEPFormsInspector>(Authentication.Certificate);

                foreach (var deviceGuid in devicesInGroup)
                {
                    Logger.Info("PerformCheck: Retrieving last scan date and LanGuard version for [{0}]", LoggingCategory, deviceGuid);
                    Tuple<DateTime, string> lastScanDateAndVersion = null;
                    try
                    {
                        // A lookup failure is treated the same as a device with no scan yet: it is
                        // logged and the device is skipped below.
                        lastScanDateAndVersion = StoreHelper.GetLastScanDateAndVersion(deviceGuid, tenantName);
                    }
                    catch (Exception e)
                    {
                        Logger.Warn("PerformCheck: Could not retrieve last scan date. Possibly no scans yet performed. Failed with [{0}]", LoggingCategory, e.ToString());
                    }

                    if (lastScanDateAndVersion == null || string.IsNullOrEmpty(lastScanDateAndVersion.Item2))
                    {
                        Logger.Info("PerformCheck: Last scan date for device is null, therefore awaiting first scan..skipping", LoggingCategory, deviceGuid);
                        continue;   
                    }

                    Logger.Info("PerformCheck: Retrieved last scan version [{0}], LanGuard version [{1}]", LoggingCategory, lastScanDateAndVersion.Item1.ToString(), lastScanDateAndVersion.Item2);

                    // Device versions may be stored with or without the prefix, and feed product
                    // names carry it. A version "11" becomes key "LANSS11", and "LANSS11" is used
                    // as is.
                    var languardKey = lastScanDateAndVersion.Item2.StartsWith("LANSS") ? lastScanDateAndVersion.Item2 : "LANSS" + lastScanDateAndVersion.Item2;
                    
                    DateTime lastUpdateDate;
                    if (lanGuardLastUpdateDates.TryGetValue(languardKey, out lastUpdateDate))
                    {
                        Logger.Info("Process: Last update definitions date [{0}]", LoggingCategory, lastUpdateDate.ToString());
                        // The comparison is strict, so definitions dated exactly at the last scan
                        // do not trigger a new run.
                        if (lastUpdateDate > lastScanDateAndVersion.Item1)
                        {
                            // groupPolicies holds only the policies matching the timer's key, as
                            // filtered by RunScan.
                            for(int i=0; i<groupPolicies.Length; i++)
                            {
                                if (groupPolicies[i].ImmediateScanOnNewDefs)
                                {
                                    pmClient.Client.RunPolicy(groupPolicies[i].Guid, deviceGuid,groupPolicies[i].TenantName);
                                }
                                else
                                {
                                    Logger.Info("PerformCheck: Auto Scan disabled for policy [{0}]",LoggingCategory,groupPolicies[i].Guid.ToString());
                                }
                            }
                        }
                        else
                        {
                            Logger.Info("PerformCheck: Last scan performed is more recent..skipping", LoggingCategory);
                            continue; // Last scan was done after last definitions update
                        }
                    }
                    else
                    {
                        Logger.Info("StoreLanguard version {0} was not found within the languard last updates dates.",LoggingCategory,languardKey);
                    }

                }
            }
            catch (Exception e)
            {
                Logger.Error("PerformCheck: An error has occurred during scan check: {0}.", LoggingCategory, e.ToString());
            }
            finally
            {
                if (pmClient != null)
                {
                    pmClient.Dispose();
                }
            }
        }

        /// <summary>
        /// obj is the "groupGuid|policyGuid" string the policy timer was created with. Every cached
        /// group is walked, and only the group owning that key yields policies.
        /// </summary>
        protected void RunScan(object obj)
        {
            try
            {
                // iterate patch management policies
                foreach (var keyPolicyPair in policyCache.Value.GetAllPolicies<PatchManagementPolicy>())
                {
                    // A policy's timer passes its "groupGuid|policyGuid" key: only that policy of
                    // that group is taken.
                    var groupPolicies = keyPolicyPair.Value.Where(x => keyPolicyPair.Key + "|" + x.Guid == (string)obj).ToArray();

                    // Other groups, and a policy with immediate scanning disabled, are skipped before
                    // any device lookup.
                    if (!groupPolicies.Any(x => x.ImmediateScanOnNewDefs)) continue;

                    // The tenant is taken from the timer's policy.
                    var tenantName = groupPolicies.First().TenantName;
                    Logger.Info("PerformCheck: Retrieving all devices in group [{0}]", LoggingCategory, keyPolicyPair.Key);
                    // Each item's FriendlyName is what ProcessDevices uses as the device guid for
                    // the store lookup and RunPolicy.
                    var devicesInGroup = policyCache.Value.GetDevicesForGroup(keyPolicyPair.Key, tenantName);

                    if (devicesInGroup != null && devicesInGroup.Any())
                    {
                        var devicesGuids = devicesInGroup.Select(item=>item.FriendlyName).ToList();
                        Logger.Info("PerformCheck: Retrieved devices with count of [{0}]", LoggingCategory,
                            devicesGuids.Count.ToString());
                        Logger.Info("PerformCheck: Iterating through all devices", LoggingCategory);
                        ProcessDevices(devicesGuids, tenantName, groupPolicies);  
                    }
                    else
                    {
                        Logger.Info("No devices found in group.", LoggingCategory);
                    }
                    Logger.Info("PerformCheck: Iterated through all devices", LoggingCategory);
                }                
            }
            catch (Exception e)
            {
                Logger.Error("PerformCheck: An error has occurred during scan check: {0}.", LoggingCategory, e.ToString());
            }
        }

        /// <summary>
        /// Every tenant loads the same feed URL, and only the proxy settings differ. Tenants are
        /// therefore tried in order until one download and parse succeeds, and the rest are then
        /// skipped.
        /// </summary>
        private void Process(object obj)
        {
            IEnumerable<string> tenants = Enumerable.Empty<string>();
            // A failure to list the tenants is logged and leaves the list empty, so the
            // definitions wait for the timer's next run.
            try
            {
                using (var client = new SEPClient<IProvisioning, SEPFormsInspector>(Authentication.Certificate))
                {
                    tenants = client.Client.GetTenantNames();
                }
            }
            catch (Exception e)
            {
                Logger.Error("Process: Failed to retrieve tenant names with [{0}]", LoggingCategory, e.ToString());
            }
            foreach (var t in tenants)
            {
                Logger.Info("Process: Loading LANGuard Data", LoggingCategory);
                if (LoadLANGuardData(t))
                {
                    Logger.Info("Process: Loaded LANGuard Data with count of [{0}]", LoggingCategory, lanGuardLastUpdateDates.Count.ToString());
                    return;
                }
            }
        }

        /// <summary>
        /// Configures the shared webClient's proxy from the tenant's settings and then reloads the
        /// feed. Returns true only if both the download and the parse succeed; on failure
        /// lanGuardLastUpdateDates keeps its earlier contents.
        /// </summary>
        protected bool LoadLANGuardData(string tenantName)
        {
            var succeeded = false;
            try
            {
                var settings = policyCache.Value.GetSettings(tenantName);
                if (settings != null && settings.UseProxy)
                {
                    var proxyUserName = settings.ProxyUserName;
                    var proxyPassword = settings.ProxyPassword;
                    var proxyAddress = settings.ProxyServerAddress;
                    var proxyPort = settings.ProxyServerPort;
                    
                    var proxyObj = new WebProxy(proxyAddress, proxyPort);
                    var LanGuardUri = LanGuardUrl;
                    // GetCredential with a host, port and scheme returns this same credential, so
                    // the proxy uses the user name and password as given.
                    proxyObj.Credentials = new NetworkCredential(proxyUserName, proxyPassword).GetCredential(LanGuardUri, proxyPort, "Basic");
                    webClient.Proxy = proxyObj;
                }
                else
                {
                    // The proxy is cleared so settings from a tenant tried earlier are not reused
                    // for one without a proxy.
                    webClient.Proxy = null;
                }

                // The dictionary is swapped whole, so ProcessDevices reads either the old or the
                // new set of dates, not a partly filled one.
                lanGuardLastUpdateDates = ProcessLANGuardData(webClient);
                succeeded = true;
            }
            catch (Exception e)
            {
                Logger.Error("LoadLANGuardData: Failed with [{0}]", LoggingCategory, e.ToString());
            }
            return succeeded;
        }

        /// <summary>
        /// Applies grouped policy changes to groupScanTimers in three passes: added, modified, then
        /// removed. Added policies get a timer whether or not immediate scanning is on, since
        /// RunScan skips disabled policies when the timer fires. An exception stops the remaining
        /// changes and is only logged.
        /// </summary>
        protected void UpdateSchedules(object obj, PolicyEventArgs peArgs)
        {
            try
            {
                if (peArgs != null)
                {
                    if (peArgs.ListOfModifiedPolicies != null)
                    {
                        if (peArgs.ListOfModifiedPolicies.Changes.Added != null)
                        {
                            Logger.Info("RecalculateSchedules: New policies found - [{0}]", LoggingCategory, peArgs.ListOfModifiedPolicies.Changes.Added.Count.ToString());
                            foreach (var keyValuePair in peArgs.ListOfModifiedPolicies.Changes.Added)
                            {
                                foreach (var policy in keyValuePair.Value.OfType<PatchManagementPolicy>())
                                {
                                    var groupPolicyKey = keyValuePair.Key + "|" + policy.Guid;
                                    Logger.Info("Adding new timer with key: {0}.", LoggingCategory, groupPolicyKey);
                                    // A key that already has a timer keeps it unchanged.
                                    if (!groupScanTimers.ContainsKey(groupPolicyKey))
                                    {
                                        groupScanTimers.Add(groupPolicyKey, CreatePolicyTimer(groupPolicyKey, policy));
                                    }
                                }
                            }
                        }
                        else
                        {
                            Logger.Info("RecalculateSchedules: No new schedules found", LoggingCategory);
                        }

                        if (peArgs.ListOfModifiedPolicies.Changes.Modified != null)
                        {
                            Logger.Info("RecalculateSchedules: Modified policies found - [{0}]", LoggingCategory, peArgs.ListOfModifiedPolicies.Changes.Modified.Count.ToString());
                            foreach (var keyValuePair in peArgs.ListOfModifiedPolicies.Changes.Modified)
                            {
                                foreach (var policy in keyValuePair.Value.OfType<PatchManagementPolicy>())
                                {
                                    // A modified policy with no timer yet (immediate scanning was
                                    // off when the timers were made) gets one, as an added policy
                                    // does; otherwise its time is recalculated.
                                    var groupPolicyKey = keyValuePair.Key + "|" + policy.Guid;
                                    if (!groupScanTimers.ContainsKey(groupPolicyKey))
                                    {
                                        groupScanTimers.Add(groupPolicyKey, CreatePolicyTimer(groupPolicyKey, policy));
                                    }
                                    else
                                    {
                                        RecalculateScheduleForPolicy(keyValuePair.Key, policy);
                                    }
                                }
                            }
                        }
                        else
                        {
                            Logger.Info("RecalculateSchedules: No new schedules found", LoggingCategory);
                        }

                        if (peArgs.ListOfModifiedPolicies.Changes.RemovedGrouped != null)
                        {
                            Logger.Info("RecalculateSchedules: Removed policies found - [{0}]", LoggingCategory, peArgs.ListOfModifiedPolicies.Changes.RemovedGrouped.Count.ToString());
                            foreach (var keyValuePair in peArgs.ListOfModifiedPolicies.Changes.RemovedGrouped)
                            {
                                foreach (var item in keyValuePair.Value)
                                {
                                    // Removed entries hold policy identifiers rather than policy
                                    // objects, and they form the same key as the timers.
                                    var groupPolicyKey = keyValuePair.Key + "|" + item;

                                    Timer removedTimer;
                                    if (groupScanTimers.TryGetValue(groupPolicyKey, out removedTimer))
                                    {
                                        // The timer is disposed before its entry is removed, so it
                                        // stops firing as well as leaving the dictionary.
                                        removedTimer.Dispose();
                                        groupScanTimers.Remove(groupPolicyKey);
                                    }
                                    else
                                    {
                                        Logger.Warn("Timer with key: {0} does not exist.", LoggingCategory, groupPolicyKey);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    Logger.Warn("RecalculateSchedules: Event has been triggered from an unknown source", LoggingCategory);
                }
            }
            catch (Exception e)
            {
                Logger.Error("RecalculateSchedules: Failed to recalculate schedules with [{0}]", LoggingCategory, e.ToString());
            }
        }
    }
}
