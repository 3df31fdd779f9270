/*
 * Periodically collects per-tenant report counts and pushes them to a telemetry service. The
 * constructor starts a timer that fires after a configured delay and then on a fixed interval.
 * Each tick opens a telemetry client and a reporting client, gets tenant names from provisioning,
 * builds one daily block per tenant from two report counts, and pushes each block with up to three
 * attempts. Errors are logged, not rethrown, at every level, so a failed tick or tenant does not
 * stop later ticks. Disposing stops the timer and makes any pushes still pending in a running tick
 * skip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using LANDETRO.SEP.Provisioning.Base;
using LANDETRO.SEP.WCF.Client;
using LANDETRO.SEP.Core.Telemetry.Base;
using LANDETRO.SEP.Core.Telemetry.Base.Xml;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.WCF.Base;
using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;

namespace LANDETRO.SEP.Core.Reporting.Telemetry
{
    public class TelemetryClient : IDisposable
    {
        /// <summary>
        /// Caps push attempts per tenant per tick. With a one-minute wait after each failure, a
        /// tenant whose pushes always fail holds the tick for about three minutes.
        /// </summary>
        private const int MaxRetryCount = 3;

        private static string LoggingCategory = "ReportingTelemetryClient";

        /// <summary>
        /// Set once by the constructor and cleared on dispose; TransmitToTelemetry treats null as a
        /// signal to send nothing.
        /// </summary>
        private Timer collectorTimer = null;

        public TelemetryClient()
        {
            try
            {
                Logger.Info("Starting Reporting Telemetry Client timer...", LoggingCategory);

                // Due time and period are milliseconds from TelemetryClientSettings, which default
                // to 5 minutes and 1 day. The callback runs on a thread-pool thread, so a tick
                // that outlasts the interval can overlap the next one.
                this.collectorTimer = new Timer(this.UploadReportingData, null,
                                                TelemetryClientSettings.InitializationDelay,
                                                TelemetryClientSettings.TransmissionInterval);

                Logger.Info("Reporting Telemetry Client timer started.", LoggingCategory);

                // For example, the default 300000 ms is logged as 0 days 0 hours 5 minutes 0
                // seconds; any milliseconds are left out of the message.
                TimeSpan initialDelay = TimeSpan.FromMilliseconds(TelemetryClientSettings.InitializationDelay);

                Logger.Info("First transmission will occur in {0} Days {1} Hours {2} Minutes and {3} Seconds.", LoggingCategory,
                    initialDelay.Days,
                    initialDelay.Hours,
                    initialDelay.Minutes,
                    initialDelay.Seconds);

                TimeSpan transmissionInterval = TimeSpan.FromMilliseconds(TelemetryClientSettings.TransmissionInterval);

                Logger.Info("The transmission interval is of {0} Days {1} Hours {2} Minutes and {3} Seconds.", LoggingCategory,
                    transmissionInterval.Days,
                    transmissionInterval.Hours,
                    transmissionInterval.Minutes,
                    transmissionInterval.Seconds);
            }
            catch (Exception ex)
            {
                // A failure here is only logged, so the object can exist without a timer, and then
                // no upload ever runs.
                Logger.Error("An error has occurred when starting the Reporting Telemetry Client: {0}.", LoggingCategory, ex.ToString());
            }
        }

        private void UploadReportingData(object state)
        {
            try
            {
                Logger.Info("Reporting Telemetry client timer elapsed... initializing data collection.", LoggingCategory);

                // Both clients live only for this tick and are disposed at its end, so every tick
                // opens fresh connections. The reporting client needs a callback object, which
                // ignores all events.
                using (var telemetryClient = new SEPClient<ITelemetry, SEPFormsInspector>(Authentication.NodeBinding))
                using (var reportingService = new SEPClient<IReportingService, SEPFormsInspector>(new ReportingEventHandler(), Authentication.UserPasswordClaimAuthentication, ClientLifeTime.Permanent))
                {
                    IEnumerable<string> tenantNames = GetTenantNames();

                    foreach (string tenantName in tenantNames)
                    {
                        // A block comes back even when collection failed, so a tenant whose counts
                        // could not be read is still pushed with whatever was added before the
                        // error.
                        TelemetryBlock reportAutomationBlock = ConstructBlockForTenant(tenantName, reportingService.Client);

                        TransmitToTelemetry(reportAutomationBlock, tenantName, telemetryClient.Client);
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures in opening the clients or listing tenants. The current tick
                // ends, and the timer fires again at the next interval.
                Logger.Error("An error has occurred when attempting to transmit Reporting telemetry data: {0}.", LoggingCategory, ex.ToString());
            }
        }
        #region Methods

        private static IEnumerable<string> GetTenantNames()
        {
            IEnumerable<string> tenantNames = Enumerable.Empty<string>();

            // Uses its own short-lived provisioning client, separate from the two clients opened
            // for the tick.
            using (var provisioningClient = new SEPClient<IProvisioning, SEPFormsInspector>(Authentication.UserPasswordClaimAuthentication))
            {
                tenantNames = provisioningClient.Client.GetTenantNames();
            }

            return tenantNames;
        }

        private static TelemetryBlock ConstructBlockForTenant(string tenantName, IReportingService reportingService)
        {
            // The '/' separator is the same character used between the parts of the keys added in
            // PopulateReportGenerationInfo.
            TelemetryBlock reportingBlock = new TelemetryBlock(InfoType.Daily, '/');

            try
            {
                Logger.Info("Attempting to construct telemetry block for tenant {0}.", LoggingCategory, tenantName);

                PopulateReportGenerationInfo(reportingBlock, tenantName, reportingService);

                Logger.Info("Telemetry block for tenant {0} constructed successfully.", LoggingCategory, tenantName);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred while collecting Reporting Telemetry Info for tenant {0}: {1}.", LoggingCategory, tenantName, ex.ToString());
            }

            return reportingBlock;
        }

        private void TransmitToTelemetry(TelemetryBlock block, string tenant, ITelemetry telemetryClient)
        {
            // After Dispose the timer is null, so tenants still left in a running tick are not
            // pushed.
            if (this.collectorTimer != null)
            {
                try
                {
                    Logger.Info("Initiating Reporting information transmission to telemetry module for tenant {0}.", LoggingCategory, tenant);
                    int currentRetryCount = 0;

                    // Ends on the first successful push through the break, or after MaxRetryCount
                    // failed attempts.
                    while (currentRetryCount < MaxRetryCount)
                    {
                        try
                        {
                            Logger.Info("Attempting to push telemetry data for Reporting. Attempt {0} of {1}.", LoggingCategory,
                                         currentRetryCount + 1, MaxRetryCount);

                            telemetryClient.Push(tenant, "Reporting", block);

                            Logger.Info("Reporting information transmission for tenant {0} to Telemetry module completed successfully.", LoggingCategory, tenant);
                            break;
                        }
                        catch (System.Exception ex)
                        {
                            Logger.Warn("An error has occurred while attempting to upload Reporting Data. Waiting 1 minute to retry: {0}.", LoggingCategory, ex.ToString());

                            //It may be possible that the Telemetry service is on a deferred start mode.
                            TimeSpan retryDelay = TimeSpan.FromMinutes(1);

                            // Blocks the timer callback thread, which delays every remaining
                            // tenant in this tick.
                            Thread.Sleep(retryDelay);

                            currentRetryCount++;
                        }
                    }

                    // The count only reaches the maximum when every attempt failed, because a
                    // success breaks out first. For example, failures on attempts 1 and 2 and a
                    // success on attempt 3 leave the count at 2, so no error is logged.
                    if (currentRetryCount == MaxRetryCount)
                    {
                        Logger.Error("Unable to transmit Reporting Data to telemetry. All retry counts ({0}) have been exhausted.", LoggingCategory, MaxRetryCount);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Error when transmitting data to Telemetry Module: {0}.", LoggingCategory, ex.ToString());
                }
            }
        }

        private static void PopulateReportGenerationInfo(TelemetryBlock telemetryBlock, string tenantName, IReportingService reportingService)
        {
            // Two entries are added per tenant. Adding a key that already exists would throw, but
            // each call gets a new block.
            telemetryBlock.PropertyBag.Add("Reports/ScheduledReports",
                                           reportingService.GetReportScheduleConfigurationCount(tenantName, false));

            // The date range covers the current local day from 00:00:00.000 to 23:59:59.999, so
            // the value is the count of reports generated today.
            telemetryBlock.PropertyBag.Add("Reports/GeneratedReports",
                                           reportingService.GetReportGeneratedCountForDatePeriod(tenantName, false,
                                                new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0, 0, DateTimeKind.Local),
                                                new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59, 999, DateTimeKind.Local)));
        }
        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// No finalizer is defined, so this only does work when disposing is true. Because the
        /// timer is set to null, calling this a second time does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.collectorTimer != null)
                {
                    this.collectorTimer.Dispose();
                    this.collectorTimer = null;

                    Logger.Info("Telemetry client disposed.", LoggingCategory);
                }
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        #endregion

        #region Internal Reporting Callback

        /// <summary>
        /// Passed to the duplex reporting client as its callback target. Every notification is
        /// ignored, and TenantName returns null.
        /// </summary>
        private class ReportingEventHandler : IReportingCallback, ISEPDuplexSubscriber
        {
            #region IReportingCallback Members

            public void OnReportAdded(ReportingEventArgs handler) { }

            public void OnReportScheduleConfigurationAdded(ReportingEventArgs handler) { }

            public void OnReportScheduleConfigurationRemoved(ReportingEventArgs handler) { }

            public void OnReportScheduleConfigurationUpdated(ReportingEventArgs handler) { }

            #endregion

            #region ISEPDuplexSubscriber Members

            public string TenantName() { return null; }

            #endregion
        }

        #endregion
    }
}
