/*
 * Implements three WCF services that a report scheduler under test calls. The reporting service
 * hands out schedules from the static Schedules list, filtered by tenant, and appends each
 * schedule written back to Updates. The job engine appends each report request to Requests and
 * returns a ticket numbered by arrival. Provisioning lists a single tenant, SchedulerTests.Tenant,
 * after first failing as many times as Failures says. State lives in static members because the
 * hosted service instances are not the test's own objects, so a test sets and reads that state
 * directly. Any other member throws NotSupportedException, so an unplanned call fails instead of
 * quietly returning empty data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.PEU.API;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Provisioning.Base;
using LANDETRO.SEP.WCF.Base;

namespace Reporting.Tests
{
    /// <summary>
    /// The reporting service as the report scheduler sees it: the saved schedules, and the schedules it
    /// writes back after a run.
    /// </summary>
    public class SchedulerReportingService : SEPDuplexBase<IReportingCallback>, IReportingService
    {
        /// <summary>
        /// Nothing in this file adds to the list. GetAllReportScheduleConfigurations only reads it,
        /// by tenant.
        /// </summary>
        public static readonly List<ScheduledReportConfigData> Schedules = new List<ScheduledReportConfigData>();

        /// <summary>
        /// Grows by one for each write-back, in order of arrival, and is never read or cleared in
        /// this file.
        /// </summary>
        public static readonly List<ScheduledReportConfigData> Updates = new List<ScheduledReportConfigData>();

        public Task<GenerateReportResult> GenerateReport(string tenantName, ReportConfigData configurationData)
        {
            // The scheduler's requests are checked on SchedulerJobEngine.GenerateReport, so
            // reaching this one throws.
            throw new NotSupportedException();
        }

        public void AddReportScheduleConfiguration(string tenantName, ScheduledReportConfigData scheduledReportConfigData)
        {
            throw new NotSupportedException();
        }

        public void UpdateReportScheduleConfiguration(string tenantName, ScheduledReportConfigData newScheduledConfigData)
        {
            // Taking a lock on the list keeps two write-backs that arrive together from corrupting
            // it.
            lock (Updates) { Updates.Add(newScheduledConfigData); }
        }

        public void DeleteReportScheduleConfiguration(string tenantName, string reportScheduleGuid)
        {
            throw new NotSupportedException();
        }

        public ScheduledReportConfigData GetReportScheduleConfiguration(string tenantName, string reportScheduleGuid)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<ScheduledReportConfigData> GetAllReportScheduleConfigurations(string tenantName)
        {
            // Filters on the report configuration's TenantName, so a schedule saved for another
            // tenant is never returned. ToList hands back a snapshot, so the caller's enumeration
            // is not affected by later changes to Schedules.
            return Schedules.Where(s => s.ReportConfiguration.TenantName == tenantName).ToList();
        }

        public IEnumerable<ScheduledReportConfigData> GetAllReportScheduleConfigurationsByType(string tenantName, int reportTypeId)
        {
            // Only the tenant-wide listing is answered. Listing by type or by occurrence throws,
            // so any use of them shows up as a failure.
            throw new NotSupportedException();
        }

        public IEnumerable<ScheduledReportConfigData> GetAllReportScheduleConfigurationsByOccurrence(string tenantName, ReportOccurrence reportOccurrence)
        {
            throw new NotSupportedException();
        }

        public void AddCustomReportConfiguration(string tenantName, CustomReportConfigData reportConfigData)
        {
            throw new NotSupportedException();
        }

        public void UpdateCustomReportConfiguration(string tenantName, CustomReportConfigData reportConfigData)
        {
            throw new NotSupportedException();
        }

        public void DeleteCustomReportConfiguration(string tenantName, string reportConfigGuid)
        {
            throw new NotSupportedException();
        }

        public CustomReportConfigData GetCustomReportConfiguration(string tenantName, string reportConfigurationGuid)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<CustomReportConfigData> GetCustomReportConfigurations(string tenantName)
        {
            throw new NotSupportedException();
        }

        public void SetCustomConfigFavouriteStatus(string tenantName, string reportGuid, bool favStatus)
        {
            throw new NotSupportedException();
        }

        public void SetCustomConfigSharedStatus(string tenantName, string reportGuid, ReportAccessType sharedType)
        {
            throw new NotSupportedException();
        }

        public void DeleteReport(string tenantName, string reportGuid)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<Report> GetReports(string tenantName, DateTime startDate, DateTime endDate)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<Report> GetReportsByType(string tenantName, DateTime startDate, DateTime endDate, int reportTypeId)
        {
            throw new NotSupportedException();
        }

        public ReportInfo GetReportInfo(string tenantName, string reportGuid)
        {
            // Report reads are not part of what the scheduler is checked for here, so this throws
            // like the other listings.
            throw new NotSupportedException();
        }

        public Report GetReport(string tenantName, string reportGuid)
        {
            throw new NotSupportedException();
        }

        public Dictionary<ReportConfigurationTypes, int> GetReportCountsForUser(string tenantName)
        {
            throw new NotSupportedException();
        }

        public int GetReportScheduleConfigurationCount(string tenant, bool favouriteOnly)
        {
            throw new NotSupportedException();
        }

        public int GetReportGeneratedCount(string tenantName, bool sharedOnly)
        {
            throw new NotSupportedException();
        }

        public int GetReportGeneratedCountForDatePeriod(string tenantName, bool sharedOnly, DateTime startDate, DateTime endDate)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<Report> GetAllGeneratedReportsForUser(string tenantName)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<ScheduledReportConfigData> GetAllScheduleConfigsForUser(string tenantName)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<Report> GetAllSharedReportsForUser(string tenantName)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<CustomReportConfigData> GetAllCustomReportConfigsForUser(string tenantName)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<CustomReportConfigData> GetAllFavouriteReportConfigsForUser(string tenantName)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// The job engine's reporting contract: records the reports asked for.
    /// </summary>
    public class SchedulerJobEngine : WCFServiceBase, IReporting
    {
        /// <summary>
        /// Each entry pairs the tenant name with the configuration exactly as the caller passed it,
        /// in order of arrival.
        /// </summary>
        public static readonly List<Tuple<string, ReportConfigData>> Requests = new List<Tuple<string, ReportConfigData>>();

        public void DeleteReport(string tenantName, string reportGuid)
        {
            // Only GenerateReport is answered on this contract. Every other member throws.
            throw new NotSupportedException();
        }

        public IEnumerable<Report> GetReports(string tenantName, DateTime startDate, DateTime endDate)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<Report> GetReportsByType(string tenantName, DateTime startDate, DateTime endDate, int reportTypeId)
        {
            throw new NotSupportedException();
        }

        public ReportInfo GetReportInfo(string tenantName, string reportGuid)
        {
            throw new NotSupportedException();
        }

        public Report GetReport(string tenantName, string reportGuid)
        {
            throw new NotSupportedException();
        }

        public void AddReportScheduleConfiguration(string tenantName, ScheduledReportConfigData scheduledReportConfigData)
        {
            throw new NotSupportedException();
        }

        public void UpdateReportScheduleConfiguration(string tenantName, ScheduledReportConfigData newScheduledConfigData)
        {
            throw new NotSupportedException();
        }

        public void DeleteReportScheduleConfiguration(string tenantName, string reportScheduleGuid)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<ScheduledReportConfigData> GetAllReportScheduleConfigurations(string tenantName)
        {
            // Schedules come from SchedulerReportingService, so listing them here throws.
            throw new NotSupportedException();
        }

        public ScheduledReportConfigData GetReportScheduleConfiguration(string tenantName, string reportScheduleGuid)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<ScheduledReportConfigData> GetAllReportScheduleConfigurationsByType(string tenantName, int reportTypeId)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<ScheduledReportConfigData> GetAllReportScheduleConfigurationsByOccurrence(string tenantName, ReportOccurrence reportOccurrence)
        {
            throw new NotSupportedException();
        }

        public void AddCustomReportConfiguration(string tenantName, CustomReportConfigData reportConfigData)
        {
            throw new NotSupportedException();
        }

        public void UpdateCustomReportConfiguration(string tenantName, CustomReportConfigData reportConfigData)
        {
            throw new NotSupportedException();
        }

        public void DeleteCustomReportConfiguration(string tenantName, string reportConfigGuid)
        {
            throw new NotSupportedException();
        }

        public CustomReportConfigData GetCustomReportConfiguration(string tenantName, string reportConfigurationGuid)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<CustomReportConfigData> GetCustomReportConfigurations(string tenantName)
        {
            throw new NotSupportedException();
        }

        public void SetCustomConfigFavouriteStatus(string tenantName, string reportGuid, bool favStatus)
        {
            throw new NotSupportedException();
        }

        public void SetCustomConfigSharedStatus(string tenantName, string reportGuid, ReportAccessType sharedType)
        {
            throw new NotSupportedException();
        }

        public int GetReportGeneratedCount(string tenantName, bool sharedOnly)
        {
            throw new NotSupportedException();
        }

        public int GetReportScheduleConfigurationCount(string tenantName, bool favouriteOnly)
        {
            throw new NotSupportedException();
        }

        public Dictionary<ReportConfigurationTypes, int> GetReportCounts(string tenantName)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<Report> GetAllGeneratedReportsForUser(string tenantName)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<ScheduledReportConfigData> GetAllScheduleConfigsForUser(string tenantName)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<Report> GetAllSharedReportsForUser(string tenantName)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<CustomReportConfigData> GetAllCustomReportConfigsForUser(string tenantName)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<CustomReportConfigData> GetAllFavouriteReportConfigsForUser(string tenantName)
        {
            throw new NotSupportedException();
        }

        public SEPJobTicket GenerateReport(string tenantName, ReportConfigData configurationData)
        {
            // Taking a lock on the list keeps concurrent requests from corrupting it.
            lock (Requests) { Requests.Add(Tuple.Create(tenantName, configurationData)); }
            // The ticket's id comes from the count read after the add. The first request gets
            // "job-1" and the third gets "job-3".
            return new SEPJobTicket("job-" + Requests.Count, SEPJobType.GenerateReport, tenantName, false);
        }
    }

    /// <summary>
    /// The provisioning service: one tenant.
    /// </summary>
    public class SchedulerProvisioning : WCFServiceBase, IProvisioning
    {
        /// <summary>
        /// How many of the next tenant listings fail, as a provisioning service that is not ready yet.
        /// </summary>
        public static int Failures;

        public bool TenantExists(string tenantName)
        {
            // The scheduler is expected only to list tenant names here. Checking for a tenant
            // throws.
            throw new NotSupportedException();
        }

        public void AddTenant(string tenantName)
        {
            throw new NotSupportedException();
        }

        public void AddTenant(Tenant tenant, string suUserName, string suPassword, bool hostingOnly)
        {
            throw new NotSupportedException();
        }

        public bool EditTenantDisplayName(string tenantName, string newDisplayName)
        {
            throw new NotSupportedException();
        }

        public bool DeleteTenant(string tenantName)
        {
            throw new NotSupportedException();
        }

        public bool DeleteTenant(string tenantName,bool removeDirectoryStructure)
        {
            throw new NotSupportedException();
        }

        public bool IsSingleTenant(out Tenant tenant)
        {
            throw new NotSupportedException();
        }

        public bool IsSingleTenant(out string tenantName)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<string> GetTenantNames()
        {
            // Each call decrements Failures and throws while the result is still zero or more.
            // Starting from 2, the first two calls go to 1 and 0 and throw, and the third goes to
            // -1 and returns. Starting from 0, the first call returns at once. Interlocked keeps
            // concurrent calls from claiming the same failure.
            if (System.Threading.Interlocked.Decrement(ref Failures) >= 0)
            {
                throw new InvalidOperationException("The tenants are not loaded yet.");
            }

            // Returns only one tenant, so the scheduler asks the reporting service for that
            // tenant's schedules alone.
            return new[] { SchedulerTests.Tenant };
        }

        public IEnumerable<Tenant> GetTenants()
        {
            throw new NotSupportedException();
        }

        public Tenant GetTenant(string tenantName)
        {
            throw new NotSupportedException();
        }

        public Tenant GetTenantForKey(string key)
        {
            throw new NotSupportedException();
        }

        public Guid GetSuperUserGroupGuid(string tenantName)
        {
            throw new NotSupportedException();
        }

        public string GetMasterTenantName()
        {
            throw new NotSupportedException();
        }

        public void SwitchToMspEnvironment()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Holds nothing to release. The static Failures count is left as it is.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
