/*
 * Post install database values, all explicit: 0 to 7 name databases, Unknown is 8, and 9 to 15
 * name database engine kinds.
 */
namespace LANDETRO.SEP.UI.Models.PostInstall
{
    /// <summary>
    /// Post install database type.
    /// </summary>
    public enum PostInstallDbType
    {
        ConfigurationServices = 0,
        Notifications = 1,
        Reporting = 2,
        Antivirus = 3,
        PatchReporting = 4,
        AssetTracking = 5,
        AgentSystemInfo = 6,
        EndpointControl=7,
        /// <summary>
        /// Unknown = 8 separates the databases above from the engine kinds below.
        /// </summary>
        Unknown = 8,
        Firebird = 9,
        MsSqlCompact = 10,
        MsSqlExpress = 11,
        MsSqlServerCore = 12,
        MsSqlServerEnterpriseOrBusinessIntelligence = 13,
        MsSqlServerPrintOrWeb = 14,
        MySQL = 15
    }
}
