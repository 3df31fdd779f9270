using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.Reporting.Base;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LANDETRO.SEP.Core.PEU.Interfaces
{
    /// <summary>
    /// Contract for report generation, schedules, custom configurations and sharing. Every call
    /// except GenerateReport is scoped by tenant name. It is disposable, so callers must dispose
    /// it.
    /// </summary>
    public interface IReportingFacade : IDisposable
    {
        /// <summary>
        /// Generates the report described by the job and returns the generation result.
        /// </summary>
        Task<GenerateReportResult> GenerateReport(SEPJob job);

        /// <summary>
        /// Schedules are identified by a guid string within the tenant; this method adds a new
        /// schedule configuration.
        /// </summary>
        void AddScheduleReportConfiguration(string tenantName, ScheduledReportConfigData scheduledReportConfigData);

        /// <summary>
        /// Replaces an existing schedule with the new configuration data.
        /// </summary>
        void UpdateReportSchedule(string tenantName, ScheduledReportConfigData newScheduleConfigData);

        /// <summary>
        /// Deletes the schedule with the given guid in this tenant.
        /// </summary>
        void DeleteReportSchedule(string tenantName, string reportScheduleGuid);

        IEnumerable<ScheduledReportConfigData> GetAllReportSchedules(string tenantName);

        ScheduledReportConfigData GetReportSchedule(string tenantName, string reportScheduleGuid);

        /// <summary>
        /// The filter is the numeric report type id.
        /// </summary>
        IEnumerable<ScheduledReportConfigData> GetAllReportSchedulesByType(string tenantName, int reportTypeId);

        /// <summary>
        /// Filters schedules by how often they recur.
        /// </summary>
        IEnumerable<ScheduledReportConfigData> GetAllReportSchedulesByOccurrence(string tenantName, ReportOccurrence reportOccurrence);

        void DeleteReport(string tenantName, string reportGuid);

        /// <summary>
        /// Returns only reports whose dates fall between startDate and endDate.
        /// </summary>
        IEnumerable<Report> GetReports(string tenantName, DateTime startDate, DateTime endDate);

        /// <summary>
        /// Takes the same date range as GetReports and also narrows the results by the numeric
        /// report type id.
        /// </summary>
        IEnumerable<Report> GetReportsByType(string tenantName, DateTime startDate, DateTime endDate, int reportTypeId);

        /// <summary>
        /// Returns the report's metadata, whereas GetReport returns the report itself.
        /// </summary>
        ReportInfo GetReportInfo(string tenantName, string reportGuid);

        Report GetReport(string tenantName, string reportGuid);

        /// <summary>
        /// Custom configurations are kept apart from schedules and have their own add, update and
        /// delete calls.
        /// </summary>
        void AddCustomReportConfiguration(string tenantName, CustomReportConfigData scheduledReportConfigData);

        void UpdateCustomReportConfiguration(string tenantName, CustomReportConfigData reportConfigData);

        void DeleteCustomReportConfiguration(string tenantName, string reportConfigGuid);

        /// <summary>
        /// Gets the custom report configuration.
        /// </summary>
        /// <param name="tenantName">The tenant name</param>
        /// <param name="reportConfigurationGuid">The report configuration guid</param>
        CustomReportConfigData GetCustomReportConfiguration(string tenantName, string reportConfigurationGuid);

        /// <summary>
        /// Return user report configurations
        /// </summary>
        /// <param name="tenantName">The tenant name</param>
        IEnumerable<CustomReportConfigData> GetCustomReportConfigurations(string tenantName);

        /// <summary>
        ///  Returns the report generated count
        /// </summary>
        /// <param name="tenantName">The tenant name</param>
        /// <param name="sharedOnly">Open already shared or all the user report</param>
        /// <returns >Report count</returns>
        int GetReportGeneratedCount(string tenantName, bool sharedOnly);

        /// <summary>
        ///  Returns the favourites report configuration count
        /// </summary>
        /// <param name="tenantName">The tenant</param>
        /// <returns>Report configuration count</returns>

        int GetReportScheduleConfigurationCount(string tenantName, bool favouriteOnly);

        /// <summary>
        /// Returns count of each report type in DB
        /// </summary>
        /// <param name="tenantName">tenant</param>
        Dictionary<ReportConfigurationTypes, int> GetReportCounts(string tenantName);

        /// <summary>
        /// Returns the max available reports(generated) for users from the databse
        /// </summary>
        /// <param name="tenantName">the tenant</param>
        /// <returns>A list of generated reports</returns>
        IEnumerable<Report> GetAllGeneratedReportsForUser(string tenantName);

        /// <summary>
        /// Returns the max available report configurations(scheduled) for users from the databse
        /// </summary>
        /// <param name="tenantName">the tenant</param>
        /// <returns>A list of report configurations</returns>
        IEnumerable<ScheduledReportConfigData> GetAllScheduleConfigsForUser(string tenantName);

        /// <summary>
        /// Returns the max available shared reports for users from the databse
        /// </summary>
        /// <param name="tenantName">the tenant</param>
        /// <returns>A list of shared reports</returns>
        IEnumerable<Report> GetAllSharedReportsForUser(string tenantName);

        /// <summary>
        /// Returns the max available report configurations(custom) for users from the databse
        /// </summary>
        /// <param name="tenantName">the tenant</param>
        /// <returns>A list of report configurations</returns>
        IEnumerable<CustomReportConfigData> GetAllCustomReportConfigsForUser(string tenantName);

        /// <summary>
        /// Returns the max available report configurations(favourite) for users from the databse
        /// </summary>
        /// <param name="tenantName">the tenant</param>
        /// <returns>A list of report configurations</returns>
        IEnumerable<CustomReportConfigData> GetAllFavouriteReportConfigsForUser(string tenantName);

        /// <summary>
        /// Sets or clears the favourite flag on a custom configuration, which in turn affects the
        /// favourite-only counts and lists.
        /// </summary>
        void SetCustomConfigFavouriteStatus(string tenantName, string reportGuid, bool favStatus);

        /// <summary>
        /// Sets who can access a custom configuration; the shared-only queries depend on this
        /// value.
        /// </summary>
        void SetCustomConfigSharedStatus(string tenantName, string reportGuid, ReportAccessType sharedType);
    }
}
