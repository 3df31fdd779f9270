/*
 * Gives callers one shared entry point for storing and reading a tenant's reporting data: custom
 * report configurations, scheduled report configurations, generated reports and per-tenant or
 * per-user statistics. Each public method first validates its arguments by throwing
 * SEPReportingServiceException, then asks RepoFactory for a ReportingLocalDbRepo bound to the
 * tenant, makes one or a few repository calls and disposes the repository when the using block
 * ends. Reads that return configuration objects stamp the requested tenant name onto each item's
 * ReportConfiguration before handing it back. Adding a report and adding, updating or deleting a
 * schedule raise the matching public event after the repository call returns, so subscribers see
 * data that has already been written.
 */
namespace LANDETRO.SEP.Core.Reporting
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Base;
    using Dal;
    using Dal.Repository;

    /// <summary>
    /// Singleton facade; no state is kept between calls except the event subscriber lists, and each
    /// call opens and disposes its own repository.
    /// </summary>
    public class ReportConfigurationProvider
    {
        /// <summary>
        /// Lazy with its default thread-safety mode runs the private constructor at most once, on
        /// the first read of Instance, even when several threads read it at the same time.
        /// </summary>
        private static readonly Lazy<ReportConfigurationProvider> instance = new Lazy<ReportConfigurationProvider>(() => new ReportConfigurationProvider());

        public static ReportConfigurationProvider Instance
        {
            get { return instance.Value; }
        }

        /// <summary>
        /// Log category passed to every Logger call in this class.
        /// </summary>
        private const string CAT = "ReportConfigurationProvider";

        /// <summary>
        /// Raised only by AddReport, after the report is stored; the event args carry the report
        /// guid and tenant name.
        /// </summary>
        public EventHandler<ReportingEventArgs> ReportAdded;
        /// <summary>
        /// Raised only by AddReportToSchedule after the schedule is stored; its args also carry the
        /// stored data in ReportData.
        /// </summary>
        public EventHandler<ReportingEventArgs> ScheduledReportAdded;
        /// <summary>
        /// Raised only by UpdateScheduledReport, with the updated data passed in the event args.
        /// </summary>
        public EventHandler<ReportingEventArgs> ScheduledReportUpdated;
        /// <summary>
        /// Raised only by DeleteScheduledReport, with just the schedule guid and tenant name, since
        /// the data is already gone.
        /// </summary>
        public EventHandler<ReportingEventArgs> ScheduledReportDeleted;

        /// <summary>
        /// Private so that Instance is the only way to obtain the provider; all it does is log that
        /// the instance is being created.
        /// </summary>
        private ReportConfigurationProvider()
        {
            LANDETRO.Common.Utilities.Logger.Info("Generating instance...", CAT);
        }

        #region Report Configuration 

        /// <summary>
        /// Validation failures throw, and any failure inside the repository call is logged and
        /// then rethrown to the caller.
        /// </summary>
        public void AddCustomReportConfiguration(CustomReportConfigData reportConfigData, string tenantName)
        {
            // The tenant is checked before the data, so a call with both missing reports
            // TenantNameNotSpecified.
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.TenantNameNotSpecified);
            }
            if (reportConfigData == null)
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.ReportConfigDataNullException);
            }

            // Everything thrown by the factory, the repository or its disposal is caught here,
            // logged and rethrown.
            try
            {
                using (ReportingLocalDbRepo repo = RepoFactory.GetRepoForTenant(tenantName))
                {
                    // commit: true asks the repository to persist the new configuration as part of
                    // this call; no event is raised for custom configurations.
                    repo.AddCustomReportConfiguration(reportConfigData, commit: true);
                }
            }
            catch (Exception ex)
            {
                LANDETRO.Common.Utilities.Logger.Error("AddReportConfiguration: {0}", CAT, ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Same contract as the add method: argument errors throw, storage errors are logged and
        /// rethrown.
        /// </summary>
        public void UpdateCustomReportConfiguration(CustomReportConfigData newData, string tenantName)
        {
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.TenantNameNotSpecified);
            }
            if (newData == null)
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.ReportConfigDataNullException);
            }

            try
            {
                using (ReportingLocalDbRepo repo = RepoFactory.GetRepoForTenant(tenantName))
                {
                    // No commit argument is passed here, unlike the add path; whether and when the
                    // change is persisted is left to the repository method.
                    repo.UpdateCustomReportConfig(newData);
                }
            }
            catch (Exception ex)
            {
                LANDETRO.Common.Utilities.Logger.Error("UpdateReportConfiguration: {0}", CAT, ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Unlike add and update, there is no try block, so repository failures reach the caller
        /// without being logged here; an empty guid is reported as ReportUnknownGuid.
        /// </summary>
        public void DeleteCustomReportConfiguration(string reportConfigGuid, string tenantName)
        {
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.TenantNameNotSpecified);
            }
            if (string.IsNullOrEmpty(reportConfigGuid))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.ReportUnknownGuid);
            }

            using (ReportingLocalDbRepo repo = RepoFactory.GetRepoForTenant(tenantName))
            {
                repo.DeleteCustomReportConfiguration(reportConfigGuid);
            }
        }

        /// <summary>
        /// Returns null when the repository finds nothing for the guid; otherwise the returned
        /// object has its ReportConfiguration.TenantName set to the tenant it was read from.
        /// </summary>
        public CustomReportConfigData GetCustomReportConfiguration(string reportConfigGuid, string tenantName)
        {
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.TenantNameNotSpecified);
            }
            if (string.IsNullOrEmpty(reportConfigGuid))
            {
                // An empty guid is reported with the ReportConfigDataNullException error type
                // here, not with a guid-specific one.
                throw new SEPReportingServiceException(ReportingServiceErrorType.ReportConfigDataNullException);
            }

            CustomReportConfigData data = null;

            using (ReportingLocalDbRepo repo = RepoFactory.GetRepoForTenant(tenantName))
            {
                data = repo.GetCustomReportConfiguration(reportConfigGuid);
            }

            if (data != null)
            {
                // Only a found object is stamped; a null result skips this and is returned
                // unchanged.
                data.ReportConfiguration.TenantName = tenantName;
            }

            return data;
        }

        public IEnumerable<CustomReportConfigData> GetCustomReportConfigurations(string tenantName)
        {
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.TenantNameNotSpecified);
            }

            using (ReportingLocalDbRepo repo = RepoFactory.GetRepoForTenant(tenantName))
            {
                // OfType keeps only CustomReportConfigData instances and drops nulls, and ToList
                // runs the query while the repository is still open, before the using block
                // disposes it.
                var configDataList = repo.GetAllCustomReportConfigurationData().OfType<CustomReportConfigData>().ToList();
                // Stamps the tenant onto every item of the list and returns that same list.
                return ApplyTenantToConfig(configDataList, tenantName);
            }
        }

        /// <summary>
        /// Validation follows the tenant-first order; an empty report guid is reported as
        /// ReportConfigGuidNotSpecified, and the flag change goes straight to the repository with
        /// no event.
        /// </summary>
        public void SetCustomConfigFavouriteStatus(string tenantName, string reportGuid, bool favStatus)
        {
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.TenantNameNotSpecified);
            }

            if (string.IsNullOrEmpty(reportGuid))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.ReportConfigGuidNotSpecified);
            }

            using (ReportingLocalDbRepo repo = RepoFactory.GetRepoForTenant(tenantName))
            {
                repo.SetCustomConfigFavouriteStatus(reportGuid, favStatus);
            }
        }

        /// <summary>
        /// Same shape as the favourite setter; shareType is passed to the repository without any
        /// check here.
        /// </summary>
        public void SetCustomConfigSharedStatus(string tenantName, string reportGuid, ReportAccessType shareType)
        {
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.TenantNameNotSpecified);
            }

            if (string.IsNullOrEmpty(reportGuid))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.ReportConfigGuidNotSpecified);
            }

            using (ReportingLocalDbRepo repo = RepoFactory.GetRepoForTenant(tenantName))
            {
                repo.SetCustomConfigSharedStatus(reportGuid, shareType);
            }
        }

        #endregion

        #region Schedule Configuration

        /// <summary>
        /// Only the two argument checks throw; everything after them, including the write and the
        /// event handlers, runs inside the try block below.
        /// </summary>
        public void AddReportToSchedule(ScheduledReportConfigData scheduledReportConfigurationData, string tenantName)
        {
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.TenantNameNotSpecified);
            }
            if (scheduledReportConfigurationData == null)
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.ReportConfigDataNullException);
            }

            try
            {
                using (ReportingLocalDbRepo repo = RepoFactory.GetRepoForTenant(tenantName))
                {
                    // commit is true, so the configuration is written before listeners are
                    // notified below.
                    repo.AddScheduleReportConfiguration(scheduledReportConfigurationData, commit: true);
                }

                // Raise report scheduled event to notify other subscribers
                if (ScheduledReportAdded != null)
                {
                    // The guid comes from the configuration's ReportConfiguration, and the full
                    // data is attached through ReportData so subscribers need not read it back.
                    ScheduledReportAdded(this, new ReportingEventArgs(scheduledReportConfigurationData.ReportConfiguration.Guid, tenantName)
                    {
                        ReportData = scheduledReportConfigurationData
                    });
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the caller returns normally; if the
                // write threw, the event above was never raised, and if a handler threw, later
                // handlers of that event were skipped.
                LANDETRO.Common.Utilities.Logger.Error("AddReportScheduleConfiguration: {0}", CAT, ex.ToString());
            }
        }

        /// <summary>
        /// Same flow as AddReportToSchedule: validate, update through the repository, notify, and
        /// log without rethrowing any failure from the update or the handlers.
        /// </summary>
        public void UpdateScheduledReport(ScheduledReportConfigData newData, string tenantName)
        {
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.TenantNameNotSpecified);
            }
            if (newData == null)
            {
                // A null schedule is reported as ReportScheduleDataNullException, while the add
                // path reports ReportConfigDataNullException for the same case.
                throw new SEPReportingServiceException(ReportingServiceErrorType.ReportScheduleDataNullException);
            }

            try
            {
                using (ReportingLocalDbRepo repo = RepoFactory.GetRepoForTenant(tenantName))
                {
                    repo.UpdateScheduledReportConfig(newData);
                }

                // Raise report scheduled event to notify other subscribers
                if (ScheduledReportUpdated != null)
                {
                    // Here the data goes through the three-argument ReportingEventArgs constructor
                    // rather than the ReportData initializer used when adding.
                    ScheduledReportUpdated(this, new ReportingEventArgs(newData.ReportConfiguration.Guid, tenantName, newData));
                }

            }
            catch (Exception ex)
            {
                LANDETRO.Common.Utilities.Logger.Error("UpdateScheduledReport: {0}", CAT, ex.ToString());
            }
        }

        /// <summary>
        /// There is no try block, so a failing delete propagates to the caller and the event below
        /// is not raised.
        /// </summary>
        public void DeleteScheduledReport(string reportScheduleGuid, string tenantName)
        {
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.TenantNameNotSpecified);
            }
            if (string.IsNullOrEmpty(reportScheduleGuid))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.ReportUnknownGuid);
            }

            // delete from db
            using (ReportingLocalDbRepo repo = RepoFactory.GetRepoForTenant(tenantName))
            {
                repo.DeleteScheduleReportConfiguration(reportScheduleGuid);
            }

            // Raise report scheduled event to notify other subscribers
            if (ScheduledReportDeleted != null)
            {
                // Raised outside any try block, so an exception thrown by a subscriber reaches the
                // caller of DeleteScheduledReport even though the row is already deleted.
                ScheduledReportDeleted(this, new ReportingEventArgs(reportScheduleGuid, tenantName));
            }
        }

        /// <summary>
        /// Mirrors GetCustomReportConfiguration: null when not found, otherwise the result carries
        /// the requested tenant name.
        /// </summary>
        public ScheduledReportConfigData GetScheduledReport(string reportScheduleGuid, string tenantName)
        {
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.TenantNameNotSpecified);
            }
            if (string.IsNullOrEmpty(reportScheduleGuid))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.ReportUnknownGuid);
            }

            ScheduledReportConfigData data = null;

            using (ReportingLocalDbRepo repo = RepoFactory.GetRepoForTenant(tenantName))
            {
                data = repo.GetScheduledReportConfiguration(reportScheduleGuid);
            }

            if (data != null)
                data.ReportConfiguration.TenantName = tenantName;

            return data;
        }

        public IEnumerable<ScheduledReportConfigData> GetAllReportScheduleConfigurations(string tenantName)
        {
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.TenantNameNotSpecified);
            }

            using (ReportingLocalDbRepo repo = RepoFactory.GetRepoForTenant(tenantName))
            {
                // ToList runs the repository query before the repository is disposed; the list is
                // then stamped with the tenant name.
                var configDataList = repo.GetAllScheduledReportConfigurationData().ToList();
                return ApplyTenantToConfig(configDataList, tenantName);
            }

        }

        public IEnumerable<ScheduledReportConfigData> GetAllReportScheduleConfigurationsByType(int reportTypeId, string tenantName)
        {
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.TenantNameNotSpecified);
            }

            using (ReportingLocalDbRepo repo = RepoFactory.GetRepoForTenant(tenantName))
            {
                // The repository returns configurations of the given type, and OfType keeps only
                // the ScheduledReportConfigData instances among them, dropping other kinds and
                // nulls.
                var configurations = repo.GetCustomReportConfigurationsByType(reportTypeId).OfType<ScheduledReportConfigData>().ToList();
                return ApplyTenantToConfig(configurations, tenantName);
            }
        }

        public IEnumerable<ScheduledReportConfigData> GetAllReportSchedulesByOccurrence(ReportOccurrence reportOccurrence, string tenantName)
        {
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.TenantNameNotSpecified);
            }

            using (ReportingLocalDbRepo repo = RepoFactory.GetRepoForTenant(tenantName))
            {
                // All configurations are loaded and the scheduled ones are filtered by occurrence
                // in memory; for example, asking for one occurrence value returns only schedules
                // whose ReportOccurrence equals it, and an empty list when none match.
                var scheduledReports = repo.GetAllCustomReportConfigurationData().OfType<ScheduledReportConfigData>().Where(scheduledReport => scheduledReport.ReportOccurrence == reportOccurrence).ToList();
                return ApplyTenantToConfig(scheduledReports, tenantName);
            }
        }

        #endregion

        #region Report

        /// <summary>
        /// No try block and no event; repository failures propagate unlogged.
        /// </summary>
        public void DeleteReport(string reportGuid, string tenantName)
        {
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.TenantNameNotSpecified);
            }
            if (string.IsNullOrEmpty(reportGuid))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.ReportGuidNotSpecified);
            }

            using (ReportingLocalDbRepo repo = RepoFactory.GetRepoForTenant(tenantName))
            {
                repo.DeleteReport(reportGuid);
            }
        }

        /// <summary>
        /// Follows the scheduled-add pattern: argument checks throw, but repository and handler
        /// failures are logged and not rethrown.
        /// </summary>
        public void AddReport(Report report, string tenantName)
        {
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.TenantNameNotSpecified);
            }
            if (report == null)
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.ReportNullException);
            }

            try
            {
                using (ReportingLocalDbRepo repo = RepoFactory.GetRepoForTenant(tenantName))
                {
                    // Stored with commit: true, so the ReportAdded event below is raised only
                    // after the write returned without throwing.
                    repo.AddReport(report, commit: true);
                }

                // Raise report added event to notify other subscribers
                if (ReportAdded != null)
                {
                    // A subscriber exception here is caught by the block below and logged, so the
                    // caller never sees it.
                    ReportAdded(this, new ReportingEventArgs(report.Guid, tenantName));
                }
            }
            catch (Exception ex)
            {
                LANDETRO.Common.Utilities.Logger.Error("AddReport: {0}", CAT, ex.ToString());
            }
        }

        public IEnumerable<Report> GetReports(DateTime startDate, DateTime endDate, string tenantName)
        {
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.TenantNameNotSpecified);
            }
            // The range is checked before any repository is opened, so an invalid range never
            // touches storage.
            ValidateDateRange(startDate, endDate);

            IEnumerable<Report> resultSet = new List<Report>();

            using (ReportingLocalDbRepo repo = RepoFactory.GetRepoForTenant(tenantName))
            {
                // The repository result replaces the empty list, which is only the value used if
                // this assignment is never reached.
                resultSet = repo.GetAllReportsByDate(startDate, endDate);
            }

            // The loop runs over the sequence returned by the repository after the using block has
            // ended and sets each report's tenant name.
            foreach (var report in resultSet)
            {
                report.ReportConfiguration.TenantName = tenantName;
            }

            return resultSet;
        }

        public IEnumerable<Report> GetReportsByType(DateTime startDate, DateTime endDate, int reportTypeId, string tenantName)
        {
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.TenantNameNotSpecified);
            }
            ValidateDateRange(startDate, endDate);

            using (ReportingLocalDbRepo repo = RepoFactory.GetRepoForTenant(tenantName))
            {
                // The result is returned as the repository gives it; unlike GetReports, no tenant
                // name is stamped onto the reports.
                return repo.GetAllReportsByDateOfType(startDate, endDate, reportTypeId);
            }
        }

        /// <summary>
        /// Checks the guid before the tenant, the reverse of the other methods, so a call with both
        /// empty reports ReportGuidNotSpecified.
        /// </summary>
        public Report GetReportByGuid(string reportGuid, string tenantName)
        {
            if (string.IsNullOrEmpty(reportGuid))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.ReportGuidNotSpecified);
            }
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.TenantNameNotSpecified);
            }

            using (ReportingLocalDbRepo repo = RepoFactory.GetRepoForTenant(tenantName))
            {
                // Returns the repository result unchanged, without setting the tenant name.
                return repo.FindReport(reportGuid);
            }
        }

        #endregion

        #region Statistics

        /// <summary>
        /// Date-bounded overload; the range is validated first, and start equal to end is accepted.
        /// </summary>
        public int GetReportGeneratedCount(string tenantName, bool sharedOnly, DateTime startDate, DateTime endDate)
        {
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.TenantNameNotSpecified);
            }
            ValidateDateRange(startDate, endDate);

            using (ReportingLocalDbRepo repo = RepoFactory.GetRepoForTenant(tenantName))
            {
                return repo.GetReportGeneratedCount(sharedOnly, startDate, endDate);
            }
        }

        /// <summary>
        /// The favouriteOnly flag is passed straight to the repository, which decides what it
        /// filters.
        /// </summary>
        public int GetCustomReportConfigurationCount(string tenantName, bool favouriteOnly)
        {
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.TenantNameNotSpecified);
            }

            using (ReportingLocalDbRepo repo = RepoFactory.GetRepoForTenant(tenantName))
            {
                return repo.GetCustomReportConfigurationCount(favouriteOnly);
            }
        }

        public int GetReportScheduleConfigurationCount(string tenantName, bool favouriteOnly)
        {
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.TenantNameNotSpecified);
            }

            using (ReportingLocalDbRepo repo = RepoFactory.GetRepoForTenant(tenantName))
            {
                return repo.GetReportScheduleConfigurationCount(favouriteOnly);
            }
        }

        /// <summary>
        /// Overload with no date range, so no date validation is done.
        /// </summary>
        public int GetReportGeneratedCount(string tenantName, bool sharedOnly)
        {
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.TenantNameNotSpecified);
            }

            using (ReportingLocalDbRepo repo = RepoFactory.GetRepoForTenant(tenantName))
            {
                return repo.GetReportGeneratedCount(sharedOnly);
            }
        }

        /// <summary>
        /// userGuid is not checked here and goes to the repository as given, which differs from the
        /// per-user list methods below.
        /// </summary>
        public Dictionary<ReportConfigurationTypes, int> GetReportCountsForUser(string tenantName, string userGuid)
        {
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.TenantNameNotSpecified);
            }

            // Filled with five fixed keys; each key is added once, so Add never meets a duplicate.
            var result = new Dictionary<ReportConfigurationTypes, int>();

            using (ReportingLocalDbRepo repo = RepoFactory.GetRepoForTenant(tenantName))
            {
                // Get report counts per configuration type
                result.Add(ReportConfigurationTypes.Custom, repo.GetCustomReportCountForUser(tenantName, userGuid));
                // All five counts come from the same open repository, so they are read in one
                // scope before it is disposed.
                result.Add(ReportConfigurationTypes.Favourite, repo.GetFavouriteReportCountForUser(tenantName, userGuid));
                result.Add(ReportConfigurationTypes.Generated, repo.GetGeneratedReportCountForUser(tenantName, userGuid));
                result.Add(ReportConfigurationTypes.Scheduled, repo.GetScheduledReportCountForUser(tenantName, userGuid));
                result.Add(ReportConfigurationTypes.Shared, repo.GetSharedReportCountForUser(tenantName, userGuid));
            }

            return result;
        }

        /// <summary>
        /// Only userGuid is validated; tenantName is not checked here and is passed to RepoFactory
        /// and the repository as given.
        /// </summary>
        public IEnumerable<Report> GetAllGeneratedReportsForUser(string tenantName, string userGuid)
        {
            if (string.IsNullOrEmpty(userGuid))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.NullOrEmptyUserGuid);
            }

            LANDETRO.Common.Utilities.Logger.Info("Retrieving all generated report count for user {0}...", CAT, userGuid);

            using (ReportingLocalDbRepo repo = RepoFactory.GetRepoForTenant(tenantName))
            {
                // The sequence is returned from inside the using block, so the repository is
                // disposed as soon as this call returns.
                return repo.GetAllGeneratedReportsForUser(tenantName, userGuid);
            }
        }

        /// <summary>
        /// Same pattern as the generated-reports lookup: userGuid checked, tenantName passed
        /// through unchecked.
        /// </summary>
        public IEnumerable<ScheduledReportConfigData> GetAllScheduleConfigsForUser(string tenantName, string userGuid)
        {
            if (string.IsNullOrEmpty(userGuid))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.NullOrEmptyUserGuid);
            }

            LANDETRO.Common.Utilities.Logger.Info("Retrieving all scheduled report count for user {0}...", CAT, userGuid);

            using (ReportingLocalDbRepo repo = RepoFactory.GetRepoForTenant(tenantName))
            {
                return repo.GetAllScheduleConfigsForUser(tenantName, userGuid);
            }
        }

        /// <summary>
        /// Same pattern: validate the user guid, log, and return the repository's sequence
        /// directly.
        /// </summary>
        public IEnumerable<Report> GetAllSharedReportsForUser(string tenantName, string userGuid)
        {
            if (string.IsNullOrEmpty(userGuid))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.NullOrEmptyUserGuid);
            }

            LANDETRO.Common.Utilities.Logger.Info("Retrieving all shared report count for user {0}...", CAT, userGuid);

            using (ReportingLocalDbRepo repo = RepoFactory.GetRepoForTenant(tenantName))
            {
                return repo.GetAllSharedReportsForUser(tenantName, userGuid);
            }
        }

        /// <summary>
        /// Same pattern for the user's custom configurations; no tenant name is stamped on the
        /// returned items.
        /// </summary>
        public IEnumerable<CustomReportConfigData> GetAllCustomReportConfigsForUser(string tenantName, string userGuid)
        {
            if (string.IsNullOrEmpty(userGuid))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.NullOrEmptyUserGuid);
            }

            LANDETRO.Common.Utilities.Logger.Info("Retrieving all custom report count for user {0}...", CAT, userGuid);

            using (ReportingLocalDbRepo repo = RepoFactory.GetRepoForTenant(tenantName))
            {
                return repo.GetAllCustomReportConfigsForUser(tenantName, userGuid);
            }
        }

        /// <summary>
        /// Same pattern for the user's favourite configurations.
        /// </summary>
        public IEnumerable<CustomReportConfigData> GetAllFavouriteReportConfigsForUser(string tenantName, string userGuid)
        {
            if (string.IsNullOrEmpty(userGuid))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.NullOrEmptyUserGuid);
            }

            LANDETRO.Common.Utilities.Logger.Info("Retrieving all favourite report count for user {0}...", CAT, userGuid);

            using (ReportingLocalDbRepo repo = RepoFactory.GetRepoForTenant(tenantName))
            {
                return repo.GetAllFavouriteReportConfigsForUser(tenantName, userGuid);
            }
        }

        #endregion

        #region Utilities

        /// <summary>
        /// Only a start strictly after the end fails; for example, a start of the 10th with an end
        /// of the 10th passes, while a start of the 11th with an end of the 10th throws
        /// InvalidDateRangeException.
        /// </summary>
        private static void ValidateDateRange(DateTime startDate, DateTime endDate)
        {
            if (startDate > endDate)
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.InvalidDateRangeException);
            }
        }

        /// <summary>
        /// Mutates each item in place and returns the same sequence object; callers pass
        /// materialised lists, so the items the caller enumerates are the ones that were stamped.
        /// For example, a list of three configurations read for tenant A comes back as the same
        /// three objects, each naming tenant A.
        /// </summary>
        private static IEnumerable<CustomReportConfigData> ApplyTenantToConfig(IEnumerable<CustomReportConfigData> customReportConfigs, string tenantName)
        {
            foreach (var data in customReportConfigs)
            {
                data.ReportConfiguration.TenantName = tenantName;
            }
            return customReportConfigs;
        }

        /// <summary>
        /// Overload for scheduled configurations with the same in-place stamping and same-object
        /// return as the custom overload above.
        /// </summary>
        private static IEnumerable<ScheduledReportConfigData> ApplyTenantToConfig(IEnumerable<ScheduledReportConfigData> reportConfigurations, string tenantName)
        {
            foreach (var config in reportConfigurations)
            {
                config.ReportConfiguration.TenantName = tenantName;
            }
            return reportConfigurations;
        }

        #endregion
    }
}
