using AgentFramework;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Core.ControllerWrapper.Controllers;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace LANDETRO.SEP.Core.ControllerWrapper
{
    /// <summary>
    ///     Exposes functionalities of the VizualAgent or LanGuard Subagent 
    ///     components. The main role of the class is to isolate the operations defined in 
    ///     ISubagentDeploymentService from any UI technology.
    ///     
    ///     This class implements the ISubAgentDeploymentController interface.
    /// </summary>
    public class SubagentDeploymentController : ControllerBase, ISubAgentDeploymentController
    {
        private const string CAT = "ControllerWrapper";

        /// <summary>
        ///     Construct an operation on the basis of the specified
        ///     cancellation token.
        /// </summary>
        public SubagentDeploymentController(System.Threading.CancellationTokenSource cancellationToken, CommServerHost server) : base(cancellationToken, new SubagentDeploymentService(server))
        {
        }

        // From interface ISubagentDeploymentService
        #region ISubagentDeploymentService Methods

        /// <summary>
        ///     Install the specified agent sub-component (e.g. VizualAgent or LanGuard subagent) 
        ///     on the remote device.
        /// </summary>
        public async Task InstallSubagent(SubagentType type, Guid controller, string deviceName)
        {
            // Each call builds its own service for the given controller and disposes it when the
            // call ends, so no service outlives one request.
            using (var service = MakeService<SubagentDeploymentService>(controller))
            {
                // The token passed here comes from GetToken for this controller, not from the
                // shared CancellationToken that the other two calls use.
                await service.Install(deviceName, type, GetToken(controller));
            }
        }

        /// <summary>
        ///     Uninstall the specified agent sub-component (e.g. VizualAgent or LanGuard subagent) 
        ///     from the remote device.
        /// </summary>
        public async Task UninstallSubagent(SubagentType type, Guid controller, string deviceName)
        {
            using (var service = MakeService<SubagentDeploymentService>(controller))
            {
                // This call is cancelled through the controller-wide CancellationToken.
                await service.Uninstall(deviceName, type, CancellationToken.Token);
            }
        }

        /// <summary>
        ///     Get informations about the specified agent sub-component (e.g. VizualAgent or LanGuard subagent) 
        ///     installed on the remote device.
        /// </summary>
        /// <returns>
        ///     Return the version of the subagent. If the request has been successful but
        ///     the subagent isn't installed, the version is undefined.
        /// </returns>
        public async Task<Version> GetSubagentInfo(Subagents subagent, Guid controller, string deviceName)
        {
            using (var service = MakeService<SubagentDeploymentService>(controller))
            {
                Logger.Info("GetSubagentInfo on device {0} (ctrl {1}) ...", CAT, deviceName, controller.ToString());
                // The result is returned as the service gives it. When the subagent is missing,
                // the version is undefined, as the summary states.
                var version = await service.GetSubagentInfo(deviceName, (SubagentType)subagent, CancellationToken.Token);
                Logger.Info("GetSubagentInfo, {0} done. ", CAT, deviceName);
                return version;
            }
        }
        #endregion
    }
}
