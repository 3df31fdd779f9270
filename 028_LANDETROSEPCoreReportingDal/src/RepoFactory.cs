using System;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.Store;
using LANDETRO.SEP.Core.Reporting.Dal.Context;
using LANDETRO.SEP.Core.Reporting.Dal.Repository;
using LANDETRO.SEP.Core.Reporting.Base;
using System.Threading;

/* Code Analysis Efforts */
using LANDETRO.SEP.Core.DirectoryManagement.Base;
using Base = LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Provisioning.Base;
using LANDETRO.SEP.WCF.Client;
using LANDETRO.Common.Utilities;

namespace LANDETRO.SEP.Core.Reporting.Dal
{
    /// <summary>
    /// Factory connection string
    /// </summary>
    public static class RepoFactory
    {
        #region Properties
        /// <summary>
        /// Category to log all the repo factory messages
        /// </summary>
        static string Category = "ReportingRepositoryFactory";
        /// <summary>
        /// Locker for the cache accesss
        /// </summary>
        static object lck = new object();

        /// <summary>
        ///  TestContext.
        /// </summary>
        public static ReportingContext TestContext { get; set; }

        /// <summary>
        /// Cache for the connection strings
        /// </summary>
        internal static Dictionary<string, string> connectionStringCache = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        #endregion

        /// <summary>
        /// Create connection string for tenant
        /// </summary>
        /// <param name="tenantName" type="string">
        ///     <para>
        /// Tenant name
        ///     </para>
        /// </param>
        /// <returns>
        /// Connection string
        /// </returns>
        private static string CreateConnectionString(string tenantName)
        {
            // Stays null only when the cache lookup misses and the branch below throws, so the
            // method either returns a non-empty string or throws.
            string connectionString = null;

            try
            {
                // The cache is read under the same lock that serializes the write path.
                bool found;
                lock (lck)
                {
                    found = RepoFactory.connectionStringCache.TryGetValue(tenantName, out connectionString);
                }
                if (!found)
                {
                    // Get connection from Configuration Service
                    using (var csClient = new CsClient(tenantName, true))
                    {
                        // Asked as a system caller for the tenant's reporting database settings.
                        SqlConfig sqlConfig = csClient.GetDatabaseConfig(tenantName, DatabaseType.Reporting) as SqlConfig;

                        // A missing config and a blank write connection string are treated alike,
                        // since either would leave the repository with nothing to connect to.
                        if (sqlConfig != null && !string.IsNullOrWhiteSpace(sqlConfig.WriteConnectionString))
                        {
                            // use lock to be thread safe
                            lock (lck)
                            {
                                // make sure another call (from another thread) did not already create the connection string
                                if (!RepoFactory.connectionStringCache.ContainsKey(tenantName))
                                {
                                    // Two threads can both miss the cache and both fetch the
                                    // config; the re-check under the lock keeps Add from throwing
                                    // on a duplicate key, and the first value stored wins.
                                    RepoFactory.connectionStringCache.Add(tenantName, sqlConfig.WriteConnectionString);
                                }
                                // The value just fetched is returned even when another thread's
                                // entry won the race, so this caller may get a different string
                                // from the cached one.
                                connectionString = sqlConfig.WriteConnectionString;
                            }
                        }
                        else
                        {
                            // This exception is caught by the handler below and wrapped again, so
                            // callers see ConnectionStringFailed with an inner exception of the
                            // same type.
                            throw new SEPReportingServiceException(ReportingServiceErrorType.ConnectionStringFailed);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure, including client construction and network errors, surfaces as
                // ConnectionStringFailed with the cause kept as the inner exception.
                throw new SEPReportingServiceException(ReportingServiceErrorType.ConnectionStringFailed, ex);
            }

            // Holds either the cached string or the freshly fetched write connection string;
            // nothing is cached when the lookup fails.
            return connectionString;
        }

        /// <summary>
        /// Get Repo for a tenant. If tenantname is not valid - the Client will throw an exception
        /// </summary>
        /// <param name="tenantName">
        ///     <para>
        /// The name of the tenant
        ///     </para>
        /// </param>
        /// <returns>
        ///  <para>
        /// The configured repository for a certain tenant
        ///     </para>
        /// </returns>
        public static ReportingLocalDbRepo GetRepoForTenant(string tenantName)
        {
            // An empty name falls back to the authenticated user's tenant; that overload throws
            // when no tenant can be resolved, so the two calls cannot recurse forever.
            if (string.IsNullOrEmpty(tenantName))
            {
                // Returns whatever repository the identity-based overload builds for the current
                // thread's user.
                return GetRepoForTenant();
            }
            
            //Check to see if tenant name exists in the System
            using (SEPClient<IProvisioning, SEPFormsInspector> provClient = new SEPClient<IProvisioning, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.Basic))
            {
                //if not then there is no point building out a connection string etc.
                if (provClient.Client.GetTenant(tenantName) == null)
                {
                    // An unknown tenant ends here before any connection string is built, so
                    // nothing is cached for names the provisioning service does not know.
                    throw new System.Exception();
                }
                
                // The repository is created while the provisioning client is still open; the
                // client is disposed only after Create returns.
                return RepoFactory.Create(tenantName);
            }
        }


        /// <summary>
        /// Get tenant name for authenticated user, if not found empty string is returned
        /// </summary>
        /// <returns>
        ///  <para>
        /// Tenant name or empty string
        ///     </para>
        /// </returns>
        public static string GetTenantNameForAuthenticatedUser()
        {
            // Empty is the "not found" result that GetRepoForTenant() checks for, so this method
            // never returns null from a missing identity.
            string tenantName = string.Empty;
            // Only identities of type SEPFormsIdentity carry a company name; any other principal
            // yields the empty string.
            SEPFormsIdentity formsIdentity = Thread.CurrentPrincipal.Identity as SEPFormsIdentity;
            if (formsIdentity != null)
            {
                // The company name on the forms identity is used as the tenant name, and it may
                // itself be null or empty.
                tenantName = formsIdentity.CompanyName;
            }
            // Returns the company name or the empty default; callers must treat both null and
            // empty as "no tenant".
            return tenantName;
        }

        /// <summary>
        /// Get Repo for authenticated user( uses tenant name )
        /// Uses the  <see cref="GetTenantNameForAuthenticatedUser"/> to do so
        /// </summary>
        /// <returns></returns>
        public static ReportingLocalDbRepo GetRepoForTenant()
        {
            //Get the name from the Thread Authenticated User via tenant name
            string tenantName = GetTenantNameForAuthenticatedUser();
            // Null is checked as well as empty, because the company name read from the identity
            // may be null.
            if (string.IsNullOrEmpty(tenantName))
            {
                // Logged before throwing so the failure is recorded even if the caller swallows
                // the exception.
                Logger.Error("Repo: Identity found empty could not resolve tenant name to retrieve repository", RepoFactory.Category);
                // Reached when the thread has no forms identity or its company name is empty.
                throw new SEPReportingServiceException(ReportingServiceErrorType.EmptyIdentity);
            }

            // Find connection string for tenant and return it
            return GetRepoForTenant(tenantName);
        }

        /// <summary>
        /// Create an context factory from a tenant
        /// </summary>
        /// <param name="tenantName" type="string">
        ///     <para>
        /// The name of the tenant (maybe coming from span configuration service/database config)
        ///     </para>
        /// </param>
        /// <returns>
        /// The actual repository or a dummy one if test context returns it
        /// </returns>
        public static ReportingLocalDbRepo Create(string tenantName)
        {
            // Assigned on both branches below, so the method never returns null.
            ReportingLocalDbRepo repo = null;
            
            //Log
            Logger.Info("Create: Creating reporting repository for tenant name [{0}] >>", Category, tenantName);
            
            //Check for text context
            if (TestContext == null)
            {
                //Create the connectionString
                repo = new ReportingLocalDbRepo(CreateConnectionString(tenantName));
                
            }
            //This case if for testing purposes
            else
            {
                // When TestContext is set it is used for every tenant and no connection string is
                // looked up or cached.
                repo = new ReportingLocalDbRepo(TestContext);
            }

            //Log
            Logger.Info("Create: Repository created <<", Category);
            
            //Return it
            return repo;
        }
    }
}
