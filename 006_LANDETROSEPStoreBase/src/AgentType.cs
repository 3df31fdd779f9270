/*
 * Numbers the kinds of agent data the store handles. No member has the value 1, so a value cast
 * from 1 has no name.
 */
namespace LANDETRO.SEP.Store.Base
{
    public enum AgentType
    {
        Antivirus = 0,
        PatchInfoReporting = 2,// PatchInfo
        PatchSummaryReporting = 3,// PatchSummary
        Notifications = 4,
        AgentSystemInfo = 5,
        AssetTracking = 6,
        AntivirusMeta = 7,
        AntivirusDeviceSummary = 8,
        EndPointControlDvcAccess = 9,
        EndPointControlAlerts = 10
    }
}
