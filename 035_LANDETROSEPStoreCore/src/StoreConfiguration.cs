/*
 * Drops the databases behind a tenant's stores. GetStoreConfiguration supplies read and write
 * connection-string pairs, and DeleteAllStoresForTenant walks each pair, deleting through Entity
 * Framework's Database.Delete and continuing past errors. Once every pair has been tried, any
 * failure becomes a WCF FaultException carrying an SEPStoreException. The async method wraps the
 * synchronous one.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Store.API;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Store.Telemetry;

namespace LANDETRO.SEP.Store.Core
{
    /// <summary>
    /// <para>Class providing the IConfiguration store wcf contracts</para>
    /// </summary>
    public class StoreConfiguration : WCFServiceBase, IConfiguration
    {
        /// <summary>
        /// <para>Return the current list of connectionStrings</para>
        /// </summary>
        private List<StoreConfigData> GetStoreConfiguration(string tenantName)
        {
            // Returns a single entry whose read and write strings are identical, so the delete
            // loop drops one database for it.
            return new List<StoreConfigData>
                    {
                        new StoreConfigData {
                        WriteConnectionString = "data source=(localdb)\\v11.0;initial catalog=Antivirus.Example Tenant;integrated security=True;",
                        ReadConnectionString = "data source=(localdb)\\v11.0;initial catalog=Antivirus.Example Tenant;integrated security=True;" }
                    };
        }

        /// <summary>
        /// <para>deletes all stores for tenant</para>
        /// </summary>
        public void DeleteAllStoresForTenant(string tenantName)
        {
            Logger.Info(System.Reflection.MethodInfo.GetCurrentMethod().Name + ": >>", TraceCategory);
            // Holds each caught exception; a non-empty list at the end decides whether a fault is
            // raised.
            var failures = new List<Exception>();
            foreach (var configData in GetStoreConfiguration(tenantName))
            {
                try
                {
                    // The read database is dropped first; if this throws, the write database of
                    // the same entry is skipped and the loop moves on.
                    System.Data.Entity.Database.Delete(configData.ReadConnectionString);
                    Logger.Info(System.Reflection.MethodInfo.GetCurrentMethod().Name + ": Deleting Read DB [{0}]", TraceCategory, configData.ReadConnectionString);
                    // The strings are compared case-sensitively, so a pair with identical strings
                    // is dropped only once and not deleted twice.
                    if (!configData.ReadConnectionString.Equals(configData.WriteConnectionString))
                    {
                        System.Data.Entity.Database.Delete(configData.WriteConnectionString);
                        Logger.Info(System.Reflection.MethodInfo.GetCurrentMethod().Name + ": Deleting Write DB [{0}]", TraceCategory, configData.WriteConnectionString);
                    }
                }
                catch (Exception e)
                {
                    // Failures are logged and collected, and reported to the caller once all
                    // entries have been tried.
                    Logger.Error(System.Reflection.MethodInfo.GetCurrentMethod().Name + ": Failed for databases for tenant [{0}] with [{1}] <<",
                        TraceCategory, tenantName, e.ToString());
                    failures.Add(e);
                }
            }
            // Exit is logged before any fault is thrown, so the trace closes even when deletion
            // failed.
            Logger.Info(System.Reflection.MethodInfo.GetCurrentMethod().Name + ": <<", TraceCategory);
            if (failures.Count > 0)
            {
                // Only the first failure's message reaches the client; later ones appear only in
                // the error log.
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorDeletingStore), failures[0].Message);
            }
        }

        /// <summary>
        /// <para>Interface for async method</para>
        /// </summary>
        public async System.Threading.Tasks.Task DeleteAllStoresForTenantAsync(string tenantName)
        {
            // Runs the synchronous delete on a pool task. It faults if any drop failed.
            await System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                DeleteAllStoresForTenant(tenantName);
            });
        }
    }
}
