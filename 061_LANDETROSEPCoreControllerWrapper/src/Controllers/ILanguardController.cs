using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;


namespace LANDETRO.SEP.Core.ControllerWrapper.Controllers
{
    using LANDETRO.SEP.Core.ControllerManager.Base;
    using AgentFramework;

    /// <summary>
    /// handles Languard calls
    /// </summary>
    public interface ILanguardController : IControllerBase
    {
        #region Languard-WCF methods
        /// <summary>
        /// Tell the Agent to update it's LanGuard signature definitions
        /// </summary>
        /// <param name="controller">Guid of controller (concentrator in case of netted devices)</param>
        /// <param name="deviceName">Device name of agent on which to perform update definition request</param>
        /// <returns>List of error/Exception detail (empty if successful)</returns>
        Task<List<string>> UpdateLanguardDefinitions(Guid controller, string deviceName);

        /// <summary>
        /// Tell the Agent to Remediate by the specified LanGuarded patch list.
        /// </summary>
        /// <param name="controller">Guid of controller (concentrator in case of netted devices)</param>
        /// <param name="deviceName">Device name of agent on which to perform update definition request</param>
        /// <param name="patchFileDigests">PatchFile digests to remediate</param>
        Task Remediate(Guid controller, string deviceName, List<string> patchFileDigests);

        /// <summary>
        /// Tell the Agent to unistall the patches specified
        /// </summary>
        /// <param name="controller">Guid of controller (concentrator in case of netted devices)</param>
        /// <param name="deviceName">Device name of agent on which to perform update definition request</param>
        /// <param name="patchFileDigests">PatchFile digests that will be uninstalled</param>
        Task UninstallPatches(Guid controller, string deviceName, List<string> patchFileDigests);

        /// <summary>
        /// Tell the Agent to start a quick scan. Updates scancache each quick interval
        /// </summary>
        /// <param name="profile">profile name</param>
        /// <param name="controller">GUID of concentrator in case of netted, or GUID of controller</param>
        /// <param name="deviceName">device to which request applies</param>
        /// <returns>scan run err results</returns>
        Task<List<string>> LanguardScan(string profile, Guid controller, string deviceName);

        /// <summary>
        /// Tell the Agent to start a quick scan. Updates scancache each quick interval
        /// </summary>
        /// <param name="profile">profile name</param>
        /// <param name="controller">GUID of concentrator in case of netted, or GUID of controller</param>
        /// <param name="deviceName">device which to perform quick scan</param>
        /// <returns>scan run results</returns>
        Task<List<byte[]>> LanguardScanBytes(string profile, Guid controller, string deviceName);

        /// <summary>
        /// Used by the Controller to retrieve debug level for LanGuard
        /// </summary>
        /// <param name="controller">Guid of controller (concentrator in case of netted devices)</param>
        /// <param name="deviceName">Device name of agent on which to perform debug level request</param>
        /// <returns>List of DebugLevels from all LanGuard installations for a given deviceName</returns>
        Task<List<DebugLevel>> GetLanguardDebugLevel(Guid controller, string deviceName);

        /// <summary>
        /// Used by the Controller to set debug level for LanGuard
        /// </summary>
        /// <param name="controller">Guid of controller (concentrator in case of netted devices)</param>
        /// <param name="deviceName">Device name of agent on which to perform debug level request</param>
        /// <param name="level">DebugLevel to set</param>
        /// <returns>empty lis if operations succeeds or collection of serial numbers of agents that reside
        /// on the managed device, but the operation failed on.</returns>
        Task<List<string>> SetLanguardDebugLevel(Guid controller, string deviceName, DebugLevel level);

        /// <summary>
        /// Used by the Controller to collect debug logs for LanGuard
        /// </summary>
        /// <returns>List of debug archives</returns>
        Task<List<byte[]>> CollectLanguardDebugLogs(Guid controller, string deviceName);
        #endregion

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
