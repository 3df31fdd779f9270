/*
 * Platform error codes, identical in names and values to GeneralErrorCode.
 */
namespace AgentFramework
{
    public enum PlatformErrorCode
    {
        UnknownError = 0x00000001,
        AlreadyStarted = 0x00000002,
        Aborted = 0x00000003,
        AccessDenied = 0x00000005
    }
}
