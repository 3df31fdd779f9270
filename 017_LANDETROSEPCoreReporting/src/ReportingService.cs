/*
 * Exposes a WCF duplex reporting service that checks each request's tenant and arguments, decides
 * whether the caller may act, and then hands storage work to the ReportConfigurationProvider
 * singleton or, for generation, to a ReportTypeResolver run on a background task. Write permission
 * comes from two private helpers that read role-based access from a configuration client and
 * superuser and group lists from a directory client. Read access to single reports goes through
 * CanCurrentUserViewReport, which admits Shared reports, the System role or listed owners.
 * Failures raised synchronously inside each method's try block are logged and surfaced as
 * FaultException<SEPReportingServiceException>. Init must run before notifications can flow: it
 * subscribes four provider events that are relayed to the callbacks in ActiveSubscribers, and
 * UnInit detaches them and disposes the telemetry client.
 */
using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Telemetry;
using LANDETRO.SEP.WCF.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Security.Permissions;
using LANDETRO.SEP.Core.Reporting.Dal;

namespace LANDETRO.SEP.Core.Reporting
{
    /// <summary>
    /// Reporting service.
    /// </summary>
    public class ReportingService : SEPDuplexBase<IReportingCallback>, IReportingService
    {
        /// <summary>
        /// Sends the telemetry data.
        /// </summary>
        private TelemetryClient telemetryClient;

        /// <summary>
        /// Starts an asynchronous report generation.
        /// </summary>
        /// <param name="tenantName">Tenant name.</param>
        /// <param name="configurationData">Report configuration data.</param>
        /// <returns>The task generating the report.</returns>
        [PrincipalPermission(SecurityAction.Demand, Role = "System")]
        public Task<GenerateReportResult> GenerateReport(string tenantName, ReportConfigData configurationData)
        {
            // Validation runs before the try, so these two faults reach the caller without being
            // logged. The configuration is checked first, so a call with a null configuration and
            // an empty tenant name reports InvalidReportConfiguration, not MissingTenant.
            if (configurationData == null)
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.InvalidReportConfiguration), "Invalid report configuration.");
            }

            // IsNullOrEmpty rejects null and the empty string, but a whitespace-only tenant name
            // passes on to the permission checks and the resolver.
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.MissingTenant), "Missing tenant Id");
            }

            try
            {
                bool userCanGenerate;
                // The permission test depends on the requested visibility. A Public report needs
                // both generate and share rights, or superuser status; any other access type needs
                // only generate rights. The user checked is configurationData.CreatedBy as carried
                // in the request, not the identity on the current thread, whereas the schedule and
                // custom-configuration writers read the caller's SEPFormsIdentity.
                if (configurationData.ReportAccessType == ReportAccessType.Public)
                {
                    userCanGenerate = UserCanGenerateAndShareReports(tenantName, configurationData.CreatedBy);
                }
                else
                {
                    userCanGenerate = UserCanGenerateReports(tenantName, configurationData.CreatedBy);
                }

                // Both helpers make remote calls to the configuration and directory services on
                // the calling thread. The permission decision is therefore made before any
                // background work starts, and a refused request never creates a task.
                if (userCanGenerate)
                {
                    // Task.Factory.StartNew queues generation on the default scheduler and returns
                    // at once. The outer try only covers starting the task, so exceptions thrown
                    // by the resolver are not mapped by the catch blocks below. They reach the
                    // caller through the returned task, which ends in the faulted state.
                    return Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            // ReportTypeId and ReportAccessType are turned into their text form
                            // for the log. The matching success entry further down is written only
                            // if Resolve returns without throwing.
                            Logger.Info("Generating report of type {0} with access type {1}.", TraceCategory, configurationData.ReportTypeId.ToString(), configurationData.ReportAccessType.ToString());

                            // TenantName is written onto the caller's configuration object from
                            // the validated parameter, so the resolver works with the tenant this
                            // call was made for, whatever the request body carried. The write
                            // happens on the worker thread, possibly after GenerateReport has
                            // already returned the task.
                            configurationData.TenantName = tenantName;
                            // A new resolver is created for each generation, so nothing is shared
                            // between concurrent tasks through it. The value returned by Resolve
                            // becomes the task's GenerateReportResult.
                            var renderer = new ReportTypeResolver();
                            var result = renderer.Resolve(configurationData);

                            Logger.Info("Successfully generated report of type {0} with access type {1}.", TraceCategory, configurationData.ReportTypeId.ToString(), configurationData.ReportAccessType.ToString());
                            return result;
                        }
                        catch (Exception ex)
                        {
                            // Both the message and the full exception text are logged. A bare
                            // throw keeps the original exception and stack, and that exception is
                            // what the faulted task carries.
                            Logger.Error("An error occurred while generating a report: {0}. {1}", TraceCategory, ex.Message, ex.ToString());
                            throw;
                        }
                    });
                }
                else
                {
                    // Reached when the chosen helper returned false. The fault thrown here is a
                    // FaultException, so the first catch below logs it a second time as an error
                    // and rethrows it unchanged.
                    Logger.Warn("User with GUID {0} does not have permission to generate and/or share reports!", TraceCategory, configurationData.CreatedBy);
                    throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.NoPermissionToGenerateReports),
                                                                       "User is not allowed to generated reports.");
                }
            }
            catch (FaultException ex)
            {
                // FaultException<T> derives from FaultException, so every typed fault raised
                // inside the try lands here first and keeps its original detail and message. That
                // includes the permission fault above and faults from the helpers.
                Logger.Error("An error has occurred when generating a report: {0}.", TraceCategory, ex.ToString());
                throw;
            }
            catch (SEPReportingServiceException ex)
            {
                // An SEPReportingServiceException from the helpers or the provider becomes the
                // fault detail itself, so the client receives the same error type and message
                // instead of GeneralError.
                Logger.Error("An error has occurred when generating a report: {0}.", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when generating a report: {0}.", TraceCategory, ex.ToString());
                // Any other exception becomes a GeneralError detail. Only ex.Message crosses the
                // service boundary; the full text of ex stays in the log.
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.GeneralError), ex.Message);
            }
        }

        /// <summary>
        /// Add report to the scheduler that will be generated in the future.
        /// </summary>
        /// <param name="tenantName">Tenant name.</param>
        /// <param name="scheduledReportConfigData">Scheduled report configuration.</param>
        public void AddReportScheduleConfiguration(string tenantName, ScheduledReportConfigData scheduledReportConfigData)
        {
            // The null configuration is rejected before the tenant check, and neither fault is
            // logged because both are thrown outside the try. The order matches GenerateReport.
            if (scheduledReportConfigData == null)
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.InvalidReportConfiguration), "Invalid report configuration.");
            }

            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.MissingTenant), "Missing tenant Id.");
            }
            try
            {
                // No PrincipalPermission attribute guards this method, so the caller's identity
                // must be an SEPFormsIdentity. Its ObjectGuid is the user whose rights are
                // checked, not a GUID taken from the request as in GenerateReport.
                var forms = Thread.CurrentPrincipal.Identity as SEPFormsIdentity;
                if (forms == null)
                {
                    // The fault raised here carries ErrorProcessingSEPIdentity with no reason
                    // text. It falls into the FaultException catch below, which logs it and
                    // rethrows it unchanged.
                    Logger.Error("Unable to extract SEP Forms Identity for {0} belonging to tenant {1}", TraceCategory, Thread.CurrentPrincipal.Identity.Name, tenantName);
                    throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.ErrorProcessingSEPIdentity));
                }

                bool userCanGenerate;
                // Visibility is read from the nested ReportConfiguration. Public asks for
                // generate-and-share rights; any other access type asks for generate rights only.
                if (scheduledReportConfigData.ReportConfiguration.ReportAccessType == ReportAccessType.Public)
                {
                    userCanGenerate = UserCanGenerateAndShareReports(tenantName, forms.ObjectGuid);
                }
                else
                {
                    userCanGenerate = UserCanGenerateReports(tenantName, forms.ObjectGuid);
                }

                if (userCanGenerate)
                {
                    Logger.Info("Adding scheduled report...", TraceCategory);
                    // The schedule is handed to the provider only after the permission check
                    // passes, so nothing is stored for a refused user. Provider events such as
                    // ScheduledReportAdded reach duplex clients only through the handlers that
                    // Init subscribed.
                    ReportConfigurationProvider.Instance.AddReportToSchedule(scheduledReportConfigData, tenantName);
                    Logger.Info("Scheduled report added.", TraceCategory);
                }
                else
                {
                    // The warning logs the same ObjectGuid that was given to the permission
                    // helper, so log entries can be matched to the RBAC grants that refused the
                    // request.
                    Logger.Warn("User with GUID {0} does not have permission to generate reports!", TraceCategory, forms.ObjectGuid);
                    throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.NoPermissionToGenerateReports),
                                                                       "User is not allowed to generated reports.");
                }
            }
            catch (FaultException ex)
            {
                Logger.Error("An error has occurred when adding a report to the schedule: {0}", TraceCategory, ex.ToString());
                throw;
            }
            catch (SEPReportingServiceException ex)
            {
                Logger.Error("An error has occurred when adding a report to the schedule: {0}", TraceCategory, ex.ToString());
                // The caught exception itself becomes the fault detail, so a client sees the
                // provider's or helper's own error type rather than GeneralError.
                throw new FaultException<SEPReportingServiceException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when a report to the schedule: {0}", TraceCategory, ex.ToString());
                // Any exception type not matched above is reported as GeneralError with its
                // message, whether it came from the permission check or from the provider call.
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.GeneralError), ex.Message);
            }
        }

        /// <summary>
        /// Delete a report from the scheduler.
        /// </summary>
        /// <param name="tenantName">Tenant name.</param>
        /// <param name="reportScheduleGuid">Report schedule GUID.</param>
        [PrincipalPermission(SecurityAction.Demand, Role = "System")]
        public void DeleteReportScheduleConfiguration(string tenantName, string reportScheduleGuid)
        {
            // The PrincipalPermission attribute already limits callers to the System role, so no
            // per-user check follows. Only the schedule GUID and the tenant are validated, in that
            // order, so an empty GUID is reported ahead of a missing tenant.
            if (string.IsNullOrEmpty(reportScheduleGuid))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.InvalidScheduleGuid), "Invalid schedule GUID.");
            }

            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.MissingTenant), "Missing tenant GUID.");
            }

            try
            {
                Logger.Info("Deleting scheduled report with GUID {0}...", TraceCategory, reportScheduleGuid);
                // The provider receives the GUID first and the tenant second. Any exception it
                // raises is logged and surfaced through one of the three catch blocks below.
                ReportConfigurationProvider.Instance.DeleteScheduledReport(reportScheduleGuid, tenantName);
                Logger.Info("Deleted scheduled report with GUID {0}.", TraceCategory, reportScheduleGuid);
            }
            catch (FaultException ex)
            {
                Logger.Error("An error has occurred when deleting a report schedule: {0}", TraceCategory, ex.ToString());
                throw;
            }
            catch (SEPReportingServiceException ex)
            {
                Logger.Error("An error has occurred when deleting a report schedule: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when deleting a report schedule: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.GeneralError), ex.Message);
            }
        }

        /// <summary>
        /// Updates a report schedule configuration.
        /// </summary>
        /// <param name="tenantName">Tenant name.</param>
        /// <param name="newScheduledConfigData">The new scheduled report configuration.</param>
        public void UpdateReportScheduleConfiguration(string tenantName, ScheduledReportConfigData newScheduledConfigData)
        {
            // Unlike the add method, the tenant is checked before the configuration. A third check
            // requires the nested ReportConfiguration.Guid, which is also the value logged around
            // the provider call.
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.MissingTenant), "Missing tenant Id.");
            }

            if (newScheduledConfigData == null)
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.InvalidScheduledReportConfiguration), "Invalid report schedule configuration.");
            }

            if (string.IsNullOrEmpty(newScheduledConfigData.ReportConfiguration.Guid))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.InvalidScheduleGuid), "Invalid schedule GUID.");
            }
            try
            {
                // userCanGenerate starts false and forms starts null so that both are assigned on
                // every path. The System-role path leaves forms null.
                bool userCanGenerate = false;

                SEPFormsIdentity forms = null;
                // No attribute guards this method. A System caller is admitted here outright,
                // without the forms identity or any RBAC lookup. Every other caller must present
                // an SEPFormsIdentity and pass the visibility-based permission check.
                if (Thread.CurrentPrincipal.IsInRole("System"))
                {
                    userCanGenerate = true;
                }
                else
                {
                    forms = Thread.CurrentPrincipal.Identity as SEPFormsIdentity;
                    if (forms == null)
                    {
                        Logger.Error("Unable to extract SEP Forms Identity for {0} belonging to tenant {1}", TraceCategory, Thread.CurrentPrincipal.Identity.Name, tenantName);
                        throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.ErrorProcessingSEPIdentity));
                    }

                    // Example: a non-System user updating a schedule whose new configuration is
                    // Public must hold generate and share rights, or be a superuser. The same
                    // update with a non-Public access type needs only generate rights, because the
                    // check uses the incoming configuration.
                    if (newScheduledConfigData.ReportConfiguration.ReportAccessType == ReportAccessType.Public)
                    {
                        userCanGenerate = UserCanGenerateAndShareReports(tenantName, forms.ObjectGuid);
                    }
                    else
                    {
                        userCanGenerate = UserCanGenerateReports(tenantName, forms.ObjectGuid);
                    }
                }

                if (userCanGenerate)
                {
                    Logger.Info("Updating scheduled report with GUID {0}...", TraceCategory, newScheduledConfigData.ReportConfiguration.Guid);
                    // The whole new configuration object is passed to the provider together with
                    // the tenant. Nothing is written when the permission check fails.
                    ReportConfigurationProvider.Instance.UpdateScheduledReport(newScheduledConfigData, tenantName);
                    Logger.Info("Updated scheduled report with GUID {0}.", TraceCategory, newScheduledConfigData.ReportConfiguration.Guid);
                }
                else
                {
                    // forms is null only on the System path, where userCanGenerate is already
                    // true, so this branch always has an identity to log.
                    Logger.Warn("User with GUID {0} does not have permission to generate and/or share reports!", TraceCategory, forms.ObjectGuid);
                    throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.NoPermissionToGenerateReports), "User is not allowed to generated reports.");
                }
            }
            catch (FaultException ex)
            {
                Logger.Error("An error has occurred when updating a report schedule: {0}", TraceCategory, ex.ToString());
                throw;
            }
            catch (SEPReportingServiceException ex)
            {
                Logger.Error("An error has occurred when updating a report schedule: {0}", TraceCategory, ex.ToString());
                // The caught exception is reused as the fault detail, so its error type and
                // message travel to the client unchanged.
                throw new FaultException<SEPReportingServiceException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when updating a report schedule: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.GeneralError), ex.Message);
            }
        }

        /// <summary>
        /// Gets a scheduled report.
        /// </summary>
        /// <param name="tenantName">Tenant name.</param>
        /// <param name="reportScheduleGuid">Scheduled report GUID.</param>
        /// <returns>The scheduled report.</returns>
        [PrincipalPermission(SecurityAction.Demand, Role = "System")]
        public ScheduledReportConfigData GetReportScheduleConfiguration(string tenantName, string reportScheduleGuid)
        {
            // Access is limited to the System role by attribute. The GUID is validated before the
            // tenant, and the provider's result is returned directly, so whatever it yields for an
            // unknown GUID passes to the caller unchanged.
            if (string.IsNullOrEmpty(reportScheduleGuid))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.InvalidScheduleGuid), "Invalid schedule GUID.");
            }

            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.MissingTenant), "Missing tenant Id.");
            }
            try
            {
                return ReportConfigurationProvider.Instance.GetScheduledReport(reportScheduleGuid, tenantName);
            }
            catch (FaultException ex)
            {
                // These log lines include the requested GUID, so a failed lookup can be traced to
                // the schedule that was asked for.
                Logger.Error("An error has occurred when retrieving a report schedule with GUID {0}: {1}", TraceCategory, reportScheduleGuid, ex.ToString());
                throw;
            }
            catch (SEPReportingServiceException ex)
            {
                Logger.Error("An error has occurred when retrieving a report schedule with GUID {0}: {1}", TraceCategory, reportScheduleGuid, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when retrieving a report schedule with GUID {0}: {1}", TraceCategory, reportScheduleGuid, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.GeneralError), ex.Message);
            }
        }

        /// <summary>
        /// Gets the configurations for all scheduled reports.
        /// </summary>
        /// <param name="tenantName">Tenant name.</param>
        /// <returns>All scheduled report configurations.</returns>
        [PrincipalPermission(SecurityAction.Demand, Role = "System")]
        public IEnumerable<ScheduledReportConfigData> GetAllReportScheduleConfigurations(string tenantName)
        {
            // Only the tenant is required. The provider returns the tenant's schedules with no
            // per-user filtering in this method; the System-role demand is the only restriction on
            // the caller.
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.MissingTenant), "Missing tenant Id.");
            }

            try
            {
                Logger.Info("Getting all scheduled reports...", TraceCategory);
                var output = ReportConfigurationProvider.Instance.GetAllReportScheduleConfigurations(tenantName);
                // Count() walks the returned sequence to produce the figure in the log, and the
                // same sequence object is then returned to the caller.
                Logger.Info("{0} scheduled reports retrieved.", TraceCategory, output.Count());

                return output;
            }
            catch (FaultException ex)
            {
                Logger.Error("An error has occurred when getting all scheduled reports: {0}.", TraceCategory, ex.ToString());
                throw;
            }
            catch (SEPReportingServiceException ex)
            {
                Logger.Error("An error has occurred when getting all scheduled reports: {0}.", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when getting all scheduled reports: {0}.", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.GeneralError), ex.Message);
            }
        }

        /// <summary>
        /// Gets the configurations for all scheduled reports of a specific type.
        /// </summary>
        /// <param name="tenantName">Tenant name.</param>
        /// <param name="reportTypeId">Scheduled report type ID.</param>
        /// <returns>All scheduled report configurations for the specific type.</returns>
        [PrincipalPermission(SecurityAction.Demand, Role = "System")]
        public IEnumerable<ScheduledReportConfigData> GetAllReportScheduleConfigurationsByType(string tenantName, int reportTypeId)
        {
            // reportTypeId is not range-checked. Any int, including zero or negative values, is
            // passed straight to the provider with the tenant.
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.MissingTenant), "Missing tenant Id.");
            }

            try
            {
                Logger.Info("Getting all scheduled reports of type {0}...", TraceCategory, reportTypeId.ToString());
                var output = ReportConfigurationProvider.Instance.GetAllReportScheduleConfigurationsByType(reportTypeId, tenantName);
                // The logged count comes from enumerating the provider's result here, before that
                // result is returned.
                Logger.Info("All scheduled reports ({0}) of type {1} retrieved.", TraceCategory, output.Count(), reportTypeId.ToString());

                return output;
            }
            catch (FaultException ex)
            {
                Logger.Error("An error has occurred when getting all scheduled reports of type {0}: {1}", TraceCategory, reportTypeId.ToString(), ex.ToString());
                throw;
            }
            catch (SEPReportingServiceException ex)
            {
                Logger.Error("An error has occurred when getting all scheduled reports of type {0}: {1}", TraceCategory, reportTypeId.ToString(), ex.ToString());
                throw new FaultException<SEPReportingServiceException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when getting all scheduled reports of type {0}: {1}", TraceCategory, reportTypeId.ToString(), ex.ToString());
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.GeneralError), ex.Message);
            }
        }

        /// <summary>
        /// Gets all report schedules by occurrance.
        /// </summary>
        /// <param name="tenantName">Tenant name.</param>
        /// <param name="reportOccurrence">The report occurence.</param>
        /// <returns>A list of all the report schedule configurations for a given occurrence.</returns>
        [PrincipalPermission(SecurityAction.Demand, Role = "System")]
        public IEnumerable<ScheduledReportConfigData> GetAllReportScheduleConfigurationsByOccurrence(string tenantName, ReportOccurrence reportOccurrence)
        {
            // The occurrence value goes to the provider unchecked. A C# enum parameter can hold
            // any value of its underlying integer type, so a number outside the defined members
            // would still be forwarded.
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.MissingTenant), "Missing tenant Id.");
            }

            try
            {
                Logger.Info("Getting all scheduled reports of type {0}...", TraceCategory, reportOccurrence.ToString());
                // The arguments go in filter-then-tenant order, as in the by-type call. No count
                // is logged afterwards, so this method does not enumerate the sequence before
                // returning it.
                var output = ReportConfigurationProvider.Instance.GetAllReportSchedulesByOccurrence(reportOccurrence, tenantName);
                Logger.Info("All scheduled reports of type {0} retrieved.", TraceCategory, reportOccurrence.ToString());

                return output;
            }
            catch (FaultException ex)
            {
                Logger.Error("An error has occurred when getting all scheduled reports with occurrence {0}: {1}", TraceCategory, reportOccurrence.ToString(), ex.ToString());
                throw;
            }
            catch (SEPReportingServiceException ex)
            {
                Logger.Error("An error has occurred when getting all scheduled reports with occurrence {0}: {1}", TraceCategory, reportOccurrence.ToString(), ex.ToString());
                throw new FaultException<SEPReportingServiceException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when getting all scheduled reports with occurrence {0}: {1}", TraceCategory, reportOccurrence.ToString(), ex.ToString());
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.GeneralError), ex.Message);
            }
        }

        /// <summary>
        /// Add a custom report configuration.
        /// </summary>
        /// <param name="tenantName">Tenant name.</param>
        /// <param name="reportConfigData">The custom report configuration.</param>
        public void AddCustomReportConfiguration(string tenantName, CustomReportConfigData reportConfigData)
        {
            // The guard order is the same as in AddReportScheduleConfiguration: configuration
            // first, then tenant. Both guards sit outside the try, so neither fault is logged.
            if (reportConfigData == null)
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.InvalidReportConfiguration), "Invalid report configuration.");
            }

            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.MissingTenant), "Missing tenant Id.");
            }
            try
            {
                // The rights checked belong to the current SEPFormsIdentity. This method has no
                // System-role shortcut, so a System principal whose identity is of another type is
                // refused here.
                var forms = Thread.CurrentPrincipal.Identity as SEPFormsIdentity;
                if (forms == null)
                {
                    Logger.Error("Unable to extract SEP Forms Identity for {0} belonging to tenant {1}", TraceCategory, Thread.CurrentPrincipal.Identity.Name, tenantName);
                    throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.ErrorProcessingSEPIdentity));
                }

                bool userCanGenerate;
                // Example: a configuration marked Public, sent by a user who holds GenerateReports
                // but not ShareReports and is not a superuser, is refused. The same configuration
                // with any other access type is accepted.
                if (reportConfigData.ReportConfiguration.ReportAccessType == ReportAccessType.Public)
                {
                    userCanGenerate = UserCanGenerateAndShareReports(tenantName, forms.ObjectGuid);
                }
                else
                {
                    userCanGenerate = UserCanGenerateReports(tenantName, forms.ObjectGuid);
                }

                if (userCanGenerate)
                {
                    Logger.Info("Adding report configuration...", TraceCategory);
                    // The provider receives the full custom configuration and the tenant only
                    // after the permission check, so a refused request stores nothing.
                    ReportConfigurationProvider.Instance.AddCustomReportConfiguration(reportConfigData, tenantName);
                    Logger.Info("Report configuration added.", TraceCategory);
                }
                else
                {
                    Logger.Warn("User with GUID {0} does not have permission to generate reports!", TraceCategory, forms.ObjectGuid);
                    throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.NoPermissionToGenerateReports),
                                                                       "User is not allowed to generated reports.");
                }
            }
            catch (FaultException ex)
            {
                // Like the other catches, this handler logs and rethrows the typed fault
                // unchanged, so the permission refusal and the identity fault keep their own error
                // types.
                Logger.Error("An error has occurred when adding a report to the schedule: {0}", TraceCategory, ex.ToString());
                throw;
            }
            catch (SEPReportingServiceException ex)
            {
                Logger.Error("An error has occurred when adding a report to the schedule: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when a report to the schedule: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.GeneralError), ex.Message);
            }
        }

        /// <summary>
        /// Updates a custom report configuration
        /// </summary>
        /// <param name="tenantName">The tenant name</param>
        /// <param name="reportConfigData">The new report configuration</param>
        public void UpdateCustomReportConfiguration(string tenantName, CustomReportConfigData reportConfigData)
        {
            // Three guards run before the try: configuration, then tenant, then the nested
            // configuration GUID. A missing GUID is reported as InvalidReportConfigGuid.
            if (reportConfigData == null)
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.InvalidReportConfiguration), "Invalid report configuration.");
            }

            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.MissingTenant), "Missing tenant Id.");
            }

            if (string.IsNullOrEmpty(reportConfigData.ReportConfiguration.Guid))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.InvalidReportConfigGuid), "Invalid schedule GUID.");
            }
            try
            {
                // Unlike UpdateReportScheduleConfiguration, there is no System-role bypass here.
                // Every caller, System or not, needs an SEPFormsIdentity and the RBAC rights that
                // match the configuration's access type.
                var forms = Thread.CurrentPrincipal.Identity as SEPFormsIdentity;
                if (forms == null)
                {
                    Logger.Error("Unable to extract SEP Forms Identity for {0} belonging to tenant {1}", TraceCategory, Thread.CurrentPrincipal.Identity.Name, tenantName);
                    throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.ErrorProcessingSEPIdentity));
                }

                bool userCanGenerate;
                if (reportConfigData.ReportConfiguration.ReportAccessType == ReportAccessType.Public)
                {
                    userCanGenerate = UserCanGenerateAndShareReports(tenantName, forms.ObjectGuid);
                }
                else
                {
                    userCanGenerate = UserCanGenerateReports(tenantName, forms.ObjectGuid);
                }

                if (userCanGenerate)
                {
                    Logger.Info("Updating report configuration for configuration with GUID {0}...", TraceCategory, reportConfigData.ReportConfiguration.Guid);
                    // Permission is judged on the new configuration's access type. A user changing
                    // a Public configuration to another access type therefore needs only generate
                    // rights for the update.
                    ReportConfigurationProvider.Instance.UpdateCustomReportConfiguration(reportConfigData, tenantName);
                    Logger.Info("Updated report configuration for configuration with GUID {0}...", TraceCategory, reportConfigData.ReportConfiguration.Guid);
                }
                else
                {
                    Logger.Warn("User with GUID {0} does not have permission to generate reports!", TraceCategory, forms.ObjectGuid);
                    throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.NoPermissionToGenerateReports), "User is not allowed to generated reports.");
                }
            }
            catch (FaultException ex)
            {
                Logger.Error("An error has occurred when adding a report configuration: {0}", TraceCategory, ex.ToString());
                throw;
            }
            catch (SEPReportingServiceException ex)
            {
                Logger.Error("An error has occurred when adding a report configuration: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when a report configuration: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.GeneralError), ex.Message);
            }
        }

        /// <summary>
        /// Delete a configuration for a report
        /// </summary>
        /// <param name="tenantName">Tenant name</param>
        /// <param name="reportConfigGuid">Report configuration GUID</param>
        [PrincipalPermission(SecurityAction.Demand, Role = "System")]
        public void DeleteCustomReportConfiguration(string tenantName, string reportConfigGuid)
        {
            // Access is limited to the System role by attribute, and no owner check is made. The
            // configuration GUID is validated before the tenant.
            if (string.IsNullOrEmpty(reportConfigGuid))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.InvalidScheduleGuid), "Invalid schedule GUID.");
            }

            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.MissingTenant), "Missing tenant GUID.");
            }

            try
            {
                Logger.Info("Deleting report configuration with GUID {0}...", TraceCategory, reportConfigGuid);
                // As with the schedule delete, the provider is given the GUID first and the tenant
                // second.
                ReportConfigurationProvider.Instance.DeleteCustomReportConfiguration(reportConfigGuid, tenantName);
                Logger.Info("Deleted report configuration with GUID {0}.", TraceCategory, reportConfigGuid);
            }
            catch (FaultException ex)
            {
                Logger.Error("An error has occurred when deleting report configuration: {0}", TraceCategory, ex.ToString());
                throw;
            }
            catch (SEPReportingServiceException ex)
            {
                Logger.Error("An error has occurred when deleting report configuration: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when deleting report configuration: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.GeneralError), ex.Message);
            }
        }

        /// <summary>
        /// Get a specific report configuration
        /// </summary>
        /// <param name="tenantName">Tenant name</param>
        /// <param name="reportConfigurationGuid">Report configuration guid</param>
        /// <returns>A report configuration</returns>
        [PrincipalPermission(SecurityAction.Demand, Role = "System")]
        public CustomReportConfigData GetCustomReportConfiguration(string tenantName, string reportConfigurationGuid)
        {
            // This is a System-only lookup by GUID. No visibility filtering is applied to the
            // configuration it returns.
            if (string.IsNullOrEmpty(reportConfigurationGuid))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.InvalidScheduleGuid), "Invalid schedule GUID.");
            }

            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.MissingTenant), "Missing tenant Id.");
            }
            try
            {
                Logger.Info("Returning report configuration with GUID {0} for tenant {1}.", TraceCategory, reportConfigurationGuid,tenantName);
                // The provider's result is returned without a null check, so the caller receives
                // whatever the provider yields for a GUID it does not know.
                return ReportConfigurationProvider.Instance.GetCustomReportConfiguration(reportConfigurationGuid, tenantName);
            }
            catch (FaultException ex)
            {
                Logger.Error("An error has occurred when retrieving a report configuration with GUID {0}: {1}", TraceCategory, reportConfigurationGuid, ex.ToString());
                throw;
            }
            catch (SEPReportingServiceException ex)
            {
                Logger.Error("An error has occurred when retrieving a report configuration with GUID {0}: {1}", TraceCategory, reportConfigurationGuid, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when retrieving a report configuration with GUID {0}: {1}", TraceCategory, reportConfigurationGuid, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.GeneralError), ex.Message);
            }
        }

        /// <summary>
        /// Returns all the custom report configurations
        /// </summary>
        /// <param name="tenantName">Tenant name</param>
        /// <returns>A list of report configs</returns>
        [PrincipalPermission(SecurityAction.Demand, Role = "System")]
        public IEnumerable<CustomReportConfigData> GetCustomReportConfigurations(string tenantName)
        {
            // Every custom configuration of the tenant is returned. The count logged afterwards
            // comes from enumerating the provider's sequence once before that sequence is
            // returned.
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.MissingTenant), "Missing tenant Id.");
            }

            try
            {
                Logger.Info("Getting all report configurations...", TraceCategory);
                var output = ReportConfigurationProvider.Instance.GetCustomReportConfigurations(tenantName);
                Logger.Info("{0} report configurations retrieved.", TraceCategory, output.Count());

                return output;
            }
            catch (FaultException ex)
            {
                Logger.Error("An error has occurred when getting all scheduled reports: {0}.", TraceCategory, ex.ToString());
                throw;
            }
            catch (SEPReportingServiceException ex)
            {
                Logger.Error("An error has occurred when getting all scheduled reports: {0}.", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when getting all scheduled reports: {0}.", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.GeneralError), ex.Message);
            }
        }

        /// <summary>
        /// Set a report configuration to be favourite or not
        /// </summary>
        /// <param name="tenantName">Tenant name</param>
        /// <param name="reportConfigGuid">Report configuration GUID</param>
        /// <param name="favStatus">Favourite status</param>
        [PrincipalPermission(SecurityAction.Demand, Role = "System")]
        public void SetCustomConfigFavouriteStatus(string tenantName, string reportConfigGuid, bool favStatus)
        {
            // The favourite flag is a plain bool, so both true and false are valid. Only the GUID
            // and the tenant need checking, in that order.
            if (string.IsNullOrEmpty(reportConfigGuid))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.InvalidScheduleGuid), "Invalid schedule GUID.");
            }

            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.MissingTenant), "Missing tenant GUID.");
            }

            try
            {
                Logger.Info("Updating report configuration favourite status with GUID {0}...", TraceCategory, reportConfigGuid);
                // This provider call takes the tenant first and the GUID second, the reverse of
                // the delete and get calls. Keep that order when editing.
                ReportConfigurationProvider.Instance.SetCustomConfigFavouriteStatus(tenantName, reportConfigGuid, favStatus);
                Logger.Info("Updated report configuration favourite status with GUID {0}...", TraceCategory, reportConfigGuid);
            }
            catch (FaultException ex)
            {
                Logger.Error("An error has occurred when updating report configuration: {0}", TraceCategory, ex.ToString());
                throw;
            }
            catch (SEPReportingServiceException ex)
            {
                Logger.Error("An error has occurred when updating report configuration: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when updating report configuration: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.GeneralError), ex.Message);
            }
        }

        /// <summary>
        /// Set the shared status of a report configuration
        /// </summary>
        /// <param name="tenantName">Tenant name</param>
        /// <param name="reportConfigGuid">Report configuration GUID</param>
        /// <param name="sharedType">Report access type</param>
        [PrincipalPermission(SecurityAction.Demand, Role = "System")]
        public void SetCustomConfigSharedStatus(string tenantName, string reportConfigGuid, ReportAccessType sharedType)
        {
            // Changing visibility here is guarded only by the System-role attribute. Neither
            // permission helper is consulted, unlike the add and update paths, which judge rights
            // by ReportAccessType.
            if (string.IsNullOrEmpty(reportConfigGuid))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.InvalidReportConfigGuid), "Invalid schedule GUID.");
            }

            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.MissingTenant), "Missing tenant GUID.");
            }

            try
            {
                Logger.Info("Updating report configuration shared status with GUID {0}...", TraceCategory, reportConfigGuid);
                // The tenant comes first, as in the favourite setter. sharedType is forwarded as
                // given; a configuration set to Shared is one that CanCurrentUserViewReport later
                // admits for every caller.
                ReportConfigurationProvider.Instance.SetCustomConfigSharedStatus(tenantName, reportConfigGuid, sharedType);
                Logger.Info("Updated report configuration shared status with GUID {0}...", TraceCategory, reportConfigGuid);

            }
            catch (FaultException ex)
            {
                Logger.Error("An error has occurred when updating report configuration: {0}", TraceCategory, ex.ToString());
                throw;
            }
            catch (SEPReportingServiceException ex)
            {
                Logger.Error("An error has occurred when updating report configuration: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when updating report configuration: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.GeneralError), ex.Message);
            }
        }

        /// <summary>
        /// Deletes a report.
        /// </summary>
        /// <param name="tenantName">Tenant name.</param>
        /// <param name="reportGuid">Report Guid</param>
        [PrincipalPermission(SecurityAction.Demand, Role = "System")]
        public void DeleteReport(string tenantName, string reportGuid)
        {
            // Here the tenant is checked before the report GUID, the reverse of the schedule and
            // configuration deletes. An empty GUID is reported as InvalidReportConfigGuid.
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.MissingTenant), "Missing tenant Id.");
            }

            if (string.IsNullOrEmpty(reportGuid))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.InvalidReportConfigGuid), "Invalid Report GUID.");
            }

            try
            {
                Logger.Info("Deleting report with GUID {0}.", TraceCategory, reportGuid);
                // No ownership test is made. The System-role demand is the only gate before the
                // provider is asked to remove the report.
                ReportConfigurationProvider.Instance.DeleteReport(reportGuid,tenantName);
                Logger.Info("Report with GUID {0} deleted.", TraceCategory, reportGuid);
            }
            catch (FaultException ex)
            {
                Logger.Error("An error has occurred when deleting the report with GUID {0}: {1}", TraceCategory, reportGuid, ex.ToString());
                throw;
            }
            catch (SEPReportingServiceException ex)
            {
                Logger.Error("An error has occurred when deleting the report with GUID {0}: {1}", TraceCategory, reportGuid, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when deleting the report with GUID {0}: {1}", TraceCategory, reportGuid, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.GeneralError), ex.Message);
            }
        }

        /// <summary>
        /// Gets the generated reports.
        /// </summary>
        /// <param name="tenantName">Tenant name.</param>
        /// <param name="startDate">Start date.</param>
        /// <param name="endDate">End date.</param>
        /// <returns>All the generated reports between the given dates.</returns>
        public IEnumerable<Report> GetReports(string tenantName, DateTime startDate, DateTime endDate)
        {
            // No attribute guards this method, so any caller may ask. Visibility of each report is
            // enforced afterwards by filtering the provider's result.
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.MissingTenant), "Missing tenant Id.");
            }

            // Called outside the try, so a reversed range produces a StartDateAfterEndDate fault
            // that is not logged. Equal start and end dates are accepted because only start > end
            // is rejected.
            ValidateDateRange(startDate, endDate);

            // The range text is built once with the invariant culture, as hours:minutes:seconds
            // followed by day-month-year, so log entries read the same on any server locale. Every
            // log line below reuses it.
            var dates = string.Format(System.Globalization.CultureInfo.InvariantCulture, "From: {0} to {1}",
                                startDate.ToString("HH:mm:ss dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture),
                                endDate.ToString("HH:mm:ss dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture));

            try
            {
                Logger.Info("Getting all generated reports {0}...", TraceCategory, dates);
                // The provider's sequence is copied into a List so that RemoveAll can filter it in
                // place.
                var output = new List<Report>(ReportConfigurationProvider.Instance.GetReports(startDate, endDate, tenantName));
                // Each report is kept only if CanCurrentUserViewReport allows it. Example: of
                // three reports, one Shared, one owned by the caller and one owned by someone
                // else, a non-System caller keeps two and a System caller keeps all three. If a
                // caller without an SEPFormsIdentity meets a non-Shared report, the helper's fault
                // ends the whole call.
                output.RemoveAll(report => !CanCurrentUserViewReport(report, tenantName));
                // The count is taken after filtering, so the log shows how many reports the caller
                // actually receives.
                Logger.Info("{0} reports generated {1} retrieved.", TraceCategory, output.Count(), dates);

                return output;
            }
            catch (FaultException ex)
            {
                Logger.Error("An error has occurred when getting all the generated reports {0}: {1}", TraceCategory, dates, ex.ToString());
                throw;
            }
            catch (SEPReportingServiceException ex)
            {
                Logger.Error("An error has occurred when getting all the generated reports {0}: {1}", TraceCategory, dates, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when getting all the generated reports {0}: {1}", TraceCategory, dates, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.GeneralError), ex.Message);
            }
        }

        /// <summary>
        /// Gets the generated reports of a specific type.
        /// </summary>
        /// <param name="tenantName">Tenant name.</param>
        /// <param name="startDate">Start date.</param>
        /// <param name="endDate">End date.</param>
        /// <param name="reportTypeId">Report type id.</param>
        /// <returns>All the generated reports between the given dates with the given type.</returns>
        [PrincipalPermission(SecurityAction.Demand, Role = "System")]
        public IEnumerable<Report> GetReportsByType(string tenantName, DateTime startDate, DateTime endDate, int reportTypeId)
        {
            // Access is limited to the System role, and unlike GetReports the result is not
            // filtered by visibility. The attribute has already restricted who can call.
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.MissingTenant), "Missing tenant Id.");
            }

            // The date rule is the same as in GetReports: start may equal end but not follow it,
            // and the check runs before the try.
            ValidateDateRange(startDate, endDate);

            var dates = string.Format(System.Globalization.CultureInfo.InvariantCulture, "From: {0} to {1}",
                                startDate.ToString("HH:mm:ss dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture),
                                endDate.ToString("HH:mm:ss dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture));

            try
            {
                Logger.Info("Getting all generated reports {0}... with report type {1}...", TraceCategory, dates, reportTypeId.ToString());
                // The provider gets start, end, type and tenant in that order. reportTypeId is not
                // validated and may be any int.
                var output = ReportConfigurationProvider.Instance.GetReportsByType(startDate, endDate, reportTypeId, tenantName);
                // The logged count comes from enumerating the provider's result. The range text is
                // the invariant-culture string built above.
                Logger.Info("{0} reports generated {1} retrieved.", TraceCategory, output.Count(), dates);

                return output;
            }
            catch (FaultException ex)
            {
                Logger.Error("An error has occurred when getting all the generated reports {0} of type {1}: {2}", TraceCategory, dates, reportTypeId.ToString(), ex.ToString());
                throw;
            }
            catch (SEPReportingServiceException ex)
            {
                Logger.Error("An error has occurred when getting all the generated reports {0} of type {1}: {2}", TraceCategory, dates, reportTypeId.ToString(), ex.ToString());
                throw new FaultException<SEPReportingServiceException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when getting all the generated reports {0} of type {1}: {2}", TraceCategory, dates, reportTypeId.ToString(), ex.ToString());
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.GeneralError), ex.Message);
            }
        }

        /// <summary>
        /// Gets the generated report's file information.
        /// </summary>
        /// <param name="tenantName">Tenant name.</param>
        /// <param name="reportGuid">Report GUID.</param>
        /// <returns>The report's file information.</returns>
        public ReportInfo GetReportInfo(string tenantName, string reportGuid)
        {
            // Returns the stored file information for one report, applying the same visibility
            // rules as GetReports. The tenant is validated before the GUID.
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.MissingTenant), "Missing tenant Id.");
            }

            if (string.IsNullOrEmpty(reportGuid))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.InvalidReportConfigGuid), "Invalid report GUID.");
            }

            try
            {
                Logger.Info("Retrieving report with GUID {0} as byte array.", TraceCategory, reportGuid);
                // The report's metadata is fetched first because the visibility decision needs its
                // configuration. A missing report returns null with a warning instead of a fault.
                var output = ReportConfigurationProvider.Instance.GetReportByGuid(reportGuid, tenantName);
                if (output == null)
                {
                    Logger.Warn("Report with GUID {0} belonging to tenant {1} does not exist!", TraceCategory, reportGuid, tenantName);
                    return null;
                }

                // Shared reports pass for anyone and System callers pass. Otherwise the caller's
                // ObjectGuid must appear among the configuration's owners.
                var userCanViewReport = CanCurrentUserViewReport(output, tenantName);

                if (userCanViewReport)
                {
                    // File information is read from ReportFileProvider with the same GUID and
                    // tenant, and only after access is granted.
                    return ReportFileProvider.GetReport(reportGuid, tenantName);
                }
                
                // A refusal is reported with the UserNotAllowedToGenerateReports type. The
                // FaultException catch below logs it and rethrows it unchanged.
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.UserNotAllowedToGenerateReports), "User is not allowed to generate reports");

            }
            catch (FaultException ex)
            {
                Logger.Error("An error has occurred when retrieving the report as a byte array: {0}", TraceCategory, ex.ToString());
                throw;
            }
            catch (SEPReportingServiceException ex)
            {
                Logger.Error("An error has occurred when retrieving the report as a byte array: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when retrieving the report as a byte array: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.GeneralError), ex.Message);
            }
        }

        /// <summary>
        /// Gets a generated report.
        /// </summary>
        /// <param name="tenantName">Tenant name.</param>
        /// <param name="reportGuid">Report GUID.</param>
        /// <returns>The report.</returns>
        public Report GetReport(string tenantName, string reportGuid)
        {
            // Follows the same lookup and visibility steps as GetReportInfo, but returns the
            // Report metadata itself instead of its file information.
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.MissingTenant), "Missing tenant Id.");
            }

            if (string.IsNullOrEmpty(reportGuid))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.InvalidReportConfigGuid), "Invalid report GUID.");
            }

            try
            {
                Logger.Info("Retrieving report with GUID {0}.", TraceCategory,reportGuid);
                var output = ReportConfigurationProvider.Instance.GetReportByGuid(reportGuid, tenantName);
                // A missing report yields null rather than a fault, so callers must handle a null
                // result.
                if (output == null)
                {
                    Logger.Warn("Report with GUID {0} belonging to tenant {1} does not exist!", TraceCategory, reportGuid, tenantName);
                    return null;
                }

                var userCanViewReport = CanCurrentUserViewReport(output, tenantName);

                if (userCanViewReport)
                {
                    Logger.Info("Report with GUID {0} belonging to Tenant {1} has been found. Returning report...", TraceCategory, reportGuid, tenantName);
                    // The object obtained from the provider is returned as is; the only step added
                    // before it is the visibility check.
                    return output;
                }
                else
                {
                    throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.UserNotAllowedToGenerateReports), "User is not allowed to generate reports");
                }
            }
            catch (FaultException ex)
            {
                Logger.Error("An error has occurred when retrieving the report as a byte array: {0}", TraceCategory, ex.ToString());
                throw;
            }
            catch (SEPReportingServiceException ex)
            {
                Logger.Error("An error has occurred when retrieving the report as a byte array: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when retrieving the report as a byte array: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.GeneralError), ex.Message);
            }
        }

        /// <summary>
        /// Gets the amount of generated reports. If <paramref name="sharedOnly"/> is true, then all generated reports that the service is allowed to view
        /// are shared all users belonging to SEP (except user initiated reports) are returned. If false, then 
        /// all generated reports are returned with the shared only filter.
        /// </summary>
        /// <param name="tenantName">Tenant name.</param>
        /// <param name="sharedOnly">If true, only shared reports should be returned.</param>
        /// <returns>Count of generated reports.</returns>
        [PrincipalPermission(SecurityAction.Demand, Role = "System")]
        public int GetReportGeneratedCount(string tenantName, bool sharedOnly)
        {
            // Access is limited to the System role. sharedOnly is forwarded to the provider, which
            // decides what counts as shared, and the integer it returns is passed back unchanged.
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.MissingTenant), "Missing tenant Id.");
            }

            try
            {
                Logger.Info("Returning amount of generated reports for tenant {0}.", TraceCategory, tenantName);
                return ReportConfigurationProvider.Instance.GetReportGeneratedCount(tenantName, sharedOnly);
            }
            catch (FaultException ex)
            {
                Logger.Error("An error has occurred when retrieving generated report count for tenant {0}: {1}", TraceCategory,tenantName, ex.ToString());
                throw;
            }
            catch (SEPReportingServiceException ex)
            {
                Logger.Error("An error has occurred when retrieving generated report count for tenant {0}: {1}", TraceCategory,tenantName, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when retrieving generated report count for tenant {0}: {1}", TraceCategory, tenantName, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.GeneralError), ex.Message);
            }
        }

        /// <summary>
        /// Gets the amount of generated reports for a particular time period. If <paramref name="sharedOnly"/> is true, then all generated reports that the service is allowed to view
        /// are shared all users belonging to SEP (except user initiated reports) are returned. If false, then 
        /// all generated reports are returned with the shared only filter.
        /// </summary>
        /// <param name="tenantName">Tenant name.</param>
        /// <param name="sharedOnly">If true, only shared reports should be returned.</param>
        /// <param name="startDate">Time period start date</param>
        /// <param name="endDate">Time period end date</param>
        /// <returns>Count of generated reports.</returns>
        [PrincipalPermission(SecurityAction.Demand, Role = "System")]
        public int GetReportGeneratedCountForDatePeriod(string tenantName, bool sharedOnly, DateTime startDate, DateTime endDate)
        {
            // Access is limited to the System role, like GetReportGeneratedCount, and this method
            // adds a time window. The tenant is validated first.
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.MissingTenant), "Missing tenant Id.");
            }
            // The range check is written inline but keeps the ValidateDateRange rule: equal dates
            // pass, and a start after the end yields StartDateAfterEndDate before the try, so it
            // is not logged.
            if (startDate > endDate)
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.StartDateAfterEndDate));
            }
            try
            {
                // The four-argument provider overload is used, with tenant and flag first and then
                // the range. No log line is written on success.
                return ReportConfigurationProvider.Instance.GetReportGeneratedCount(tenantName, sharedOnly,startDate,endDate);
            }
            catch (FaultException ex)
            {
                Logger.Error("An error has occurred when retrieving generated report count for tenant {0}: {1}", TraceCategory, tenantName, ex.ToString());
                throw;
            }
            catch (SEPReportingServiceException ex)
            {
                Logger.Error("An error has occurred when retrieving generated report count for tenant {0}: {1}", TraceCategory, tenantName, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when retrieving generated report count for tenant {0}: {1}", TraceCategory, tenantName, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.GeneralError), ex.Message);
            }
        }

        /// <summary>
        /// Get the amount of reports for each type (no matter whether it is shared or not) that the current user is allowed to see/modify.
        /// </summary>
        /// <param name="tenantName">The tenant name</param>
        /// <returns>The amount of reports for each type (no matter whether it is shared or not) that the current user is allowed to see/modify.</returns>
        public Dictionary<ReportConfigurationTypes, int> GetReportCountsForUser(string tenantName)
        {
            // No attribute guards this method. Counts are scoped to the caller by the ObjectGuid
            // of the required SEPFormsIdentity, so a principal with any other identity type gets
            // an ErrorProcessingSEPIdentity fault.
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.MissingTenant), "Missing tenant Id.");
            }
            try
            {
                Logger.Info("Returning all the different reports which have been generated by this system so far...", TraceCategory, tenantName);
                var forms = Thread.CurrentPrincipal.Identity as SEPFormsIdentity;
                if (forms == null)
                {
                    Logger.Error("Unable to extract SEP Forms Identity for {0} belonging to tenant {1}", TraceCategory, Thread.CurrentPrincipal.Identity.Name, tenantName);
                    throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.ErrorProcessingSEPIdentity));
                }

                // The provider's dictionary, keyed by ReportConfigurationTypes, is returned
                // directly. Which keys it holds is decided by the provider.
                return ReportConfigurationProvider.Instance.GetReportCountsForUser(tenantName, forms.ObjectGuid);
            }
            catch (FaultException ex)
            {
                Logger.Error("An error has occurred when returning all the different reports which have been generated by this system so far: {0}", TraceCategory, ex.ToString());
                throw;
            }
            catch (SEPReportingServiceException ex)
            {
                Logger.Error("An error has occurred when returning all the different reports which have been generated by this system so far: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when returning all the different reports which have been generated by this system so far: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.GeneralError), ex.Message);
            }
        }

        /// <summary>
        /// Return count of scheduled reports
        /// </summary>
        /// <param name="favouriteOnly">only return count of favourite reports depending on this flag</param>
        /// <param name="tenantName">Tenant name</param>
        /// <returns>Count of scheduled reports</returns>
        [PrincipalPermission(SecurityAction.Demand, Role = "System")]
        public int GetReportScheduleConfigurationCount(string tenantName, bool favouriteOnly)
        {
            // A System-only count of the tenant's schedules. favouriteOnly is passed to the
            // provider unchanged.
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.MissingTenant), "Missing tenant Id.");
            }
            try
            {
                Logger.Info("Returning all the report schedule configuration counts for tenant {0}.", TraceCategory,tenantName);
                return ReportConfigurationProvider.Instance.GetReportScheduleConfigurationCount(tenantName, favouriteOnly);
            }
            catch (FaultException ex)
            {
                Logger.Error("An error has occurred when getting the scheduled reports count: {0}", TraceCategory, ex.ToString());
                throw;
            }
            catch (SEPReportingServiceException ex)
            {
                Logger.Error("An error has occurred when getting the scheduled reports count: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when getting the scheduled reports count: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.GeneralError), ex.Message);
            }
        }

        /// <summary>
        /// Return count of report configurations
        /// </summary>
        /// <param name="tenantName">Tenant name</param>
        /// <param name="favouriteOnly">only return count of favourite reports depending on this flag</param>
        /// <returns>Count of report configurations</returns>
        [PrincipalPermission(SecurityAction.Demand, Role = "System")]
        public int GetCustomReportConfigurationCountForUser(string tenantName, bool favouriteOnly)
        {
            // No user identity is read here despite the method name: the count covers the tenant,
            // narrowed only by favouriteOnly, and the System-role attribute controls access.
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.MissingTenant), "Missing tenant Id.");
            }
            try
            {
                Logger.Info("Returning all the report configuration counts for tenant {0}.", TraceCategory, tenantName);
                return ReportConfigurationProvider.Instance.GetCustomReportConfigurationCount(tenantName, favouriteOnly);
            }
            catch (FaultException ex)
            {
                Logger.Error("An error has occurred when getting the scheduled reports count: {0}", TraceCategory, ex.ToString());
                throw;
            }
            catch (SEPReportingServiceException ex)
            {
                Logger.Error("An error has occurred when getting the scheduled reports count: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when getting the scheduled reports count: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.GeneralError), ex.Message);
            }
        }

        /// <summary>
        /// Returns all the generated reports that belong solely to the user who has currently logged in to the service.
        /// </summary>
        /// <param name="tenantName">The tenant name</param>
        /// <returns>A list of reports that belong to the user who is currently logged in</returns>
        public IEnumerable<Report> GetAllGeneratedReportsForUser(string tenantName)
        {
            // No attribute guards this method. The result is scoped to the caller through
            // SEPFormsIdentity.ObjectGuid, and the identity must be present before the provider is
            // called.
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.MissingTenant), "Missing tenant Id.");
            }
            try
            {
                Logger.Info("Returning all the reports for user...", TraceCategory, tenantName);
                var forms = Thread.CurrentPrincipal.Identity as SEPFormsIdentity;
                if (forms == null)
                {
                    Logger.Error("Unable to extract SEP Forms Identity for {0} belonging to tenant {1}", TraceCategory, Thread.CurrentPrincipal.Identity.Name, tenantName);
                    throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.ErrorProcessingSEPIdentity));
                }
                // The provider receives the tenant and the caller's ObjectGuid. Its sequence is
                // returned directly, without the visibility filtering that GetReports applies.
                return ReportConfigurationProvider.Instance.GetAllGeneratedReportsForUser(tenantName, forms.ObjectGuid);
            }
            catch (FaultException ex)
            {
                Logger.Error("An error has occurred when retrieving all the generated reports for a specific user: {0}", TraceCategory, ex.ToString());
                throw;
            }
            catch (SEPReportingServiceException ex)
            {
                Logger.Error("An error has occurred when retrieving all the generated reports for a specific user: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when retrieving all the generated reports for a specific user: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.GeneralError), ex.Message);
            }
        }

        /// <summary>
        /// Get all the schedule configurations for a specific user.
        /// </summary>
        /// <param name="tenantName">Tenant name.</param>
        /// <returns>All the schedule configurations for a specific user</returns>
        public IEnumerable<ScheduledReportConfigData> GetAllScheduleConfigsForUser(string tenantName)
        {
            // The identity requirement is the same as in the other per-user reads: without an
            // SEPFormsIdentity the call faults with ErrorProcessingSEPIdentity before any provider
            // call.
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.MissingTenant), "Missing tenant Id.");
            }
            try
            {
                Logger.Info("Returning all the schedule configurations for a particular user...", TraceCategory, tenantName);
                var forms = Thread.CurrentPrincipal.Identity as SEPFormsIdentity;
                if (forms == null)
                {
                    Logger.Error("Unable to extract SEP Forms Identity for {0} belonging to tenant {1}", TraceCategory, Thread.CurrentPrincipal.Identity.Name, tenantName);
                    throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.ErrorProcessingSEPIdentity));
                }

                // Only the caller's ObjectGuid selects the schedules. There is no System shortcut,
                // so a System principal also needs a forms identity to use this method.
                return ReportConfigurationProvider.Instance.GetAllScheduleConfigsForUser(tenantName, forms.ObjectGuid);
            }
            catch (FaultException ex)
            {
                Logger.Error("An error has occurred when getting all the schedule configurations for a specific user: {0}", TraceCategory, ex.ToString());
                throw;
            }
            catch (SEPReportingServiceException ex)
            {
                Logger.Error("An error has occurred when getting all the schedule configurations for a specific user: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when getting all the schedule configurations for a specific user: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.GeneralError), ex.Message);
            }
        }

        /// <summary>
        /// Gets all configurations that have been shared to all the sepusers (doesnt include system share or managercontrolcenter)
        /// </summary>
        /// <param name="tenantName">Tenant name</param>
        /// <returns>A list of reports which have been shared to all users</returns>
        public IEnumerable<Report> GetAllSharedReportsForUser(string tenantName)
        {
            // Returns the reports that the provider selects as shared for this user, passing the
            // caller's ObjectGuid together with the tenant.
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.MissingTenant), "Missing tenant Id.");
            }
            try
            {
                Logger.Info("Returning all the shared reports for a specific user...", TraceCategory, tenantName);
                var forms = Thread.CurrentPrincipal.Identity as SEPFormsIdentity;
                if (forms == null)
                {
                    Logger.Error("Unable to extract SEP Forms Identity for {0} belonging to tenant {1}", TraceCategory, Thread.CurrentPrincipal.Identity.Name, tenantName);
                    throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.ErrorProcessingSEPIdentity));
                }

                // The provider's sequence is returned unchanged. No CanCurrentUserViewReport
                // filtering is applied at this level.
                return ReportConfigurationProvider.Instance.GetAllSharedReportsForUser(tenantName, forms.ObjectGuid);
            }
            catch (FaultException ex)
            {
                Logger.Error("An error has occurred while getting all the shared reports for a specific user: {0}", TraceCategory, ex.ToString());
                throw;
            }
            catch (SEPReportingServiceException ex)
            {
                Logger.Error("An error has occurred while getting all the shared reports for a specific user: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred while getting all the shared reports for a specific user: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.GeneralError), ex.Message);
            }
        }

        /// <summary>
        /// Gets all the configurations that were created by the current user
        /// </summary>
        /// <param name="tenantName">Tenant name</param>
        /// <returns>A list of custom report configurations that belong to a specific user</returns>
        public IEnumerable<CustomReportConfigData> GetAllCustomReportConfigsForUser(string tenantName)
        {
            // The configuration list is selected by the caller's ObjectGuid within the tenant.
            // Failures follow the same three-way fault mapping as the other methods.
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.MissingTenant), "Missing tenant Id.");
            }
            try
            {
                Logger.Info("Returning all the custom configurations for a particular user...", TraceCategory, tenantName);
                var forms = Thread.CurrentPrincipal.Identity as SEPFormsIdentity;
                if (forms == null)
                {
                    Logger.Error("Unable to extract SEP Forms Identity for {0} belonging to tenant {1}", TraceCategory, Thread.CurrentPrincipal.Identity.Name, tenantName);
                    throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.ErrorProcessingSEPIdentity));
                }

                return ReportConfigurationProvider.Instance.GetAllCustomReportConfigsForUser(tenantName, forms.ObjectGuid);
            }
            catch (FaultException ex)
            {
                Logger.Error("An error has occurred when getting all the custom configurations for a particular user: {0}", TraceCategory, ex.ToString());
                throw;
            }
            catch (SEPReportingServiceException ex)
            {
                Logger.Error("An error has occurred when getting all the custom configurations for a particular user: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when returning all the different reports which have been generated by this system so far: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.GeneralError), ex.Message);
            }
        }

        /// <summary>
        /// Gets all the favourite configurations for a specific user
        /// </summary>
        /// <param name="tenantName">Tenant name</param>
        /// <returns>A list of report configurations which were favourited by a specific user</returns>
        public IEnumerable<CustomReportConfigData> GetAllFavouriteReportConfigsForUser(string tenantName)
        {
            // Favourites are looked up for the caller's ObjectGuid within the tenant. As in the
            // other per-user reads, there is no System-role attribute and no bypass.
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.MissingTenant), "Missing tenant Id.");
            }
            try
            {
                Logger.Info("Getting all the favourite report configurations for a specific user...", TraceCategory, tenantName);
                var forms = Thread.CurrentPrincipal.Identity as SEPFormsIdentity;
                if (forms == null)
                {
                    Logger.Error("Unable to extract SEP Forms Identity for {0} belonging to tenant {1}", TraceCategory, Thread.CurrentPrincipal.Identity.Name, tenantName);
                    throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.ErrorProcessingSEPIdentity));
                }

                return ReportConfigurationProvider.Instance.GetAllFavouriteReportConfigsForUser(tenantName, forms.ObjectGuid);
            }
            catch (FaultException ex)
            {
                Logger.Error("An error has occurred while getting all the favourite report configurations for a specific user: {0}", TraceCategory, ex.ToString());
                throw;
            }
            catch (SEPReportingServiceException ex)
            {
                Logger.Error("An error has occurred while getting all the favourite report configurations for a specific user: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred while getting all the favourite report configurations for a specific user: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.GeneralError), ex.Message);
            }
        }

        /// <summary>
        /// Initializes the reporting service.
        /// </summary>
        /// <param name="configDir"><see cref="IService.Init"/></param>
        /// <returns><see cref="IService.Init"/></returns>
        public override bool Init(string configDir)
        {
            // Subscribes to the provider's events and creates the telemetry client before
            // delegating to the base Init. The base is called only if all of that succeeds.
            Logger.Info("Starting the reporting service.", this.TraceCategory);

            try
            {
                Logger.Info("Registering events...", this.TraceCategory);

                Logger.Info("Registering report added event handler...", this.TraceCategory);
                // ReportConfigurationProvider.Instance is a single shared object, so each Init
                // adds this instance's handlers to the same events that UnInit later detaches them
                // from.
                ReportConfigurationProvider.Instance.ReportAdded += new EventHandler<ReportingEventArgs>(OnReportAdded);

                Logger.Info("Registering scheduled report updated event handler...", this.TraceCategory);
                // The provider event ScheduledReportUpdated is wired to
                // OnReportScheduleConfigurationUpdated, and the deleted event below to
                // OnReportScheduleConfigurationRemoved. The provider's event names and the
                // callback names differ, so take care when adding new events.
                ReportConfigurationProvider.Instance.ScheduledReportUpdated += new EventHandler<ReportingEventArgs>(OnReportScheduleConfigurationUpdated);

                Logger.Info("Registering scheduled report deleted event handler...", this.TraceCategory);
                ReportConfigurationProvider.Instance.ScheduledReportDeleted += new EventHandler<ReportingEventArgs>(OnReportScheduleConfigurationRemoved);

                Logger.Info("Registering scheduled report added event handler...", this.TraceCategory);
                ReportConfigurationProvider.Instance.ScheduledReportAdded += new EventHandler<ReportingEventArgs>(OnReportScheduleConfigurationAdded);

                Logger.Info("Event registration completed.", this.TraceCategory);

                Logger.Info("Launching telemetry module...", this.TraceCategory);
                // The telemetry client is created last in the try. Its lifetime ends in UnInit,
                // which disposes it when it exists.
                telemetryClient = new TelemetryClient();
            }
            catch (Exception e)
            {
                Logger.Error("An error has occurred while registering the event handlers for the reporting store: {0}", this.TraceCategory, e.ToString());
                // Returning false reports the failure to the caller of Init and skips base.Init
                // entirely.
                return false;
            }

            // The base result becomes the overall outcome once the local setup has succeeded.
            return base.Init(configDir);
        }

        /// <summary>
        /// UnInit perform cleanup prior to service termination.
        /// </summary>
        public override void UnInit()
        {
            try
            {
                Logger.Info("Shutting down the reporting service.", TraceCategory);
                // The null check covers an Init that failed, or never ran, before the telemetry
                // client was created.
                if (telemetryClient != null)
                {
                    telemetryClient.Dispose();
                }

                // Removing a newly constructed delegate works because delegate equality compares
                // the target object and the method. Only this instance's handlers are detached
                // from the shared provider.
                ReportConfigurationProvider.Instance.ReportAdded -= new EventHandler<ReportingEventArgs>(OnReportAdded);
                ReportConfigurationProvider.Instance.ScheduledReportUpdated -= new EventHandler<ReportingEventArgs>(OnReportScheduleConfigurationUpdated);
                ReportConfigurationProvider.Instance.ScheduledReportDeleted -= new EventHandler<ReportingEventArgs>(OnReportScheduleConfigurationRemoved);
                ReportConfigurationProvider.Instance.ScheduledReportAdded -= new EventHandler<ReportingEventArgs>(OnReportScheduleConfigurationAdded);

                // Base cleanup runs last, after the handlers have been detached.
                base.UnInit();
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so a failure in any step above does not
                // propagate from UnInit.
                Logger.Error("UnInit: Unhandled error:  {0}", TraceCategory, ex.ToString());
            }
        }

        /// <summary>
        /// Validates the date range.
        /// </summary>
        /// <param name="startDate">Start date.</param>
        /// <param name="endDate">End date.</param>
        private static void ValidateDateRange(DateTime startDate, DateTime endDate)
        {
            // Only a strictly later start is rejected. DateTime comparison uses the tick count
            // alone, so values of different Kind are compared without any time-zone conversion.
            if (startDate > endDate)
            {
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.StartDateAfterEndDate));
            }
        }

        /// <summary>
        /// Validates whether tenant name exists or not and whether the current user can view reports
        /// </summary>
        /// <param name="report">Report</param>
        /// <param name="tenantName">Tenant name.</param>
        private bool CanCurrentUserViewReport(Report report, string tenantName)
        {
            // The checks run from cheapest to most costly: Shared access admits anyone without
            // touching the identity, then the System role, then ownership. Because of this order,
            // a caller without an SEPFormsIdentity can still see Shared reports.
            if (report.ReportConfiguration.ReportAccessType == ReportAccessType.Shared)
            {
                Logger.Info("Report with GUID {0} belonging to Tenant {1} has been found and was public. Returning report...", TraceCategory, report.Guid, tenantName);

                return true;
            }

            // IsInRole asks the principal on the current thread. For a System principal, ownership
            // is never consulted.
            if (Thread.CurrentPrincipal.IsInRole("System"))
            {
                Logger.Info("Returning report with GUID {0} for system.", TraceCategory, report.Guid);
                return true;
            }

            var forms = Thread.CurrentPrincipal.Identity as SEPFormsIdentity;
            // For a non-System caller who reaches this point, a missing forms identity is a fault
            // rather than a false result. In GetReports that ends the filtering of the whole list.
            if (forms == null)
            {
                Logger.Error("Unable to extract SEP Forms Identity for {0} belonging to tenant {1}", TraceCategory, Thread.CurrentPrincipal.Identity.Name, tenantName);
                throw new FaultException<SEPReportingServiceException>(new SEPReportingServiceException(ReportingServiceErrorType.ErrorProcessingSEPIdentity), "Unable to extract SEP Identity");
            }
            var owner = forms.ObjectGuid;
            // Ownership is a membership test over ReportOwners. Example: with owners {A, B},
            // caller B gets true, while caller C gets false and a log entry naming C.
            var ownerFound = report.ReportConfiguration.ReportOwners.Any(ownerGuid => ownerGuid == owner);
            if (ownerFound)
            {
                Logger.Info("Report with GUID {0} belonging to Tenant {1} found belonging to owner {2}.", TraceCategory, report.Guid, tenantName, owner);

                return true;
            }

            Logger.Info("User with GUID {0} was not found to be within report with GUID {1} owners.", TraceCategory, owner, report.Guid);

            return false;
        }

        /// <summary>
        /// Validates whether a user has the permission to generate reports
        /// </summary>
        /// <param name="tenantName">Tenant name</param>
        /// <param name="reportOriginatorGuid">Report creator's GUID</param>
        private static bool UserCanGenerateReports(string tenantName, string reportOriginatorGuid)
        {
            // The checks run in this order: a direct user grant of GenerateReports from RBAC, then
            // the superuser list, then membership of each group granted GenerateReports. The
            // configuration client stays open for the whole evaluation because the directory calls
            // are nested inside its using block.
            using (var cs = new ConfigurationService.Client.CsClient(tenantName, true))
            {
                var rolesAccess = cs.GetRoleBasedAccess(tenantName);

                // GUIDs are matched with ordinal, case-sensitive comparison, so a GUID that
                // differs only in letter case is treated as another user. A direct match skips the
                // directory service and falls through to return true.
                if (!rolesAccess.GetOwnersForPermission(ConfigurationService.Base.RBAC.PlatformPermissionType.GenerateReports, ConfigurationService.Base.RBAC.ADObjectType.User).Any(userGuid => String.Equals(userGuid, reportOriginatorGuid, StringComparison.Ordinal)))
                {
                    // Group owners are read before the directory client is opened. An empty group
                    // list leaves only the superuser check.
                    var groups =
                        rolesAccess.GetOwnersForPermission(ConfigurationService.Base.RBAC.PlatformPermissionType.GenerateReports,
                                                           ConfigurationService.Base.RBAC.ADObjectType.Group);
                    // The directory client authenticates with Forms. Both clients are disposed by
                    // their using blocks on every return path.
                    using (var directoryCl = new WCF.Client.SEPClient<DirectoryManagement.Base.IDirectoryManagement, WCF.Client.SEPFormsInspector>(Authentication.Forms))
                    {
                        // Superusers pass whatever their RBAC grants, but this check is reached
                        // only when the user has no direct grant.
                        if (directoryCl.Client.GetAllSuperUsers(tenantName).Any(superUser => superUser.ObjectGuid.Equals(reportOriginatorGuid, StringComparison.Ordinal)))
                        {
                            return true;
                        }

                        // Each group costs one remote GetAllUsersInGroup call, and the loop stops
                        // at the first match. Example: with groups [G1, G2] and the user only in
                        // G2, two calls are made and the result is true; with the user in neither,
                        // two calls are made and the result is false.
                        foreach (var @group in groups)
                        {
                            if (directoryCl.Client.GetAllUsersInGroup(@group, tenantName).Any(user => string.Equals(user.ObjectGuid, reportOriginatorGuid, StringComparison.Ordinal)))
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                }
            }
            // Reached only when the user was found in the direct GenerateReports grant list.
            return true;
        }

        /// <summary>
        /// validates whether a user has the permission to generate and share reports
        /// </summary>
        /// <param name="tenantName">Tenant name</param>
        /// <param name="reportOriginatorGuid">Report creator guid</param>
        private static bool UserCanGenerateAndShareReports(string tenantName, string reportOriginatorGuid)
        {
            // Here the superuser check comes first and answers true on its own. Otherwise both
            // GenerateReports and ShareReports must be held, each either directly or through a
            // group. The directory client is opened first and stays open while the configuration
            // client is used.
            using (var directoryCl = new WCF.Client.SEPClient<DirectoryManagement.Base.IDirectoryManagement, WCF.Client.SEPFormsInspector>(Authentication.Forms))
            {
                if (directoryCl.Client.GetAllSuperUsers(tenantName).Any(superUser => superUser.ObjectGuid.Equals(reportOriginatorGuid, StringComparison.Ordinal)))
                {
                    return true;
                }
                else
                {
                    using (var cs = new ConfigurationService.Client.CsClient(tenantName, true))
                    {
                        var rolesAccess = cs.GetRoleBasedAccess(tenantName);

                        bool userCanGenerate = false;

                        // The direct grant test uses == on strings, which is an ordinal,
                        // case-sensitive comparison like the String.Equals calls used elsewhere.
                        if (!rolesAccess.GetOwnersForPermission(ConfigurationService.Base.RBAC.PlatformPermissionType.GenerateReports, ConfigurationService.Base.RBAC.ADObjectType.User).Any(user => user == reportOriginatorGuid))
                        {
                            // The group loop runs only when there is no direct grant, and it
                            // breaks at the first group that contains the user.
                            foreach (var @group in rolesAccess.GetOwnersForPermission(ConfigurationService.Base.RBAC.PlatformPermissionType.GenerateReports, ConfigurationService.Base.RBAC.ADObjectType.Group))
                            {
                                if (directoryCl.Client.GetAllUsersInGroup(@group, tenantName).Any(user => string.Equals(user.ObjectGuid, reportOriginatorGuid, StringComparison.Ordinal)))
                                {
                                    userCanGenerate = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            userCanGenerate = true;
                        }
                        // Without generate rights, the share permission is not looked up at all,
                        // which saves the second set of RBAC and directory calls.
                        if (!userCanGenerate)
                        {
                            return false;
                        }

                        bool userCanShare = false;

                        // The share check mirrors the generate check, using the ShareReports
                        // permission. Example: generate held through group G1 and share held
                        // directly gives true; generate held directly but share only through a
                        // group that does not contain the user gives false.
                        if (!rolesAccess.GetOwnersForPermission(ConfigurationService.Base.RBAC.PlatformPermissionType.ShareReports, ConfigurationService.Base.RBAC.ADObjectType.User).Any(user => user == reportOriginatorGuid))
                        {
                            foreach (var group in rolesAccess.GetOwnersForPermission(ConfigurationService.Base.RBAC.PlatformPermissionType.ShareReports, ConfigurationService.Base.RBAC.ADObjectType.Group))
                            {
                                if (directoryCl.Client.GetAllUsersInGroup(group, tenantName).Any(user => string.Equals(user.ObjectGuid, reportOriginatorGuid, StringComparison.Ordinal)))
                                {
                                    userCanShare = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            userCanShare = true;
                        }
                        // At this point generation is known to be allowed, so the share result
                        // alone decides the outcome.
                        return userCanShare;
                    }
                }
            }
        }

        #region Events

        /// <summary>
        /// Event handler for when a report is added.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="handler">Arguments.</param>
        public void OnReportAdded(object sender, ReportingEventArgs handler)
        {
            // Forwards the provider's ReportAdded event to each callback in ActiveSubscribers with
            // the same event arguments. The sender is not passed on.
            ActiveSubscribers.ForEach(reportingCallBack => reportingCallBack.OnReportAdded(handler));
        }

        /// <summary>
        /// Event handler for when a report schedule is added.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="handler">Arguments.</param>
        public void OnReportScheduleConfigurationAdded(object sender, ReportingEventArgs handler)
        {
            // Relays ScheduledReportAdded, subscribed in Init, to the matching method on each
            // active callback.
            ActiveSubscribers.ForEach(reportingCallBack => reportingCallBack.OnReportScheduleConfigurationAdded(handler));
        }

        /// <summary>
        /// Event handler for when a report schedule is update.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="handler">Arguments.</param>
        public void OnReportScheduleConfigurationUpdated(object sender, ReportingEventArgs handler)
        {
            // Relays the provider's ScheduledReportUpdated event to each callback's
            // OnReportScheduleConfigurationUpdated, passing the arguments unchanged.
            ActiveSubscribers.ForEach(reportingCallBack => reportingCallBack.OnReportScheduleConfigurationUpdated(handler));
        }

        /// <summary>
        /// Event handler for when a report schedule is removed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="handler">Arguments.</param>
        public void OnReportScheduleConfigurationRemoved(object sender, ReportingEventArgs handler)
        {
            // Relays ScheduledReportDeleted to each callback's
            // OnReportScheduleConfigurationRemoved, following the mapping set up in Init.
            ActiveSubscribers.ForEach(reportingCallBack => reportingCallBack.OnReportScheduleConfigurationRemoved(handler));
        }
        #endregion
    }
}
