/*
 * Reads and edits per-tenant database connection strings held in a list of tenant configurations
 * that the caller passes in. The class keeps that list by reference, so every read and edit acts
 * on the caller's own list. Lookups match tenants by name and databases by DatabaseType, and only
 * SqlConfig entries yield a string, taken from WriteConnectionString. SetConnectionString replaces
 * entries in place. UpdateTenantConfigurationsIfEmbedded hands the same list to
 * TenantsConfigurationUpdater, so entries it adds show up in later lookups here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.Store;
using LANDETRO.Common.Utilities;

namespace LANDETRO.SEP.Core.ConfigurationService
{
    /// <summary>
    /// Database connection strings manager
    /// </summary>
    public class DatabaseConnectionStringsManager
    {
        /// <summary>
        /// Shared with the constructor's caller and with any TenantsConfigurationUpdater built from
        /// it; nothing here copies it.
        /// </summary>
        private readonly List<TenantConfig> _tenantConfigs;
        private const string TraceCategory = "DatabaseConnectionStringsManager";

        public List<TenantConfig> TenantConfigs
        {
            get { return _tenantConfigs; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="tenantConfigs"></param>
        public DatabaseConnectionStringsManager(List<TenantConfig> tenantConfigs)
        {
            _tenantConfigs = tenantConfigs;
        }

        public Dictionary<string, string> GetConnectionStrings(DatabaseType databaseType)
        {
            // Keys use the default case-sensitive comparer, so two tenants with exactly the same
            // name make Add throw ArgumentException.
            var connectionStrings = new Dictionary<string, string>();

            foreach (var tenantConfig in TenantConfigs)
            {
                // Only the first entry of the requested type counts; later entries of the same
                // type are ignored.
                var dbConfig = tenantConfig.DatabaseConfigurations.FirstOrDefault(db => db.DatabaseType == databaseType);
                if (dbConfig != null)
                {
                    var sqlConfig = dbConfig as SqlConfig;
                    // A matching entry that is not a SqlConfig adds no key at all, whereas a
                    // tenant with no matching entry gets an empty string below, so callers can
                    // tell the two apart with ContainsKey.
                    if (sqlConfig != null)
                        connectionStrings.Add(tenantConfig.TenantName, sqlConfig.WriteConnectionString);
                }
                else
                {
                    connectionStrings.Add(tenantConfig.TenantName, "");
                }
            }

            return connectionStrings;
        }

        /// <summary>
        /// Gets all connection strings for all Tenants
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, List<string>> GetAllConnectionStrings()
        {
            // Unlike GetConnectionStrings, a tenant with no SqlConfig entries gets no key, and a
            // tenant with several gets one string per entry in DatabaseConfigurations order, e.g.
            // two SQL entries give a two-item list.
            var tenantsConnectionStrings = new Dictionary<string, List<string>>();

            foreach (var tenantConfig in TenantConfigs)
            {
                foreach (var db in tenantConfig.DatabaseConfigurations)
                {
                    var sqlConfig = db as SqlConfig;                  
                    if (sqlConfig != null)
                    {
                        // The key is created on the first SqlConfig seen, so tenants whose names
                        // repeat exactly share one list instead of throwing.
                        if (!tenantsConnectionStrings.ContainsKey(tenantConfig.TenantName))
                        {
                            tenantsConnectionStrings.Add(tenantConfig.TenantName, new List<string>());
                        }
                        tenantsConnectionStrings[tenantConfig.TenantName].Add(sqlConfig.WriteConnectionString);
                    }                    
                }
            }

            return tenantsConnectionStrings;
        }

        /// <summary>
        /// Returns the connection string for a specific tenant and database
        /// </summary>
        /// <param name="tenantName"></param>
        /// <param name="databaseType"></param>
        /// <returns></returns>
        public string GetConnectionString(string tenantName, DatabaseType databaseType)
        {
            // Null or empty names return null, the same result as an unknown tenant, so the return
            // value alone does not tell the cases apart.
            if (String.IsNullOrEmpty(tenantName))
            {
                Logger.Warn("GetConnectionString: tenantName must not be null or empty", TraceCategory);
                return null;
            }

            TenantConfig tenant;

            // Equals is called on each stored TenantName, so a null stored name reached before a
            // match throws here; the exception is logged and turned into a null result.
            try
            {
                tenant = TenantConfigs.FirstOrDefault(tc => tc.TenantName.Equals(tenantName, StringComparison.InvariantCultureIgnoreCase));
            }
            catch (System.Exception ex)
            {
                Logger.Error("GetConnectionString: {0}", TraceCategory, ex.ToString());
                return null;
            }

            if (tenant == null)
                return null;   // unknown tenant

            // The as-cast makes a non-SQL entry of the matching type return null, like a missing
            // one; only the first entry of the type is checked.
            var sqlConfig = tenant.DatabaseConfigurations.FirstOrDefault(db => db.DatabaseType == databaseType) as SqlConfig;
            if (sqlConfig == null)
                return null;

            return sqlConfig.WriteConnectionString;
        }

        public bool SetConnectionString(string tenantName, DatabaseType databaseType, string connectionString)
        {
            Logger.Info(">> SetConnectionString: Updating tenant configuration for given database type...", TraceCategory);
            bool succeeded = false;

            // Only the first tenant whose name matches case-insensitively is changed, because of
            // the break; if none matches, the list is left as is and false is returned.
            foreach (TenantConfig tenant in TenantConfigs)
            {
                if (tenant.TenantName.Equals(tenantName, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Any existing entries of this type are removed first, so lookups return the
                    // new one.
                    foreach (var existing in tenant.DatabaseConfigurations.Where(db => db.DatabaseType == databaseType).ToList())
                        tenant.DatabaseConfigurations.Remove(existing);
                    // The new entry is appended, so if the replaced entry was first, index 0 now
                    // holds another entry, which matters to the embedded check in
                    // TenantsConfigurationUpdater.
                    tenant.DatabaseConfigurations.Add(new SqlConfig(databaseType, connectionString, false));
                    succeeded = true;
                    break;
                }
            }

            Logger.Info("<< SetConnectionString", TraceCategory);
            return succeeded;
        }

        /// <summary>
        /// Updates the tenant confguration if there are databases which are embedded.
        /// </summary>
        /// <returns>True if there was a change made to the configuration else false</returns>
        public bool UpdateTenantConfigurationsIfEmbedded()
        {
            Logger.Info(">> UpdateTenantConfigurationsIfEmbedded: Loading tenant configurations", TraceCategory);

            // The updater edits this manager's own TenantConfigs list, so any EndPointControl
            // entry it adds is visible to later lookups here.
            TenantsConfigurationUpdater configurationUpdater = new TenantsConfigurationUpdater(TenantConfigs);
            configurationUpdater.UpdateTenants();

            if (configurationUpdater.TenantsConfigurationChanged)
                Logger.Info("UpdateTenantConfigurationsIfEmbedded: tenant configurations changed. Saving to file...", TraceCategory);

            Logger.Info("<< UpdateTenantConfigurationsIfEmbedded", TraceCategory);

            // True only when at least one tenant gained an entry during this call, since each new
            // updater starts with the flag false.
            return configurationUpdater.TenantsConfigurationChanged;
        }
    }
}
