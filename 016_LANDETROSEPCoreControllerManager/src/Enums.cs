using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace LANDETRO.SEP.Core.ControllerManager.Base
{
    /// <summary>
    /// Not a data contract, so it is used only inside the process.
    /// </summary>
    public enum DebugLevel
    {
        Error,
        Info,
        Debug
    }

    [DataContract]
    public enum DeviceCategory
    {
        [EnumMember]
        FloppyDisk,
        [EnumMember]
        CDDVD,
        [EnumMember]
        StorageDevices,
        [EnumMember]
        Printers,
        [EnumMember]
        PDA,
        [EnumMember]
        NetworkAdapters,
        [EnumMember]
        Modems,
        [EnumMember]
        ImagingDevices,
        [EnumMember]
        HID,
        [EnumMember]
        Others
    }

    [DataContract]
    public enum DevicePort
    {
        [EnumMember]
        USB,
        [EnumMember]
        FireWire,
        [EnumMember]
        PCMCIA,
        [EnumMember]
        Bluetooth,
        [EnumMember]
        SerialParallel,
        [EnumMember]
        Infrared,
        [EnumMember]
        SD,
        [EnumMember]
        Internal
    }

    /// <summary>
    /// NotAvailable is -1 so that 0 can stay DC. The data contract sends these values, so they must
    /// not shift.
    /// </summary>
    [DataContract]
    public enum DeviceType
    {
        [EnumMember]
        NotAvailable = -1,
        [EnumMember]
        DC = 0,
        [EnumMember]
        Server,
        [EnumMember]
        Workstation
    }

    /// <summary>
    /// Category returned by GetErrorAndType.
    /// </summary>
    public enum ErrorCodeType
    {
        ControllerError,
        AgentError,
        LanguardError,
        AntivirusError,
        EndPointControl
    }

    /// <summary>
    /// The member names must match the framework controller codes by name. A name that does not
    /// match maps to UnknownError.
    /// </summary>
    [Serializable]
    public enum ControllerError
    {
        /// <summary>
        /// The 95xx values are tenant and device lookups. UnknownError is 9001 and is the fallback.
        /// </summary>
        TenantNotFound = 9501,
        NoDevicesInTenant = 9502,
        DeviceNotFound = 9503,
        InvalidControllerAddress = 9504,
        UnknownError = 9001,
        AlreadyStarted = 9002,
        Aborted = 9003,
        AccessDenied = 9005,
        DebugFailed = 9100,
        AgentNotInstalled = 9101,
        ComputerNotFound = 9102,
        AlreadyExists = 9103,
        AgentNotFound = 9104,
        ConnectFailed = 9111,
        CheckFailed = 9112,
        CopyFilesFailed = 9113,
        InstallServiceFailed = 9114,
        MSIFailed = 9115,
        MSITimeout = 9116,
        NoDiscoveryService = 9117,
        TooManyRequests = 9119,
        MSINotAvailable = 9120,
        ControllerNotAvailable = 9121,
        InvalidArgument = 9004
    }

    [Serializable]
    public enum AgentError
    {
        UnknownError = 9001,
        AlreadyStarted = 9002,
        Aborted = 9003,
        AccessDenied = 9005,
        AgentNotInstalled = 9101,
        ComputerNotFound = 9102,
        AlreadyExists = 9103,
        AgentNotFound = 9104,
        MSINotAvailable = 9120,
        SubAgentNotInstalled = 9201,
        FailedRestartRequired = 9202,
        SucceededRestartPending = 9203,
        NoInteractiveLogin = 9204,
        DebugFailed = 9210
    }

    [Serializable]
    public enum LanGuardError
    {
        UnknownError = 9001,
        AlreadyStarted = 9002,
        Aborted = 9003,
        AccessDenied = 9005,
        AgentNotInstalled = 9101,
        ComputerNotFound = 9102,
        AlreadyExists = 9103,
        SubAgentNotInstalled = 9201,
        FailedRestartRequired = 9202,
        DebugFailed = 9310
    }

    [Serializable]
    public enum AntivirusError
    {
        UnknownError = 9001,
        AlreadyStarted = 9002,
        Aborted = 9003,
        AccessDenied = 9005,
        AgentNotInstalled = 9101,
        ComputerNotFound = 9102,
        AlreadyExists = 9103,
        AgentNotFound = 9104,
        MSINotAvailable = 9120,
        SubagentNotInstalled = 9201,
        FailedRestartRequired = 9202,
        SucceededRestartPending = 9203,
        DebugFailed = 9310
    }

    [Serializable]
    public enum EndPointSecurityError
    {
        UnknownError = 9001,
        AlreadyStarted = 9002,
        Aborted = 9003,
        AccessDenied = 9005,
        AgentNotInstalled = 9101,
        ComputerNotFound = 9102,
        AlreadyExists = 9103,
        SubagentNotInstalled = 9201,
        FailedRestartRequired = 9202,
        DebugFailed = 9310
    }

    [DataContract]
    public enum Destination
    {
        [EnumMember]
        None,
        [EnumMember]
        Database,
        [EnumMember]
        Allerting,
        [EnumMember]
        DatabaseAndAlerting
    }

    [DataContract]
    public enum DiscoveryResultDetail
    {
        [EnumMember]
        None,
        [EnumMember]
        BrowserServiceStarted,
        [EnumMember]
        BrowserServiceStartFailed,
        [EnumMember]
        Unknown,
        [EnumMember]
        InvalidCredentials,
        [EnumMember]
        NoDevicesDetectedForTheCurrentFilter
    }

    [Serializable]
    public enum AgentSystemInfoType
    {
        OperatingSystem,
        BIOS,
        PhysicalMemory,
        NetworkAdapterConfiguration,
        Processors,
        LogicalDisk,
        UserProfile,
        All,
        DeviceType
    }

    [DataContract]
    public enum Component
    {
        [EnumMember]
        Concentrator,
        [EnumMember]
        VizualAgent,
        [EnumMember]
        LanguardSubagent,
        [EnumMember]
        AntivirusSubagent,
    }

    /// <summary>
    /// Holds codes shared by all categories plus the tenant codes. The values match
    /// ControllerError.
    /// </summary>
    [Serializable]
    public enum GeneralError
    {
        UnknownError = 9001,
        AlreadyStarted = 9002,
        Aborted = 9003,
        AccessDenied = 9005,
        TenantNotFound = 9501,
        NoDevicesInTenant = 9502,
        DeviceNotFound = 9503,
        InvalidControllerAddress = 9504
    }

    [Serializable]
    public enum ControllerManagerError
    {
        Unknown = 9600,
        Unauthorized = 9601
    }
}
