/*
 * Adds a missing EndPointControl database entry to each tenant configuration in a list it edits in
 * place, and records whether it changed anything. UpdateTenants runs the check over every tenant.
 * A tenant lacking the entry gets one only when its first database entry is an embedded SqlConfig,
 * in which case a LocalDb connection string is built from the tenant name.
 * TenantsConfigurationChanged starts false, turns true once any tenant is updated, and is never
 * reset, so one instance reports the combined result of all its runs.
 */
using System;
using System.Collections.Generic;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.Store;
using LANDETRO.Common.Utilities;

namespace LANDETRO.SEP.Core.ConfigurationService
{
    public class TenantsConfigurationUpdater
    {
        /// <summary>
        /// Held by reference, so added entries appear in the caller's list.
        /// </summary>
        private List<TenantConfig> _tenantsConfigurations;
        private const string TraceCategory = "TenantsConfigurationUpdater";

        public bool TenantsConfigurationChanged
        {
            get;
            private set;
        }

        public TenantsConfigurationUpdater(List<TenantConfig> tenantsConfigurations)
        {
            _tenantsConfigurations = tenantsConfigurations;
            TenantsConfigurationChanged = false;       // default
        }

        /// <summary>
        /// Updates tenants configurations according to new functionality added.
        /// </summary>
        public void UpdateTenants()
        {
            CheckTenantsConfigurationForEndPointControl();
        }

        /// <summary>
        /// Checks if all tenants include EndPoint Control configuration. If not, add it.
        /// </summary>
        protected void CheckTenantsConfigurationForEndPointControl()
        {
            Logger.Info(">> CheckTenantsConfigurationForEndPointControl: Checking tenant configuration to make sure it includes EndPoint Control", TraceCategory);

            // The initial value is never read, since each tenant resets it to false before its own
            // scan.
            Boolean containsEndPointControlConfig = true;
            foreach (TenantConfig tenantConfig in _tenantsConfigurations)
            {
                containsEndPointControlConfig = false;
                // Scans the whole list without stopping at the first hit; a single EndPointControl
                // entry is enough for the tenant to be left alone.
                foreach (DatabaseConfig dbConfig in tenantConfig.DatabaseConfigurations)
                {
                    if (dbConfig.DatabaseType == DatabaseType.EndPointControl)
                    {
                        containsEndPointControlConfig = true;
                    }
                }

                if (!containsEndPointControlConfig)
                {
                    Logger.Info("CheckTenantsConfigurationForEndPointControl: some of the tenants don't have EndPoint Control configuration.", TraceCategory);
                    // A failed update leaves the flag as it was, so tenants that could not be
                    // updated do not by themselves make TenantsConfigurationChanged true.
                    if (UpdateTenantsConfigurationForEndPointControl(tenantConfig))
                    {
                        Logger.Info(String.Format("CheckTenantsConfigurationForEndPointControl: Configuration updated for tenant {0}", tenantConfig.TenantName), TraceCategory);
                        TenantsConfigurationChanged = true;
                    }
                }
            }

            Logger.Info("<< CheckTenantsConfigurationForEndPointControl: checking done.", TraceCategory);
        }

        /// <summary>
        /// Updates configuration for tenant to include EndPoint Control database.
        /// </summary>
        /// <param name="tenantConfig">tenant config</param>
        /// <returns>True if succeeded else false</returns>
        protected bool UpdateTenantsConfigurationForEndPointControl(TenantConfig tenantConfig)
        {
            Logger.Info(String.Format(">> UpdateTenantsConfigurationForEndPointControl: updating configuration for tenant {0}", tenantConfig.TenantName), TraceCategory);

            // A tenant with no entries has no first entry to judge as embedded, so it is skipped
            // with false.
            if (tenantConfig.DatabaseConfigurations.Count == 0)
            {
                return false;
            }
            else if (((SqlConfig)tenantConfig.DatabaseConfigurations[0]).IsEmbedded)
            {
                // Reached only when the first entry is embedded; the cast above needs that entry
                // to be a SqlConfig, and any other DatabaseConfig type there throws
                // InvalidCastException out through UpdateTenants.
                string connectionString = @"Data Source=(LocalDb)\LANDETROAlraDex; Initial Catalog={0}; Integrated Security=Yes; AttachDbFilename={1};";
                // For tenant Acme, with DatabaseType.EndPointControl rendered as the text
                // EndPointControl, this yields Initial Catalog=EndPointControl.Acme and
                // AttachDbFilename=|DataDirectory|\EndPointControl.Acme.mdf, so each tenant gets
                // its own database file.
                connectionString = String.Format(connectionString,
                    DatabaseType.EndPointControl + "." + tenantConfig.TenantName,
                    @"|DataDirectory|\" + DatabaseType.EndPointControl + "." + tenantConfig.TenantName + ".mdf");

                // The added entry is built with true where SetConnectionString passes false. It is
                // appended after existing entries, so index 0 still decides later checks.
                tenantConfig.DatabaseConfigurations.Add(new SqlConfig(DatabaseType.EndPointControl, connectionString, true));
            }
            else
            {
                // user needs to provide connection string pointing to SQL server. Don't auto generate it.
                String errorMessage = "Embedded databases are not used. Cannot auto-generate connection string. User should provide the connection string.";
                Logger.Error(String.Format("<< UpdateTenantsConfigurationForEndPointControl: {0}", errorMessage), TraceCategory);
                // No entry is added and the tenant stays without EndPointControl, so the same
                // error is logged on each later run until a connection string is supplied, for
                // example through SetConnectionString.
                return false;
            }

            Logger.Info(String.Format("<< UpdateTenantsConfigurationForEndPointControl: Updated configuration for tenant {0}", tenantConfig.TenantName), TraceCategory);

            return true;
        }
    }
}
