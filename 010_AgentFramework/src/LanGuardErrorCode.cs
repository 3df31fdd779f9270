/*
 * Error codes that reuse the antivirus enum's values up to 0xC9, then add scan, proxy, update,
 * database, deployment and patch outcomes from 0x12D to 0x134.
 */
namespace AgentFramework
{
    public enum LanGuardErrorCode
    {
        UnknownError = 0x00000001,
        AlreadyStarted = 0x00000002,
        Aborted = 0x00000003,
        AccessDenied = 0x00000005,
        AgentNotInstalled = 0x00000065,
        ComputerNotFound = 0x00000066,
        AlreadyExists = 0x00000067,
        AgentNotFound = 0x00000068,
        MSINotAvailable = 0x00000078,
        SubagentNotInstalled = 0x000000C9,
        ScanFailed = 0x0000012D,
        ProxyServerFailed = 0x0000012E,
        UpdateFailed = 0x0000012F,
        FileDigestNotFound = 0x00000130,
        DatabaseFailure = 0x00000131,
        DeploymentError = 0x00000132,
        /// <summary>
        /// SuccessRequireReboot is a nonzero code, unlike GeneralSuccessCode.Success (0).
        /// </summary>
        SuccessRequireReboot = 0x00000133,
        UninstallablePatch = 0x00000134,
        /// <summary>
        /// 0x135 is unused; DebugFailed matches the antivirus enum's 0x136.
        /// </summary>
        DebugFailed = 0x00000136
    }
}
