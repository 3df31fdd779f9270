/*
 * Numbers the kinds of agent data the store handles. No member has the value 1, so a value cast
 * from 1 has no name.
 */
namespace LANDETRO.SEP.Store.Base
{
    public enum AgentType
    {
        Antivirus = 0,
        PatchReporting = 2,// PatchInfo
        PatchManagement = 3,// PatchSummary
        Notifications = 4,
        AgentSystemInfo = 5,
        AssetTracking = 6,
        AntivirusMetadata = 7,
        AntivirusSummaryDevice = 8,
        EndpointControlDevice = 9,
        EndpointControlAlerts = 10
    }
}
