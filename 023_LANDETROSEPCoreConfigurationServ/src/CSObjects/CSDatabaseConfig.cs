/*
 * Holds the database settings of each tenant in a serializable list and finds the configuration
 * for one tenant and database type, returning null when either is missing.
 */
using LANDETRO.SEP.Core.ConfigurationService.Base.Store;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using LANDETRO.Common.Utilities;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects
{
    [DataContract]
    public class CSDatabaseConfig : CSObject
    {
        private const string CAT = "CSDatabaseConfig";

        private List<TenantConfig> tenantConfigs;
        [DataMember]
        public List<TenantConfig> TenantConfigs
        {
            get
            {
                // Creates the list on first read, so callers never get null even when the
                // serializer has skipped the constructor.
                return tenantConfigs ?? (tenantConfigs = new List<TenantConfig>());
            }
            set
            {
                // A null value is ignored and the current list stays.
                if (value == null)
                    return;

                tenantConfigs = value;
            }
        }

        public CSDatabaseConfig()
        {
            tenantConfigs = new List<TenantConfig>();
        }

        /// <summary>
        /// Passing null here leaves the list empty, because the setter ignores null.
        /// </summary>
        public CSDatabaseConfig(List<TenantConfig> tenantConfigs)
        {
            this.TenantConfigs = tenantConfigs;
        }

        public DatabaseConfig GetConfigForTenant(string tenantName, DatabaseType databaseType)
        {
            Logger.Info(">> GetConfigForTenant", CAT);
            DatabaseConfig config = null;

            // tenantName must not be null, since Equals is called on it; names match ignoring case
            // and the first matching tenant wins.
            TenantConfig tenantConfig = TenantConfigs.FirstOrDefault(tc => tenantName.Equals(tc.TenantName,
                StringComparison.InvariantCultureIgnoreCase));
            if (tenantConfig != null)
                config = tenantConfig.DatabaseConfigurations.FirstOrDefault(db => db.DatabaseType == databaseType);

            Logger.Info("<< GetConfigForTenant", CAT);
            return config;
        }
    }
}
