namespace LANDETRO.SEP.Core.PEU.Base
{
    /// <summary>
    /// Errors raised by the PEU services. SEPPEUException uses the name as the localization key
    /// (ERROR.PEU.&lt;name&gt;) and the number as the event log id; Unknown is 1000, the id the
    /// exception gives string-based errors.
    /// </summary>
    public enum SEPPEUErrorType
    {
        Unknown = 1000,
        Default = 1001,
        PEUError = 1002,
        ExceptionOccured = 1003,
        ExceptionOccurred = 1004,
        ServerInternalError = 1005,
        UnexpectedProblem = 1006,
        InvalidIdentity = 1007,
        DataNotFound = 1008,
        DeviceNotManaged = 1009,
        SEPJOBARGS_NOT_FOUND = 1010,
        ErrorEmptyJobSent = 1011,
        ErrorEmptyTenantName = 1012,
        ErrorJobTicketAlreadyExists = 1013,
        JobAlreadyExists = 1014,
        JobNotFound = 1015,
        JobNotValid = 1016,
        JobTenantAccessDenied = 1017,
        JobValidityCheckFailed = 1018,
        JobNagwareTenantNameEmpty = 1019,
        AgentFacadeInvalidArgument = 1020,
        NoDataScannedForRunPolicy = 1021,
        LicenseRestrictionError = 1022,
        PEUServiceNotLicensedErrorCode = 1023,
        ReportingModuleLicenseDisabled = 1024,
        CustomMessageUpdaterScheduleTimeLessThenOneSecond = 1025
    }
}
