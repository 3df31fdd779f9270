using System;

namespace LANDETRO.SEP.Core.Reporting.Base
{
    /// <summary>
    /// Represents the possible error types that the Reporting service can return.
    /// </summary>
    [Serializable]
    public enum ReportingServiceErrorType
    {
        /// <summary>
        /// Zero, so a default or uninitialised value reads as an unknown error. Values up to
        /// InvalidScheduleGuid are explicit; every member after it takes the previous value plus
        /// one, in declaration order. So InvalidReport is 11, AccessDenied 14, NullFilter 21 and
        /// DevicesNotSelected 32. Inserting, removing or reordering a member from InvalidReport
        /// onward changes the numbers of every later member. Any code or stored data that relies on
        /// those numbers would then read a different error. New members belong at the end, or
        /// should be given explicit values, so that existing numbers stay fixed.
        /// </summary>
        UnknownError = 0,

        /// <summary>
        /// Occurs when the request does not contain a valid tenant id
        /// </summary>
        MissingTenantId = 1,

        /// <summary>
        /// Occurs when the supplied start date is invalid
        /// </summary>
        InvalidStartDate = 2,
        /// <summary>
        /// Occurs when the supplied end date is invalid
        /// </summary>
        InvalidEndDate = 3,
        /// <summary>
        /// Occurs when the supplied start and end time span is not valid
        /// </summary>
        InvalidStartEndTimeSpan = 4,
        /// <summary>
        /// Occurs when the supplied report guid is not valid
        /// </summary>
        InvalidReportGuid = 5,
        /// <summary>
        /// Occurs when the supplied report ResolverId is not valid
        /// </summary>
        NoResolverFound = 6,
        /// <summary>
        /// Occurs when the timespan not defined
        /// </summary>
        InvalidTimeSpan = 7,
        /// <summary>
        /// Occurs when the supplied report configuration is not valid
        /// </summary>
        InvalidReportConfiguration = 8,
        /// <summary>
        /// Occurs when the supplied report schedule configuration is not valid
        /// </summary>
        InvalidReportScheduleConfiguration = 9,
        /// <summary>
        /// Occurs when the supplied schedule guid is not valid
        /// </summary>
        InvalidScheduleGuid = 10,
        /// <summary>
        /// Occurs when the supplied report is not valid
        /// </summary>
        InvalidReport,
        /// <summary>
        /// Occurs when the supplied report schedule configuration data is not valid
        /// </summary>
        InvalidScheduleConfigurationData,
        /// <summary>
        /// Occurs when the supplied report stream is not valid
        /// </summary>
        InvalidReportStream,
        /// <summary>
        /// Occurs when access for the requested data is denied
        /// </summary>
        AccessDenied,
        /// <summary>
        /// Occurs when report originator's id is missing
        /// </summary>
        MissingReportOriginatorGuid,
        /// <summary>
        /// Occurs when the client does not send SEP identity to service
        /// </summary>
        SEPIdentityExpected,
        /// <summary>
        /// Occurs when no reports are found
        /// </summary>
        NoReportsFound,
        /// <summary>
        /// Occurs when schedule configuration id is invalid
        /// </summary>
        InvalidScheduleId,
        /// <summary>
        /// Occurs when configuration id is invalid
        /// </summary>
        InvalidConfigGuid,
        /// <summary>
        /// Occurs when originator id is invalid
        /// </summary>
        InvalidOriginatorGuid,
        /// <summary>
        /// Occurs when empty or null filter values are passed
        /// </summary>
        NullFilter,
        /// <summary>
        /// Occurs when no filters are found.
        /// </summary>
        FilterNotFound,
        /// <summary>
        /// Occurs when filter is not created before calling.
        /// </summary>
        MissingFilters,
        /// <summary>
        /// Occurs when Report Decorator is not found.
        /// </summary>
        ReportDecoratorNotFound,
        /// <summary>
        /// Occurs when date range is not valid.
        /// </summary>
        InvalidDateRange,
        /// <summary>
        /// Occurs when the xml configuration file is not found
        /// </summary>
        XmlConfigurationFileNotFound,
        /// <summary>
        /// Occurs when a method is called before calling the authenticate method
        /// </summary>
        Unauthorized,
        /// <summary>
        /// Occurs when casting of a configuration to the given type fails
        /// </summary>
        UnableToCastFilter,
        /// <summary>
        /// Occurs when the user's guid sent from the client is invalid.
        /// </summary>
        MissingUserGuid,
        /// <summary>
        /// Occurs when the service failed to fetch patch status.
        /// </summary>
        UnableToResolvePatchStatus,
        /// <summary>
        /// Occurs when the reporting database is not configured for this service.
        /// </summary>
        ReportingDatabaseNotConfigured,
        /// <summary>
        /// When the supplied devices are empty or null
        /// </summary>
        DevicesNotSelected,
        /// <summary>
        /// Errors the reporting service, its store, its generators and its scheduler raise by name
        /// </summary>
        CastingReportConfigDataFailed,
        ConnectionStringFailed,
        CreateReportObjectFailed,
        ERR_MISS_PARAM,
        EmptyIdentity,
        EmptyTenantProvided,
        EndDateAfterStartDate,
        ErrorProcessingSEPIdentity,
        FilterDateOutOfRange,
        GeneralError,
        IdentifierMissingOrInvalid,
        InvalidDateRangeException,
        InvalidFilterType,
        InvalidReportConfigGuid,
        InvalidScheduledReportConfiguration,
        MissingTenant,
        NoDeviceIsSpecified,
        NoPermissionToGenerateReports,
        NullOrEmptyUserGuid,
        ReportConfigDataNullException,
        ReportConfigGuidNotSpecified,
        ReportDataNotGenerated,
        ReportGeneratorFailedInitializingExpectedReportConfigurationNotPassed,
        ReportGuidNotSpecified,
        ReportNullException,
        ReportScheduleDataNullException,
        ReportTypeResolverFailedGeneratingReport,
        ReportTypeResovererFailedResovingReportDetail,
        ReportUnknownGuid,
        StartDateAfterEndDate,
        TenantNameNotSpecified,
        UnexpectedError,
        UserNotAllowedToGenerateReports
    }
}
