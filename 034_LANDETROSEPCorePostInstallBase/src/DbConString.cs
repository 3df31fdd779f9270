using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.PostInstall.Base
{
    /// <summary>
    /// Database type to validate
    /// </summary>
    public enum DbType
    {
        /// <summary>
        /// SEPM
        /// </summary>
        ConfigurationServices,
        /// <summary>
        /// Notifications
        /// </summary>
        Notifications,
        /// <summary>
        /// Reporting
        /// </summary>
        Reporting,
        /// <summary>
        /// AV
        /// </summary>
        Antivirus,
        /// <summary>
        /// Patch Reporting
        /// </summary>
        PatchReporting,
        /// <summary>
        /// Asset Tracking
        /// </summary>
        AssetTracking,
        /// <summary>
        /// Agent System Info
        /// </summary>
        AgentSystemInfo,
        /// <summary>
        /// Endpoint Control
        /// </summary>
        EndpointControl,
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown,
        /// <summary>
        /// Firebird
        /// </summary>
        Firebird,
        /// <summary>
        /// MS SQL Compact
        /// </summary>
        MsSqlCompact,
        /// <summary>
        /// MS SQL Express
        /// </summary>
        MsSqlExpress,
        /// <summary>
        /// MS SQL Server Core
        /// </summary>
        MsSqlServerCore,
        /// <summary>
        /// MS SQL Server Enterprise or Business Intelligence
        /// </summary>
        MsSqlServerEnterpriseOrBusinessIntelligence,
        /// <summary>
        /// MS SQL Server Print or Web
        /// </summary>
        MsSqlServerPrintOrWeb,
        /// <summary>
        /// MySQL
        /// </summary>
        MySQL
    }

    /// <summary>
    /// Database Connection String with the database target
    /// </summary>
    [DataContract]
    public class DbConString
    {
        /// <summary>
        /// Target Database
        /// </summary>
        [DataMember]
        public DbType Db { get; set; }

        /// <summary>
        /// Connection String
        /// </summary>
        [DataMember]
        public string ConnectionString { get; set; }
    }
}
