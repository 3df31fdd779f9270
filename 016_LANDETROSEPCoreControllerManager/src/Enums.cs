/*
 * Declares the enums shared by the controller-manager layer. Device, discovery, destination and
 * component kinds go over WCF through DataContract and EnumMember, and each module has a
 * Serializable error-code enum. The module error enums reuse names and often numbers.
 * ConvertAgentErrorCodes pairs framework and local codes by lowercased member name, so renaming a
 * member changes which framework code maps to it, while renumbering does not. A raw number needs
 * its ErrorCodeType to be read, because one number can name different errors in different modules.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace LANDETRO.SEP.Core.ControllerManager.Base
{
    /// <summary>
    /// Not a data contract; the values are Error 0, Info 1 and Debug 2, in declaration order.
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

    [DataContract]
    public enum DeviceType
    {
        /// <summary>
        /// This is the only negative value. DC is pinned at 0, so Server through PRINTER are 1 to
        /// 4.
        /// </summary>
        [EnumMember]
        NotAvailable = -1,
        [EnumMember]
        DC = 0,
        [EnumMember]
        Server,
        [EnumMember]
        Workstation,
        [EnumMember]
        PHONE,
        [EnumMember]
        PRINTER
    }

    /// <summary>
    /// Category returned by GetErrorAndType. ControllerError is 0, so it is both the default and
    /// the result when no category matches. EndPointControl is never returned there.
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
    /// Members are listed out of numeric order. None is 0, so default(ControllerError) is None,
    /// while ToLocal falls back to UnknownError 9001.
    /// </summary>
    [Serializable]
    public enum ControllerError
    {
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
        InvalidArgument = 9004,
        None = 0,
        AgentAccessDenied = 9506,
        ControllerAccessDenied = 9507,
        ControllerBusyState = 9508,
        ControllerDataMissing = 9509,
        ControllerGenericException = 9510,
        ControllerGenericFailure = 9511,
        ControllerInvalidConfiguration = 9512,
        ControllerInvalidState = 9513,
        ControllerNotInstalled = 9514,
        ControllerProfileNotExist = 9515,
        ControllerUpdaterBusy = 9516,
        InstallUpdatesFileNotFound = 9517,
        InvalidArgumentCombination = 9518
    }

    /// <summary>
    /// Shares codes 9001 to 9005 and 9101 to 9104 with ControllerError, but DebugFailed is 9210
    /// here against 9100 there. Name-based mapping is unaffected by such differences.
    /// </summary>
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
        DebugFailed = 9210,
        None = 0,
        Agent64NotInstalledError = 9212,
        AgentAccessDenied = 9213,
        AgentBusyState = 9214,
        AgentInternalException = 9215,
        AgentInvalidState = 9216,
        InvalidArgument = 9217,
        PEUSubAgentNotInstalledOrInvaliddata = 9218,
        PEUSubAgentServiceNotInstalledOrInvaliddata = 9219,
        PEUSubAgentServiceUpdatingAgentDetected = 9220,
        UnknownAgentError = 9221,
        UpdaterInitializationFailed = 9222,
        WinAgentNotInstalledError = 9223,
        WinAgentRebootRequiredError = 9224
    }

    /// <summary>
    /// From 9310 up, these numbers mean different errors than in AntivirusError: 9312 is
    /// AgentBusyState here and AgentAccessDenied there. AgentNotFound is 9316 here, not 9104.
    /// </summary>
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
        DebugFailed = 9310,
        None = 0,
        AgentBusyState = 9312,
        AgentDetectedDuringEnablingAssetTracking = 9313,
        AgentInvalidPolicy = 9314,
        AgentInvalidState = 9315,
        AgentNotFound = 9316,
        ApplyingAgentPolicy = 9317,
        ComputerScanInProgress = 9318,
        InstallUpdatesFileNotFound = 9319,
        NewScanRequestedBySNS = 9320,
        NewScanRequestedBySNS2 = 9321,
        PeuSubAgentNotInstalled = 9322,
        PeuSubAgentReturnedEarlyForAutoRemediationJob = 9323,
        UpdaterBusyState = 9324,
        WaitingForManualScanRequest = 9325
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
        DebugFailed = 9310,
        None = 0,
        AgentAccessDenied = 9312,
        AgentBusyInvalidState = 9313,
        AgentInvalidState = 9314,
        InstallUpdatesFileNotFound = 9315,
        PEUSubAgentNotInstalledOrInvaliddata = 9316,
        PEUSubAgentServiceNotInstalledOrInvaliddata = 9317,
        UpdaterOperationFailed = 9318
    }

    /// <summary>
    /// Has no None member, so the value 0 is unnamed here. Unmatched framework codes become
    /// UnknownError 9001.
    /// </summary>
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

    /// <summary>
    /// Values run None 0, Database 1, Allerting 2 and DatabaseAndAlerting 3. 3 equals 1 | 2
    /// numerically, but without a Flags attribute it is a member of its own.
    /// </summary>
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

    /// <summary>
    /// None is the zero default. Unknown sits at 3, between the browser-service outcomes and
    /// InvalidCredentials.
    /// </summary>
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

    /// <summary>
    /// The first seven members follow AgentSystemInfo's parts in the same order (0 to 6). All is 7,
    /// and DeviceType, Info and Wrapper follow at 8 to 10.
    /// </summary>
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
        DeviceType,
        Info,
        Wrapper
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
        [EnumMember]
        EndPointSecuritySubagent,
    }

    /// <summary>
    /// Every member repeats a ControllerError name with the same number, for example AccessDenied
    /// 9005 and DeviceNotFound 9503.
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

    /// <summary>
    /// 9600 and 9601 lie outside the ranges of the other error enums declared here.
    /// </summary>
    [Serializable]
    public enum ControllerManagerError
    {
        Unknown = 9600,
        Unauthorized = 9601
    }
}
