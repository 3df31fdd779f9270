/*
 * Runs a periodic, per-tenant cleanup of store databases as a service plugin. The constructor
 * reads the CleanupDatabases and CleanupMaintenanceInterval app settings into a map from database
 * name to (maxRecords, retainDays) and into an interval in seconds. Start then creates a timer
 * that calls RunMaintenance at once and again every interval until Stop disposes it. Each run
 * fetches the tenant names through a forms-authenticated provisioning client and, for every tenant
 * and every configured name, resolves that tenant's repository and calls DoDailyCleanup to trim it
 * by record count and by age. The two patch reporting repositories also lose all data for hosts
 * that FindUnmanaged finds under the configuration service's unclassified group.
 */
namespace LANDETRO.SEP.Store.Maintenance
{
    using System;
    using System.Threading;
    using System.Collections.Generic;
    using System.Configuration;

    using LANDETRO.Common.Utilities;
    using LANDETRO.Common.WCF.Base;
    using LANDETRO.SEP.WCF.Client;
    using LANDETRO.SEP.Provisioning.Base;
    using Core.ConfigurationService.Base;
    using Core.ConfigurationService.Base.CSObjects;
    using LANDETRO.SEP.Store.Repo;
    using Store.Repo.Interfaces.Notifications;
    using LANDETRO.SEP.Store.Repo.Interfaces.Notifications;
    using ML.Svc;

    /// <summary>
    /// Store database cleanup service plugin.
    /// 
    /// Configuration in "StoreManagementService.exe.config":
    /// 
    /// 1) &lt;add key="CleanupDatabases" value="Database1|maxRecords|retainLastDays,Database2|maxRecords|retainLastDays" /&gt;
    ///     Property will force a database cleanup if the maximum recorded entries has been reached.
    ///     Additionally, cues the removal of all entries older than retainLastDays.
    ///     If not specified the default databases are cleaned up.
    ///     The values are optional. Maximum default record count 500,000 items. Retention period: 180 days.
    ///     Exception: Antivirus|Metadata tables: 1825 days(~5 years).
    ///                EndPointControl Defaults: [Dvc Access]: 730 days(~2 years) [Alerts]: 730 days(~2 years).
    /// 
    /// 2) &lt;add key="CleanupMaintenanceInterval" value="315555"/&gt;
    ///     Determines the DB cleanup interval in seconds.
    ///     This property is optional, default value is 24 hours 86400 s
    /// </summary>
    public class DatabaseCleanup : MarshalByRefObject, IServicePlugin
    {
        /// <summary>
        /// Serves both as the plugin name returned by GetPluginName and as the category passed with
        /// every Logger call.
        /// </summary>
        private const string CAT = "DatabaseCleanup";

        /// <summary>
        /// Item1 is the maximum record count and Item2 the retention in days. This one shared
        /// instance is used for every name that is given without values.
        /// </summary>
        private static Tuple<int, int> DEFAULT_CLEANUP_VALUES = new Tuple<int, int>(500000, 180);   // maxRecords,lastXDays
        /// <summary>
        /// Held in seconds. Start multiplies it by 1000 because the Timer period is in
        /// milliseconds.
        /// </summary>
        private readonly long timerInterval;
        /// <summary>
        /// Keys are database names as written in configuration and are compared case-sensitively,
        /// so "Notifications" and "notifications" would be stored as two entries, although
        /// RunMaintenance maps both to the same repository.
        /// </summary>
        private readonly Dictionary<string, Tuple<int, int>> cleanupConfig;

        /// <summary>
        /// Stays null until Start creates it, and Stop disposes it.
        /// </summary>
        Timer scheduleTimer;

        /// <summary>
        /// Default constructor - reading configuration file
        /// </summary>
        public DatabaseCleanup()
        {
            // An exception while reading the settings is logged rather than rethrown, and any
            // fields assigned before the failure keep their values.
            try
            {
                cleanupConfig = new Dictionary<string, Tuple<int, int>>();
                string cfgStr = ConfigurationManager.AppSettings["CleanupDatabases"];
                // A missing or empty key yields the seven built-in names. Only these built-in
                // entries carry a retention other than 180 days.
                if (string.IsNullOrEmpty(cfgStr))
                {
                    // No configuration set. Use defaults
                    cleanupConfig.Add("Notifications", DEFAULT_CLEANUP_VALUES);
                    cleanupConfig.Add("PatchInfoReporting", DEFAULT_CLEANUP_VALUES);
                    cleanupConfig.Add("PatchSummaryReporting", DEFAULT_CLEANUP_VALUES);
                    cleanupConfig.Add("Antivirus", new Tuple<int, int>(DEFAULT_CLEANUP_VALUES.Item1, 1825));
                    cleanupConfig.Add("AntivirusMetadata", new Tuple<int, int>(DEFAULT_CLEANUP_VALUES.Item1, 1825));
                    cleanupConfig.Add("EndPointControlAlerts", new Tuple<int, int>(DEFAULT_CLEANUP_VALUES.Item1, 730));
                    cleanupConfig.Add("EndPointControlDvcAccess", new Tuple<int, int>(DEFAULT_CLEANUP_VALUES.Item1, 730));
                }
                else
                {
                    // Empty segments are dropped, so "A,,B," yields just "A" and "B".
                    string[] cfgProp = cfgStr.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string str in cfgProp)
                    {
                        // A segment made only of pipes, such as "||", splits to nothing and is
                        // skipped.
                        string[] val = str.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                        if (val.Length == 0)
                            continue;

                        // Only exactly three parts are parsed as values. For example,
                        // "Notifications|1000|30" keeps at most 1000 rows for 30 days, while
                        // "Notifications|abc|30" falls back to 500000 rows and 30 days.
                        if (val.Length == 3)   // Name|maxRecords|retainLastDays
                        {
                            int number;
                            if (!int.TryParse(val[1], out number))
                                number = DEFAULT_CLEANUP_VALUES.Item1;

                            int age;
                            if (!int.TryParse(val[2], out age))
                                age = DEFAULT_CLEANUP_VALUES.Item2;

                            // The first occurrence of a name wins, and later duplicates are
                            // ignored.
                            if (!cleanupConfig.ContainsKey(val[0]))
                                cleanupConfig.Add(val[0], new Tuple<int, int>(number, age));
                        }
                        else // Name
                        {
                            // Segments with one, two or more than three parts get the plain
                            // defaults. A bare "Antivirus" therefore gets 180 days, not 1825,
                            // because the longer retention applies only when the key is absent
                            // altogether.
                            if (!cleanupConfig.ContainsKey(val[0]))
                                cleanupConfig.Add(val[0], DEFAULT_CLEANUP_VALUES);
                        }
                    }
                }

                // A missing or non-numeric value falls back to 86400 seconds.
                if (!long.TryParse(ConfigurationManager.AppSettings["CleanupMaintenanceInterval"], out timerInterval))
                    timerInterval = 86400; // once a day - value in seconds
            }
            catch (Exception ex)
            {
                Logger.Error("DatabaseCleanup ctor.: Error reading config keys: {0}", CAT, ex.ToString());
            }
        }

        #region IServicePlugin Members

        /// <summary>
        /// Ensure the object stays alive forever.
        /// One instance of this service runs forever, created when the service is started.
        /// </summary>
        /// <returns></returns>
        public override object InitializeLifetimeService()
        {
            // A null lease gives the remoted instance an unlimited lifetime, so the remoting
            // infrastructure never disconnects it.
            return null;
        }

        public string GetPluginName()
        {
            return CAT;
        }

        public bool Init(IServiceHost host)
        {
            // The host is not used, and initialization always reports success because the
            // configuration was already read in the constructor.
            return true;
        }

        public bool Start()
        {
            Logger.Info(">> Start: Initializing Database Cleanup plugin", CAT);
            // A due time of 0 makes the first run immediate. With the default of 86400 s, the
            // period is 86,400,000 ms. Callbacks run on thread-pool threads.
            scheduleTimer = new Timer(new TimerCallback(RunMaintenance), null, 0, timerInterval * 1000);
            Logger.Info("<< Start", CAT);
            return true;
        }

        public void Stop()
        {
            Logger.Info(">> Stop: Stopping Database Cleanup plugin", CAT);
            // If Stop is called before Start, the timer is still null, and this check keeps Stop
            // from throwing.
            if (scheduleTimer != null)
                scheduleTimer.Dispose();
            Logger.Info("<< Stop", CAT);
        }
        #endregion

        /// <summary>
        /// Task cleans up databases if threshold values have been reached.
        /// </summary>
        private void RunMaintenance(object state)
        {
            // The outer catch covers client creation and the tenant lookup. A failure there ends
            // the whole run, and the next timer tick tries again.
            try
            {
                // The using block keeps one client open for all tenants and disposes it once they
                // have all been processed.
                using (SEPClient<IProvisioning, SEPFormsInspector> client = new SEPClient<IProvisioning, SEPFormsInspector>(Authentication.Forms))
                {
                    var tenants = client.Client.GetTenantNames();

                    // ------ Tenants ------
                    foreach (var tenant in tenants)
                    {
                        // for each supported database..
                        foreach (var kvp in cleanupConfig)
                        {
                            // This composed name is used only in the log message.
                            string type = string.Format("{0}.{1}", kvp.Key, tenant);
                            int maxRecords = kvp.Value.Item1;
                            int retainLastXDays = kvp.Value.Item2;

                            Logger.Info("RunMaintenance: Starting DB cleanup on database {0} for tenant {1}", CAT, type, tenant);

                            // The inner catch isolates one failing database, so the remaining
                            // databases and tenants are still processed in the same run.
                            try
                            {
                                // Uppercasing the key makes configured names match the cases
                                // regardless of their letter case.
                                switch (kvp.Key.ToUpperInvariant())
                                {
                                    case "NOTIFICATIONS":
                                        var notRepo = RepoFactory.GetRepoForTenant<INotificationRepo>(tenant);
                                        DoDailyCleanup(notRepo, kvp.Key, maxRecords, retainLastXDays);
                                        break;

                                    case "PATCHINFOREPORTING":
                                        var patchInfoRepo = RepoFactory.GetRepoForTenant<IPatchInfoReportingRepo>(tenant);
                                        DoDailyCleanup(patchInfoRepo, kvp.Key, maxRecords, retainLastXDays);

                                        // Delete all data of unmanaged hosts
                                        List<string> hostNames = patchInfoRepo.GetDistinctHostNames();
                                        // An empty store skips the configuration-service query
                                        // entirely.
                                        if (hostNames.Count > 0)
                                        {
                                            var unmanaged = FindUnmanaged(tenant, hostNames);
                                            if (unmanaged.Count > 0)
                                            {
                                                Logger.Info("RunMaintenance: Cleaning up patch info data for {0} unmanaged devices.", CAT, unmanaged.Count);
                                                patchInfoRepo.Cleanup(unmanaged);
                                            }
                                        }
                                        break;

                                    case "PATCHSUMMARYREPORTING":
                                        var patchSummaryRepo = RepoFactory.GetRepoForTenant<IPatchSummaryReportingRepo>(tenant);
                                        DoDailyCleanup(patchSummaryRepo, kvp.Key, maxRecords, retainLastXDays);

                                        // Delete all data of unmanaged hosts
                                        hostNames = patchSummaryRepo.GetDistinctHostNames();
                                        if (hostNames.Count > 0)
                                        {
                                            var unmanaged = FindUnmanaged(tenant, hostNames);
                                            if (unmanaged.Count > 0)
                                            {
                                                Logger.Info("RunMaintenance: Cleaning up patch summary data for {0} unmanaged devices.", CAT, unmanaged.Count);
                                                patchSummaryRepo.Cleanup(unmanaged);
                                            }
                                        }
                                        break;

                                    // ---------------------- Base Monitoring -------------------
                                    // Antivirus tables have a special retention period
                                    case "ANTIVIRUS":
                                        var avRepo = RepoFactory.GetRepoForTenant<IAntivirusRepo>(tenant);
                                        DoDailyCleanup(avRepo, kvp.Key, maxRecords, retainLastXDays);
                                        break;

                                    case "ANTIVIRUSMETADATA":
                                        var avMetaRepo = RepoFactory.GetRepoForTenant<IAntivirusMetadataRepo>(tenant);
                                        DoDailyCleanup(avMetaRepo, kvp.Key, maxRecords, retainLastXDays);
                                        break;

                                    // ---------------------- Endpoint Control -------------------
                                    // Alerts and DvcAccess tables have a special retention period
                                    case "ENDPOINTCONTROLALERTS":
                                        var epcAlertsRepo = RepoFactory.GetRepoForTenant<IEndPointControlAlertsRepo>(tenant);
                                        DoDailyCleanup(epcAlertsRepo, kvp.Key, maxRecords, retainLastXDays);
                                        break;

                                    case "ENDPOINTCONTROLDVCACCESS":
                                        var epcDvcRepo = RepoFactory.GetRepoForTenant<IEndPointControlDvcAcccessRepo>(tenant);
                                        DoDailyCleanup(epcDvcRepo, kvp.Key, maxRecords, retainLastXDays);
                                        break;

                                    // An unknown name is warned about once per tenant on every
                                    // run.
                                    default:
                                        Logger.Warn("RunMaintenance: Unsupported database {0}", CAT, kvp.Key);
                                        break;
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Error("RunMaintenance: Cleanup of type {0} failed: {1}", CAT, kvp.Key, ex.ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("RunMaintenance: {0}", CAT, ex.ToString());
            }
        }

        private void DoDailyCleanup(IBaseRepo repo, string dbType, int maxRecords, int retainLastXDays)
        {
            int currentRows = repo.GetRecordCount();
            // For example, 520000 rows with a limit of 500000 gives an excess of 20000, and that
            // count is passed to Cleanup(int). The log describes these rows as the oldest.
            int exceed = currentRows - maxRecords;

            // A count at or below the limit gives zero or a negative value, so no count-based
            // removal happens.
            if (exceed > 0)
            {
                Logger.Info("RunMaintenance: Table {0} exceeds record limit. Removing the oldest {1} records", CAT, dbType, exceed.ToString());
                repo.Cleanup(exceed);
            }

            // The age step always runs, even after count trimming. With 180 days, the cutoff is
            // the current UTC time minus 180 days, and it is passed to Cleanup(DateTime).
            DateTime threshold = DateTime.UtcNow.Subtract(TimeSpan.FromDays(retainLastXDays));
            repo.Cleanup(threshold);
        }

        /// <summary>
        /// Check if the given host names are still existent in the CS tree
        /// </summary>
        /// <param name="tenantName">The corresponding tenant</param>
        /// <param name="storeDevices">Devices found in the store</param>
        /// <returns></returns>
        private List<string> FindUnmanaged(string tenantName, List<string> storeDevices)
        {
            // A new configuration-service client is created on each call, so each patch repository
            // triggers its own device fetch for the tenant.
            CSDevices csDevices = new LANDETRO.SEP.Core.ConfigurationService.Client.CsClient().GetDevices(tenantName);

            // find unmanaged that exist in store
            List<string> unmanagedDevices = new List<string>();

            foreach (var storeDevice in storeDevices)
            {
                Device csDevice = csDevices.FindDeviceByName(storeDevice);
                // A store host that is missing from the configuration service (null) is not
                // counted. Only devices that exist there and whose parent is the unclassified
                // group are returned.
                if (csDevice != null && csDevice.ParentGuid.Equals(Group.UNCLASSIFIED_GRP_GUID))
                    unmanagedDevices.Add(storeDevice);
            }

            // The result keeps the store's host order and is empty when no device matches.
            return unmanagedDevices;
        }
    }
}
