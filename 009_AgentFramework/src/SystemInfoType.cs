namespace AgentFramework
{
    /// <summary>
    /// Part of the system information asked for; numbered as the server's AgentSystemInfoType.
    /// </summary>
    public enum SystemInfoType
    {
        OperatingSystem,
        BIOS,
        PhysicalMemory,
        NetworkAdapterConfiguration,
        Processors,
        LogicalDisk,
        UserProfile,
        All,
        DeviceType
    }
}
