using System;
using System.Configuration;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using ML.Svc;

using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.PEU.API;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Provisioning.Base;
using LANDETRO.SEP.WCF.Base;
using LANDETRO.SEP.WCF.Client;

namespace LANDETRO.SEP.Core.Reporting
{
    /// <summary>
    /// Reporting Sceduler
    /// </summary>
    public class ReportingScheduler : MarshalByRefObject, IDisposable, IServicePlugin, IReportingCallback, ISEPDuplexSubscriber
    {
        /// <summary>
        /// Plug-in name returned by GetPluginName and the log category passed to every Logger call
        /// in this class.
        /// </summary>
        const string CAT = "ReportScheduler";

        bool stopRunningSchedule;

        AutoResetEvent autoResetEvent;

        Thread loopThread;

        static object _lock = new object();

        /// <summary>
        /// Holds every tenant's schedules after startup. It is read by the loop thread and changed
        /// by the add, update and remove callbacks, each under _lock.
        /// </summary>
        readonly List<ScheduledReportConfigData> scheduledReports;

        SEPClient<IReportingService, SEPFormsInspector> reportingService;

        /// <summary>
        /// Default of one minute, used until Init replaces it from the MinutesPause setting.
        /// </summary>
        int schedulingPause = 60000;

        public ReportingScheduler()
        {
            autoResetEvent = new AutoResetEvent(false);
            scheduledReports = new List<ScheduledReportConfigData>();
        }
        
        #region IPlugin interface implemenation
        public string GetPluginName()
        {
            return CAT;
        }

        /// <summary>
        /// Initializes the plug-in
        /// </summary>
        /// <remarks>
        /// Since we don't have a valid configuration information just yet, we let
        /// the module initialize itself by returning true.  It should be noted that
        /// clients should and will not connect to the service just yet given that the
        /// service will go through its Start fase to get further initializations
        /// </remarks>
        /// <returns></returns>
        public bool Init(IServiceHost host)
        {
            int minutesPause;
            // A missing or non-numeric MinutesPause falls back to one minute. Zero gives a zero
            // wait, so the loop runs without pausing, and a negative value makes the WaitOne call
            // throw.
            if (!int.TryParse(ConfigurationManager.AppSettings["MinutesPause"], out minutesPause))
                minutesPause = 1;

            // Although the pause interval is determined by what the user has set (param 'MinutesPause'),
            // the interval is always multiplied by 60000 to determine the number of milliseconds. The user therefore has the convenience of
            // just specifying the number of minutes.
            schedulingPause = minutesPause * 60 * 1000;

            Logger.Info(">> Init: elapsed minutes to pause {0}.", CAT, minutesPause);

            return true;
        }

        /// <summary>
        /// Initializes the plug-in
        /// </summary>
        /// <remarks>
        /// Here we began performing the plug-in actual start operation since we have 
        /// a valid configuration which we read from e.g. configuration file.
        /// </remarks>
        /// <returns>True if the initialization was successful, false otherwise</returns>
        public bool Start()
        {
            try
            {
                Logger.Info(">> Start: Starting report scheduler plugin", CAT);

                // Cleared before the thread starts so that a restart after Stop enters the
                // scheduling loop again.
                this.stopRunningSchedule = false;
                this.loopThread = new Thread(Run);
                this.loopThread.Start();

                Logger.Info("<< Start", CAT);

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error("Start: Could not start report scheduler plugin: {0}", CAT, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Returning null gives this remoting object an infinite lease, so the plug-in host's proxy
        /// to it does not expire.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
        
        /// <summary>
        /// Tells the plug-in to stop
        /// </summary>
        public void Stop()
        {
            try
            {
                Logger.Info(">> Stop: Stopping report scheduler plugin", CAT);

                StopScheduler();

                Logger.Info("<< Stop: Report scheduler plugin stopped successfully", CAT);
            }
            catch (Exception ex)
            {
                Logger.Error("Stop: Error occurred when stopping the plugin: {0}.", CAT, ex.ToString());
            }
        }
        #endregion
        

	/// <summary>
        /// Protected implementation of Dispose pattern. If disposing equals true, the method
        /// has been called directly or indirectly by a user's code. Managed and unmanaged resources
        /// can be disposed.
        ///
        /// If disposing equals false, the method has been called by the runtime from inside the
        /// finalizer and you shoudl not reference other objects. Only unmanaged resources can
        /// be disposed.
        /// </summary>
        /// <param name="disposing">Value indicating caller</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Stop runs before the event is disposed because StopScheduler signals that event
                // to wake the loop thread.
                Stop();
                if (autoResetEvent != null)
                    autoResetEvent.Dispose();
            }
        }

        /// <summary>
        /// Implementation of IDisposable. Do not make this method virtual. Here you should dispose managed
        /// and native resources.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        private void Run()
        {
            Logger.Info(">> Run", CAT);

            try
            {
                // Retries every 10 seconds until the client can be built. If Stop signals the
                // event during this phase, only one wait is cut short, and the retry continues.
                bool checkReportingService = false;

                while (!checkReportingService)
                {
                    try
                    {
                        Logger.Info("Connecting to the reporting service...", CAT);

                        // Create an instance of the client against the Reporting Service
                        reportingService = new SEPClient<IReportingService, SEPFormsInspector>(this, Authentication.Windows, ClientLifeTime.PerWorkflow);

                        checkReportingService = true;

                        Logger.Info("Successfully connected to the reporting service.", CAT);
                    }
                    catch (Exception)
                    {
                        Logger.Warn("Reporting service is still not available... retrying shortly...", CAT);
                        autoResetEvent.WaitOne(TimeSpan.FromSeconds(10));
                    }
                }	
                
                // Called only after the client exists, because it reads reportingService. A failure
                // here is retried every 10 seconds until the schedules are loaded or the plugin stops.
                bool scheduledReportsLoaded = false;

                while (!scheduledReportsLoaded && !stopRunningSchedule)
                {
                    try
                    {
                        GetAllScheduledReports();

                        scheduledReportsLoaded = true;
                    }
                    catch (Exception ex)
                    {
                        Logger.Warn("Scheduled reports could not be loaded... retrying shortly: {0}", CAT, ex.ToString());
                        autoResetEvent.WaitOne(TimeSpan.FromSeconds(10));
                    }
                }

                while (!stopRunningSchedule)
                {
                    try
                    {
                        // An exception is logged and the loop continues. If the wait is skipped
                        // because of the exception, the next pass starts immediately.
                        PerformReportScheduling();

                        // Wait until the next generation time or until the plugin is stopped.
                        if (autoResetEvent.WaitOne(schedulingPause))
                            Logger.Info("Scheduling Pause - notified", CAT);
                        else
                            Logger.Info("Scheduling Pause - expired, resuming ...", CAT);

                    }
                    catch (Exception ex)
                    {
                        Logger.Warn("The following error has occurred during report scheduler execution: {0}", CAT, ex.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Run: Exception occurred: {0}", CAT, ex.ToString());
            }

            Logger.Info("<< Run", CAT);
        }

        private void GetAllScheduledReports()
        {
            // Schedules held from an earlier load, before a restart or a failed load, are dropped first.
            lock (_lock)
                scheduledReports.Clear();

            // Copied into a list inside the using block so the provisioning client can be disposed
            // before the per-tenant calls.
            IEnumerable<string> tenantNames = Enumerable.Empty<string>();
            using (var provClient = new SEPClient<IProvisioning, SEPFormsInspector>(Authentication.Windows))
                tenantNames = new List<string>(provClient.Client.GetTenantNames());

            // Get the report data for each tenant
            foreach (string tenantName in tenantNames)
            {
                // The service call stays outside _lock, so no callback waits on it.
                var tenantSchedules = reportingService.Client.GetAllReportScheduleConfigurations(tenantName);
                lock (_lock)
                    scheduledReports.AddRange(tenantSchedules);
            }
        }
        
        private void PerformReportScheduling()
        {
            Logger.Info("PerformReportScheduling ...", CAT);

            // Works on a snapshot list taken under _lock, so the due reports are fixed before any
            // sending starts.
            List<ScheduledReportConfigData> reportReadyToGenerate;
            lock (_lock)
                reportReadyToGenerate = SelectReportsToGenerate(scheduledReports);

            if (reportReadyToGenerate.Count > 0)
            {
                Logger.Info("Reports ready to be generated {0}", CAT, reportReadyToGenerate.Count);
                GenerateSheduledReports(reportReadyToGenerate);
            }
        }

        private List<ScheduledReportConfigData> SelectReportsToGenerate(IEnumerable<ScheduledReportConfigData> reports)
        {
            // NeverDateTime marks a schedule with no further run; such schedules are skipped.
            // Local time is compared against NextGenerationTime.
            return reports.Where(scheduledReportConfigData => 
                scheduledReportConfigData.NextGenerationTime != ScheduledReportConfigData.NeverDateTime &&
                scheduledReportConfigData.NextGenerationTime <= DateTime.Now)
                .ToList();
        }

        private void GenerateSheduledReports(List<ScheduledReportConfigData> reports)
        {
            foreach (ScheduledReportConfigData scheduledReportConfigData in reports)
            {
                // If sending fails, SendToPEU logs the error and the schedule is still advanced
                // below, so that run is not retried.
                SendToPEU(scheduledReportConfigData);

                UpdateNextGenerationDate(scheduledReportConfigData);
            }
        }

        private void UpdateNextGenerationDate(ScheduledReportConfigData report)
        {
            // LastGenerationTime records the planned time, not the actual send time.
            report.LastGenerationTime = report.NextGenerationTime;

            // The next time is computed from now rather than from the old time, so runs missed
            // during downtime are not repeated.
            report.CalculateNextGenerationDate(DateTime.Now);
            
            // Persists the new times. This may raise an update notification back to this instance,
            // and the handler replaces the schedule in the list with the stored one.
            reportingService.Client.UpdateReportScheduleConfiguration(report.ReportConfiguration.TenantName, report);
        }

        private void SendToPEU(ScheduledReportConfigData scheduleConfiguration)
        {
            try
            {
                Logger.Info("Triggered report creation with PEU for schedule with GUID {0} against tenant {1}...", CAT, scheduleConfiguration.ReportConfiguration.Guid, scheduleConfiguration.ReportConfiguration.TenantName);

                // A new client is created for each report and disposed after the call, so one
                // failed send does not affect the next.
                using (var PEUClient = new WCFClient<IReporting, SEPFormsInspector>(Authentication.Windows))
                {
                    var result = PEUClient.Client.GenerateReport(scheduleConfiguration.ReportConfiguration.TenantName, scheduleConfiguration.ReportConfiguration);

                    Logger.Info("Report generation triggered with SEP Job Ticket value {0}.", CAT, result.Id);
                }

                Logger.Info("SendToPEU the report '{0}' at time {1}", CAT, scheduleConfiguration.ReportConfiguration.Guid, scheduleConfiguration.LastGenerationTime.ToString());
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when transmitting the report configuration to the PEU: {0}.", CAT, ex.ToString());
            }
        }
        
        /// <summary>
        /// Disposes of the WCF web client against the WCF service.
        /// </summary>
        private void StopScheduler()
        {
            // Disposes the reporting client, and a null client is allowed. The flag is set and the
            // event signalled afterwards to end the loop.
            using (reportingService)
            {
                // This statement is necessary for the dispose call to take place.
            }

            this.stopRunningSchedule = true;
            this.autoResetEvent.Set();
        }
        
        /// <summary>
        /// Call handled by the callback every time there is a new report added to the storage.
        /// </summary>
        /// <param name="handler">Instance of the class encapsulating the new report</param>
        public void OnReportAdded(ReportingEventArgs handler)
        {
            return;
        }

        /// <summary>
        /// Call handled by the callback every time there is a new report schedule added to the storage.
        /// </summary>
        /// <param name="eventArgs">Instance of the class encapsulating the new report</param>
        public void OnReportScheduleConfigurationAdded(ReportingEventArgs eventArgs)
        {
            try
            {
                var scheduleConfiguration = eventArgs.ReportData as ScheduledReportConfigData;

                if (scheduleConfiguration != null)
                {
                    Logger.Info(">> Scheduled Report with GUID {0} belonging to tenant {1} added to store.", CAT, eventArgs.ReportGuid, eventArgs.TenantName);

                    lock (_lock)
                        scheduledReports.Add(scheduleConfiguration);

                    Logger.Info("<< Scheduled Report with GUID {0} belonging to tenant {1} added to scheduled reports list.", CAT, eventArgs.ReportGuid, eventArgs.TenantName);
                }
                else
                    Logger.Warn("Null report provided to scheduler. It will not be added to the scheduler.", CAT);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when registering the new report with GUID {0}: {1}", CAT, eventArgs.ReportGuid, ex.ToString());
            }
        }

        /// <summary>
        /// Call handled by the callback every time there is a report updated in the storage.
        /// </summary>
        /// <param name="eventArgs">Instance of the class encapsulating the new report</param>
        public void OnReportScheduleConfigurationUpdated(ReportingEventArgs eventArgs)
        {
            try
            {
                var scheduleConfiguration = eventArgs.ReportData as ScheduledReportConfigData;

                if (scheduleConfiguration != null)
                {
                    Logger.Info(">> Scheduled Report with GUID {0} belonging to tenant {1} updated within the store.", CAT, eventArgs.ReportGuid, eventArgs.TenantName);

                    // Matches on both Guid and tenant. An existing entry is replaced with the new data.
                    lock (_lock)
                    {
                        scheduledReports.RemoveAll(schedule => schedule.ReportConfiguration.Guid == eventArgs.ReportGuid && schedule.ReportConfiguration.TenantName == eventArgs.TenantName);
                        scheduledReports.Add(scheduleConfiguration);
                    }

                    Logger.Info("<< Scheduled Report with GUID {0} belonging to tenant {1} added to scheduled reports list.", CAT, eventArgs.ReportGuid, eventArgs.TenantName);

                    Logger.Info("<< Scheduled Report with GUID {0} belonging to tenant {1} updated within the reports list.", CAT, eventArgs.ReportGuid, eventArgs.TenantName);
                }
                else
                    Logger.Warn("Null report provided to scheduler. No report schedule update will take place.", CAT);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when updating report with GUID {0}: {1}", CAT, eventArgs.ReportGuid, ex.ToString());
            }
        }

        /// <summary>
        /// Call handled by the callback every time there is a report deleted from the storage.
        /// </summary>
        /// <param name="eventArgs">Instance of the REportingEventArg class encapsulating all data related to the report deleted</param>
        public void OnReportScheduleConfigurationRemoved(ReportingEventArgs eventArgs)
        {
            try
            {
                Logger.Info(">> Scheduled Report with GUID {0} belonging to tenant {1} deleted from the store.", CAT, eventArgs.ReportGuid, eventArgs.TenantName);

                // Removes every schedule with this Guid and tenant, including duplicates.
                lock (_lock)
                    scheduledReports.RemoveAll(reportSchedule => reportSchedule.ReportConfiguration.Guid == eventArgs.ReportGuid && reportSchedule.ReportConfiguration.TenantName == eventArgs.TenantName);

                Logger.Info("<< Scheduled Report with GUID {0} belonging to tenant {1} deleted from the scheduled reports list.", CAT, eventArgs.ReportGuid, eventArgs.TenantName);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when deleting the report with GUID {0}: {1}", CAT, eventArgs.ReportGuid, ex.ToString());
            }
        }


        #region ISEPDuplexSubscriber interface implementation

        public string TenantName()
        {
            // specify TenantName for this endpoint - in this case none for the reporter
            return null;
        }

        #endregion
    }
}
