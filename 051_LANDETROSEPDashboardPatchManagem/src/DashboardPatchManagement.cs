/*
 * A scheduled service plugin that, once per interval, asks the provisioning service for every
 * tenant. For each tenant it fetches patch status rows dated from that tenant's last stored
 * summary onward, groups them by host and scan day, and writes one summary per group back through
 * the patch reporting service. Init must run before Start, since it computes the timer's first
 * delay and period from app settings. Start creates the timer whose callback runs the whole pass,
 * and Stop disposes it. Errors are caught and logged per tenant and per pass, so the timer keeps
 * firing after a failure.
 */
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Provisioning.Base;
using LANDETRO.SEP.Store.API;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.WCF.Client;
using ML.Svc;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading;

namespace LANDETRO.SEP.Dashboard.PatchManagement
{
    public class DashboardPatchManagement : MarshalByRefObject,  IServicePlugin
    {
         #region Fields

        /// <summary>
        /// Log category passed with every log message in this class.
        /// </summary>
        private static string Category = "DashboardPatchManagement";  

        /// <summary>
        /// Milliseconds between runs, given to the timer as its period.
        /// </summary>
        private long schedulerInterval;

        /// <summary>
        /// Milliseconds from Start until the first run.
        /// </summary>
        private long schedulerDue;

        /// <summary>
        /// Hour of the day for the first run, used only when no due delay is configured.
        /// </summary>
        private short schedulerHour;

        /// <summary>
        /// Null until Start runs; Stop disposes it if set.
        /// </summary>
        private Timer scheduler;

        /// <summary>
        /// Handed to the timer as callback state; ProcessSchedule ignores it.
        /// </summary>
        private object stateObject;

        #endregion

        #region Public Methods
        public string GetPluginName()
        {
            return "DashboardPatchManagement";
        }

        /// <summary>
        /// Initialize
        /// </summary>
        public bool Init(IServiceHost host)
        {
            this.stateObject = new object();

            //Get Interval - 1 day
            Int64.TryParse(System.Configuration.ConfigurationManager.AppSettings["DashboardPatchManagementInterval"], out schedulerInterval);
            // TryParse leaves zero when the setting is missing or not numeric, so both cases fall
            // back to one day, which is 86,400,000 ms.
            if (schedulerInterval == 0)
            {
                schedulerInterval = Convert.ToInt64(TimeSpan.FromDays(1).TotalMilliseconds);
            }

            //Get Due - Evaluate Hour
            Int64.TryParse(System.Configuration.ConfigurationManager.AppSettings["DashboardPatchManagementDue"], out schedulerDue);
            // A zero due delay means the first run is timed from the scheduled hour instead.
            if (schedulerDue == 0)
            {
                short.TryParse(System.Configuration.ConfigurationManager.AppSettings["DashboardPatchManagementScheduledHour"], out schedulerHour);

                // Zero, from a missing setting or a literal 0, becomes 1, so midnight cannot be
                // chosen and the default is 01:00.
                schedulerHour = schedulerHour==0?(short)1: schedulerHour;

                // Example with hour 1: at 00:30 the due date is today 01:00, giving 1,800,000 ms;
                // at 14:00 it is tomorrow 01:00, giving 39,600,000 ms.
                if (DateTime.Now.Hour < schedulerHour)
                {
                    DateTime dueDate = DateTime.Now.Date.AddHours(schedulerHour);                    
                    schedulerDue = Convert.ToInt64((dueDate - DateTime.Now).TotalMilliseconds);
                }
                else
                {
                    DateTime dueDate = DateTime.Now.Date.AddDays(1).AddHours(schedulerHour);
                    schedulerDue = Convert.ToInt64((dueDate - DateTime.Now).TotalMilliseconds);
                }
            }

            return true;
        }

        public bool Start()
        {
            LANDETRO.Common.Utilities.Logger.Info("Start: DashboardPatchManagement >>",  Category);

            // If Init was not called, due and interval are both zero, so the callback fires at
            // once and only once.
            scheduler = new Timer(ProcessSchedule, stateObject, schedulerDue, schedulerInterval);

            LANDETRO.Common.Utilities.Logger.Info("Start: Initiated PatchManagement Scheduler, due in [{0}], interval [{1}]", Category, schedulerDue.ToString(), schedulerInterval.ToString());

            LANDETRO.Common.Utilities.Logger.Info("Start: DashboardPatchManagement <<", Category);

            return true;
        }

        public void Stop()
        {
            LANDETRO.Common.Utilities.Logger.Info("Stop: DashboardPatchManagement >>",  Category);

            // Lets Stop run safely before Start.
            if (scheduler != null)
            {
                scheduler.Dispose();
            }

            LANDETRO.Common.Utilities.Logger.Info("Stop: DashboardPatchManagement <<",   Category);
        }

        /// <summary>
        /// A null lease makes this remoting object live until its app domain unloads, so its proxy
        /// does not expire between runs.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Timer callback, run on a thread-pool thread each time the timer fires.
        /// </summary>
        private void ProcessSchedule(object obj)
        {
            LineChartCalculation();
        }

        private void LineChartCalculation()
        {
            LANDETRO.Common.Utilities.Logger.Info("LineChartCalculation: >>", Category);

            try
            {
                // One provisioning client serves the whole pass and is disposed after all tenants
                // are done.
                using (var provisioningClient = new SEPClient<IProvisioning, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.Deligate))
                {
                    ProcessTenantInfo(provisioningClient.Client);
                }
            }
            catch (Exception ex)
            {
                LANDETRO.Common.Utilities.Logger.Error("LineChartCalculation: Failed with [{0}] <<", Category, ex.ToString());
            }

            LANDETRO.Common.Utilities.Logger.Info("LineChartCalculation: <<", Category);
        }

        private static void ProcessTenantInfo(IProvisioning provisioning)
        {
            if (provisioning == null)
            {
                throw new ArgumentNullException("provisioning", "Field cannot be null.");
            }

            // An exception here, including one from a null result, ends the whole pass and is
            // logged by LineChartCalculation.
            var tenants = provisioning.GetTenants().ToList();

            LANDETRO.Common.Utilities.Logger.Info("LineChartCalculation: Retrieved [{0}] tenants", Category, tenants == null? "0" : tenants.Count.ToString());

            foreach (var tenant in tenants)
            {
                try
                {
                    LANDETRO.Common.Utilities.Logger.Info("LineChartCalculation: Performing line chart calculation for [{0}]", Category, tenant.TenantName);

                    // Each tenant gets its own patch reporting client, which is disposed before
                    // the next tenant starts.
                    using (var patchClient = new SEPClient<IPatchReporting, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.Deligate))
                    {
                        ProcessPatchInfoPerTenant(patchClient.Client, tenant.TenantName);
                    }
                }
                catch(Exception ex)
                {
                    LANDETRO.Common.Utilities.Logger.Error("LineChartCalculation: Failed for tenant [{0}] with [{1}]", Category, tenant.TenantName, ex.ToString());
                }
            }
        }

        /// <summary>
        /// Throws on a null client or an empty tenant name; ProcessTenantInfo catches and logs this
        /// per tenant.
        /// </summary>
        private static void ProcessPatchInfoPerTenant(IPatchReporting patchReporting, string tenantName)
        {
            if (patchReporting == null)
            {
                throw new ArgumentNullException("patchReporting", "Field cannot be null.");
            }

            if (String.IsNullOrEmpty(tenantName))
            {
                throw new ArgumentNullException("tenantName", "Field cannot be null");
            }

            List<PatchDeviceSummary> summaries = new List<PatchDeviceSummary>();

            // The range starts at the tenant's last stored summary date and ends at the latest
            // representable date, so all newer rows are read.
            var lastSummaryDate = patchReporting.GetLastPatchSummaryDate(tenantName);                                              

            var contents = patchReporting.GetPatchesStatus(lastSummaryDate, DateTime.MaxValue.ToUniversalTime().Date, tenantName);

            // With null or empty content the list stays empty and only the warning below is
            // logged.
            if (contents != null && contents.Count > 0)
            {
                LANDETRO.Common.Utilities.Logger.Info("LineChartCalculation: Retrieved patch status information from store with count of [{0}]....performing grouping on device name and scan date", Category, contents.Count.ToString());

                // Each summary covers one host on one scan day. The first count is the rows whose
                // status is Missing, Approved or Failed. The date check on it always
                // holds inside the group. The second count is every Installed row. The third
                // counts only Installed rows whose InstalledDate falls on the scan day, and a row
                // without an InstalledDate is not counted.
                summaries = contents.GroupBy(item => new { item.Hostname, item.ScanDate.Date })
                                         .Select(grp => new PatchDeviceSummary(grp.Count(a => (a.Status == PatchStatus.Missing || a.Status == PatchStatus.Approved
                                                                                                       || a.Status == PatchStatus.Failed) && a.ScanDate.Date == grp.Key.Date),
                                                                               grp.Count(a => (a.Status == PatchStatus.Installed)),
                                                                               grp.Count(a => a.Status == PatchStatus.Installed && a.InstalledDate.HasValue ? a.InstalledDate.Value.Date == grp.Key.Date : false),
                                                                               grp.Key.Hostname, grp.Key.Date))
                                         .ToList();
            }
     

            if (summaries != null && summaries.Count > 0)
            {
                // Summaries are written one call at a time, so a failure stops the remaining ones
                // for this tenant, while those already written stay stored.
                summaries.ForEach(item =>
                {
                    patchReporting.AddPatchDeviceSummary(tenantName, item);
                    LANDETRO.Common.Utilities.Logger.Info("LineChartCalculation: Added Patch Summary information to store for tenant [{0}], with total missing [{1}], installed [{2}], device [{3}], scan date [{4}]", Category, tenantName,
                                                        item.TotalMissing.ToString(), item.Installed.ToString(), item.DeviceName, item.Date.ToShortDateString());
                });
            }
            else
            {
                // Reached when the tenant has no new patch rows since its last summary.
                LANDETRO.Common.Utilities.Logger.Warn("LineChartCalculation: No grouping information was found", Category);
            }
        }

        #endregion
    }
}
