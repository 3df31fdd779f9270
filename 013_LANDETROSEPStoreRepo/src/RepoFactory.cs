/*
 * Builds repositories bound to a tenant's databases. GetRepoForTenant takes the tenant name either
 * from the caller or from the current thread's SEPFormsIdentity, and checks through the
 * provisioning WCF client that the tenant exists. Create then maps the requested repository
 * interface to an AgentType, and that AgentType to a DatabaseType. It gets the read and write
 * connection strings for that database from the configuration service, caching them per tenant and
 * database type under a shared lock, and constructs the matching concrete repository. The static
 * constructor sets the LocalDB data directory before any member of the class runs.
 */
using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.Store;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Provisioning.Base;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Store.Repo.Interfaces.Notifications;
using LANDETRO.SEP.Store.Repo.Repository;
using LANDETRO.SEP.WCF.Client;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Threading;

namespace LANDETRO.SEP.Store.Repo
{
    public static class RepoFactory
    {
        private static string Category = "RepositoryFactory";
        /// <summary>
        /// Guards connectionStringCache, because a Dictionary is not safe for concurrent reads and
        /// writes; every cache access in this class happens inside a lock on this object.
        /// </summary>
        private static object lockObject = new object();

        /// <summary>
        /// Caching is done to avoid the SEP Agent querying CSF continuously. This approach leads to caching of the previous
        /// settings as they need restart of the agent. This way we will increase the performance of the Agent.
        /// </summary>
        internal static Dictionary<string,StoreConfigData> connectionStringCache = new Dictionary<string, StoreConfigData>();

        /// <summary>
        /// Runs once, before the first use of any member. An exception is logged and rethrown, so
        /// the runtime reports a type initialization failure and RepoFactory stays unusable for the
        /// rest of the process.
        /// </summary>
        static RepoFactory()
        {
            try
            {
                SetDataDirectory();
            }
            catch (Exception ex)
            {
                Logger.Error("Failed to initialize RepoFactory. {0}", Category, ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Create a repo instance for the tenant of the authenticated user. Throws SEPStoreException if the tenant name
        /// cannot be resolved.
        /// </summary>
        public static T GetRepoForTenant<T>() where T : class, IBaseRepo
        {
            // Empty, never null, when the current principal's identity is not a SEPFormsIdentity.
            string tenantName = GetTenantNameForAuthenticatedUser( );
            if ( string.IsNullOrEmpty( tenantName ) )
            {
                Logger.Error( "Repo: Identity found empty could not resolve tenant name to retrieve repository", Category );
                throw new SEPStoreException( SEPStoreErrorType.Unknown );
            }

            // The name is known to be non-empty here, so the string overload does not call back
            // into this one.
            return GetRepoForTenant<T>( tenantName );
        }

        /// <summary>
        /// Create a tenant specific repo instance. Throws an exception if the tenant having the specified name
        /// is not present.
        /// </summary>
        public static T GetRepoForTenant<T>( string tenantName ) where T : class, IBaseRepo
        {
            // An empty name falls back to the authenticated user's tenant. That overload throws on
            // an empty name instead of calling back, so the two overloads cannot recurse
            // endlessly.
            if ( string.IsNullOrEmpty( tenantName ) )
                return GetRepoForTenant<T>(); 


            using ( var client = new WCFClient<IProvisioning, SEPFormsInspector>( Authentication.Default ) )
            {
                // An unknown tenant makes GetTenant return null, which produces a plain Exception
                // with no message rather than a SEPStoreException.
                if ( client.Client.GetTenant( tenantName ) == null )
                    throw new Exception( );

                // Create runs inside the using block, so the provisioning client stays open while
                // the configuration service is queried. It is disposed even when Create throws.
                return Create<T>( tenantName );
            }

        }

        /// <summary>
        /// Get the tenant name for the authenticated user. 
        /// </summary>
        public static string GetTenantNameForAuthenticatedUser()
        {
            // Starts empty so that callers can test the result with IsNullOrEmpty alone.
            string identity = string.Empty;
            SEPFormsIdentity sepFormsIdentity = Thread.CurrentPrincipal.Identity as SEPFormsIdentity;
            if (sepFormsIdentity != null)
                identity = sepFormsIdentity.CompanyName;

            return identity; 
        }

        /// <summary>
        /// Create an instance of the appropriate repo. Type mapping is done using AgentType.
        /// </summary>
        public static TRepo Create<TRepo>( string tenantName ) where TRepo : class, IBaseRepo
        {
            Logger.Info( "Create: Creating [{0}] repository for tenant name [{1}] >>", Category, typeof( TRepo ).ToString( ), tenantName );
            TRepo repository = default( TRepo );
            // An unsupported TRepo throws Unknown here, before any configuration service call is
            // made.
            AgentType agentType = ConvertToAgentType( typeof( TRepo ) );
            // Throws DatabaseNotConfigured when no usable connection strings exist, so every
            // branch below receives a non-null config.
            StoreConfigData storeConfig = GetStoreConfig( tenantName, agentType );

            // Each case must construct a class that implements the interface ConvertToAgentType
            // matched. If it does not, "as TRepo" gives null and Create returns null without
            // throwing.
            switch ( agentType )
            {
                case AgentType.Antivirus:
                    repository = new AntivirusLocalDBRepo( storeConfig.ReadConnectionString, storeConfig.WriteConnectionString ) as TRepo;
                    break;
                case AgentType.AntivirusMetadata:
                    repository = new AntivirusMetadataLocalDbRepo( storeConfig.ReadConnectionString, storeConfig.WriteConnectionString ) as TRepo;
                    break;
                case AgentType.PatchReporting:
                    repository = new PatchReportingLocalDBRepo( storeConfig.ReadConnectionString, storeConfig.WriteConnectionString ) as TRepo;
                    break;
                case AgentType.PatchManagement:
                    repository = new PatchSummaryRepoLocalDBRepo(storeConfig.ReadConnectionString, storeConfig.WriteConnectionString) as TRepo;
                    break;
                case AgentType.Notifications:
                    repository = new NotificationsLocalDbRepo(storeConfig.ReadConnectionString, storeConfig.WriteConnectionString) as TRepo;
                    break;
                case AgentType.AgentSystemInfo:
                    repository = new AgentSystemInfoLocalDbRepo(storeConfig.ReadConnectionString, storeConfig.WriteConnectionString) as TRepo;
                    break;
                case AgentType.AssetTracking:
                    repository = new AssetTrackingLocalDbRepo(storeConfig.ReadConnectionString, storeConfig.WriteConnectionString) as TRepo;
                    break;
                case AgentType.AntivirusSummaryDevice:
                    repository = new AntivirusSummaryDeviceLocalDBRepo(storeConfig.ReadConnectionString, storeConfig.WriteConnectionString) as TRepo;
                    break;
                case AgentType.EndpointControlDevice:
                    repository = new EndPointControlDvcAccessLocalDBRepo(storeConfig.ReadConnectionString, storeConfig.WriteConnectionString) as TRepo;
                    break;
                case AgentType.EndpointControlAlerts:
                    repository = new EndPointControlAlertsLocalDBRepo(storeConfig.ReadConnectionString, storeConfig.WriteConnectionString) as TRepo;
                    break;
                // Reached only if ConvertToAgentType returns an AgentType with no case here. Every
                // value it currently returns has a case.
                default:
                    throw new SEPStoreException( SEPStoreErrorType.Unknown );
            }
            Logger.Info( "Create: Repository created <<", Category );
            return repository;
        }


        internal static StoreConfigData GetStoreConfig( string tenantName, AgentType agentType )
        {
            try
            {
                StoreConfigData config = null;
                DatabaseType databaseType = ConvertToDatabaseType( agentType );
                // Keyed by database, not by agent type. For a tenant "Acme", PatchReporting and
                // PatchManagement both map to the key "AcmePatchManagement", so they share one
                // cached entry and one configuration service call.
                string key = tenantName + databaseType.ToString();

                bool found;
                // Only the lookup is locked. The remote call below runs outside the lock, so a
                // slow configuration service does not block threads that hit the cache. Two
                // threads can still both miss and both query it.
                lock (lockObject)
                {
                    found = connectionStringCache.TryGetValue(key, out config);
                }

                if ( found == false )
                {
                    Logger.Info( "Create: Retrieving configuration from CS for {0}. ", Category, agentType );
                    // The client is disposed when the block exits, even if GetDatabaseConfig
                    // throws. That exception then reaches the outer catch.
                    using ( var client = new CsClient( tenantName, true ) )
                    {
                        // Retrieve the configuration from CS
                        var conStr = client.GetDatabaseConfig( tenantName, databaseType ) as SqlConfig;

                        // Only the write connection string is checked. A SqlConfig with a blank
                        // read string is accepted and cached as it is.
                        if (conStr != null
                            && String.IsNullOrWhiteSpace(conStr.WriteConnectionString) == false) {

                            config = new StoreConfigData { ReadConnectionString = conStr.ReadConnectionString, WriteConnectionString = conStr.WriteConnectionString };
                        }

                    }
                   
                    // Cache the configuration if its found valid.
                    if (config != null)
                    {
                        // Lock to ensure no two threads add the same key.
                        lock (lockObject)
                        {
                            // When two threads fetched the same key, the first to get here stores
                            // its config. The second keeps and returns its own copy without
                            // replacing the cached one.
                            if (connectionStringCache.ContainsKey(key) == false)
                            {
                                connectionStringCache.Add(key, config);
                            }
                        }
                    }

                }
                else
                {
                    // Served from cache, so changes made in the configuration service after the
                    // first successful lookup are not seen by this process.
                    Logger.Info( "Create: Retrieving configuration from cache for {0}. ", Category, agentType );
                }

                // Null here means the configuration service returned nothing usable. Nothing was
                // cached, so the next call queries the service again.
                if ( config == null )
                {
                    Logger.Error( "Create: CS does not yet have the connection string for Tenant: {0}, Database: {1}. ", Category, tenantName , databaseType);
                    throw new SEPStoreException( SEPStoreErrorType.DatabaseNotConfigured, new Exception( String.Format( "Database Type [{0}] for Tenant [{1}] is not yet configured in CS", agentType, tenantName ) ) );
                }

                return config;
            }
            catch ( Exception ex )
            {
                // The message says connecting failed even when the cause was a missing
                // configuration thrown just above.
                Logger.Error( "Create: Failed connecting with CS to retrieve connection string for Tenant: {0}, Database: {1}. ", Category, tenantName, agentType );
                // Every failure, including the DatabaseNotConfigured thrown above and any client
                // error, is wrapped again as DatabaseNotConfigured.
                throw new SEPStoreException( SEPStoreErrorType.DatabaseNotConfigured, ex );
            }
        }

        internal static AgentType ConvertToAgentType( Type repoType )
        {
            // Only the exact interface types match; a concrete repo type or a derived interface
            // passed as TRepo throws Unknown.
            if ( repoType == typeof( IAntivirusRepo ) )
                return AgentType.Antivirus;
            if ( repoType == typeof( IAntivirusMetadataRepo ) )
                return AgentType.AntivirusMetadata;
            if ( repoType == typeof( IAntivirusDeviceSummaryRepo ) )
                return AgentType.AntivirusSummaryDevice;
            if ( repoType == typeof( IPatchInfoReportingRepo ) )
                return AgentType.PatchReporting;
            if ( repoType == typeof( IPatchSummaryReportingRepo ) )
                return AgentType.PatchManagement;
            if ( repoType == typeof( INotificationRepo ) )
                return AgentType.Notifications;
            if ( repoType == typeof( IAgentSystemInfoRepo ) )
                return AgentType.AgentSystemInfo;
            if ( repoType == typeof( IAssetTrackingRepo ) )
                return AgentType.AssetTracking;
            if ( repoType == typeof(IEndPointControlDvcAcccessRepo)) 
                return AgentType.EndpointControlDevice;
            if (repoType == typeof(IEndPointControlAlertsRepo))
                return AgentType.EndpointControlAlerts;

            throw new SEPStoreException( SEPStoreErrorType.Unknown );
        }

        /// <summary>
        /// Several agent types share one database: the three antivirus types map to Antivirus, and
        /// both endpoint control types map to EndPointControl.
        /// </summary>
        internal static DatabaseType ConvertToDatabaseType( AgentType aType )
        {
            switch ( aType )
            {
                case AgentType.Antivirus:
                case AgentType.AntivirusMetadata:
                case AgentType.AntivirusSummaryDevice:
                    return DatabaseType.Antivirus;
                case AgentType.PatchReporting:
                case AgentType.PatchManagement:
                    return DatabaseType.PatchManagement;
                case AgentType.Notifications:
                    return DatabaseType.Notifications;
                case AgentType.AgentSystemInfo:
                    return DatabaseType.AgentSystemInfo;
                case AgentType.AssetTracking:
                    return DatabaseType.AssetTracking;
                case AgentType.EndpointControlDevice:
                case AgentType.EndpointControlAlerts:
                    return DatabaseType.EndPointControl;
            }
            // Reached for any AgentType without a case in the switch above.
            throw new SEPStoreException( SEPStoreErrorType.Unknown );
        }

        /// <summary>
        /// Set the DataDirectory to point to a folder on the local agent so Sql Server LocalDB is able to host the database files locally.
        /// </summary>
        internal static void SetDataDirectory()
        {
            // A missing or empty DatabaseFolder app setting falls back to "Databases".
            string databaseFolder = ConfigurationManager.AppSettings["DatabaseFolder"];
            if ( String.IsNullOrEmpty( databaseFolder ) )
                databaseFolder = "Databases";

            // A relative folder is resolved against the process's current working directory, not
            // the assembly's folder. With the working directory set to the agent folder,
            // "Databases" becomes a Databases subfolder there.
            string dataDirectory = Path.IsPathRooted( databaseFolder ) ? databaseFolder : System.IO.Path.Combine( Directory.GetCurrentDirectory(), databaseFolder );

            // CreateDirectory also creates any missing parent folders of a rooted path.
            if ( !Directory.Exists( dataDirectory ) )
                Directory.CreateDirectory( dataDirectory );

            // ADO.NET expands a |DataDirectory| placeholder in connection strings from this
            // AppDomain value. It is set in the static constructor, so it is in place before
            // Create builds any repository from a connection string.
            AppDomain.CurrentDomain.SetData( "DataDirectory", dataDirectory );
        }
    }
}
