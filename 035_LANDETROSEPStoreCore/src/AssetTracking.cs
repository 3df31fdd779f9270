/*
 * Stores and reads asset tracking records per tenant by opening an IAssetTrackingRepo from
 * RepoFactory for each call. Init starts a background warm-up that waits until the provisioning
 * service reports at least one tenant and then performs one read against the first tenant. Each
 * contract method logs entry and exit, disposes its repo before returning, and logs failures. Most
 * methods turn failures into FaultException<SEPStoreException>, but the tenant-named read and the
 * delete only log them. Reads made by a caller who is not a system or super user are limited to
 * the devices the caller may access.
 */
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Store.Repo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using LANDETRO.SEP.Store.Base.Data;
using LANDETRO.SEP.Store.Base.Utility;
using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.WCF.Client;
using LANDETRO.SEP.Provisioning.Base;
using LANDETRO.SEP.Base;

namespace LANDETRO.SEP.Store.Core
{
    public class AssetTracking : DeviceServiceBase, LANDETRO.SEP.Store.API.IAssetTracking
    {
        #region Service Environment
        /// <summary>
        /// Backing field for CsCache; it stays null until the getter first runs, and that one
        /// instance is then reused for the life of this service object.
        /// </summary>
        CsClient csCache;

        public override CsClient CsCache
        {
            get
            {
                if (csCache == null)
                    csCache = new CsClient();
                return csCache;
            }
        }
        #endregion Service Environment

        #region Public methods

        public override bool Init(string configDir)
        {
            // The warm-up task is not awaited, so Init returns the base result at once and warm-up
            // failures never reach the caller. The argument 5 means the task sleeps 5 minutes
            // between checks while no tenants exist.
            System.Threading.Tasks.Task.Run(() => this.Warmup(5));
            return base.Init(configDir);
        }

        /// <summary>
        /// Loops until one warm-up read has been made, with no cancellation. With no tenants it
        /// sleeps 60000 * retryNoTenantsMinutes ms (5 gives 300000 ms). The value must stay at or
        /// below 35791 so the product fits in an int. After any exception it sleeps 60000 ms
        /// instead.
        /// </summary>
        public void Warmup(int retryNoTenantsMinutes)
        {
            IEnumerable<string> names = null;
            bool success = false;
            
            while (!success)
                {
                try
                {
                    // Make sure at least one tenant is available to start warming up other services
                    using (SEPClient<IProvisioning, SEPFormsInspector> client = new SEPClient<IProvisioning, SEPFormsInspector>(Authentication.System))
                    {
                        // The client is disposed before names is used, and names is then
                        // enumerated twice, once by Count() and once by First().
                        names = client.Client.GetTenantNames();
                    }
                    if (names != null && names.Count() > 0)
                    {
                        // Uses the overload that takes a tenant name, which catches its own
                        // exceptions. Success is therefore set once a tenant exists, even if this
                        // read failed.
                        GetAssetTrackingInfo("dummy", names.First());
                        Logger.Info("Warmed up EF for AssetTracking", TraceCategory);
                        success = true;
                        break;
                    }
                    else
                    {
                        // Sleep and try again
                        Thread.Sleep(60000 * retryNoTenantsMinutes);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Failed to warm up EF for AssetTracking. Will try again in a minute. {0}", TraceCategory, ex.Message);
                    success = false;
                    Thread.Sleep(60000); // sleep for a minute and retry
                }
            }
        }
        #endregion Public methods

        #region Contract Implementation

        /// <summary>
        /// The repo comes from the parameterless GetRepoForTenant. Any failure becomes an
        /// ErrorStoringAssetTrackingInfo fault with no reason text, so the exception detail is only
        /// in the log.
        /// </summary>
        public void StoreAssetTrackingInfo(AssetTrackingInfo info)
        {
            Logger.Info(">> StoreAssetTrackingInfo", TraceCategory);

            try
            {
                using (IAssetTrackingRepo repo = RepoFactory.GetRepoForTenant<IAssetTrackingRepo>())
                {
                    repo.StoreAssetTrackingInfo(info);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorStoringAssetTrackingInfo));
            }

            Logger.Info("<< StoreAssetTrackingInfo", TraceCategory);
        }

        public DeviceMemory GetRamInfo()
        {
            Logger.Info(">> GetRamInfo", TraceCategory);
            DeviceMemory result = null;

            try
            {
                using (IAssetTrackingRepo repo = RepoFactory.GetRepoForTenant<IAssetTrackingRepo>())
                {
                    result = repo.GetRamInfo();
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());
                // Unlike the store methods, the read faults carry ex.Message as their reason text.
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorReadingData), ex.Message);
            }

            Logger.Info("<< GetRamInfo", TraceCategory);
            return result;
        }

        public SoftwareAverageInfo GetSoftwareAverageInfo()
        {
            Logger.Info(">> GetSoftwareAverageInfo", TraceCategory);
            SoftwareAverageInfo result = null;

            try
            {
                using (IAssetTrackingRepo repo = RepoFactory.GetRepoForTenant<IAssetTrackingRepo>())
                {
                    result = repo.GetSoftwareAverageInfo();
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorReadingData), ex.Message);
            }

            Logger.Info("<< GetSoftwareAverageInfo", TraceCategory);
            return result;
        }

        /// <summary>
        /// Callers in the System or SuperUser role may read any host. Any other caller must carry a
        /// SEPFormsIdentity, and only hosts in that identity's device list are read. A caller
        /// without access gets null and a warning, not a fault.
        /// </summary>
        public AssetTrackingInfo GetAssetTrackingInfo(string hostName)
        {
            Logger.Info(">> GetAssetTrackingInfo", TraceCategory);
            AssetTrackingInfo result = null;

            try
            {
                if (Thread.CurrentPrincipal.IsInRole("System") || Thread.CurrentPrincipal.IsInRole("SuperUser"))
                {
                    using (IAssetTrackingRepo repo = RepoFactory.GetRepoForTenant<IAssetTrackingRepo>())
                    {
                        result = repo.GetAssetTrackingInfo(hostName);
                    }
                }
                else
                {
                    SEPFormsIdentity formsIdentity = Thread.CurrentPrincipal.Identity as SEPFormsIdentity;

                    if (formsIdentity != null)
                    {
                        // Intersecting the permitted devices with a one-element array leaves
                        // either nothing or that host name. For example, permitted {A, B} with
                        // hostName B gives [B], and hostName C gives [].
                        var devicesUserCanAccess = GetAvailableDevicesWithPermission(
                                                            RepoFactory.GetTenantNameForAuthenticatedUser(),
                                                            formsIdentity).Intersect(new[] { hostName }).ToList();

                        // ToList never returns null, so the Count check decides which branch runs.
                        if (devicesUserCanAccess != null && devicesUserCanAccess.Count > 0)
                        {
                            Logger.Info("GetAssetTrackingInfo: User has access to [{0}] devices", TraceCategory, devicesUserCanAccess.Count);

                            using (IAssetTrackingRepo repo = RepoFactory.GetRepoForTenant<IAssetTrackingRepo>())
                            {
                                // Index 0 is the only possible element, and it equals hostName.
                                result = repo.GetAssetTrackingInfo(devicesUserCanAccess[0]);
                            }
                        }
                        else
                        {
                            Logger.Warn("GetAssetTrackingInfo: User does not have access to any device", TraceCategory);
                        }
                    }
                    else
                    {
                        Logger.Error("GetAssetTrackingInfo: User's identity is not as expected. Can not work out authorization claims", TraceCategory);
                        // This fault is thrown inside the try, so the catch below replaces it with
                        // an ErrorReadingData fault whose reason is this message text.
                        throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.UndefinedIdentity), "User is not properly authenticated");
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorReadingData), ex.Message);
            }

            Logger.Info("<< GetAssetTrackingInfo", TraceCategory);
            return result;
        }

        /// <summary>
        /// Takes an explicit tenant name instead of using the parameterless repo lookup. Failures
        /// are handled in the same way as the other store overload.
        /// </summary>
        public void StoreAssetTrackingInfo(AssetTrackingInfo info, string tenantName)
        {
            Logger.Info(">> StoreAssetTrackingInfo", TraceCategory);

            try
            {
                using (IAssetTrackingRepo repo = RepoFactory.GetRepoForTenant<IAssetTrackingRepo>(tenantName))
                {
                    repo.StoreAssetTrackingInfo(info);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorStoringAssetTrackingInfo));
            }

            Logger.Info("<< StoreAssetTrackingInfo", TraceCategory);
        }

        /// <summary>
        /// Any exception is logged and swallowed, and the method returns null. A caller cannot tell
        /// a missing record from a failed read, and Warmup depends on this overload never throwing.
        /// </summary>
        public AssetTrackingInfo GetAssetTrackingInfo(string hostName, string tenantName)
        {
            Logger.Info(">> GetAssetTrackingInfo", TraceCategory);
            AssetTrackingInfo result = null;

            try
            {
                using (IAssetTrackingRepo repo = RepoFactory.GetRepoForTenant<IAssetTrackingRepo>(tenantName))
                {
                    result = repo.GetAssetTrackingInfo(hostName);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());
            }

            Logger.Info("<< GetAssetTrackingInfo", TraceCategory);
            return result;
        }
        
        /// <summary>
        /// Failures are logged only; the caller gets no signal that the delete did not happen.
        /// </summary>
        public void DeleteAssetTrackingInfo(string hostName, string tenantName)
        {
            Logger.Info(">> DeleteAssetTrackingInfo hostName: {0}, tenantName: {1}", TraceCategory, hostName, tenantName);

            try
            {
                using (IAssetTrackingRepo repo = RepoFactory.GetRepoForTenant<IAssetTrackingRepo>(tenantName))
                {
                    repo.DeleteAssetTrackingInfo(hostName);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());
            }

            Logger.Info("<< DeleteAssetTrackingInfo hostName: {0}, tenantName: {1}", TraceCategory, hostName, tenantName);
        }

        /// <summary>
        /// Only System or SuperUser callers may run this, acting for the user named by
        /// reportOriginatorGuid. That user's report permission and device access decide the result.
        /// A null or empty deviceHostNames means all permitted devices. When no device remains, the
        /// method returns an empty list, not null.
        /// </summary>
        public IEnumerable<AssetTrackingInfo> GetAssetInfoForReporting(IEnumerable<SearchDateFilter> dateFilters, string tenantName, IEnumerable<string> deviceHostNames, string reportOriginatorGuid)
        {
            // Both argument checks run before the try, so their faults reach the caller without
            // passing through the catch blocks below.
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.DetailsMissing), "Tenant name must not be empty!");
            }

            if (string.IsNullOrEmpty(reportOriginatorGuid))
            {
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.UndefinedIdentity), "Report Originator GUID must not be empty!");
            }

            List<AssetTrackingInfo> result = new List<AssetTrackingInfo>();
            Logger.Info("GetAssetInfoForReporting: >>", TraceCategory);

            try
            {
                if (Thread.CurrentPrincipal.IsInRole("System") || Thread.CurrentPrincipal.IsInRole("SuperUser"))
                {
                    Logger.Info("GetAssetInfoForReporting: Generating reporting for tenant {0} on behalf of user with GUID {1}.", TraceCategory, tenantName, reportOriginatorGuid);

                    // The report permission is checked for the originator's GUID, not for the
                    // calling principal.
                    if (!ContractServiceBase.UserCanGenerateReports(tenantName, reportOriginatorGuid))
                    {
                        Logger.Warn("GetAssetInfoForReporting: User with GUID {0} does not have permission to generate reports for tenant {1}!", TraceCategory, reportOriginatorGuid, tenantName);
                        throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.UndefinedIdentity), string.Format("User with GUID {0} is not authorized to generate reports.", reportOriginatorGuid));
                    }
                    
                    var devicesUserCanAccess = GetAvailableDevicesWithPermissionForReporting(tenantName, reportOriginatorGuid);
                    if (deviceHostNames != null && deviceHostNames.Any())
                    {
                        // Narrows the permitted devices to the requested ones. For example,
                        // permitted {A, B, C} with requested {B, D} leaves {B}. Intersect is lazy,
                        // so it is evaluated by Any() and again by the repo.
                        devicesUserCanAccess = devicesUserCanAccess.Intersect(deviceHostNames);
                    }

                    if (devicesUserCanAccess != null && devicesUserCanAccess.Any())
                    {
                        using (IAssetTrackingRepo repo = RepoFactory.GetRepoForTenant<IAssetTrackingRepo>(tenantName))
                        {
                            // dateFilters is passed to the repo unchecked, including when it is
                            // null.
                            result = new List<AssetTrackingInfo>(repo.GetAssetTrackingInfoForReporting(dateFilters, devicesUserCanAccess));
                        }
                    }
                    else
                    {
                        Logger.Warn("GetAssetInfoForReporting: User does not have access to any device", TraceCategory);
                    }
                }
                else
                {
                    // Identity.Name is logged here, while the fault reports reportOriginatorGuid.
                    Logger.Error("Only system and super users can trigger the generation of reports. (Call failed for user with GUID: {0}).", TraceCategory, Thread.CurrentPrincipal.Identity.Name);
                    throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.UndefinedIdentity), string.Format("User with GUID {0} is not authorized to generate reports.", reportOriginatorGuid));
                }
            }
            catch (FaultException fe)
            {
                Logger.Error("GetAssetInfoForReporting: Failed with [{0}]", TraceCategory, fe.ToString());
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("GetAssetInfoForReporting: Failed with [{0}]", TraceCategory, ex.ToString());
                // Every other exception, including repo failures, becomes an Unknown fault that
                // carries the original message.
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.Unknown), ex.Message);
            }

            Logger.Info("GetAssetInfoForReporting: <<", TraceCategory);
            return result;
        }

        #endregion
    }
}
