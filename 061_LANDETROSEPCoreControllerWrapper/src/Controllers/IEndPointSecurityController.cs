using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using LANDETRO.SEP.Core.ControllerManager.Base;

using AgentFramework;

namespace LANDETRO.SEP.Core.ControllerWrapper.Controllers
{
    /// <summary>
    /// Handles EndPointSecurity actions
    /// </summary>
    public interface IEndPointSecurityController : IControllerBase, IDisposable
    {
        /// <summary>
        /// Notifies a device of a policy change
        /// </summary>
        /// <param name="policyGuid">Private key file name as seen by agent's implementation</param>
        /// <param name="controller">concentrator GUID (in cases of devices that are netted)</param>
        /// <param name="deviceName">The device name to which this request will apply</param>
        /// <returns>Task</returns>
        Task<List<string>> NotifyPolicyChange(string policyGuid, Guid controller, string deviceName);

        /// <summary>
        /// Used by the Controller to retrieve debug level for EndPointSecurity
        /// </summary>
        /// <param name="controller">Guid of controller (concentrator in case of netted devices)</param>
        /// <param name="deviceName">Device name of agent on which to perform debug level request</param>
        /// <returns>List of DebugLevels from all EndPointSecurity installations for a given deviceName</returns>
        Task<List<DebugLevel>> GetEndPointSecurityDebugLevel(Guid controller, string deviceName);

        /// <summary>
        /// Used by the Controller to set debug level for EndPointSecurity
        /// </summary>
        /// <param name="controller">Guid of controller (concentrator in case of netted devices)</param>
        /// <param name="deviceName">Device name of agent on which to perform debug level request</param>
        /// <param name="level">DebugLevel to set</param>
        /// <returns>empty lis if operations succeeds or collection of serial numbers of agents that reside
        /// on the managed device, but the operation failed on.</returns>
        Task<List<string>> SetEndPointSecurityDebugLevel(Guid controller, string deviceName, DebugLevel level);

        /// <summary>
        /// Used by the Controller to collect debug logs for EndPointSecurity
        /// </summary>
        /// <returns>List of debug archives</returns>
        Task<List<byte[]>> CollectEndPointSecurityDebugLogs(Guid controller, string deviceName);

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
