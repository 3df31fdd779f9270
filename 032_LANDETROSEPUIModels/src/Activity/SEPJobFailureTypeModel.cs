/*
 * Job failure results; ActivityRowModel.JobResultTypeStr formats the resource
 * "SEPJobFailureTypeModel_" plus the member name, passing a retry note or an empty string as its
 * argument.
 */
namespace LANDETRO.SEP.UI.Models.Activity
{
    /// <summary>
    /// SEP job failure types.
    /// </summary>
    public enum SEPJobFailureTypeModel
    {
        /// <summary>
        /// UnknownError through AlreadyStarted are set to 0 to 3, and the members after them
        /// continue implicitly from 4.
        /// </summary>
        UnknownError = 0,
        AlreadyExists = 1,
        DeviceNotFound = 2,
        AlreadyStarted = 3,
        Aborted,
        DebugFailed,
        AgentNotInstalled,
        ComputerNotFound,
        ConnectFailed,
        CheckFailed,
        CopyFilesFailed,
        InstallServiceFailed,
        InstallFailed,
        InstallTimeout,
        SubAgentNotInstalled,
        SubagentDeploymentFailed,
        ScanFailed,
        ProxyServerFailed,
        UpdateFailed,
        FileDigestNotFound,
        DatabaseFailure,
        DeploymentError,
        SuccessRequireReboot,
        UninstallablePatch,
        ServiceNotFound,
        ServiceNotEnabledForDevice,
        ServiceNotEnabledForGroup,
        /// <summary>
        /// Success is 27, placed among the failure values.
        /// </summary>
        Success,
        NoInteractiveLogin,
        ProductLicenseNotValid,
        ServiceLicenseNotValid,
        FailedRequireReboot,
        ControllerNotAvailable,
        DeviceNotManaged,
        RestartRequired
    }
}
