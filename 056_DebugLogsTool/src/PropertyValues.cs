/*
 * Key strings for the mode flags the main window reads from Application.Current.Properties.
 */
namespace DebugLogsTool
{
    public struct PropertyValues
    {
        public const string SilentMode = "Silent";
        public const string EnableDebugLogs = "EnableDebugLogs";
        public const string DisableDebugLogs = "DisableDebugLogs";
        public const string Clean = "Clean";
    }
}
