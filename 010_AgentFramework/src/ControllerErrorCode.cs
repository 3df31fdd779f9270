/*
 * Controller error codes: 1 to 5 match GeneralErrorCode, 0x65 to 0x68 match the agent enum, and
 * 0x6F to 0x78 cover connect, check, copy, service install and MSI steps.
 */
namespace AgentFramework
{
    #region ControllerError specializations

    public enum ControllerErrorCode
    {
        UnknownError = 0x00000001,
        AlreadyStarted = 0x00000002,
        Aborted = 0x00000003,
        AccessDenied = 0x00000005,
        /// <summary>
        /// DebugFailed takes 0x64 here, just below AgentNotInstalled.
        /// </summary>
        DebugFailed = 0x00000064,
        AgentNotInstalled = 0x00000065,
        ComputerNotFound = 0x00000066,
        AlreadyExists = 0x00000067,
        AgentNotFound = 0x00000068,
        ConnectFailed = 0x0000006F,
        CheckFailed = 0x00000070,
        CopyFilesFailed = 0x00000071,
        InstallServiceFailed = 0x00000072,
        MSIFailed = 0x00000073,
        MSITimeout = 0x00000074,
        NoDiscoveryService = 0x00000075,
        /// <summary>
        /// 0x76 is skipped between NoDiscoveryService and TooManyRequests.
        /// </summary>
        TooManyRequests = 0x00000077,
        MSINotAvailable = 0x00000078
    }

    #endregion
}
