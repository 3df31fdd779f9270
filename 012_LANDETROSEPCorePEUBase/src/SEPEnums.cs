using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.PEU.Base
{
    /// <summary>
    /// Without DataContract, this enum is serialized by name when used in a data contract, so
    /// renaming a member breaks existing peers.
    /// </summary>
    public enum LicenseMessageType
    {
        Overage,
        GracePeriod,
        IsExpired,
        EvaluationExpired,
        Evaluation,
        ExpiresSoon,
        InvalidLicense,
        AccountsLandetroNonAccessible,
        // The name the licensing messages give InvalidLicense.
        NotValid = InvalidLicense,
        ProxyEnabled = 8,
        _30dTrialAboutToExpire = 9,
        _10dTrialAboutToExpire = 10,
        _5dTrialAboutToExpire = 11
    }

    /// <summary>
    /// The numeric values are explicit because they are part of the wire contract; adding a source
    /// should take a new number rather than reuse one.
    /// </summary>
    [DataContract]
    public enum SEPJobFailureSource
    {
        /// <summary>
        /// Default sender type for common failures
        /// </summary>
        [EnumMember]
        Unknown = 0,

        /// <summary>
        /// Failure type received from LANDETRO SEP Controller
        /// </summary>
        [EnumMember]
        Controller = 1,

        /// <summary>
        /// Failure type received from LANDETRO SEP Agent
        /// </summary>
        [EnumMember]
        Agent = 2,

        /// <summary>
        /// Failure type received from LanGuardPS
        /// </summary>
        [EnumMember]
        LanGuard = 3,

        /// <summary>
        /// Failure type received from Antivirus
        /// </summary>
        [EnumMember]
        Antivirus = 4,

        /// <summary>
        /// Failure type received from other parts of PEU (like PEUWebInterface)
        /// </summary>
        [EnumMember]
        General = 5,

        /// <summary>
        /// Failue type rceived from the notification Servcie
        /// </summary>
        [EnumMember]
        Notification = 6,

        /// <summary>
        /// Failue type received from the EndPointControl service
        /// </summary>
        [EnumMember]
        EndPointControl = 7,

        // Sources the facades give when the failure comes from elsewhere.
        [EnumMember]
        EndPointSecurity = 8,

        [EnumMember]
        Invalid = 9,

        [EnumMember]
        NoSource = 10,

        [EnumMember]
        PEUAdapter = 11,

        [EnumMember]
        Unmanaged = 12
    }

    /// <summary>
    /// Different failure types for jobs. When adding a new job failure type, fail reason might has to be updated on FailReason table.
    /// </summary>
    [DataContract]
    public enum SEPJobFailureType
    {
        /// <summary>
        /// Unknown/Default job failure, will be displayed as 'unknown error'.
        /// Historycally this failure covers following Perimeter Security Agent failures:
        /// <BL>Installing Patches</BL>
        /// <BL>Scanning</BL>
        /// <BL>Retrieving Definitions</BL>
        /// </summary>
        [EnumMember]
        UnknownError = 0,

        /// <summary>
        /// And existing/conflicting job is already in the queue, so new job can not be created. It covers:
        /// <BL>Create Security Agent job</BL>
        /// </summary>
        [EnumMember]
        AlreadyExists = 1,

        /// <summary>
        /// Device does not exist.
        /// </summary>
        [EnumMember]
        DeviceNotFound = 2,

        /// <summary>
        /// Agent client is executing a job.
        /// </summary>
        [EnumMember]
        AlreadyStarted = 3,

        /// <summary>
        /// Job/task stopped by Abort.
        /// </summary>
        [EnumMember]
        Aborted = 4,

        /// <summary>
        /// Starting Debug mode failed. It covers:
        /// <BL>Debug</BL>
        /// </summary>
        [EnumMember]
        DebugFailed = 5,

        /// <summary>
        /// Computer does not have any Agents installed. It covers:
        /// <BL>Uninstall Agent</BL>
        /// </summary>
        [EnumMember]
        AgentNotInstalled = 6,

        /// <summary>
        /// Computer was not found on the network. It covers:
        /// <BL>Install Agent</BL>
        /// <BL>Update Agent</BL>
        /// <BL>Sub Agent Deployment</BL>
        /// <BL>Connect</BL>
        /// </summary>
        [EnumMember]
        ComputerNotFound = 7,

        /// <summary>
        /// Connection to device, where the agent command will be executed, failed. It covers:
        /// <BL>Install Agent</BL>
        /// <BL>Update Agent</BL>
        /// <BL>Sub Agent Deployment</BL>
        /// <BL>Connect</BL>
        /// </summary>
        [EnumMember]
        ConnectFailed = 8,

        /// <summary>
        /// Checking the Agent Client Status failed. It covers:
        /// <BL>Connect</BL>
        /// <BL>Debug</BL>
        /// </summary>
        [EnumMember]
        CheckFailed = 9,

        /// <summary>
        /// Failed to copy the files needed for agent deployment to the target computer. It covers:
        /// <BL>Install Agent</BL>
        /// <BL>Update Agent</BL>
        /// <BL>Sub Agent Deployment</BL>
        /// <BL>Skip Check Agent Deployment</BL>
        /// </summary>
        [EnumMember]
        CopyFilesFailed = 10,

        /// <summary>
        /// Installation of the agent has failed, due to windows installer failure. It covers:
        /// <BL>Install Agent</BL>
        /// <BL>Update Agent</BL>
        /// </summary>
        [EnumMember]
        InstallServiceFailed = 11,

        /// <summary>
        /// Installation of the agent, due to msi failure/s. It covers:
        /// <BL>Install Agent</BL>
        /// <BL>Update Agent</BL>
        /// </summary>
        [EnumMember]
        InstallFailed = 12,

        /// <summary>
        /// Job has timed out while waiting for response from the  Agent.
        /// </summary>
        [EnumMember]
        InstallTimeout = 13,

        /// <summary>
        /// Agent was not installed on device to deploy sub agents. It covers:
        /// <BL>Sub Agent Deployment</BL>
        /// </summary>
        [EnumMember]
        SubAgentNotInstalled = 14,

        /// <summary>
        /// Sub agent deployment has failed. It covers:
        /// <BL>Sub Agent Deployment</BL>
        /// </summary>
        [EnumMember]
        SubagentDeploymentFailed = 15,

        /// <summary>
        /// On demand scan has failed. It covers:
        /// <BL>Full Scan</BL>
        /// </summary>
        [EnumMember]
        ScanFailed = 16,

        /// <summary>
        /// Proxy server failure. It covers:
        /// <BL>Retrieving Definitions</BL>
        /// <BL>Installing Patches</BL>
        /// </summary>
        [EnumMember]
        ProxyServerFailed = 17,

        /// <summary>
        /// Failed to update antivirus or definitions. It covers:
        /// <BL>Retrieving Definitions</BL>
        /// </summary>
        [EnumMember]
        UpdateFailed = 18,

        /// <summary>
        /// Failed to find missing patch file definition in the database. It covers:
        /// <BL>Installing Patches</BL>
        /// </summary>
        [EnumMember]
        FileDigestNotFound = 19,

        /// <summary>
        /// Database/server internal error.
        /// </summary>
        [EnumMember]
        DatabaseFailure = 20,

        /// <summary>
        /// Task deployment failed. It covers:
        /// <BL>Installing Patches</BL>
        /// </summary>
        [EnumMember]
        DeploymentError = 21,

        /// <summary>
        /// Deployment was successful, but require reboot. It covers:
        /// <BL>Installing Patches</BL>
        /// </summary>
        [EnumMember]
        SuccessRequireReboot = 22,

        /// <summary>
        /// Requested patch to uninstall is no uninstallable. It covers:
        /// <BL>Uninstalling Patch</BL>
        /// </summary>
        [EnumMember]
        UninstallablePatch = 23,

        /// <summary>
        /// Codes 24 to 35 have no summaries here; their meaning comes only from the member names
        /// and whatever text the system keeps for each code.
        /// </summary>
        [EnumMember]
        ServiceNotFound = 24,

        [EnumMember]
        ServiceNotEnabledForDevice = 25,

        [EnumMember]
        ServiceNotEnabledForGroup = 26,

        /// <summary>
        /// RestartRequired is listed as a failure type, separate from SuccessRequireReboot at 22.
        /// </summary>
        [EnumMember]
        RestartRequired = 27,

        /// <summary>
        /// There are too many jobs submitted already
        /// </summary>
        [EnumMember]
        TooManyRequests = 28,

        /// <summary>
        /// The numbering is continuous from 0 to 35; inserting a member in the middle would shift
        /// nothing because every value is explicit, but any new one needs its own unused number.
        /// </summary>
        [EnumMember]
        AccessDenied = 29,

        [EnumMember]
        NoInteractiveLogin = 30,

        /// <summary>
        /// A description does not need to be added, because client should see this error with the accompanying license message type
        /// </summary>
        [EnumMember]
        ProductLicenseNotValid = 31,

        /// <summary>
        /// Standard license message is sufficient and specific product is not required
        /// </summary>
        [EnumMember]
        ServiceLicenseNotValid = 32,

        [EnumMember]
        PEUInternalError = 33,

        [EnumMember]
        ControllerNotAvailable = 34,

        [EnumMember]
        DeviceNotManaged = 35,

        // Failures the facades record from the controller, agent and sub-agent errors.
        [EnumMember]
        AgentError_AgentInternalException = 36,

        [EnumMember]
        AgentError_PEUSubAgentServiceUpdatingAgentDetected = 37,

        [EnumMember]
        AgentNotFound = 38,

        [EnumMember]
        AntivirusError_AgentAccessDenied = 39,

        [EnumMember]
        BusyState = 40,

        [EnumMember]
        ControllerError_ControllerAccessDenied = 41,

        [EnumMember]
        ControllerError_ControllerDataMissing = 42,

        [EnumMember]
        ControllerError_ControllerGenericException = 43,

        [EnumMember]
        ControllerError_ControllerGenericFailure = 44,

        [EnumMember]
        ControllerError_ControllerProfileNotExist = 45,

        [EnumMember]
        ControllerError_ControllerUpdaterBusy = 46,

        [EnumMember]
        ControllerError_InstallUpdatesFileNotFound = 47,

        [EnumMember]
        DeviceInvalidOnCS = 48,

        [EnumMember]
        FailedLicenseCheck = 49,

        [EnumMember]
        FailedStartingStoppingAService = 50,

        [EnumMember]
        GeneralFailure = 51,

        [EnumMember]
        InvalidArgument = 52,

        [EnumMember]
        InvalidConfiguration = 53,

        [EnumMember]
        InvalidState = 54,

        [EnumMember]
        JobException = 55,

        [EnumMember]
        LanGuardError_AgentDetectedDuringEnablingAssetTracking = 56,

        [EnumMember]
        LanGuardError_ApplyingAgentPolicy = 57,

        [EnumMember]
        LanGuardError_ComputerScanInProgress = 58,

        [EnumMember]
        LanGuardError_NewScanRequestedBySNS = 59,

        [EnumMember]
        LanGuardError_NewScanRequestedBySNS2 = 60,

        [EnumMember]
        LanGuardError_PeuSubAgentReturnedEarlyForAutoRemediationJob = 61,

        [EnumMember]
        LanGuardError_UpdaterBusyState = 62,

        [EnumMember]
        LanGuardError_WaitingForManualScanRequest = 63,

        [EnumMember]
        LicenseInvalidOnCS = 64,

        [EnumMember]
        NoFailure = 65,

        [EnumMember]
        OSNotSupported = 66,

        [EnumMember]
        ServiceNotEnabled = 67,

        [EnumMember]
        SubAgentServiceNotInstalledOrInvalidData = 68,

        [EnumMember]
        UnHandledException = 69
    }
}
