using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using LANDETRO.SEP.Core.ControllerManager.Base;

using AgentFramework;
using static AgentFramework.AntivirusAgent;

namespace LANDETRO.SEP.Core.ControllerWrapper.Controllers
{
    /// <summary>
    /// Daldario controller functionality
    /// </summary>
    public interface IDaldarioController : IControllerBase, IDisposable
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
        /// Enables or disable protection
        /// </summary>
        /// <param name="controller">concentrator GUID (in cases of devices that are netted)</param>
        /// <param name="deviceName">The device name to which this request will apply</param>
        /// <param name="enableValue">true/false on if to enable the protection</param>
        /// <returns>Task</returns>
        Task EnableProtection(Guid controller, string deviceName, bool enableValue);

        /// <summary>
        /// Used by the Controller to retrieve debug level for Daldario
        /// </summary>
        /// <param name="controller">Guid of controller (concentrator in case of netted devices)</param>
        /// <param name="deviceName">Device name of agent on which to perform debug level request</param>
        /// <returns>List of DebugLevels from all Daldario installations for a given deviceName</returns>
        Task<List<DebugLevel>> GetDaldarioDebugLevel(Guid controller, string deviceName);

        /// <summary>
        /// Used by the Controller to set debug level for Daldario
        /// </summary>
        /// <param name="controller">Guid of controller (concentrator in case of netted devices)</param>
        /// <param name="deviceName">Device name of agent on which to perform debug level request</param>
        /// <param name="level">DebugLevel to set</param>
        /// <returns>empty list if operations succeeds or collection of serial numbers of agents that reside
        /// on the managed device, but the operation failed on.</returns>
        Task<List<string>> SetDaldarioDebugLevel(Guid controller, string deviceName, DebugLevel level);

        /// <summary>
        /// Used by the Controller to collect debug logs for Daldario
        /// </summary>
        /// <returns>List of debug archives</returns>
        Task<List<byte[]>> CollectDaldarioDebugLogs(Guid controller, string deviceName);

        /// <summary>
        /// Tell the Agent to update it's Daldario signature definitions
        /// </summary>
        /// <param name="controller">Guid of controller (concentrator in case of netted devices)</param>
        /// <param name="deviceName">Device name of agent on which to perform update definition request</param>
        /// <returns>List of error/Exception detail</returns>
        Task<List<string>> UpdateDaldarioDefinitions(Guid controller, string deviceName);

        /// <summary>
        /// Tell the Agent to start a quick AV scan
        /// </summary>
        /// <param name="controller">Guid of controller (concentrator in case of netted devices)</param>
        /// <param name="deviceName">Device name of agent on which to perform scan</param>
        /// <returns>List of detections (excludes quarantined/deleted)</returns>
        Task<List<string>> QuickScan(Guid controller, string deviceName);

        /// <summary>
        /// Tell the Agent to start a quick AV scan
        /// </summary>
        /// <param name="controller">Guid of controller (concentrator in case of netted devices)</param>
        /// <param name="deviceName">Device name of agent on which to perform scan</param>
        /// <returns>List of detections (excludes quarantined/deleted)</returns>
        Task<List<byte[]>> QuickScanBytes(Guid controller, string deviceName);

        /// <summary>
        /// Tell the Agent to start a full AV scan
        /// </summary>
        /// <param name="controller">Guid of controller (concentrator in case of netted devices)</param>
        /// <param name="deviceName">Device name of agent on which to perform scan</param>
        /// <returns>List of detections (excludes quarantined/deleted)</returns>
        Task<List<string>> FullScan(Guid controller, string deviceName);

        /// <summary>
        /// Tell the Agent to start a full AV scan
        /// </summary>
        /// <param name="controller">Guid of controller (concentrator in case of netted devices)</param>
        /// <param name="deviceName">Device name of agent on which to perform scan</param>
        /// <returns>List of detections (excludes quarantined/deleted)</returns>
        Task<List<byte[]>> FullScanBytes(Guid controller, string deviceName);

        /// <summary>
        /// Tell the Agent to copy a specified Daldario quarantine item to/from a client using the client's local path
        /// REQUIREMENT: Folder must exist
        /// </summary>
        /// <param name="controller">Guid of controller (concentrator in case of netted devices)</param>
        /// <param name="deviceName">Device name of agent on which to perform scan</param>
        /// <param name="daldarioId">Daldario Id of quarantine item</param>
        /// <param name="listType">Backup or Quarantine</param>
        /// <param name="operation">Copy, Delete, or Restore</param>
        /// <returns>List of the affected items</returns>
        Task<List<AddedListItem>> QuarantineOperation(Guid controller,
            string deviceName,
            string daldarioId,
            ListType listType,
            QuarantineOperations operation
            );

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
