using ML.Svc;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.WCF.Client;
using LANDETRO.SEP.Provisioning.Base;
using LANDETRO.SEP.Store.API;
using LANDETRO.SEP.Store.Base;

namespace LANDETRO.SEP.Dashboard.Antivirus
{
    /// <summary>
    /// Handles all actions for staging the operation of pre-calculating the Antivirus information
    /// </summary>
    public class DashboardAntivirus : MarshalByRefObject, IServicePlugin
    {
        private const string Category = "DashboardAntivirus";
        /// <summary>
        /// The interval for the scheduling of the LineChart calculations
        /// </summary>
        private long schedulerInterval;

        /// <summary>
        /// The first due time for the scheduling of the LineChart calculations
        /// </summary>
        private long schedulerDue;


        /// <summary>
        /// The specific hour for the calculations to take place.
        /// The hour could be [1,23]
        /// </summary>
        private short schedulerHour;

        /// <summary>
        /// A timer used for the scheduling of the LineChart calculations
        /// </summary>
        private System.Threading.Timer scheduler;

        /// <summary>
        ///State object used for scheduling
        /// </summary>
        private object stateObject;

        #region Interface Methods
        /// <summary>
        /// Plugin Name
        /// </summary>
        /// Set by the init and returned by GetPluginName();
        /// <returns>Name of Plugin</returns>
        public string GetPluginName()
        {
            return "DashboardAntivirus";
        }

        /// <summary>
        /// Initialize the Plugin
        /// </summary>
        /// <param name="host">The IConfigService that would be used to communicate with the host</param>
        /// <returns></returns>
        public bool Init(IServiceHost host)
        {
            // The same state object is handed to the timer on every tick; ProcessSchedule does not
            // use it.
            stateObject = new object();

            //Configure the scheduling information
            long.TryParse(ConfigurationManager.AppSettings["DashboardAntivirusInterval"], out schedulerInterval);
            //If nothing was found in the app settings - default to 1 day
            if (schedulerInterval == 0)
            {
                // A missing, unparsable or zero interval falls back to one day, 86,400,000 ms.
                schedulerInterval = Convert.ToInt64(TimeSpan.FromDays(1).TotalMilliseconds);
            }

            //AS the plugin is initially started, we have to compute the first due time for the scheduled calculations to take place
            long.TryParse(ConfigurationManager.AppSettings["DashboardAntivirusDue"], out schedulerDue);
            //If nothing was found in the app settings - default to calculations at 1AM
            if (schedulerDue == 0)
            {
                // The scheduled hour is only read when no explicit due time is configured; a
                // configured DashboardAntivirusDue takes precedence over it.
                short.TryParse(ConfigurationManager.AppSettings["DashboardAntivirusScheduledHour"], out schedulerHour);
                // A missing or unparsable hour leaves schedulerHour at 0, which is treated as "not
                // set" and becomes 1, so midnight cannot be chosen through this setting.
                schedulerHour = (schedulerHour == 0) ? (short)1 : schedulerHour;
                var now = DateTime.Now;
                // When the scheduled hour has not been reached today, the first run is today at
                // that hour; otherwise it is tomorrow at that hour. Example: at 14:30 with hour 1,
                // the first run is tomorrow 01:00, about 10.5 hours (37,800,000 ms) away.
                if (now.Hour < schedulerHour)
                {
                    now = DateTime.Now;
                    now = now.Date;
                    var first = now.AddHours(schedulerHour);
                    schedulerDue = Convert.ToInt64((first - DateTime.Now).TotalMilliseconds);
                }
                else
                {
                    now = DateTime.Now;
                    now = now.Date;
                    now = now.AddDays(1);
                    var second = now.AddHours(schedulerHour);
                    schedulerDue = Convert.ToInt64((second - DateTime.Now).TotalMilliseconds);
                }

            }

            return true;
        }

        /// <summary>
        /// Starts the plugin
        /// </summary>
        /// <returns>True/False. False means the Service will shut off</returns>
        public bool Start()
        {
            Logger.Info("Start: DashboardAntivirus >>", Category);

            // The timer first fires after schedulerDue ms and then every schedulerInterval ms;
            // both are longs, so a value of -1 from config would disable that part of the timer
            // rather than fire at once.
            scheduler = new System.Threading.Timer(ProcessSchedule, state: stateObject, dueTime: schedulerDue, period: schedulerInterval);
            Logger.Info("Start: Initiated Antivirus Scheduler, due in [{0}], interval [{1}]", Category, schedulerDue.ToString(), schedulerInterval.ToString());

            // Output Debug Information
            Logger.Info("Start: DashboardAntivirus <<", Category);
            return true;
        }

        /// <summary>
        /// Shuts down the plugin
        /// </summary>
        public void Stop()
        {
            Logger.Info("Stop: DashboardAntivirus >>", Category);
            if (scheduler != null)
            {
                // Disposing stops further ticks, but a callback already running can still finish
                // after Stop returns.
                scheduler.Dispose();
            }

            // Output Debug Information
            Logger.Info("Stop: DashboardAntivirus <<", Category);
        }

        /// <summary>
        /// Prevents the MarshalByRefObject from expiring after five minutes
        /// </summary>
        /// <returns>Null - object never expires</returns>
        public override object InitializeLifetimeService()
        {
            // Returning null gives the remoting lease no expiry, so the host can keep calling this
            // object across the app domain boundary for as long as the service runs.
            return null;
        }

        #endregion Interface Methods

        /// <summary>
        /// Performs the scheduled calculations.
        /// </summary>
        /// <param name="obj">A state object</param>
        private void ProcessSchedule(Object obj)
        {
            //First order of business is the calculations for the LineChart
            LineChartCalculation();
        }
        #region Calculations
        /// <summary>
        /// Performs the calculation for the Antivirus line chart
        ///     -The graph is broken down by tenant and devicename
        /// </summary>
        private void LineChartCalculation()
        {
            Logger.Info("LineChartCalculation: >>", Category);

            // Exceptions are caught here because an unhandled exception on a timer thread would
            // end the process; a failed run is logged and the next tick tries again.
            try
            {
                //Open a single sep client to the Provisioning service instance and pass it along to the processing method
                using (SEPClient<IProvisioning, SEPFormsInspector> provisioningClient = new SEPClient<IProvisioning, SEPFormsInspector>(Authentication.Forms))
                {
                    //Process the Tenant information
                    ProcessTenantInfo(provisioningClient.Client);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("LineChartCalculation: Failed with [{0}] <<", Category,ex.ToString());
            }

            Logger.Info("LineChartCalculation: <<", Category);
        }


        /// <summary>
        /// Retrieves all the tenants from the provisioning serive and performs
        /// the calculation for the line chart
        /// </summary>
        /// <param name="provisioning">The instance of IProvisioning to call</param>
        private static void ProcessTenantInfo(IProvisioning provisioning)
        {
            if (provisioning == null)
            {
                throw new ArgumentNullException("provisioning", "Field cannot be null.");
            }

            //Retrieve the tenants
            var tenants = provisioning.GetTenants().ToList();

            Logger.Info("LineChartCalculation: Retrieved [{0}] tenants", Category, tenants == null ? "0" : tenants.Count.ToString());
            // Each tenant is handled in its own try block so that one failing tenant does not stop
            // the rest from being processed.
            foreach (var tenant in tenants)
            {
                try
                {
                    Logger.Info("LineChartCalculation: Performing line chart calculation for [{0}]", Category, tenant.TenantName);
                    // A new store client is opened per tenant so that a faulted channel from one
                    // tenant is not reused for the next.
                    using (SEPClient<IAntivirusStore, SEPFormsInspector> storeClient = new SEPClient<IAntivirusStore, SEPFormsInspector>(Authentication.Forms))
                    {
                        ProcessAvInfoPerTenant(storeClient.Client, tenant.TenantName);
                    }
                    
                }
                catch (Exception ex)
                {
                    Logger.Error("LineChartCalculation: Failed for tenant [{0}] with [{1}]", Category, tenant.TenantName, ex.ToString());
                }
            }
        }

        /// <summary>
        /// Retrieves Antivirus information for the [tenantName] from the store...calculates
        /// the specific counts per device and date...then places the counts into the store
        /// </summary>
        /// <param name="avStore">The instance of IAntivirusStore to call</param>
        /// <param name="tenantName">Name of the tenant</param>
        private static void ProcessAvInfoPerTenant(IAntivirusStore avStore, string tenantName)
        {
            if (avStore == null)
            {
                throw new ArgumentNullException("avStore", "Field cannot be null.");
            }

            // An empty name is rejected the same as null, and the exception is caught and logged
            // by the caller's per-tenant handler.
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new ArgumentNullException("tenantName", "Field cannot be null");
            }

            //Retrieve the last date that was processed for this particular tenant
            var lastProcessedDate = avStore.GetLastAntivirusSummaryDate(tenantName);

            //Retrieve the information from the store
            var avEntries =
                avStore.GetAntivirusEntriesForDateRange(tenantName, lastProcessedDate.Date, DateTime.MaxValue.ToUniversalTime().Date);

            // This list starts empty, so it stays empty rather than null when the store returns no
            // entries, and the warning branch below is taken.
            var dashboardAvSummaries = new List<AntivirusDeviceSummary>();

            //Group the results based on 1)DeviceName - 2)Date...produce a set of antivirus summaries
            //which will either be inserted or update the existing set in the store
            if ((avEntries != null) && (avEntries.Any()))
            {
                Logger.Info("LineChartCalculation: Retrieved antivirus entry information from store with count of [{0}]....performing grouping on device name and scan date", Category, avEntries.Count.ToString());

                // Entries are grouped by host name and by the calendar day of DateFound, so each
                // device gets one summary per day. Example: three entries for one host on one day,
                // stored as Quarantine, Quarantine and UnprocessedFiles, give quarantine 2, blocked
                // 0, unprocessed 1. Entries with any other storage location are counted in none of
                // the three totals.
                dashboardAvSummaries = (from avEntry in avEntries
                                  group avEntry by new { avEntry.HostName, avEntry.DateFound.Date } into groupby
                                  select new AntivirusDeviceSummary
                                  (
                                      totalQuarantined: groupby.Count(e => e.StorageLocation == StorageLocation.Quarantine),
                                      totalBlocked: groupby.Count(e => e.StorageLocation == StorageLocation.Backup),
                                      totalUnprocessed: (from grp in groupby where grp.StorageLocation == StorageLocation.UnprocessedFiles select grp).Count(),    
                                      deviceName: groupby.Key.HostName,
                                      date: groupby.Key.Date
                                   )).ToList();
            }


            if ((dashboardAvSummaries != null) && dashboardAvSummaries.Any())
            {
                //Iterate through the list and call [AddAntivirusDeviceSummary]....this
                //call will either insert or update the information to the store
                dashboardAvSummaries.ForEach(item =>
                {
                    // The range starts at the date of the last summary, so that day is read again
                    // and its summary is sent a second time; AddAntivirusDeviceSummary is expected
                    // to update an existing device/day row instead of adding a duplicate.
                    avStore.AddAntivirusDeviceSummary(item, tenantName);
                    Logger.Info("LineChartCalculation: Added Patch Summary information to store for tenant [{0}], with total quarantine [{1}], blocked [{2}], unprocessed [{3}],  device name [{4}] scan date [{5}]", Category, tenantName, item.TotalQuarantined.ToString(), item.TotalBlocked.ToString(), item.TotalUnprocessed.ToString(), item.DeviceName, item.Date.ToShortDateString());
                });
            }
            else
            {
                // This is logged as a warning, but it also covers a tenant that simply had no
                // detections since the last run.
                Logger.Warn("LineChartCalculation: No grouping information was found", Category);
            }

        }
        #endregion Calculations
    }
}
