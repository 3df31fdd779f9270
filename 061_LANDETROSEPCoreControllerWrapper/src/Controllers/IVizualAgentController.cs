using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using LANDETRO.SEP.Core.ControllerManager.Base;
using AgentFramework;
using AgentCommunicationSettings = AgentFramework.AgentCommunicationSettings;
using AgentInstallerResponse = AgentFramework.AgentInstallerResponse;

namespace LANDETRO.SEP.Core.ControllerWrapper.Controllers
{
    /// <summary>
    /// Handles VizualAgent related actions
    /// </summary>
    public interface IVizualAgentController : IControllerBase
    {
        /// <summary>
        /// return a message string 
        /// </summary>
        /// <param name="controller">GUID of concentrator in case of netted, or GUID of controller</param>
        /// <param name="deviceName">device which is to have this sbragent installed</param>
        /// <param name="userName">administrative user name</param>
        /// <param name="password">administrative user password</param>
        /// <returns>Log of the install: Empty string if no write error; otherwise, message containing write error</returns>
        Task<string> InstallAgent(Guid controller, string deviceName, string userName, string password);

        /// <summary>
        /// Retrieve Agent's version information. 
        /// Note that a SocketException is thrown if agent is unreachable
        /// </summary>
        /// <param name="controller">GUID of concentrator in case of netted, or GUID of controller</param>
        /// <param name="deviceName">device which is to have this sbragent installed</param>
        /// <param name="userName">administrative user name</param>
        /// <param name="password">administrative user password</param>
        /// <returns>The agent's version</returns>
        Task<Version> GetAgentInfo(Guid controller, string deviceName, string userName, string password);
        /// <summary>
        /// Retrieve Agent's version information. 
        /// Note that a SocketException is thrown if agent is unreachable
        /// </summary>
        /// <param name="controller">GUID of concentrator in case of netted, or GUID of controller</param>
        /// <param name="deviceName">device which is to have this sbragent installed</param>
        /// <returns>The agent's version</returns>
        Task<Version> GetAgentInfo(Guid controller, string deviceName);

        /// <summary>
        /// Tell the Agent to reboot a device.
        /// </summary>
        /// <param name="controller">GUID of concentrator in case of netted, or GUID of controller</param>
        /// <param name="deviceName">device to which to issue this request</param>
        /// <param name="forced">force a reboot even if an application is blocking</param>
        /// <param name="minutes">time to wait before initiating this request in minutes. May be negated; this simply informs client, but does not block execution of this request</param>
        /// <param name="headerText">message tab header text</param>
        /// <param name="messageText">message test</param>
        Task Reboot(Guid controller, string deviceName, bool forced, int minutes, string headerText, string messageText);

        /// <summary>
        /// Tell the Agent to Shutdown a device.
        /// </summary>
        /// <param name="controller">GUID of concentrator in case of netted, or GUID of controller</param>
        /// <param name="deviceName">device to which to issue this request</param>
        /// <param name="forced">force a shutdown even if an application is blocking</param>
        /// <param name="minutes">time to wait before initiating this request in minutes. May be negated; this simply informs client, but does not block execution of this request</param>
        /// <param name="headerText">message tab header text</param>
        /// <param name="messageText">message test</param>
        Task Shutdown(Guid controller, string deviceName, bool forced, int minutes, string headerText, string messageText);

        /// <summary>
        /// Tell the Agent to display a message on a device.
        /// </summary>
        /// <param name="controller">GUID of concentrator in case of netted, or GUID of controller</param>
        /// <param name="deviceName">device to which to issue this request</param>
        /// <param name="messageText">message test</param>
        Task SendMessage(Guid controller, string deviceName, string messageText);

        /// <summary>
        /// Tell the Agent to immediately provide system information.
        /// </summary>
        /// <param name="controller">GUID of concentrator in case of netted, or GUID of controller</param>
        /// <param name="deviceName">device to which to issue this request</param>
        /// <param name="infoType">type to retrieve</param>
        /// <returns>AgentSystemInfo instance.</returns>
        Task<AgentSystemInfo> GetAgentSystemInfo(Guid controller, string deviceName, AgentSystemInfoType infoType);

        /// <summary>
        /// Uninstall the Agent
        /// </summary>
        /// <param name="controller">GUID of concentrator in case of netted, or GUID of controller</param>
        /// <param name="deviceName">device to which to issue this request</param>
        /// <param name="userName">administrative user name</param>
        /// <param name="password">administrative user password</param>
        /// <returns>Log of the uninstall: Empty string if no write error; otherwise, message containing write error</returns>
        Task<string> UninstallAgent(Guid controller, string deviceName, string userName, string password);

        /// <summary>
        /// Used by the Controller to retrieve debug level for agent
        /// </summary>
        /// <param name="controller">Guid of controller (concentrator in case of netted devices)</param>
        /// <param name="deviceName">Device name of agent on which to perform debug level request</param>
        /// <returns>List of DebugLevel for each installation located for a given deviceName</returns>
        Task<List<DebugLevel>> GetAgentDebugLevel(Guid controller, string deviceName);

        /// <summary>
        /// Used by the Controller to set debug level for agent
        /// </summary>
        /// <param name="controller">Guid of controller (concentrator in case of netted devices)</param>
        /// <param name="deviceName">Device name of agent on which to perform debug level request</param>
        /// <param name="level">DebugLevel to set</param>
        /// <returns>empty list if operations succeeds or collection of serial numbers of agents that reside
        /// on the managed device, but the operation failed on.</returns>
        Task<List<string>> SetAgentDebugLevel(Guid controller, string deviceName, DebugLevel level);

        /// <summary>
        /// Used by the Controller to collect debug logs for agent
        /// </summary>
        /// <returns>List of debug archives</returns>
        Task<List<byte[]>> CollectAgentDebugLogs(Guid controller, string deviceName);

        /// <summary>
        /// Gets the agent's communication settings for use by Provisioning Packages where a device's agent
        /// cannot be connected to in order to passive register with the controller.
        /// </summary>
        /// <param name="controllerId">Controller whose information is to be obtained</param>
        /// <returns>An AgentCommunicationSettings instance</returns>
        Task<AgentCommunicationSettings> GetAgentCommunicationSettings(Guid controllerId);

        /// <summary>
        /// Gets an AgentInstaller instance for deploying an Agent to a local device
        /// </summary>
        /// <param name="controllerId">Controller whose information is to be obtained for</param>
        /// <returns>A Controller instance containing a deployment package response.</returns>
        Task<AgentInstallerResponse> GetAgentInstaller(Guid controllerId);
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
