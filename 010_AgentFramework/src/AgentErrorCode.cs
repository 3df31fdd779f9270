/*
 * Numeric codes for agent failures and restart outcomes; UnknownError, AlreadyStarted, Aborted and
 * AccessDenied keep GeneralErrorCode's values 1, 2, 3 and 5.
 */
namespace AgentFramework
{
    public enum AgentErrorCode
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
        SubAgentNotInstalled = 0x000000C9,
        FailedRestartRequired = 0x000000CA,
        SucceededRestartPending = 0x000000CB,
        NoInteractiveLogin = 0x000000CC,
        /// <summary>
        /// DebugFailed is 0xD2 here, unlike 0x136 in the antivirus enum.
        /// </summary>
        DebugFailed = 0x000000D2        
    }
}
