/*
 * Enumerates progress stages: stopping and starting services, backup, delete.
 */
namespace DebugLogsTool
{
    public enum ReportingProgress
    {
        StopService,
        StartService,
        Backup,
        Delete
    }
}
