/*
 * Serves asset-tracking requests for devices and tenants. Read queries such as RAM, software
 * averages and per-device asset info are passed straight to a facade. Scans are not run here: they
 * are queued as GetAssetInfo jobs on the JobManager, and the caller gets a ticket back. A group
 * scan looks up the group's devices in the policy cache and starts one single-device scan per
 * device. Each public method turns a failure into a FaultException<SEPPEUException>, so the caller
 * always receives a typed fault.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.PEU.API;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.PEU.Interfaces;
using LANDETRO.SEP.Core.PEU.JobQueue;
using LANDETRO.SEP.Store.Base.Data;
using Lazy = System.Lazy<LANDETRO.SEP.Core.PEU.IPolicyCache>;

namespace LANDETRO.SEP.Core.PEU
{
    public class AssetTracking : WCFJobService, IAssetTracking
    {
        private static string Category = "PEUAssetTracking";

        private IAssetTrackingFacade assetTrackingFacade;


        /// <summary>
        /// TraceCategory is assigned first so that it is already set when base.Init runs.
        /// </summary>
        public override bool Init(string configDir)
        {
            TraceCategory = Category;
            return base.Init(configDir);
        }

        /// <summary>
        /// Used when nothing is injected. Only the facade is created here; JobManager and the
        /// policy cache are not touched.
        /// </summary>
        public AssetTracking()
        {
            assetTrackingFacade = new LANDETRO.SEP.Core.PEU.Facade.AssetTrackingFacade();
        }

        public AssetTracking(IJobManager jobManager, IAssetTrackingFacade facade, IPolicyCache policyCache)
        {
            JobManager = jobManager;
            assetTrackingFacade = facade;
            // policyCache is a static member reached through the base type. Assigning it from one
            // instance replaces the cache for every service that reads it. The Lazy simply returns
            // the injected instance.
            WCFJobService.policyCache = new Lazy(() => policyCache);
        }

        public DeviceMemory GetRamInfo()
        {
            DeviceMemory deviceMemory = null;
            Logger.Info(">> GetRamInfo", Category);
            try
            {
                deviceMemory = assetTrackingFacade.GetRamInfo();
            }
            catch (SEPPEUException ex)
            {
                Logger.Error("GetRamInfo: Failed with [{0}]", Category, ex.ToString());
                // A SEPPEUException is passed on unchanged as the fault detail, with its message
                // as the fault reason.
                throw new FaultException<SEPPEUException>(ex, ex.Message);
            }
            catch (Exception ex2)
            {
                Logger.Error("GetRamInfo: Failed with [{0}]", Category, ex2.ToString());
                // Any other exception is logged in full, but the fault carries only a default-type
                // SEPPEUException. The original message does not reach the caller.
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.Default));
            }
            Logger.Info("GetRamInfo: <<", Category);
            return deviceMemory;
        }

        public SoftwareAverageInfo GetSoftwareAverageInfo()
        {
            SoftwareAverageInfo result = null;
            Logger.Info(">> GetSoftwareAverageInfo", Category);
            try
            {
                // Uses the same fault mapping as GetRamInfo.
                result = assetTrackingFacade.GetSoftwareAverageInfo();
            }
            catch (SEPPEUException ex)
            {
                Logger.Error("GetSoftwareAverageInfo: Failed with [{0}]", Category, ex.ToString());
                throw new FaultException<SEPPEUException>(ex, ex.Message);
            }
            catch (Exception ex2)
            {
                Logger.Error("GetSoftwareAverageInfo: Failed with [{0}]", Category, ex2.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.Default));
            }
            Logger.Info("GetSoftwareAverageInfo: <<", Category);
            return result;
        }

        public AssetTrackingInfo GetAssetTrackingInfo(string device, string tenantName)
        {
            AssetTrackingInfo result = null;
            Logger.Info(">> GetAssetTrackingInfo: For Device [{0}] and Tenant [{1}] >>", Category, device, tenantName);
            try
            {
                // Uses the same fault mapping as GetRamInfo; device and tenantName are passed
                // through unchecked.
                result = assetTrackingFacade.GetAssetTrackingInfo(device, tenantName);
            }
            catch (SEPPEUException ex)
            {
                Logger.Error("GetAssetTrackingInfo: Failed with [{0}]", Category, ex.ToString());
                throw new FaultException<SEPPEUException>(ex, ex.Message);
            }
            catch (Exception ex2)
            {
                Logger.Error("GetAssetTrackingInfo: Failed with [{0}]", Category, ex2.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.Default));
            }
            Logger.Info("GetAssetTrackingInfo: <<", Category);
            return result;
        }

        public SEPJobTicket StartScanAssetTracking(string device, string tenantName)
        {
            Logger.Info(">> StartScanAssetTracking: For Device [{0}] and Tenant [{1}] >>", Category, device, tenantName);
            SEPJobTicket jobTicket = null;
            try
            {
                // The job carries the device and tenant. The ticket returned only identifies the
                // queued job, and no scan result comes back from this call.
                SEPJob job = new SEPJob(SEPJobType.GetAssetInfo, new SEPJobArgs(device, tenantName));
                jobTicket = JobManager.EnqueueJob(job);
            }
            catch (SEPPEUException ex)
            {
                Logger.Error("StartScanAssetTracking: Failed with [{0}]", Category, ex.ToString());
                throw new FaultException<SEPPEUException>(ex, ex.Message);
            }
            catch (Exception ex2)
            {
                Logger.Error("StartScanAssetTracking: Failed with [{0}]", Category, ex2.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.Default));
            }
            // The ternary guards the log call in case EnqueueJob returned null.
            Logger.Info("StartScanAssetTracking: Scan submitted with ID [{0}] <<", Category, (jobTicket == null) ? "null" : jobTicket.Id);
            return jobTicket;
        }

        public List<SEPJobTicket> StartGroupScanAssetTracking(string groupGuid, string tenantName)
        {
            Logger.Info("StartGroupScanAssetTracking: For Group [{0}] and Tenant [{1}] >>", Category, groupGuid, tenantName);
            List<SEPJobTicket> list = new List<SEPJobTicket>();
            try
            {
                // The delegate swallows each device's fault and returns null, so one failing
                // device does not abort the group. For example, with three devices where the
                // second fails, the list is [t1, null, t3] and the logged count is 3.
                list = PerformGroupAction(delegate (string device)
                {
                    SEPJobTicket result = null;
                    try
                    {
                        result = StartScanAssetTracking(device, tenantName);
                    }
                    catch (Exception ex2)
                    {
                        Logger.Warn("StartGroupScanAssetTracking: Failed with [{0}]", Category, ex2.ToString());
                    }
                    return result;
                }, groupGuid, tenantName);
            }
            catch (SEPPEUException ex)
            {
                Logger.Error("StartGroupScanAssetTracking: Failed with [{0}]", Category, ex.ToString());
                throw new FaultException<SEPPEUException>(ex, ex.Message);
            }
            catch (Exception ex2)
            {
                Logger.Error("StartGroupScanAssetTracking: Failed with [{0}]", Category, ex2.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.Default));
            }
            Logger.Info("StartGroupScanAssetTracking: Ticket Count [{0}] <<", Category, list.Count);
            return list;
        }

        private List<SEPJobTicket> PerformGroupAction(Func<string, SEPJobTicket> func, string groupGuid, string tenantName)
        {
            // Each device's FriendlyName is used as the device identifier. A null device list
            // yields an empty result rather than an error.
            List<LANDETRO.SEP.Core.ConfigurationService.Base.Device> devicesForGroup = PolicyCache.GetDevicesForGroup(groupGuid, tenantName);
            List<SEPJobTicket> list = new List<SEPJobTicket>();
            if (devicesForGroup != null)
            {
                foreach (LANDETRO.SEP.Core.ConfigurationService.Base.Device item in devicesForGroup)
                {
                    try
                    {
                        list.Add(func(item.FriendlyName));
                    }
                    catch (Exception ex)
                    {
                        // This catch only matters for a func that throws. The delegate used by
                        // StartGroupScanAssetTracking already catches its own failures.
                        Logger.Warn("PerformGroupAction: Failed with [{0}]", Category, ex.ToString());
                    }
                }
            }
            return list;
        }
    }
}
