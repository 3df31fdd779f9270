/*
 * Serves the endpoint control store contract by passing each call to a per-tenant repository:
 * device access alerts go to IEndPointControlDvcAcccessRepo, endpoint control alerts to
 * IEndPointControlAlertsRepo. Each contract method picks an operation name and a repository
 * lambda, and hands them to Read or Write. Those two open the repository for the tenant, run the
 * lambda, dispose the repository, log entry and exit under TraceCategory, and turn any exception
 * into a FaultException<SEPStoreException>. Each overload without a tenant name forwards null to
 * its tenant overload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Store.API;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Store.Base.Data.EndpointControl;
using LANDETRO.SEP.Store.Repo;

namespace LANDETRO.SEP.Store.Core
{
    /// <summary>
    /// <para>Class providing the IEndpointControlStore store wcf contracts</para>
    /// Device access alerts and endpoint control alerts. The overloads without a tenant name work on the
    /// tenant of the authenticated user.
    /// </summary>
    public class EndpointControlStore : WCFServiceBase, IEndpointControlStore
    {
        /// <summary>
        /// Initialize the store service
        /// </summary>
        public override bool Init(string configDir)
        {
            // TraceCategory is set before base.Init runs, so anything logged during initialisation
            // already carries this category.
            TraceCategory = "StoreEndpointControl";
            return base.Init(configDir);
        }

        #region IEndpointControlStore Members

        /// <summary>
        /// Has no tenant overload, so it always passes null for the tenant. A failure is reported
        /// as ErrorStoringDvcAccessAlert, the same code AddDeviceAccessAlert uses.
        /// </summary>
        public void HideDeviceAlert(List<int> deviceIds)
        {
            Write<IEndPointControlDvcAcccessRepo>("HideDeviceAlert", null, SEPStoreErrorType.ErrorStoringDvcAccessAlert, repo => repo.HideDeviceAlert(deviceIds));
        }

        public void AddDeviceAccessAlert(DeviceAccessAlert alert)
        {
            AddDeviceAccessAlert(alert, null);
        }

        public Dictionary<AccessStatus, int> GetAccessAlertCount()
        {
            return GetAccessAlertCount(null);
        }

        public Dictionary<DeviceCategory, int> GetDeviceUsageCount()
        {
            return GetDeviceUsageCount(null);
        }

        public List<DeviceAlertSummary> GetDeviceAlertSummary(DateTime fromDate, DateTime toDate)
        {
            return GetDeviceAlertSummary(fromDate, toDate, null);
        }

        public List<DeviceAccessAlert> GetAllAlerts()
        {
            return GetAllAlerts(null);
        }

        public DeviceAccessAlert GetDeviceAlert(int id)
        {
            // The "as" cast yields null, with no fault, when the entity stored under this id is
            // not a DeviceAccessAlert.
            return Read<IEndPointControlDvcAcccessRepo, DeviceAccessAlert>("GetDeviceAlert", null, repo => repo.Get(id) as DeviceAccessAlert);
        }

        public void AddEndPointControlAlert(EndPointControlAlert alert)
        {
            AddEndPointControlAlert(alert, null);
        }

        public List<EndPointControlAlert> GetEndPointAlertsForDateRange(DateTime fromDate, DateTime toDate)
        {
            return GetEndPointAlertsForDateRange(fromDate, toDate, null);
        }

        public List<EndPointControlAlert> GetEndPointControlAlerts()
        {
            return GetEndPointControlAlerts(null);
        }

        public Dictionary<EndPointAlertType, int> GetAlertTypesCount()
        {
            return GetAlertTypesCount(null);
        }

        public Dictionary<EndPointAlertType, List<EndPointControlAlert>> GetAlertsByType()
        {
            return GetAlertsByType(null);
        }

        public void AddDeviceAccessAlert(DeviceAccessAlert alert, string tenantName)
        {
            Write<IEndPointControlDvcAcccessRepo>("AddDeviceAccessAlert", tenantName, SEPStoreErrorType.ErrorStoringDvcAccessAlert, repo => repo.StoreDeviceAccessEntry(alert));
        }

        public Dictionary<AccessStatus, int> GetAccessAlertCount(string tenantName)
        {
            return Read<IEndPointControlDvcAcccessRepo, Dictionary<AccessStatus, int>>("GetAccessAlertCount", tenantName, repo => repo.GetAccessAlertCount());
        }

        public Dictionary<DeviceCategory, int> GetDeviceUsageCount(string tenantName)
        {
            return Read<IEndPointControlDvcAcccessRepo, Dictionary<DeviceCategory, int>>("GetDeviceUsageCount", tenantName, repo => repo.GetDeviceUsageCount());
        }

        public List<DeviceAlertSummary> GetDeviceAlertSummary(DateTime fromDate, DateTime toDate, string tenantName)
        {
            return Read<IEndPointControlDvcAcccessRepo, List<DeviceAlertSummary>>("GetDeviceAlertSummary", tenantName, repo => repo.GetDeviceAlertSummary(fromDate, toDate));
        }

        public List<DeviceAccessAlert> GetAllAlerts(string tenantName)
        {
            // Cast throws if any entity is not a DeviceAccessAlert. Read then reports it as
            // ErrorReadingData. ToList runs inside the lambda so the list is built before Read
            // disposes the repository.
            return Read<IEndPointControlDvcAcccessRepo, List<DeviceAccessAlert>>("GetAllAlerts", tenantName, repo => repo.GetAll().Cast<DeviceAccessAlert>().ToList());
        }

        public void AddEndPointControlAlert(EndPointControlAlert alert, string tenantName)
        {
            Write<IEndPointControlAlertsRepo>("AddEndPointControlAlert", tenantName, SEPStoreErrorType.ErrorStoringEndPointAlert, repo => repo.StoreEndPointControlAlert(alert));
        }

        /// <summary>
        /// The alerts whose timestamp lies between the two dates, both ends inclusive.
        /// </summary>
        public List<EndPointControlAlert> GetEndPointAlertsForDateRange(DateTime fromDate, DateTime toDate, string tenantName)
        {
            // Every alert is fetched and then filtered in memory. Because both bounds include
            // their time of day, a toDate at midnight leaves out alerts from later that same day.
            return Read<IEndPointControlAlertsRepo, List<EndPointControlAlert>>("GetEndPointAlertsForDateRange", tenantName,
                repo => repo.GetEndPointControlAlerts().Where(alert => alert.Timestamp >= fromDate && alert.Timestamp <= toDate).ToList());
        }

        public List<EndPointControlAlert> GetEndPointControlAlerts(string tenantName)
        {
            return Read<IEndPointControlAlertsRepo, List<EndPointControlAlert>>("GetEndPointControlAlerts", tenantName, repo => repo.GetEndPointControlAlerts());
        }

        public Dictionary<EndPointAlertType, int> GetAlertTypesCount(string tenantName)
        {
            return Read<IEndPointControlAlertsRepo, Dictionary<EndPointAlertType, int>>("GetAlertTypesCount", tenantName, repo => repo.GetAlertTypesCount());
        }

        public Dictionary<EndPointAlertType, List<EndPointControlAlert>> GetAlertsByType(string tenantName)
        {
            return Read<IEndPointControlAlertsRepo, Dictionary<EndPointAlertType, List<EndPointControlAlert>>>("GetAlertsByType", tenantName, repo => repo.GetAlertsByType());
        }

        #endregion

        /// <summary>
        /// The value is returned from inside the using block, so read must produce a finished
        /// result. A lazy query that is enumerated only after the repository is disposed would
        /// fail, which is why the lambdas that build lists call ToList.
        /// </summary>
        private TResult Read<TRepo, TResult>(string operation, string tenantName, Func<TRepo, TResult> read) where TRepo : class, IBaseRepo
        {
            Logger.Info("{0} >>", TraceCategory, operation);
            try
            {
                // An empty tenant name makes RepoFactory use the authenticated user's tenant.
                using (TRepo repo = RepoFactory.GetRepoForTenant<TRepo>(tenantName))
                {
                    return read(repo);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("{0}: Failed with [{1}]", TraceCategory, operation, ex.ToString());
                // Every read failure, whether from the factory or from the lambda, maps to
                // ErrorReadingData. The original exception's message becomes the fault reason.
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorReadingData), ex.Message);
            }
            finally
            {
                // Runs on success and on failure, so every entry log line has a matching exit
                // line.
                Logger.Info("{0} <<", TraceCategory, operation);
            }
        }

        /// <summary>
        /// Works like Read with no result. The fault code comes from the caller: device access
        /// writes pass ErrorStoringDvcAccessAlert and endpoint control writes pass
        /// ErrorStoringEndPointAlert.
        /// </summary>
        private void Write<TRepo>(string operation, string tenantName, SEPStoreErrorType error, Action<TRepo> write) where TRepo : class, IBaseRepo
        {
            Logger.Info("{0} >>", TraceCategory, operation);
            try
            {
                using (TRepo repo = RepoFactory.GetRepoForTenant<TRepo>(tenantName))
                {
                    write(repo);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("{0}: Failed with [{1}]", TraceCategory, operation, ex.ToString());
                // Unlike Read, the fault carries the error the caller chose, so a client can tell
                // which kind of write failed.
                throw new FaultException<SEPStoreException>(new SEPStoreException(error), ex.Message);
            }
            finally
            {
                Logger.Info("{0} <<", TraceCategory, operation);
            }
        }
    }
}
