/*
 * Antivirus error codes sharing names and values 1 through 0xCB with the agent enum, but without
 * NoInteractiveLogin (0xCC).
 */
namespace AgentFramework
{
    public enum AntivirusErrorCode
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
        FailedRestartRequired = 0x000000CA,
        SucceededRestartPending = 0x000000CB,
        /// <summary>
        /// DebugFailed is 0x136 (310) here, not the agent enum's 0xD2.
        /// </summary>
        DebugFailed = 0x00000136
    }
}
