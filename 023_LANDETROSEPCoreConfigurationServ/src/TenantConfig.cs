using System.Runtime.Serialization;
using System.Collections.Generic;
using LANDETRO.SEP.Core.ConfigurationService.Base.Store;

namespace LANDETRO.SEP.Core.ConfigurationService.Base
{
    /// <summary>
    /// Class that contains tenant configuration data.
    /// </summary>
    [DataContract()]
    public class TenantConfig
    {
        /// <summary>
        /// This is a string that a tenant has that identifies it.
        /// </summary>
        [DataMember]
        public string TenantName { get; set; }

        [DataMember]
        public string AdminGroup { get; set; }

        /// <summary>
        /// A list of DatabaseConfig objects where configuration information is stored.
        /// </summary>
        [DataMember]
        public List<DatabaseConfig> DatabaseConfigurations { get; set; }

        public TenantConfig() { }
        /// <summary>
        /// This is a constructor for a TenantConfig
        /// </summary>
        /// <param name="tenantName"></param>
        /// <param name="adminGroup"></param>
        public TenantConfig(string tenantName, string adminGroup)
        {
            TenantName = tenantName;
            AdminGroup = adminGroup;
        }

        /// <summary>
        /// This is a constructor for a TenantConfig
        /// </summary>
        /// <param name="tenantName"></param>
        /// <param name="databaseConfig"></param>
        public TenantConfig(string tenantName, DatabaseConfig databaseConfig)
        {
            TenantName = tenantName;
            // Holds a single database configuration; AdminGroup is left null.
            DatabaseConfigurations = new List<DatabaseConfig>();
            DatabaseConfigurations.Add(databaseConfig);
        }

        public TenantConfig(string tenantName, List<DatabaseConfig> databaseConfigs)
        {
            TenantName = tenantName;
            DatabaseConfigurations = new List<DatabaseConfig>();
            // The caller's list is stored as is, not copied, so later changes to it show up here.
            // The empty list created just above is discarded.
            DatabaseConfigurations = databaseConfigs;
        }
    } 
}
