using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using LANDETRO.SEP.Core.ControllerManager.Base;

using AgentFramework;
using DiscoveryResultDetail = LANDETRO.SEP.Core.ControllerManager.Base.DiscoveryResultDetail;

namespace LANDETRO.SEP.Core.ControllerWrapper.Controllers
{
    /// <summary>
    /// handles concentrator calls
    /// </summary>
    public interface IConcentratorController : IControllerBase, IDisposable
    {       
        /// <summary>
        /// Concentrator Device discovery
        /// </summary>
        /// <param name="user"></param>
        /// <param name="password"></param>
        /// <param name="lastLogon"></param>
        /// <param name="controller"></param>
        /// <returns></returns>
        Task<Tuple<List<DiscoveredDevice>, DiscoveryResultDetail>> StartDeviceDiscovery(string user, string password, DateTime lastLogon, Guid controller);

        /// <summary>
        /// Stops an ad-hoc device discovery
        /// </summary>
        /// <param name="controller"></param>
        /// <returns></returns>
        Task StopDeviceDiscovery(Guid controller);
        
        /// <summary>
        /// Search for user using the specified pattern
        /// </summary>
        /// <param name="searchPattern"></param>
        /// <param name="maxResults"></param>
        /// <param name="controller"></param>
        /// <returns></returns>
        Task<List<FoundUser>> SearchForUser(string searchPattern, int maxResults, Guid controller);

        /// <summary>
        /// Used by the Controller to retrieve debug level for concentrator
        /// </summary>
        /// <returns>debug level of the concentrator</returns>
        Task<DebugLevel> GetConcentratorDebugLevel(Guid controller);

        /// <summary>
        /// Used by the Controller to set debug level for concentrator
        /// </summary>
        /// <param name="level">DebugLevel to set</param>
        Task SetConcentratorDebugLevel(DebugLevel level, Guid controller);

        /// <summary>
        /// Used by the Controller to collect debug logs for concentrator
        /// </summary>
        /// <returns>List of debug archives</returns>
        Task<List<byte[]>> CollectConcentratorDebugLogs(Guid controller);

        /// <summary>
        /// The cancellation token to use for next calls to the concentrator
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
