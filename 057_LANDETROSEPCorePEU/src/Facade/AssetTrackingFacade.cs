/*
 * Checks and runs asset-tracking jobs for one device, then stores and serves their results. A job
 * is valid only when the device has the eAuditManager service enabled and its parent group's
 * policy for that service is enabled. AuditAsync gets admin credentials from BaseFacade, runs the
 * audit through PatchManagementHelper and saves the raw results through StoreHelper.
 * InstallSubAgentAsync installs the subagent and starts a first audit when no asset data with a
 * host name is stored yet. OnServiceUninstalled removes the stored data. Every failed check writes
 * a JobFailure and sets the job status to Error before returning false.
 */
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.PEU.Base.PatchManagement;
using LANDETRO.SEP.Core.PEU.Interfaces;
using LANDETRO.SEP.Store.Base.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LANDETRO.SEP.Core.PEU.Facade
{
    public class AssetTrackingFacade : BaseFacade, IAssetTrackingFacade, ISubagentFacade
    {
        /// <summary>
        /// Tag passed to every Logger call from this class so its entries can be told apart.
        /// </summary>
        string Category = "PEUAssetTrackingFacade";
        IAgentFacade agentFacade;

        public AssetTrackingFacade()
            : base()
        {
            this.agentFacade = new AgentFacade();
        }

        public AssetTrackingFacade(IAgentFacade agentFacade)
            : base()
        {
            this.agentFacade = agentFacade;
        }

        public AssetTrackingFacade(IPolicyCache policyCache, IAgentFacade agentFacade)
            : base(policyCache)
        {
            this.agentFacade = agentFacade;
        }

        /// <summary>
        /// Replaces the base managed-device check entirely, so only the service and group tests in
        /// IsAssetTrackingEnabled decide validity. A null job returns false without touching any
        /// job state.
        /// </summary>
        public override bool CheckJobValidity(SEPJob job)
        {
            bool result = false;

            if (job != null)
            {
                result = IsAssetTrackingEnabled(job);
            }

            return result;
        }

        /// <summary>
        /// The tests run in order: service entry present, service enabled on the device, then group
        /// policy enabled. The first test that fails sets its own failure type, so the job records
        /// only the first reason.
        /// </summary>
        private bool IsAssetTrackingEnabled(SEPJob job)
        {
            bool result = false;

            try
            {
                string deviceName = job.JobArguments.DeviceName;
                string tenantName = job.JobArguments.TenantName;

                Device device = PolicyCache.GetDevice(deviceName, tenantName);

                // Looks for the audit manager entry specifically, not the service type of a
                // subagent, so this facade is not tied to the licensing conversions.
                ServiceStatus serviceStatus = device.ServiceStatuses.Find(x => x.Service == Service.eAuditManager);
                if (serviceStatus == null)
                {
                    job.JobFailure = new SEPJobFailure(SEPJobFailureType.ServiceNotFound, SEPJobFailureSource.Invalid, "Service not found for device");
                }
                else if (!serviceStatus.Enabled)
                {
                    job.JobFailure = new SEPJobFailure(SEPJobFailureType.ServiceNotEnabled, SEPJobFailureSource.Invalid, "Service not enabled for device");
                }
                else
                {
                    // The policy is looked up by the device's parent group GUID. A missing
                    // relation counts the same as a disabled one.
                    GroupPolicyRelation deviceGroupServiceRelation = PolicyCache.GetPolicyForGroup(device.ParentGuid, Service.eAuditManager, tenantName);
                    if (deviceGroupServiceRelation == null || !deviceGroupServiceRelation.Enabled)
                    {
                        job.JobFailure = new SEPJobFailure(SEPJobFailureType.ServiceNotEnabledForGroup, SEPJobFailureSource.Invalid, "Service not enabled for group");
                    }
                    else
                    {
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("CheckJobValidity: Failed with [{0}]", Category, ex.ToString());

                job.JobFailure = new SEPJobFailure(SEPJobFailureType.UnHandledException, SEPJobFailureSource.Unknown, ex.ToString());
            }

            // One place sets the Error status for every failure path above, including the
            // exception path.
            if (!result)
            {
                job.UpdateFileJobStatus(SEPJobStatus.Error);
            }

            return result;
        }

        /// <summary>
        /// Returns the parsed results, or null when the delegate does not run through to
        /// StoreAuditResults. An invalid job throws after CheckJobValidity has already marked it as
        /// Error.
        /// </summary>
        public async Task<List<Data>> AuditAsync(SEPJob job)
        {
            List<Data> auditResultsParsed = null;

            if (CheckJobValidity(job))
            {
                Tuple<string, string> usernameAndPassword = null;
                string deviceName = job.JobArguments.DeviceName;
                string tenantName = job.JobArguments.TenantName;
                // Gets the device credentials first, then the controller or default network
                // credentials. It can return two empty strings, and those are still passed to the
                // audit.
                usernameAndPassword = GetAdminUsernameAndPassword(job);

                Logger.Info("Audit: Performing Audit for [{0}]....", Category, deviceName);

                // The audit and the save run inside the job's own error handler. The status
                // changes to ExecutingSavingResults only after the audit call returns, so a failed
                // audit never reaches the saving stage.
                await job.ExecuteErrorHandlerAsync(async () =>
                    {
                        List<byte[]> auditResult = await PatchManagementHelper.AuditAsync(job, usernameAndPassword.Item1, usernameAndPassword.Item2);

                        Logger.Info("Audit: Adding results to Store for [{0}]....", Category, deviceName);

                        job.UpdateFileJobStatus(SEPJobStatus.ExecutingSavingResults);

                        auditResultsParsed = StoreHelper.StoreAuditResults(tenantName, auditResult);
                    });
            }
            else
            {
                throw new SEPPEUException(SEPPEUErrorType.JobValidityCheckFailed);
            }

            return auditResultsParsed;
        }

        /// <summary>
        /// Reads the stored asset data for one device and tenant. InstallSubAgentAsync uses a null
        /// result or an empty HostName to tell that no audit has been stored yet.
        /// </summary>
        public AssetTrackingInfo GetAssetTrackingInfo(string deviceName, string tenantName)
        {
            Logger.Info("AssetTrackingInfo: Getting asset tracking info for [{0}] and tenant [{1}] >>", Category, deviceName, tenantName);

            AssetTrackingInfo result = null;

            result = StoreHelper.GetAssetTrackingInfo(deviceName, tenantName);

            Logger.Info("AssetTrackingInfo: Getting asset tracking info for [{0}] and tenant [{1}] <<", Category, deviceName, tenantName);

            return result;
        }

        /// <summary>
        /// Takes no device or tenant, so the result comes from whatever StoreHelper collects across
        /// its data.
        /// </summary>
        public DeviceMemory GetRamInfo()
        {
            return StoreHelper.GetRamInfo();
        }

        public SoftwareAverageInfo GetSoftwareAverageInfo()
        {
            return StoreHelper.GetSoftwareAverageInfo();
        }

        /// <summary>
        /// The install job is checked first. The follow-up audit is a new AuditInstallation job for
        /// the same device and tenant, so it goes through the validity check again. If that check
        /// fails, AuditAsync throws here after the subagent is already installed.
        /// </summary>
        public async Task InstallSubAgentAsync(SEPJob job)
        {
            if (CheckJobValidity(job))
            {
                Logger.Info("InstallSubAgentAsync: For [{0}] >>", Category, job.JobArguments.DeviceName);

                await AgentHelper.InstallSubAgent(job.JobArguments.TenantName, job.JobArguments.DeviceName, Subagents.AssetTracking);

                // trigger audit
                AssetTrackingInfo assetTrackingInfo = GetAssetTrackingInfo(job.JobArguments.DeviceName, job.JobArguments.TenantName);

                // Audits only when nothing usable is stored. A device that already has a host name
                // on record is not rescanned on reinstall.
                if (assetTrackingInfo == null || string.IsNullOrEmpty(assetTrackingInfo.HostName))
                {
                    Logger.Info("InstallSubAgentAsync(). AssetTracking subagent installed. Scan start.", Category);

                    SEPJob auditInstallationJob = new SEPJob(
                        SEPJobType.AuditInstallation,
                        new SEPJobArgs(
                            job.JobArguments.DeviceName,
                            job.JobArguments.TenantName));

                    await AuditAsync(auditInstallationJob);

                    Logger.Info("InstallSubAgentAsync(). AssetTracking subagent installed. Scan done.", Category);
                }

                Logger.Info("InstallSubAgentAsync: Completed For [{0}] <<", Category, job.JobArguments.DeviceName);
            }
            else
            {
                throw new SEPPEUException(SEPPEUErrorType.JobValidityCheckFailed);
            }
        }

        /// <summary>
        /// Unlike install, this runs no validity check, so a device whose service is already
        /// disabled can still have its subagent removed.
        /// </summary>
        public async Task UnInstallSubAgentAsync(SEPJob job)
        {
            Logger.Info("UnInstallSubAgentAsync: For [{0}] >>", Category, job.JobArguments.DeviceName);

            await AgentHelper.UninstallSubAgent(job.JobArguments.TenantName, job.JobArguments.DeviceName, Subagents.AssetTracking);

            Logger.Info("UnInstallSubAgentAsync: Completed For [{0}] <<", Category, job.JobArguments.DeviceName);
        }

        /// <summary>
        /// Removes only the stored asset-tracking data. The subagent itself is not touched here.
        /// </summary>
        public void OnServiceUninstalled(string deviceName, string tenantName)
        {
            Logger.Info("+++OnServiceUninstalled(), deviceName: {0}, tenantName: {1}, Removing AT data from DB", Category, deviceName, tenantName);

            StoreHelper.DeleteAssetTrackingInfo(deviceName, tenantName);
            Logger.Info("---OnServiceUninstalled(), deviceName: {0}, tenantName: {1}, Removing AT data from DB", Category, deviceName, tenantName);
        }
    }
}
