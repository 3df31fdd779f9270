using System;
using System.Threading;
using System.Threading.Tasks;

using LANDETRO.SEP.Core.ControllerManager.Base;


namespace LANDETRO.SEP.Core.ControllerWrapper.Controllers
{
    using AgentFramework;

    /// <summary>
    /// handles subagent installation/uninstallation calls
    /// </summary>
    public interface ISubAgentDeploymentController : IControllerBase
    {       
        /// <summary>
        /// Tell the Agent to Install a nested subagent
        /// </summary>
        /// <param name="type">Subagent type to install</param>
        /// <param name="controller">GUID of concentrator in case of netted, or GUID of controller</param>
        /// <param name="deviceName">device which is to have this subagent installed</param>
        Task InstallSubagent(SubagentType type, Guid controller, string deviceName);

        /// <summary>
        /// Tell the Agent to uninstall a nested subagent.
        /// </summary>
        /// <param name="type">Subagent type to uninstall</param>
        /// <param name="controller">GUID of concentrator in case of netted, or GUID of controller</param>
        /// <param name="deviceName">device which is to have this subagent uninstalled</param>
        Task UninstallSubagent(SubagentType type, Guid controller, string deviceName);

        /// <summary>
        /// Tell the Agent to retrieve the Subagent version info for the signatures, mostly referred to AVG.
        /// </summary>
        /// <param name="subagent">Requesting subagent like AVG, DALDARIO etc.</param>
        /// <param name="controller">GUID of concentrator in case of netted, or GUID of controller</param>
        /// <param name="deviceName">device which is to have this subagent installed</param>
        Task<Version> GetSubagentInfo(Subagents subagent, Guid controller, string deviceName);
        /// <summary>
        /// The cancellation token to use for next calls
        /// </summary>
        CancellationTokenSource CancellationToken { get; set; }
        /// <summary>
        /// Builds a client suitable for passing into a ProxyContract
        /// </summary>
        /// <typeparam name="TService">type of the client to create</typeparam>
        /// <param name="controller">controller to use to connect to its tunnel</param>
        /// <returns></returns>
        TService MakeService<TService>(System.Guid controller) where TService : DuplexHttpService;
        /// <summary>
        /// Comunicates with the Controller itself
        /// </summary>
        /// <param name="destination">The receiver, either a concentrator (tunnel) or Controller Service to create the agent service for</param>
        /// <returns></returns>
        AgentService MakeAgentService(System.Guid destination);
        /// <summary>
        /// Create a CancellationToken for the given controller
        /// </summary>
        /// <param name="controller">Controller whose CancellationTokenSource is required</param>
        /// <returns>The controller's CancellationToken</returns>
        CancellationToken GetToken(System.Guid controller);
    }
}
