namespace LANDETRO.SEP.Core.Telemetry.Base.Exceptions
{
    using System;

    /// <summary>
    /// Telemetry error type.
    /// </summary>
    [Serializable]
    public enum TelemetryErrorType
    {
        /// <summary>
        /// Invalid send in X seconds value.
        /// </summary>
        InvalidSendInXSecondsValue = 1,

        /// <summary>
        /// Unknown error. Use only when there is no other choice.
        /// </summary>
        UnknownError = 1000,

        /// <summary>
        /// Generic unmapped error.
        /// </summary>
        GenericError = TenantIdEmpty,

        /// <summary>
        /// Tenant Id is empty
        /// </summary>
        TenantIdEmpty = 1001,

        /// <summary>
        /// Module Id is empty
        /// </summary>
        ModuleIdEmpty = 1002,

        /// <summary>
        /// Telemetry Block is null
        /// </summary>
        TelemetryBlockNull = 1003,

        /// <summary>
        /// The telemetry write error.
        /// </summary>
        TelemetryWriteError = 1004,

        /// <summary>
        /// The telemetry read error.
        /// </summary>
        TelemetryReadError = 1005,

        /// <summary>
        /// Lock Timeout,
        /// </summary>
        LockTimeout = 1006,

        /// <summary>
        /// Missing telemetry attribute.
        /// </summary>
        MissingTelemetryAttribute = 1007,

        /// <summary>
        /// Invalid telemetry file name.
        /// </summary>
        InvalidTelemetryFilename = 1008,

        /// <summary>
        /// Invalid telemetry base path.
        /// </summary>
        InvalidTelemetryBasePath = 1009,
        
        /// <summary>
        /// Seperator character is invalid (If you get this error, the SEP server has a problem)
        /// </summary>
        InvalidSeperatorCharacter = 1010,
        
        /// <summary>
        /// TelemetryReport is null 
        /// </summary>
        TelemetryReportIsNull = 1011,


        /// <summary>
        /// TelemetryData is null 
        /// </summary>
        TelemetryDataIsNull = 1012,

        /// <summary>
        /// Call Home Url empty
        /// </summary>
        CallHomeURLEmpty = 1013,

        /// <summary>
        /// Call Home Url invalid
        /// </summary>
        CallHomeURLInvalid = 1014
    }
}
