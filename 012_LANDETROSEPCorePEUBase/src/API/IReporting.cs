/*
 * Offers reporting over WCF; every call is scoped by tenantName and may fail with a
 * SEPPEUException fault. Three kinds of data pass through it: generated reports, which are read by
 * GUID or date range and deleted, scheduled report configurations, and custom report
 * configurations, each with add, update, delete and read calls. Counting and per-user listing
 * calls follow. GenerateReport queues a report as a job whose SEPJobTicket can be followed through
 * IJob.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.Reporting.Base;

namespace LANDETRO.SEP.Core.PEU.API
{
    /// <summary>
    /// Service contract of the PEU reporting service: report configurations, schedules and generated reports.
    /// </summary>
    [ServiceContract]
    public interface IReporting
    {
        /// <summary>
        /// This is a request-reply call with no result: a normal return means the service finished
        /// without a fault, and any failure arrives as a SEPPEUException fault. The GUID is a plain
        /// string, so the contract does not check its format.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        void DeleteReport(string tenantName, string reportGuid);

        /// <summary>
        /// The IEnumerable result is enumerated in full when the reply is serialized. The caller
        /// therefore receives a complete collection, which a generated proxy types as an array or
        /// list, not a lazy sequence.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        IEnumerable<Report> GetReports(string tenantName, DateTime startDate, DateTime endDate);

        /// <summary>
        /// reportTypeId is a plain int, so any number crosses the wire, and the contract does not
        /// check it against the known report types.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        IEnumerable<Report> GetReportsByType(string tenantName, DateTime startDate, DateTime endDate, int reportTypeId);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        ReportInfo GetReportInfo(string tenantName, string reportGuid);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        Report GetReport(string tenantName, string reportGuid);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        void AddReportScheduleConfiguration(string tenantName, ScheduledReportConfigData scheduledReportConfigData);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        void UpdateReportScheduleConfiguration(string tenantName, ScheduledReportConfigData newScheduledConfigData);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        void DeleteReportScheduleConfiguration(string tenantName, string reportScheduleGuid);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        IEnumerable<ScheduledReportConfigData> GetAllReportScheduleConfigurations(string tenantName);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        ScheduledReportConfigData GetReportScheduleConfiguration(string tenantName, string reportScheduleGuid);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        IEnumerable<ScheduledReportConfigData> GetAllReportScheduleConfigurationsByType(string tenantName, int reportTypeId);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        IEnumerable<ScheduledReportConfigData> GetAllReportScheduleConfigurationsByOccurrence(string tenantName, ReportOccurrence reportOccurrence);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        void AddCustomReportConfiguration(string tenantName, CustomReportConfigData reportConfigData);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        void UpdateCustomReportConfiguration(string tenantName, CustomReportConfigData reportConfigData);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        void DeleteCustomReportConfiguration(string tenantName, string reportConfigGuid);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        CustomReportConfigData GetCustomReportConfiguration(string tenantName, string reportConfigurationGuid);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        IEnumerable<CustomReportConfigData> GetCustomReportConfigurations(string tenantName);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        void SetCustomConfigFavouriteStatus(string tenantName, string reportGuid, bool favStatus);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        void SetCustomConfigSharedStatus(string tenantName, string reportGuid, ReportAccessType sharedType);

        /// <summary>
        /// The bool sets what is counted: sharedOnly narrows the generated reports to shared ones,
        /// and favouriteOnly in the next call narrows the schedule configurations to favourites.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        int GetReportGeneratedCount(string tenantName, bool sharedOnly);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        int GetReportScheduleConfigurationCount(string tenantName, bool favouriteOnly);

        /// <summary>
        /// Returns the counts keyed by ReportConfigurationTypes rather than as separate calls.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        Dictionary<ReportConfigurationTypes, int> GetReportCounts(string tenantName);

        /// <summary>
        /// The ForUser calls take only tenantName, so the user whose reports and configurations are
        /// meant is not an argument of the message.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        IEnumerable<Report> GetAllGeneratedReportsForUser(string tenantName);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        IEnumerable<ScheduledReportConfigData> GetAllScheduleConfigsForUser(string tenantName);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        IEnumerable<Report> GetAllSharedReportsForUser(string tenantName);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        IEnumerable<CustomReportConfigData> GetAllCustomReportConfigsForUser(string tenantName);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        IEnumerable<CustomReportConfigData> GetAllFavouriteReportConfigsForUser(string tenantName);

        /// <summary>
        /// The other calls answer with data at once, but this one queues the generation as a job
        /// and returns its ticket, which can be followed with IJob.GetJobStatus.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPJobTicket GenerateReport(string tenantName, ReportConfigData configurationData);

    }
}
