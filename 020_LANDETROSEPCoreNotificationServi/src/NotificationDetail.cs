#region Using Directives

using System.Runtime.Serialization;

#endregion

namespace LANDETRO.SEP.Core.NotificationServices.Base
{
    /// <summary>
    /// Different categories of reason types.
    /// The Purpose of these are to dictate what text or description
    /// is displayed as well as send unique
    /// event ids for SNMP
    /// IMPORTANT!: When new values are added, do not modify existing ones. This values are meant
    /// to be immutable so we an ensure their usage.
    /// </summary>
    [DataContract]
    public enum NotificationDetail
    {
        [EnumMember]
        DiscoveredDevices,
        [EnumMember]
        DiscoverDevicesFailed,
        [EnumMember]
        DiscoverDevicesBrowserServiceStarted,
        [EnumMember]
        DiscoverDevicesBrowserServiceStartFailed,
        [EnumMember]
        MasterAgentInstallSuccess,
        [EnumMember]
        MasterAgentInstallFailure,
        [EnumMember]
        SubAgentInstallSuccess,
        [EnumMember]
        SubAgentInstallFailure,
        [EnumMember]
        MasterAgentUninstalled,
        [EnumMember]
        ServiceEnableFailureLicExceeded,
        [EnumMember]
        DevicePatchInstalled,
        [EnumMember]
        DevicePatchFailed,
        [EnumMember]
        MissingPatchesAvailable,
        [EnumMember]
        DatabaseError,
        [EnumMember]
        UpdateAvailable,
        [EnumMember]
        SmtpError,
        [EnumMember]
        EvaluationStarted,
        [EnumMember]
        EvaluationProcess,
        [EnumMember]
        EvaluationExpired,
        [EnumMember]
        SubscriptionNotice,
        [EnumMember]
        SubscriptionFinalWarning,
        [EnumMember]
        SubscriptionExpired,
        [EnumMember]
        TotalShutdown,
        [EnumMember]
        CannotReachLandetroLicensing,
        [EnumMember]
        DeviceServicesDisabled,
        [EnumMember]
        GenerateReportSuccess,
        [EnumMember]
        GenerateReportFailed,
        [EnumMember]
        ReportShared,
        [EnumMember]
        MessageDeviceSuccess,
        [EnumMember]
        MessageDeviceFailed,
        [EnumMember]
        RebootDeviceSuccess,
        [EnumMember]
        RebootDeviceFailed,
        [EnumMember]
        ShutdownDeviceSuccess,
        [EnumMember]
        ShutDownDeviceFailed,
        [EnumMember]
        DiscoveryFailedNoController,
        [EnumMember]
        ControllerCommunicationFailed,
        [EnumMember]
        SubAgentUninstall,
        [EnumMember]
        SubAgentUninstallFailure,
        [EnumMember]
        MasterAgentUninstallFailure,
        [EnumMember]
        QuarantineItemFound,
        [EnumMember]
        BackupItemFound,
        [EnumMember]
        ActiveThreatItemFound,
        [EnumMember]
        AVScanSuccessful,
        [EnumMember]
        AVScanFailed,
        [EnumMember]
        AVUpdateSuccessful,
        [EnumMember]
        AVUpdateFailed,
        [EnumMember]
        UpdatesInstalled,
        [EnumMember]
        DiscoveryFailedInvalidCredentials,
        [EnumMember]
        AgentCheckSuccessful,
        [EnumMember]
        AgentCheckFailed,
        [EnumMember]
        AVScanSystemRestart,
        [EnumMember]
        ECAgentServiceStart,
        [EnumMember]
        ECAgentServiceStop,
        [EnumMember]
        ECAgentServiceStopShutdown,
        [EnumMember]
        ECAgentServiceStopError,
        [EnumMember]
        ReadOnlyAccessAllowed,
        [EnumMember]
        ReadOnlyAccessDenied,
        [EnumMember]
        FullAccessAllowed,
        [EnumMember]
        FullAccessDenied,
        [EnumMember]
        DeviceConnected,
        [EnumMember]
        DeviceDisconnected,
        [EnumMember]
        InvalidPassword,
        [EnumMember]
        EncryptedDeviceMounted
    }
}
