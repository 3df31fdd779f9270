namespace DebugLogsTool
{
    /// <summary>
    /// Status of logging 
    /// </summary>
    public enum LogState 
    { 
        Enable, 
        Disable,
        None
    }
}
