/*
 * Endpoint-control subagent facade built on LicensingFacade. GetSubagentType returns
 * EndPointControl, which makes the inherited service, license and group checks use the
 * endpoint-control service and license codes. Install runs that full check first. Uninstall skips
 * it. When the service is uninstalled, only the device's endpoint-control license flag is cleared.
 */
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.PEU.Interfaces;
using LANDETRO.SEP.WCF.Client;
using System;
using System.Threading.Tasks;

namespace LANDETRO.SEP.Core.PEU.Facade
{
    public class EndPointControlFacade : LicensingFacade, IEndPointControlFacade, ISubagentFacade
    {
        /// <summary>
        /// Static, unlike the per-instance tags in the base classes. The value is the same for
        /// every instance.
        /// </summary>
        private static string Category = "PEUEndPointControlFacade";
        private readonly IAgentFacade agentFacade;

        public EndPointControlFacade(IAgentFacade agentFacade) : base()
        {
            this.agentFacade = agentFacade;
        }

        public EndPointControlFacade()
            : base()
        {
            this.agentFacade = new AgentFacade();
        }

        public EndPointControlFacade(IPolicyCache policyCache, IAgentFacade agentFacade) : base(policyCache)
        {
            this.agentFacade = agentFacade;
        }

        /// <summary>
        /// CheckJobValidity comes from LicensingFacade, so the service, license and managed-device
        /// checks must all pass before the install. Otherwise the job is marked Error and the
        /// method throws.
        /// </summary>
        public async Task InstallSubAgentAsync(SEPJob job)
        {
            if (CheckJobValidity(job))
            {
                Logger.Info("InstallSubAgentAsync: For [{0}] >>", Category, job.JobArguments.DeviceName);

                await AgentHelper.InstallSubAgent(job.JobArguments.TenantName, job.JobArguments.DeviceName, Subagents.EndPointControl);

                Logger.Info("InstallSubAgentAsync: Completed For [{0}] <<", Category, job.JobArguments.DeviceName);
            }
            else
            {
                throw new SEPPEUException(SEPPEUErrorType.JobValidityCheckFailed);
            }
        }

        public async Task UnInstallSubAgentAsync(SEPJob job)
        {
            Logger.Info("UnInstallSubAgentAsync: For [{0}] >>", Category, job.JobArguments.DeviceName);

            await AgentHelper.UninstallSubAgent(job.JobArguments.TenantName, job.JobArguments.DeviceName, Subagents.EndPointControl);

            Logger.Info("UnInstallSubAgentAsync: Completed For [{0}] <<", Category, job.JobArguments.DeviceName);
        }

        /// <summary>
        /// Sets only the device's license flag for this service in the policy cache. It reaches no
        /// licensing server and runs no agent command.
        /// </summary>
        public void OnServiceUninstalled(string deviceName, string tenantName)
        {
            ClearDeviceLicenseStatus(deviceName, tenantName);
        }

        /// <summary>
        /// This value drives both conversions in LicensingFacade, mapping to
        /// Service.EndPointControl and ServiceCode.EndPointControl.
        /// </summary>
        public override SEPPEUSubAgentType GetSubagentType()
        {
            return SEPPEUSubAgentType.EndPointControl;
        }
    }
}
