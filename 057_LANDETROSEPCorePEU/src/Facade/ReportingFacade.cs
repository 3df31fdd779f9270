/*
 * Exposes reporting operations for tenants: generating a report from a job, and managing
 * schedules, custom configurations, reports and counts. Nearly every method logs before and after
 * a call to the matching ReportingServiceHelper method and blocks on its task with Wait or Result,
 * so callers get synchronous results. GenerateReport is the one asynchronous path. It checks the
 * tenant licence through CheckJobValidity and marks the job as generating. It then runs generation
 * inside the job's error handler and sends a notification carrying the report name, a download
 * link built from a registry value and the report filters.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.PEU.API;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.PEU.Interfaces;
using LANDETRO.SEP.Core.PEU.Utility;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.NotificationServices.Base;
using Microsoft.Win32;
using LANDETRO.SEP.WCF.Client;

namespace LANDETRO.SEP.Core.PEU.Facade
{
    public class ReportingFacade : BaseFacade, IReportingFacade
    {
        /// <summary>
        /// Logger category passed with every log call in this class.
        /// </summary>
        private static string Category = "PEUReportingFacade";

        /// <summary>
        /// Returns false for a null job without checking any licence; otherwise the result is
        /// whatever CheckForValidLicense reports for the tenant named in the job arguments.
        /// </summary>
        public override bool CheckJobValidity(SEPJob job)
        {
            bool isValid = false;

            if (job != null)
            {
                string tenantName = job.JobArguments.TenantName;                
                isValid = CheckForValidLicense(tenantName);
            }

            return isValid;
        }

        /// <summary>
        /// Returns the generated report's result, or null when the job arguments are not
        /// SEPJobCreateReportArgs or carry no report configuration. A failed licence check,
        /// including a null job, throws SEPPEUException with ReportingModuleLicenseDisabled rather
        /// than returning null.
        /// </summary>
        public async Task<GenerateReportResult> GenerateReport(SEPJob job)
        {
            // Assigned inside the continuation below and returned at the end; it stays null on
            // every path that does not reach a successful generation.
            GenerateReportResult result = null;

            if (CheckJobValidity(job))
            {
                // The as cast yields null for any other argument type, which leads to the warning
                // branch instead of an exception.
                SEPJobCreateReportArgs reportCreationArgs = job.JobArguments as SEPJobCreateReportArgs;
                if (reportCreationArgs != null)
                {
                    
                    ReportConfigData reportConfigData = reportCreationArgs.ReportConfigData;
                    // A null configuration ends the method quietly with a null result, without
                    // logging and without changing the job status.
                    if (reportConfigData != null)
                    {
                        Logger.Info("Generating report according to configuration GUID {0}.", Category, reportCreationArgs.ReportConfigData.Guid);
                        // The status changes to Generating before any work starts, so it is
                        // already set when generation later succeeds or fails.
                        job.UpdateFileJobStatus(SEPJobStatus.Generating);

                        // The whole generation and notification sequence runs inside the job's
                        // error handler, and that call is awaited, so the method returns only
                        // after the handler's work completes.
                        await job.ExecuteErrorHandlerAsync(async () =>
                        {
                            // Starts generation for the tenant taken from the report arguments and
                            // the configuration checked above.
                            Task<GenerateReportResult> generateReportTask = ReportingServiceHelper.GenerateReport(reportCreationArgs.TenantName, reportConfigData);

                            // ContinueWith runs the lambda once the generation task ends, whether
                            // it succeeded or faulted. Awaiting the continuation's own task keeps
                            // the outer lambda from finishing before the notification step has
                            // run.
                            await generateReportTask.ContinueWith(
                                (task) =>
                                {
                                    // A new notification client with forms authentication is
                                    // created for this one notification and disposed when the
                                    // using block ends, on either outcome.
                                    using (SEPClient<INotification, SEPFormsInspector> client = new SEPClient<INotification, SEPFormsInspector>(Authentication.Forms))
                                    {
                                        Dictionary<string, string> reportParameters = new Dictionary<string, string>();

                                        // Keys in square brackets map to values for the
                                        // notification text; the report name is added before the
                                        // outcome is checked.
                                        reportParameters.Add("[REPORTNAME]", reportConfigData.Name);

                                        if (!task.IsFaulted)
                                        {                                                
                                            // Result does not block here because the continuation
                                            // only runs after the task has completed. Assigning it
                                            // to the captured local is how the outer method gets
                                            // its return value.
                                            result = task.Result;

                                            RegistryKey key;
                                            // Reads the web site address from the local machine
                                            // registry. When the key is absent, the link parameter
                                            // is left out and the notification is still created
                                            // below.
                                            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                                                "SOFTWARE\\LANDETRO\\ALRADEX\\Web");
                                            if (key != null)
                                            {
                                                string tempStringAddress;
                                                int hostStart;
                                                int hostEnd;
                                                string addressWithPlaceholder;

                                                tempStringAddress = (string)key.GetValue("WebsiteAddress");
                                                // The key is closed right after reading the one
                                                // value needed from it.
                                                key.Close();
                                                // Splits the address around its host: hostStart is
                                                // the index just past '://' and hostEnd is the next
                                                // '/' after it. With 'http' as scheme and a
                                                // three-letter host followed by '/x', IndexOf("://")
                                                // is 4, so hostStart is 7 and hostEnd is 10.
                                                hostStart = tempStringAddress.IndexOf("://") + "://".Length;
                                                hostEnd = tempStringAddress.IndexOf("/", hostStart); 
                                                // With no path after the host, hostEnd becomes the
                                                // string length, so the host runs to the end and
                                                // nothing follows the placeholder.
                                                if (hostEnd < 0)
                                                {
                                                    hostEnd = tempStringAddress.Length;
                                                }
                                                addressWithPlaceholder = tempStringAddress.Substring(0, hostStart);
                                                addressWithPlaceholder = addressWithPlaceholder + "[HOSTNAME_PLACEHOLDER]" + tempStringAddress.Substring(hostEnd);

                                                // The download link appends the tenant name and the
                                                // generated report's GUID to the placeholder
                                                // address, with download=true in the query.
                                                string tempLink = string.Format("{0}/{1}/Reports/GetReportFile?reportGuid={2}&download=true",
                                                                                    addressWithPlaceholder,
                                                                                    reportCreationArgs.TenantName,
                                                                                    result.Guid);
                                                Logger.Info("Report link: {0}.", Category, tempLink);

                                                reportParameters.Add("[REPORTLINK]", tempLink);
                                            }

                                            // The filters go into the notification as their
                                            // ToString text; this parameter is added whether or
                                            // not a link was built.
                                            reportParameters.Add("[REPORTPARAMETERS]", reportConfigData.ReportFilters.ToString());                                                

                                            // A generic notification from the PEU source, marked
                                            // as report generated and carrying the parameter
                                            // dictionary built above.
                                            NotificationData notification1 =
                                                new NotificationData(NotificationCategory.Generic, NotificationSource.PEU, reportParameters, NotificationDetail.ReportGenerated);

                                            // The device name comes from the job arguments, not
                                            // from the report configuration.
                                            notification1.DeviceName = job.JobArguments.DeviceName;
                                            // Sends the notification together with the new
                                            // report's GUID and the tenant name.
                                            client.Client.CreateNotificationForReporting(notification1, result.Guid, reportCreationArgs.TenantName);
                                        }
                                        else
                                        {
                                            Exception requiredException = task.Exception;

                                            task.GetAwaiter().GetResult();
                                            reportParameters.Add("[ERROR]", requiredException.Message);
                                            NotificationData notification =
                                                new NotificationData(NotificationCategory.Error, NotificationSource.PEU, new Dictionary<string, string>(), NotificationDetail.ReportGenerationFailed);
                                            client.Client.CreateNotificationForReporting(notification, result.Guid, reportCreationArgs.TenantName);
                                        }
                                    }
                                });

                        });
                       
                        // Logged once the awaited error-handler call has returned.
                        Logger.Info("Report with configuration GUID {0} created.", Category, reportConfigData.Guid);
                    }
                }
                else
                {
                    Logger.Warn("Unable to convert Job Arguments to SEPJobCreateArgs", Category);
                }
            }
            else
            {
                throw new SEPPEUException(SEPPEUErrorType.ReportingModuleLicenseDisabled);
            }

            return result;
        }

        /// <summary>
        /// Like every synchronous member below, this blocks the calling thread on the helper's task
        /// with Wait, so a helper failure surfaces as an AggregateException.
        /// </summary>
        public void AddScheduleReportConfiguration(string tenantName, ScheduledReportConfigData scheduledReportConfigData)
        {
            Logger.Info("Creating report configuration with GUID {0} for tenant {1}.", Category, scheduledReportConfigData.ReportConfiguration.Guid, tenantName);
            // The second log line is written only if the helper's task completes without throwing.
            ReportingServiceHelper.AddReportSchedule(tenantName, scheduledReportConfigData).Wait();
            Logger.Info("Report configuration with configuration GUID {0} created for tenant {1}.", Category, scheduledReportConfigData.ReportConfiguration.Guid, tenantName);
        }

        /// <summary>
        /// Logs the configuration's GUID around a blocking call that adds the custom configuration
        /// for the tenant.
        /// </summary>
        public void AddCustomReportConfiguration(string tenantName, CustomReportConfigData scheduledReportConfigData)
        {
            Logger.Info("Creating report configuration with GUID {0} for tenant {1}.", Category, scheduledReportConfigData.ReportConfiguration.Guid, tenantName);
            ReportingServiceHelper.AddCustomReportConfiguration(tenantName, scheduledReportConfigData).Wait();
            Logger.Info("Report configuration with configuration GUID {0} created for tenant {1}.", Category, scheduledReportConfigData.ReportConfiguration.Guid, tenantName);
        }

        /// <summary>
        /// The whole schedule object is passed on; its configuration GUID is used only for logging.
        /// </summary>
        public void UpdateReportSchedule(string tenantName, ScheduledReportConfigData newScheduleConfigData)
        {
            Logger.Info("Updating report schedule with GUID {0} for tenant {1}.", Category, newScheduleConfigData.ReportConfiguration.Guid, tenantName);
            ReportingServiceHelper.UpdateReportSchedule(tenantName, newScheduleConfigData).Wait();
            Logger.Info("Report schedule with GUID {0} updated for tenant {1}.", Category, newScheduleConfigData.ReportConfiguration.Guid, tenantName);
        }

        /// <summary>
        /// Deletion is by schedule GUID within the given tenant.
        /// </summary>
        public void DeleteReportSchedule(string tenantName, string reportScheduleGuid)
        {
            Logger.Info("Deleting report schedule with GUID {0} for tenant {1}.", Category, reportScheduleGuid, tenantName);
            ReportingServiceHelper.DeleteReportSchedule(tenantName, reportScheduleGuid).Wait();
            Logger.Info("Report schedule with GUID {0} deleted for tenant {1}.", Category, reportScheduleGuid, tenantName);
        }

        /// <summary>
        /// Reading Result blocks until the helper's task completes and rethrows a failure wrapped
        /// in AggregateException. The value returned is exactly what the helper yields.
        /// </summary>
        public IEnumerable<ScheduledReportConfigData> GetAllReportSchedules(string tenantName)
        {
            IEnumerable<ScheduledReportConfigData> result = null;
            Logger.Info("Getting all schedules for tenant {0}.", Category, tenantName);
            result = ReportingServiceHelper.GetAllReportSchedules(tenantName).Result;
            Logger.Info("Report schedules for tenant {0} retrieved.", Category, tenantName);
            return result;
        }

        /// <summary>
        /// Fetches one schedule by GUID for the tenant; the helper's value is returned unchanged.
        /// </summary>
        public ScheduledReportConfigData GetReportSchedule(string tenantName, string reportScheduleGuid)
        {
            ScheduledReportConfigData result = null;
            Logger.Info("Getting schedule with GUID {0} for tenant {1}.", Category, reportScheduleGuid, tenantName);
            result = ReportingServiceHelper.GetReportSchedule(tenantName, reportScheduleGuid).Result;
            Logger.Info("Retrieved schedule with GUID {0} for tenant {1}.", Category, reportScheduleGuid, tenantName);
            return result;
        }

        /// <summary>
        /// reportTypeId is forwarded unchanged as the filter for the tenant's schedules.
        /// </summary>
        public IEnumerable<ScheduledReportConfigData> GetAllReportSchedulesByType(string tenantName, int reportTypeId)
        {
            IEnumerable<ScheduledReportConfigData> result = null;
            Logger.Info("Getting all schedules with type {0} for tenant {1}.", Category, reportTypeId, tenantName);
            result = ReportingServiceHelper.GetAllReportSchedulesByType(tenantName, reportTypeId).Result;
            Logger.Info("Retrieved all schedules with type {0} for tenant {1}.", Category, reportTypeId, tenantName);
            return result;
        }

        /// <summary>
        /// Filters the tenant's schedules by a ReportOccurrence value that is passed straight
        /// through to the helper.
        /// </summary>
        public IEnumerable<ScheduledReportConfigData> GetAllReportSchedulesByOccurrence(string tenantName, ReportOccurrence reportOccurrence)
        {
            IEnumerable<ScheduledReportConfigData> result = null;
            Logger.Info("Getting all schedules with type {0} for tenant {1}.", Category, reportOccurrence, tenantName);
            result = ReportingServiceHelper.GetAllReportSchedulesByOccurrence(tenantName, reportOccurrence).Result;
            Logger.Info("Retrieved all schedules with type {0} for tenant {1}.", Category, reportOccurrence, tenantName);
            return result;
        }

        /// <summary>
        /// Deletes one generated report by its GUID, blocking until the helper finishes.
        /// </summary>
        public void DeleteReport(string tenantName, string reportGuid)
        {
            Logger.Info("Deleting report with GUID {0} for tenant {1}.", Category, reportGuid, tenantName);
            ReportingServiceHelper.DeleteReport(tenantName, reportGuid).Wait();
            Logger.Info("Report with GUID {0} deleted for tenant {1}.", Category, reportGuid, tenantName);
        }

        /// <summary>
        /// The start and end dates go to the helper unchanged; only the tenant is logged.
        /// </summary>
        public IEnumerable<Report> GetReports(string tenantName, DateTime startDate, DateTime endDate)
        {
            IEnumerable <Report> result = null;
            Logger.Info("Getting all reports for tenant {0}.", Category, tenantName);
            result = ReportingServiceHelper.GetReports(tenantName, startDate, endDate).Result;
            Logger.Info("Retrieved all reports for tenant {0}.", Category, tenantName);
            return result;
        }

        /// <summary>
        /// Same date range as GetReports, plus a report type id, all forwarded unchanged.
        /// </summary>
        public IEnumerable<Report> GetReportsByType(string tenantName, DateTime startDate, DateTime endDate, int reportTypeId)
        {
            IEnumerable<Report> result = null;
            Logger.Info("Getting all reports for tenant {0} with type {1}.", Category, tenantName, reportTypeId);
            result = ReportingServiceHelper.GetReportsByType(tenantName, startDate, endDate, reportTypeId).Result;
            Logger.Info("Retrieved all reports for tenant {0} with type {1}.", Category, tenantName, reportTypeId);
            return result;
        }

        /// <summary>
        /// Returns a ReportInfo for one report GUID, while GetReport below returns a Report object
        /// for the same kind of key.
        /// </summary>
        public ReportInfo GetReportInfo(string tenantName, string reportGuid)
        {
            ReportInfo result = null;
            Logger.Info("Getting reports for tenant {0} with GUID {1}.", Category, tenantName, reportGuid);
            result = ReportingServiceHelper.GetReportInfo(tenantName, reportGuid).Result;
            Logger.Info("Retrieved reports for tenant {0} with GUID {1}.", Category, tenantName, reportGuid);
            return result;
        }

        /// <summary>
        /// Returns the Report object the helper yields for the GUID.
        /// </summary>
        public Report GetReport(string tenantName, string reportGuid)
        {
            Report result = null;
            Logger.Info("Getting report info for report with GUID {0} for tenant {1}.", Category, reportGuid, tenantName);
            result = ReportingServiceHelper.GetReport(tenantName, reportGuid).Result;
            Logger.Info("Retrieved report info for report with GUID {0} for tenant {1}.", Category, reportGuid, tenantName);
            return result;
        }

        /// <summary>
        /// Sends the complete configuration object to the helper, which receives it as the update.
        /// </summary>
        public void UpdateCustomReportConfiguration(string tenantName, CustomReportConfigData reportConfigData)
        {
            Logger.Info("Updating report configuration for report configuration with GUID {0} belonging to tenant {1}.", Category, reportConfigData.ReportConfiguration.Guid, tenantName);
            ReportingServiceHelper.UpdateCustomReportConfiguration(tenantName, reportConfigData).Wait();
            Logger.Info("Updated report configuration for report configuration with GUID {0} belonging to tenant {1}.", Category, reportConfigData.ReportConfiguration.Guid, tenantName);
        }

        /// <summary>
        /// Removes a custom configuration by its GUID within the tenant.
        /// </summary>
        public void DeleteCustomReportConfiguration(string tenantName, string reportConfigGuid)
        {
            Logger.Info("Deleting report configuration with GUID {0} belonging to tenant {1}.", Category, reportConfigGuid, tenantName);
            ReportingServiceHelper.DeleteCustomReportConfiguration(tenantName, reportConfigGuid).Wait();
            Logger.Info("Deleted report configuration with GUID {0} belonging to tenant {1}.", Category, reportConfigGuid, tenantName);
        }

        /// <summary>
        /// Returns the helper's value for one configuration GUID.
        /// </summary>
        public CustomReportConfigData GetCustomReportConfiguration(string tenantName, string reportConfigurationGuid)
        {
            Logger.Info("Getting report configuration with GUID {0} belonging to tenant {1}.", Category, reportConfigurationGuid, tenantName);
            CustomReportConfigData result = null;
            result = ReportingServiceHelper.GetCustomReportConfiguration(tenantName, reportConfigurationGuid).Result;
            Logger.Info("Retrieved report configuration with GUID {0} belonging to tenant {1}.", Category, reportConfigurationGuid, tenantName);
            return result;
        }

        /// <summary>
        /// Both log lines use the same text, so the log alone does not show whether the call
        /// finished.
        /// </summary>
        public IEnumerable<CustomReportConfigData> GetCustomReportConfigurations(string tenantName)
        {
            Logger.Info("Getting all report configurations for tenant {0}.", Category, tenantName);
            IEnumerable<CustomReportConfigData> result = null;
            result = ReportingServiceHelper.GetCustomReportConfigurations(tenantName).Result;
            Logger.Info("Getting all report configurations for tenant {0}.", Category, tenantName);
            return result;
        }

        /// <summary>
        /// Only the GUID is logged; the tenant and the favourite flag go straight to the helper.
        /// </summary>
        public void SetCustomConfigFavouriteStatus(string tenantName, string reportGuid, bool favStatus)
        {
            Logger.Info("Updating report configuration favourite status for report with GUID {0}.", Category, reportGuid);
            ReportingServiceHelper.SetCustomConfigFavouriteStatus(tenantName, reportGuid, favStatus).Wait();
            Logger.Info("Updated report configuration favourite status for report with GUID {0}.", Category, reportGuid);
        }

        /// <summary>
        /// The sharing level is given as a ReportAccessType value rather than a flag.
        /// </summary>
        public void SetCustomConfigSharedStatus(string tenantName, string reportGuid, ReportAccessType sharedType)
        {
            Logger.Info("Updating report configuration shared status for report with GUID {0}.", Category, reportGuid);
            ReportingServiceHelper.SetCustomConfigSharedStatus(tenantName, reportGuid, sharedType).Wait();
            Logger.Info("Updated report configuration shared status for report with GUID {0}.", Category, reportGuid);
        }

        /// <summary>
        /// sharedOnly is forwarded to the helper, which decides which generated reports the count
        /// covers.
        /// </summary>
        public int GetReportGeneratedCount(string tenantName, bool sharedOnly)
        {
            Logger.Info("Getting all the generated report count for tenant {0}.", Category, tenantName);
            int result = ReportingServiceHelper.GetReportGeneratedCount(tenantName, sharedOnly).Result;
            Logger.Info("Retrieved all the generated report count for tenant {0}.", Category, tenantName);
            return result;
        }

        /// <summary>
        /// favouriteOnly is forwarded to the helper in the same way as sharedOnly above.
        /// </summary>
        public int GetReportScheduleConfigurationCount(string tenantName, bool favouriteOnly)
        {
            Logger.Info("Getting report schedule count for tenant {0}.", Category, tenantName);
            int result = ReportingServiceHelper.GetReportScheduleConfigurationCount(tenantName, favouriteOnly).Result;
            Logger.Info("Retrieved report schedule count for tenant {0}.", Category, tenantName);
            return result;
        }

        /// <summary>
        /// Returns a map from configuration type to count, built by a single helper call.
        /// </summary>
        public Dictionary<ReportConfigurationTypes, int> GetReportCounts(string tenantName)
        {
            Logger.Info("Getting all report counts for tenant {0}.", Category, tenantName);
            Dictionary<ReportConfigurationTypes, int> result = ReportingServiceHelper.GetReportCounts(tenantName).Result;
            Logger.Info("Retrieved report counts for tenant {0}.", Category, tenantName);
            return result;
        }

        /// <summary>
        /// The ForUser methods take only the tenant name and pass no user identifier from here;
        /// their log lines also omit the tenant.
        /// </summary>
        public IEnumerable<Report> GetAllGeneratedReportsForUser(string tenantName)
        {
            Logger.Info("Getting all generated reports for user...", Category);
            IEnumerable<Report> reports = ReportingServiceHelper.GetAllGeneratedReportsForUser(tenantName).Result;
            Logger.Info("Retrieved all generated reports for user.", Category);
            return reports;
        }

        /// <summary>
        /// Returns the schedule configurations the helper yields for the tenant.
        /// </summary>
        public IEnumerable<ScheduledReportConfigData> GetAllScheduleConfigsForUser(string tenantName)
        {
            Logger.Info("Getting all schedule report configurations for user...", Category);
            IEnumerable<ScheduledReportConfigData> result = ReportingServiceHelper.GetAllScheduleConfigsForUser(tenantName).Result;
            Logger.Info("Retrieved all schedule report configurations for user.", Category);
            return result;
        }

        /// <summary>
        /// Returns the shared reports the helper yields for the tenant.
        /// </summary>
        public IEnumerable<Report> GetAllSharedReportsForUser(string tenantName)
        {
            Logger.Info("Getting all shared reports for user...", Category);
            IEnumerable<Report> reports = ReportingServiceHelper.GetAllSharedReportsForUser(tenantName).Result;
            Logger.Info("Retrieved all shared reports for user.", Category);
            return reports;
        }

        /// <summary>
        /// Returns the custom configurations the helper yields for the tenant.
        /// </summary>
        public IEnumerable<CustomReportConfigData> GetAllCustomReportConfigsForUser(string tenantName)
        {
            Logger.Info("Getting all custom report configurations for user...", Category);
            IEnumerable<CustomReportConfigData> result = ReportingServiceHelper.GetAllCustomReportConfigsForUser(tenantName).Result;
            Logger.Info("Retrieved all custom report configurations for user.", Category);
            return result;
        }

        /// <summary>
        /// Returns the favourite configurations the helper yields for the tenant.
        /// </summary>
        public IEnumerable<CustomReportConfigData> GetAllFavouriteReportConfigsForUser(string tenantName)
        {
            Logger.Info("Getting all the favourite report configurations for user...", Category);
            IEnumerable<CustomReportConfigData> result = ReportingServiceHelper.GetAllFavouriteReportConfigsForUser(tenantName).Result;
            Logger.Info("Retrieved all the favourite report configurations for user.", Category);
            return result;
        }
    }
}
