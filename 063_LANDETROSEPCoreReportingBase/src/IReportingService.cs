using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.WCF.Base;
using System.Threading.Tasks;

namespace LANDETRO.SEP.Core.Reporting.Base
{
    /// <summary>
    /// Reporting Service interface, for WCF callback.
    /// This interface contains the Service Contract functionality for the Reporting Service
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IReportingCallback), SessionMode = SessionMode.Required)]
    public interface IReportingService: IServiceBase, IPublisher
    {
        #region Report generation related methods

        /// <summary>
        /// Generates a report using the supplied configuration
        /// </summary>
        /// <param name="tenantName">Name of the tenant</param>
        /// <param name="configurationData">The report configuration to use</param>
        /// <remarks>
        /// The returned report stream is open and that callers are responsible of disposing it.
        /// </remarks>
        /// <returns>
        /// The generated report
        /// </returns>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        [FaultContract(typeof(SEPReportingServiceException))]
        Task<GenerateReportResult> GenerateReport(string tenantName, ReportConfigData configurationData);

        #endregion
        #region Report Schedule related methods

        /// <summary>
        /// Add report schedule configuration
        /// </summary>
        /// <param name="tenantName">Name of tenant</param>
        /// <param name="scheduledReportConfigData">schedule report configuration</param>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        [FaultContract(typeof(SEPReportingServiceException))]
        void AddReportScheduleConfiguration(string tenantName, ScheduledReportConfigData scheduledReportConfigData);

        /// <summary>
        /// Update report schedule configuration
        /// </summary>
        /// <param name="tenantName">Name of tenant</param>
        /// <param name="newScheduledConfigData">new schedule report configuration data</param>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        [FaultContract(typeof(SEPReportingServiceException))]
        void UpdateReportScheduleConfiguration(string tenantName, ScheduledReportConfigData newScheduledConfigData);

        /// <summary>
        /// Delete report schedule configuration from database.
        /// </summary>
        /// <param name="tenantName">Name of tenant</param>
        /// <param name="reportScheduleGuid">guid of report schedule configuration</param>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        [FaultContract(typeof(SEPReportingServiceException))]
        void DeleteReportScheduleConfiguration(string tenantName, string reportScheduleGuid);

        /// <summary>
        /// Get schedule report configuration.
        /// </summary>
        /// <param name="tenantName">Name of tenant</param>
        /// <param name="reportScheduleGuid">Guid of report schedule configuration</param>
        /// <returns>Schedule report configuration data</returns>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        [FaultContract(typeof(SEPReportingServiceException))]
        ScheduledReportConfigData GetReportScheduleConfiguration(string tenantName, string reportScheduleGuid);

        /// <summary>
        /// Get all report schedule configurations.
        /// </summary>
        /// <param name="tenantName">Name of tenant</param>
        /// <returns>list of report schedule configuration</returns>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        [FaultContract(typeof(SEPReportingServiceException))]
        IEnumerable<ScheduledReportConfigData> GetAllReportScheduleConfigurations(string tenantName);

        /// <summary>
        /// Get all the report schedule configurations by report type.
        /// </summary>
        /// <param name="tenantName">Name of tenant</param>
        /// <param name="reportTypeId">Selected report type</param>
        /// <returns>list of report schedule configuration</returns>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        [FaultContract(typeof(SEPReportingServiceException))]
        IEnumerable<ScheduledReportConfigData> GetAllReportScheduleConfigurationsByType(string tenantName, int reportTypeId);

        /// <summary>
        /// Get all the report schedule configurations by occurrence.
        /// </summary>
        /// <param name="tenantName">Name of tenant</param>
        /// <param name="reportOccurrence">Selected occurrence</param>
        /// <returns>list of report schedule configuration</returns>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        [FaultContract(typeof(SEPReportingServiceException))]
        IEnumerable<ScheduledReportConfigData> GetAllReportScheduleConfigurationsByOccurrence(string tenantName, ReportOccurrence reportOccurrence);
        #endregion
        #region Custom Report Configuration

        /// <summary>
        /// Adds report custom configuration.
        /// </summary>
        /// <param name="tenantName">Tenant name</param>
        /// <param name="reportConfigData">Report configuration</param>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        [FaultContract(typeof(SEPReportingServiceException))]
        void AddCustomReportConfiguration(string tenantName, CustomReportConfigData reportConfigData);

        /// <summary>
        /// Updates report custom configuration.
        /// </summary>
        /// <param name="tenantName">Tenant name</param>
        /// <param name="reportConfigData">Report configuration</param>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        [FaultContract(typeof(SEPReportingServiceException))]
        void UpdateCustomReportConfiguration(string tenantName, CustomReportConfigData reportConfigData);

        /// <summary>
        /// Deletes report custom configuration.
        /// </summary>
        /// <param name="tenantName">Tenant name</param>
        /// <param name="reportConfigGuid">Report report configuration guid</param>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        [FaultContract(typeof(SEPReportingServiceException))]
        void DeleteCustomReportConfiguration(string tenantName, string reportConfigGuid);

        /// <summary>
        /// Gets report custom configuration.
        /// </summary>
        /// <param name="tenantName">Tenant name</param>
        /// <param name="reportConfigurationGuid">Report configuration guid</param>
        /// <returns>Custom report configuration</returns>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        [FaultContract(typeof(SEPReportingServiceException))]
        CustomReportConfigData GetCustomReportConfiguration(string tenantName, string reportConfigurationGuid);

        /// <summary>
        /// Gets all report custom configurations.
        /// </summary>
        /// <param name="tenantName">Tenant name</param>
        /// <returns>list of report custom configurations</returns>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        [FaultContract(typeof(SEPReportingServiceException))]
        IEnumerable<CustomReportConfigData> GetCustomReportConfigurations(string tenantName);

        /// <summary>
        /// Sets the favourite status of the report configuration.
        /// </summary>
        /// <param name="tenantName">Name of the tenant</param>
        /// <param name="reportGuid">GUID of the report shared</param>
        /// <param name="favStatus">MARK/UNMARK the report as favourite</param>        
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        [FaultContract(typeof(SEPReportingServiceException))]
        void SetCustomConfigFavouriteStatus(string tenantName, string reportGuid, bool favStatus);
        
        /// <summary>
        /// Sets the shared status of the report configuration.
        /// </summary>
        /// <param name="tenantName">Name of the tenant</param>
        /// <param name="reportGuid">GUID of the report shared</param>
        /// <param name="sharedType">Sets the shared status of the report (Private, Public, Shared)</param>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        [FaultContract(typeof(SEPReportingServiceException))]
        void SetCustomConfigSharedStatus(string tenantName, string reportGuid, ReportAccessType sharedType);

        /// <summary>
        /// Deletes a report
        /// </summary>
        /// <param name="tenantName">Name of the tenant</param>
        /// <param name="reportGuid">Report Guid</param>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        [FaultContract(typeof(SEPReportingServiceException))]
        void DeleteReport(string tenantName, string reportGuid);

        #endregion

        #region Query operations

        /// <summary>
        /// Gets the reports for the time span
        /// </summary>
        /// <param name="tenantName">Name of the tenant</param>
        /// <param name="startDate">Start date</param>
        /// <param name="endDate">End date</param>
        /// <returns>The matching reports</returns>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        [FaultContract(typeof(SEPReportingServiceException))]
        IEnumerable<Report> GetReports(string tenantName, DateTime startDate, DateTime endDate);

        /// <summary>
        /// Gets the reports for the time span
        /// </summary>
        /// <param name="tenantName">Name of the tenant</param>
        /// <param name="startDate">Start date</param>
        /// <param name="endDate">End date</param>
        /// <param name="reportTypeId">The report type id.</param>
        /// <returns>The matching reports</returns>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        [FaultContract(typeof(SEPReportingServiceException))]
        IEnumerable<Report> GetReportsByType(string tenantName, DateTime startDate, DateTime endDate, int reportTypeId);

        /// <summary>
        /// Gets the specified report info.
        /// </summary>
        /// <param name="tenantName">Name of the tenant</param>
        /// <param name="reportGuid">The unique id of the report</param>
        /// <returns>The report info</returns>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        [FaultContract(typeof(SEPReportingServiceException))]
        ReportInfo GetReportInfo(string tenantName, string reportGuid);

        /// <summary>
        /// Gets the specified report.
        /// </summary>
        /// <param name="tenantName">Name of the tenant</param>
        /// <param name="reportGuid">The unique id of the report</param>
        /// <returns>The report</returns>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        [FaultContract(typeof(SEPReportingServiceException))]
        Report GetReport(string tenantName, string reportGuid);
        #endregion

        #region Dashboard Query operations
       /// <summary>
        /// Gets the Dictionary of report type and the number of reports in the database
        /// </summary>
        /// <param name="tenantName">Name of the tenant</param>
        /// <returns>Dictionary containing report count for all the report types created and available in the database</returns>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        [FaultContract(typeof(SEPReportingServiceException))]
        Dictionary<ReportConfigurationTypes, int> GetReportCountsForUser(string tenantName);

        /// <summary>
        /// Gets the number of report schedule configurations in the database
        /// </summary>
        /// <param name="tenant">Name of tenant</param>
        /// <param name="favouriteOnly">return only the favourites count</param>
        /// <returns>The number of report schedule configurations in the database</returns>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        [FaultContract(typeof(SEPReportingServiceException))]
        int GetReportScheduleConfigurationCount(string tenant, bool favouriteOnly);

        /// <summary>
        /// Gets the number of reports for current user in the database
        /// </summary>
        /// <param name="tenantName">Name of the tenant</param>
        /// <param name="sharedOnly">set to true to return only shared reports</param>
        /// <returns>The number of reports for the current user in database</returns>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        [FaultContract(typeof(SEPReportingServiceException))]
        int GetReportGeneratedCount(string tenantName, bool sharedOnly);

        /// <summary>
        /// Gets the number of reports for the current user in the database for the given date period
        /// </summary>
        /// <param name="tenantName">Name of the tenant</param>
        /// <param name="sharedOnly">set to true to return only shared reports</param>
        /// <param name="startDate">Start date</param>
        /// <param name="endDate">End date</param>
        /// <returns>The number of reports for the current user in database for the given date period</returns>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        [FaultContract(typeof(SEPReportingServiceException))]
        int GetReportGeneratedCountForDatePeriod(string tenantName, bool sharedOnly, DateTime startDate, DateTime endDate);

        /// <summary>
        /// Gets full list of report data for current user in the recent activity/reports database table
        /// </summary>
        /// <param name="tenantName">Name of the tenant</param>
        /// <returns>List of all generated reports</returns>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        [FaultContract(typeof(SEPReportingServiceException))]
        IEnumerable<Report> GetAllGeneratedReportsForUser(string tenantName);

        /// <summary>
        /// Gets full list of report data for current user in the 'schedule configuration' database table
        /// </summary>
        /// <param name="tenantName">Name of the tenant</param>
        /// <returns>List of all schedule configurations</returns>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        [FaultContract(typeof(SEPReportingServiceException))]
        IEnumerable<ScheduledReportConfigData> GetAllScheduleConfigsForUser(string tenantName);

        /// <summary>
        /// Gets list of all reports shared by all users from reports database table
        /// </summary>
        /// <param name="tenantName">Name of the tenant</param>
        /// <returns>List of all reports shared</returns>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        [FaultContract(typeof(SEPReportingServiceException))]
        IEnumerable<Report> GetAllSharedReportsForUser(string tenantName);

        /// <summary>
        /// Gets list of all custom reports configurations created by the current user from report configuration database table
        /// </summary>
        /// <param name="tenantName">Name of the tenant</param>
        /// <returns>List of all custom reports configurations</returns>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        [FaultContract(typeof(SEPReportingServiceException))]
        IEnumerable<CustomReportConfigData> GetAllCustomReportConfigsForUser(string tenantName);

        /// <summary>
        /// Gets list of all custom reports configurations marked as favourite by current user from report configuration database table
        /// </summary>
        /// <param name="tenantName">Name of the tenant</param>
        /// <returns>List of all custom reports configuraions</returns>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        [FaultContract(typeof(SEPReportingServiceException))]
        IEnumerable<CustomReportConfigData> GetAllFavouriteReportConfigsForUser(string tenantName);

        #endregion
    }
}
