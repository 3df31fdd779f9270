using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.ServiceModel;
using System.Diagnostics;
using System.Threading;

using LANDETRO.Common.WCF.Base;
using LANDETRO.Common.Utilities;

using LANDETRO.SEP.WCF.Base;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Core.ControllerManager.Utility;

using AgentFramework;
using AgentCommunicationSettings = LANDETRO.SEP.Core.ControllerManager.Base.AgentCommunicationSettings;
using AgentInstallerResponse = LANDETRO.SEP.Core.ControllerManager.Base.AgentInstallerResponse;
using ControllerInfo = LANDETRO.SEP.Core.ControllerManager.Base.ControllerInfo;
using LANDETRO.SEP.Core.ControllerWrapper;
using LANDETRO.SEP.Core.ControllerWrapper.Controllers;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.Licensing.Base;
using LANDETRO.SEP.WCF.Client;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.DirectoryManagement.Base.Data;
using LANDETRO.SEP.Core.DirectoryManagement.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.Settings;

using System.Threading.Tasks;
using LANDETRO.SEP.Core.ConfigurationService.Base.Services;
using System.Text.RegularExpressions;

namespace LANDETRO.SEP.Core.ControllerManager
{
    public class ControllerManager : SEPDuplexBase<IControllerCallback>, IControllerManager
    {
        private ControllerWrapper.ControllerWrapper controllerWrapper;
        private bool ownsNotificationController = false;
        private INotificationController notificationController;

        private CsClient client = null;
        private ControllerEndpoint endpoint = null;

        public const string CAT = "ControllerManager";

        private bool disposed = false;
        private object lck = new object();

        /// <summary>
        /// Initializes a new instance of ControllerManager.
        /// </summary>
        public ControllerManager()
            : base()
        {
        }

        /// <summary>
        /// A notification controller passed in here is not owned, so Dispose leaves it to whoever
        /// supplied it.
        /// </summary>
        internal ControllerManager(ControllerWrapper.ControllerWrapper controllerWrapper, INotificationController nc, CsClient csClient,
            ControllerEndpoint endpoint)
        {
            this.controllerWrapper = controllerWrapper;
            this.notificationController = nc;
            this.ownsNotificationController = false;
            this.endpoint = endpoint;
            this.client = csClient;

            if (null != this.client)
            {
                this.client.PlatformSettingsChanged += OnPlatformSettingsChanged;
            }
        }

        /// <summary>
        /// The cancellation token source.
        /// </summary>
        public CancellationTokenSource CancellationTokenSource
        {
            get
            {
                return controllerWrapper.CancellationTokenSource;
            }
        }

        /// <summary>
        /// List of concentrators that are currently connected to the controller manager
        /// </summary>
        public Dictionary<string, List<ControllerInfo>> ConnectedConcentrators
        {
            get
            {
                var connected = new Dictionary<string, List<ControllerInfo>>();
                if (null != notificationController)
                    connected = notificationController.ConnectedConcentrators;

                return connected;
            }
        }

        public override bool Init(string configDir)
        {
            InitAsync();
           
            return true;
        }

        /// <summary>
        /// This is raised by the wrapper when its server opens. The controller created here is
        /// owned and disposed with this instance.
        /// </summary>
        public void InitializeNotificationController(AgentFramework.CommServerHost server)
        {
            notificationController = new NotificationController(new CancellationTokenSource(), server);
            ownsNotificationController = true;
        }

        #region IDispose implementation

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                if (null != controllerWrapper)
                {
                    controllerWrapper.OnGetAntivirusSettings -= OnDaldarioSettingsRequest;
                    controllerWrapper.OnItemsAdded -= OnAntivirusItemsAdded;
                    controllerWrapper.OnGetAntivirusLicense -= OnGetAntivirusLicense;
                    controllerWrapper.OnGetEndPointSecuritySettings -= OnEndPointSecuritySettingsRequest;
                    controllerWrapper.OnEndPointSecurityAgentLogs -= OnEndPointSecurityAgentLogs;

                    controllerWrapper.OnGetControllerSettings -= OnGetControllerSettings;

                    controllerWrapper.Dispose();

                    client.Dispose();
                }

                // Only a notification controller created by InitializeNotificationController is
                // disposed here.
                if (ownsNotificationController)
                    notificationController?.Dispose();
            }

            disposed = true;
        }

        #endregion

        #region IControllerManagerV2 Implementation

        /// <summary>
        /// Return the active controller under a specific instance controller.
        /// </summary>
        /// <param name="tenant">Name of tenant who owns the controller.</param>
        /// <returns>List of controller GUIDs</returns>
        public List<string> GetActiveControllers(string tenant)
        {
            List<string> active = null;

            if (null != notificationController)
            {
                try
                {
                    active = notificationController.GetActiveControllerIds(tenant);
                }
                catch (Exception ex)
                {
                    Logger.Error("GetActiveControllers - exception of type [{0}], info: {1}", CAT, ex.GetType().ToString(), ex.Message);
                    ExceptionHelper.ThrowAsFault(new WrapperControllerException(ex.Message));
                }
            }

            return active;
        }

        /// <summary>
        /// Retrieve a list of discovered devices
        /// </summary>
        /// <param name="userName">The user name</param>
        /// <param name="password">Password</param>
        /// <param name="lastLogon">last logon time</param>
        /// <param name="controllerId">controller Id</param>
        /// <returns>Tuple of discovered device, discovery result details</returns>
        public async Task<Tuple<List<Base.DiscoveredDevice>, Base.DiscoveryResultDetail>> StartDeviceDiscovery(string userName, string password, DateTime lastLogon, string controllerId)
        {
            Tuple<List<Base.DiscoveredDevice>, Base.DiscoveryResultDetail> activeTuple = null;

            // This checks that a notification controller exists, but the call itself goes through
            // controllerWrapper.
            if (null != notificationController)
            {
                activeTuple = await controllerWrapper.StartDeviceDiscovery(userName, password, lastLogon, ParseControllerId(controllerId));

                if (null != activeTuple)
                {
                    Logger.Info("DeviceDiscovery found {0} devices. Detail: {1}", CAT, activeTuple.Item1.Count, activeTuple.Item2.ToString());
                }
            }

            return activeTuple;
        }

        /// <summary>
        /// Cancel ongoing device discovery.
        /// </summary>
        /// <param name="controllerId">controller Id</param>
        public async Task StopDeviceDiscovery(string controllerId)
        {
            if (null != notificationController)
            {
                await controllerWrapper.StopDeviceDiscovery(ParseControllerId(controllerId));
            }

        }

        /// <summary>
        /// Cancel ongoing device discovery from all controllers.
        /// </summary>
        public async Task StopAllDeviceDiscovery()
        {
            Logger.Info(">> StopAllDeviceDiscovery", CAT);

            if (null != notificationController)
            {
                var tasks = new List<Tuple<Task, string>>();
                foreach (var tenant in notificationController.ConnectedConcentrators.Keys.ToList())
                {
                    foreach (var controllerInfo in notificationController.ConnectedConcentrators[tenant])
                    {
                        var task = new Tuple<Task, string>(controllerWrapper.StopDeviceDiscovery(ParseControllerId(controllerInfo.Guid)), controllerInfo.Hostname);
                        tasks.Add(task);
                    }
                }
                foreach (var task in tasks)
                {
                    // Tasks are awaited in list order. An exception from one ends the method
                    // before the later tasks are awaited or logged.
                    await task.Item1;
                    Logger.Info("DeviceDiscovery stopped for controller '{0}'", CAT, task.Item2);
                }
            }

            Logger.Info("<< StopAllDeviceDiscovery", CAT);
        }

        /// <summary>
        /// Non-blocking cancel ongoing device discovery.
        /// </summary>
        /// <param name="millisecondDelay">Network controller response timeout in milliseconds.</param>
        /// <param name="tenantName">Tenant that owns the controllers on which to cancel discovery.</param>
        public void CancelDiscovery(int millisecondDelay, string tenantName)
        {
            Logger.Info(">> CancelDiscovery", CAT);
            if (null != notificationController)
            {
                var tasks = new List<Tuple<Task, string>>();

                // Only the given tenant's active controllers are targeted, unlike
                // StopAllDeviceDiscovery, which covers every connected tenant.
                var connectedControllers = notificationController.GetActiveControllersInfo(tenantName);

                Logger.Info("CancelDiscovery -  found {0} active controllers", CAT, connectedControllers.Count);
                foreach (var controllerInfo in connectedControllers)
                {
                    var task = new Tuple<Task, string>(controllerWrapper.StopDeviceDiscovery(ParseControllerId(controllerInfo.Guid)), controllerInfo.IpAddress);
                    tasks.Add(task);
                }

                foreach (var task in tasks)
                {
                    // Wait returns after millisecondDelay whether or not the stop has finished,
                    // and the stop itself is not cancelled.
                    task.Item1.Wait(millisecondDelay);
                    Logger.Info("DeviceDiscovery stopped for controller {0}", CAT, task.Item2);
                }
            }
            Logger.Info("<< CancelDiscovery", CAT);
        }

        /// <summary>
        /// Search for specific user names
        /// </summary>
        /// <param name="searchPattern">pattern to search</param>
        /// <param name="maxResults">max results</param>
        /// <param name="controllerId">network controller ID</param>
        /// <returns>List of found users</returns>
        public async Task<List<FoundUser>> SearchForUser(string searchPattern, int maxResults, string controllerId)
        {
            Logger.Info(">> SearchForUser", CAT);
            List<FoundUser> foundUsers = null;
            if (null != notificationController)
            {
                foundUsers = await controllerWrapper.SearchForUser(searchPattern, maxResults, ParseControllerId(controllerId));
            }

            if (null != foundUsers )
            {
                Logger.Info("SearchForUser found {0} users", CAT, foundUsers.Count);
            }
            Logger.Info(">> SearchForUser", CAT);

            return foundUsers;
        }

        /// <summary>
        /// Remotelly install inventory agent on a device
        /// </summary>
        /// <param name="tenant">Name of tenant.</param>
        /// <param name="deviceName">device name</param>
        /// <param name="userName">user name</param>
        /// <param name="password">password</param>
        /// <returns>Task of result.</returns>
        public async Task<string> InstallAgent(string tenant, string deviceName, string userName, string password)
        {
            return await controllerWrapper.InstallAgent(ControllerLookup.GetControllerAndCheckActive(this, tenant, deviceName, "InstallAgent"), deviceName, userName, password);
        }

        /// <summary>
        /// Remotelly uninstall inventory agent from a device
        /// </summary>
        /// <param name="tenant">Name of tenant.</param>
        /// <param name="deviceName">device name</param>
        /// <param name="userName">user name</param>
        /// <param name="password">password</param>
        /// <returns>Task of result.</returns>
        public async Task<string> UninstallAgent(string tenant, string deviceName, string userName, string password)
        {
            return await controllerWrapper.UninstallAgent(ControllerLookup.GetControllerAndCheckActive(this, tenant, deviceName, "UninstallAgent"), deviceName, userName, password);
        }

        /// <summary>
        /// Ask controller to install subagent on an agent
        /// </summary>
        /// <param name="tenant">Name of tenant.</param>
        /// <param name="deviceName">device name</param>
        /// <param name="subagent">Subagent to install, could be TSPatch or Software</param>
        public async Task InstallSubagent(Subagents subagent, string tenant, string deviceName)
        {
            await controllerWrapper.InstallSubagent(subagent, ControllerLookup.GetControllerAndCheckActive(this, tenant, deviceName, "InstallSubagent"), deviceName);
        }

        /// <summary>
        /// Ask controller to uninstall subagent from an agent
        /// </summary>
        /// <param name="tenant">Name of tenant.</param>
        /// <param name="deviceName">device name</param>
        /// <param name="subagent">Subagent to uninstall, could be TSPatch or Software</param>
        public async Task UninstallSubagent(Subagents subagent, string tenant, string deviceName)
        {
            await controllerWrapper.UninstallSubagent(subagent, ControllerLookup.GetControllerAndCheckActive(this, tenant, deviceName, "UninstallSubagent"), deviceName);
        }

        /// <summary>
        /// Get agent version
        /// </summary>
        /// <param name="tenant">Name of tenant.</param>
        /// <param name="deviceName">device name</param>
        /// <param name="userName">user name</param>
        /// <param name="password">password</param>
        /// <returns>Agent version</returns>
        public async Task<Version> GetAgentInfo(string tenant, string deviceName, string userName, string password)
        {
            return await controllerWrapper.GetAgentInfo(ControllerLookup.GetControllerAndCheckActive(this, tenant, deviceName, "GetAgentInfo"), deviceName, userName, password);
        }

        public async Task<Version> GetAgentVersionInfo(string tenant, string deviceName)
        {
            return await controllerWrapper.GetAgentVersionInfo(ControllerLookup.GetControllerAndCheckActive(this, tenant, deviceName, "GetAgentVersionInfo"), deviceName);
        }

        /// <summary>
        /// Get subagent version
        /// </summary>
        /// <param name="subagent">Subagent to install, could be TSPatch or Software</param>
        /// <param name="tenant">Name of tenant.</param>
        /// <param name="deviceName">device name</param>
        /// <returns></returns>
        public async Task<Version> GetSubagentInfo(Subagents subagent, string tenant, string deviceName)
        {
            return await controllerWrapper.GetSubagentInfo(subagent, ControllerLookup.GetControllerAndCheckActive(this, tenant, deviceName, "GetSubagentInfo"), deviceName);
        }

        /// <summary>
        /// Retrieve specific system info from an agent.
        /// </summary>
        /// <param name="tenant">Name of tenant.</param>
        /// <param name="deviceName">device name</param>
        /// <param name="infoType">type of info to retrieve</param>
        /// <returns>retrieved info</returns>
        public async Task<AgentSystemInfo> GetAgentSystemInfo(string tenant, string deviceName, AgentSystemInfoType infoType)
        {
            return await controllerWrapper.GetAgentSystemInfo(ControllerLookup.GetControllerAndCheckActive(this, tenant, deviceName, "GetAgentSystemInfo"), deviceName, infoType);
        }

        /// <summary>
        /// Reboot agent device
        /// </summary>
        /// <param name="tenant">Name of tenant.</param>
        /// <param name="deviceName">device name</param>
        /// <param name="forced">if set to true, the forced parameter causes the computer to shut down (and possibly reboot) immediately even if other users are logged on.</param>
        /// <param name="minutes">duration of message box on user screen in minutes</param>
        /// <param name="headerText">header of message box of user screen</param>
        /// <param name="messageText">message body of message box on user screen</param>
        public async Task Reboot(string tenant, string deviceName, bool forced, int minutes, string headerText, string messageText)
        {
            await controllerWrapper.Reboot(ControllerLookup.GetControllerAndCheckActive(this, tenant, deviceName, "Reboot"), deviceName, forced, minutes, headerText, messageText);
        }

        /// <summary>
        /// Shutdown agent device
        /// </summary>
        /// <param name="tenant">Name of tenant.</param>
        /// <param name="deviceName">device name</param>
        /// <param name="forced">if set to true, the forced parameter causes the computer to shut down (and possibly reboot) immediately even if other users are logged on.</param>
        /// <param name="minutes">duration of message box on user screen in minutes</param>
        /// <param name="headerText">header of message box of user screen</param>
        /// <param name="messageText">message body of message box on user screen</param>
        public async Task Shutdown(string tenant, string deviceName, bool forced, int minutes, string headerText, string messageText)
        {
            await controllerWrapper.Shutdown(ControllerLookup.GetControllerAndCheckActive(this, tenant, deviceName, "Shutdown"), deviceName, forced, minutes, headerText, messageText);
        }

        /// <summary>
        /// Send message to the agent user
        /// </summary>
        /// <param name="tenant">Name of tenant.</param>
        /// <param name="deviceName">device name</param>
        /// <param name="messageText">message body to display to a user</param>
        public async Task SendMessage(string tenant, string deviceName, string messageText)
        {
            await controllerWrapper.SendMessage(ControllerLookup.GetControllerAndCheckActive(this, tenant, deviceName, "SendMessage"), deviceName, messageText);
        }

        /// <summary>
        /// Used by controller to get agent communication settings.
        /// </summary>
        /// <param name="controllerId">ID of network controller that communication is related to.</param>
        /// <returns>Task of agent communication settings.</returns>
        public async Task<AgentCommunicationSettings> GetAgentCommunicationSettings(string controllerId)
        {
            var settings = await controllerWrapper.GetAgentCommunicationSettings(ParseControllerId(controllerId));

            if (null == settings)
                return null;

            return new AgentCommunicationSettings()
            {
                ServerAddress = settings.serverAddress,
                ServerAddressesList = settings.serverAddressesList,
                ServerUser = settings.serverUser,
                ServerPassword = settings.serverPassword,

                ProxyAddress = settings.proxyAddress,
                ProxyUser = settings.proxyUser,
                ProxyPassword = settings.proxyPassword,

                ValidateCertificate = settings.validateCertificate,

                UpdateProxyAddress = settings.updateProxyAddress,
                UpdateProxyAddressesList = settings.updateProxyAddressesList,
                UpdateProxyUser = settings.updateProxyUser,
                UpdateProxyPassword = settings.updateProxyPassword
            };
        }

        /// <summary>
        /// Used by controller to get agent installer.
        /// </summary>
        /// <param name="controllerId">ID of network controller that communication is related to.</param>
        /// <returns>Task of agent installer.</returns>
        public async Task<AgentInstallerResponse> GetAgentInstaller(string controllerId)
        {
            var settings = await controllerWrapper.GetAgentInstaller(ParseControllerId(controllerId));

            if (null == settings)
                return null;

            return new AgentInstallerResponse
            {
                InstallerVersion = settings.InstallerVersion,
                InstallerSize = settings.InstallerSize,
                InstallerCheckSum = settings.InstallerCheckSum,
                InstallerData = settings.InstallerData.ToArray()
            };
        }


        /// <summary>
        /// Asks controller manager to update patch definitions from the Languard network.
        /// Controller manager will connect to the remote agent as instructed,
        /// retrieve the remote [agent/controller/cluster] proxy and command the agent to process
        /// </summary>
        /// <param name="tenant">Name of tenant.</param>
        /// <param name="deviceName">The name of the device the agent is running on. Will be used to look up the machine details in inventory catalog. If set to string.Empty, will command all active agents to process the command,</param>
        /// <returns>response from agent. Return null if failed or no agent was found.</returns>
        public async Task<List<string>> UpdateLanguardDefinitions(string tenant, string deviceName)
        {
            return await controllerWrapper.UpdateLanguardDefinitions(ControllerLookup.GetControllerAndCheckActive(this, tenant, deviceName, "UpdateLanguardDefinitions"), deviceName);
        }

        /// <summary>
        /// Asks controller manager to command agent to execute Languard scan.
        /// Controller manager will connect to the remote agent as instructed,
        /// retrieve the remote [agent/controller/cluster] proxy and command the agent to process
        /// </summary>
        /// <param name="profile">Scanning profile</param>
        /// <param name="tenant">Name of tenant.</param>
        /// <param name="deviceName">"The name of the device the agent is running on. Will be used to look up the machine details in inventory catalog. If set to string.Empty, will command all active agents to process the command,</param>
        /// <returns>response from agent. Return null if failed or no agent was found.</returns>
        public async Task<List<string>> LanguardScan(string profile, string tenant, string deviceName)
        {
            return await controllerWrapper.LanguardScan(profile, ControllerLookup.GetControllerAndCheckActive(this, tenant, deviceName, "LanguardScan"), deviceName);
        }

        /// <summary>
        /// Asks controller manager to command agent to execute Putch remediation.
        /// Controller manager will connect to the remote agent as instructed,
        /// retrieve the remote [agent/controller/cluster] proxy and command the agent to process
        /// </summary>
        /// <param name="tenant">Name of tenant.</param>
        /// <param name="deviceName">"The name of the device the agent is running on. Will be used to look up the machine details in inventory catalog. If set to string.Empty, will command all active agents to process the command,</param>
        /// <param name="patchFileDigests">list of file digests to be installed</param>
        public async Task LanguardPatchRemediation(string tenant, string deviceName, List<string> patchFileDigests)
        {
            await controllerWrapper.LanguardPatchRemediation(ControllerLookup.GetControllerAndCheckActive(this, tenant, deviceName, "LanguardPatchRemediation"), deviceName, patchFileDigests);
        }

        /// <summary>
        /// Asks controller manager to command agent to execute Putch remediation.
        /// Controller manager will connect to the remote agent as instructed,
        /// retrieve the remote [agent/controller/cluster] proxy and command the agent to process
        /// </summary>
        /// <param name="tenant">Name of tenant.</param>
        /// <param name="deviceName">"The name of the device the agent is running on. Will be used to look up the machine details in inventory catalog. If set to string.Empty, will command all active agents to process the command,</param>
        /// <param name="patchFileDigests">list of file digests to be removed</param>
        public async Task LanguardPatchUninstallation(string tenant, string deviceName, List<string> patchFileDigests)
        {
            await controllerWrapper.LanguardPatchUninstallation(ControllerLookup.GetControllerAndCheckActive(this, tenant, deviceName, "LanguardPatchUninstallation"), deviceName, patchFileDigests);
        }

        /// <summary>
        /// Asks controller manager to command agent to execute Languard scan.
        /// Controller manager will connect to the remote agent as instructed,
        /// retrieve the remote [agent/controller/cluster] proxy and command the agent to process
        /// </summary>
        /// <param name="profile">Scanning profile</param>
        /// <param name="tenant">Name of tenant</param>
        /// <param name="deviceName">"The name of the device the agent is running on. Will be used to look up the machine details in inventory catalog. If set to string.Empty, will command all active agents to process the command,</param>
        /// <returns>response from agent. Return null if failed or no agent was found.</returns>
        public async Task<List<byte[]>> LanguardScanByteArray(string profile, string tenant, string deviceName)
        {
            return await controllerWrapper.LanguardScanByteArray(profile, ControllerLookup.GetControllerAndCheckActive(this, tenant, deviceName, "LanguardScanByteArray"), deviceName);
        }

        /// <summary>
        /// Get debug levels of specific software.
        /// </summary>
        /// <param name="target">Target software from which to get the debug levels.</param>
        /// <param name="tenant">Name of tenant</param>
        /// <param name="deviceName">"The name of the device the agent is running on. Will be used to look up the machine details in inventory catalog. If set to string.Empty, will command all active agents to process the command,</param>
        /// <returns>A task of agent debug level list. Call back may return null if failed or no agent was found.</returns>
        public async Task<List<DebugLevel>> GetDebugLevel(Base.Component target, string tenant, string deviceName)
        {
            return await controllerWrapper.GetDebugLevel(target, ControllerLookup.GetControllerAndCheckActive(this, tenant, deviceName, "GetDebugLevel"), deviceName);
        }

        /// <summary>
        /// set debug levels of specific software.
        /// </summary>
        /// <param name="target">Target software from which to get the debug levels.</param>
        /// <param name="level">Debug level to set.</param>
        /// <param name="tenant">Name of tenant.</param>
        /// <param name="deviceName">"The name of the device the agent is running on. Will be used to look up the machine details in inventory catalog. If set to string.Empty, will command all active agents to process the command,</param>
        /// <returns>Task whith no return.</returns>
        public async Task SetDebugLevel(Base.Component target, DebugLevel level, string tenant, string deviceName)
        {
            await controllerWrapper.SetDebugLevel(target, level, ControllerLookup.GetControllerAndCheckActive(this, tenant, deviceName, "SetDebugLevel"), deviceName);
        }

        /// <summary>
        /// Collect debug logs from specified component.
        /// </summary>
        /// <param name="target">Target software from which to collect logs. A controller for example would denote the Network Controller service.</param>
        /// <param name="tenant">Name of tenant.</param>
        /// <param name="deviceName">"The name of the device the agent is running on. Will be used to look up the machine details in inventory catalog. If set to string.Empty, will command all active agents to process the command,</param>
        /// <returns>A task of byte array list, each byte array being a log file in compressed format.</returns>
        public async Task<List<byte[]>> CollectDebugLogs(Base.Component target, string tenant, string deviceName)
        {
            return await controllerWrapper.CollectDebugLogs(target, ControllerLookup.GetControllerAndCheckActive(this, tenant, deviceName, "CollectDebugLogs"), deviceName);
        }

        /// <summary>
        /// Collect debug logs from specified component.
        /// </summary>
        /// <param name="controllerId">ID of controller logs to collect.</param>
        /// <returns>A task of byte array list, each byte array being a log file in compressed format.</returns>
        public async Task<List<byte[]>> CollectControllerDebugLogs(Guid controllerId)
        {
            // An empty device name makes the collection target the controller itself rather than a
            // specific agent.
            return await controllerWrapper.CollectDebugLogs(Component.Concentrator, controllerId, string.Empty);
        }

        /// <summary>
        /// Asks controller manager to command agent to enforce Daldario policy.
        /// Controller manager will connect to the remote agent as instructed,
        /// retrieve the remote [agent/controller/cluster] proxy and command the agent to process
        /// </summary>
        /// <param name="tenant">Name of tenant.</param>
        /// <param name="deviceName">the name of the device the agent is running on. Will be used to look up the machine details in inventory catalog. 
        /// If set to string.Empty, will command all active agents to process the command</param>
        /// <param name="policyGuid">The guid of the policy. Controller manager will use this to query the configuration service for the values of the policy</param>
        /// <returns>response from agent. Return null if failed or no agent was found.</returns>
        public async Task<List<string>> DaldarioNotifyPolicyChange(string tenant, string deviceName, string policyGuid)
        {
            return await controllerWrapper.DaldarioNotifyPolicyChange(ControllerLookup.GetControllerAndCheckActive(this, tenant, deviceName, "DaldarioNotifyPolicyChange"), policyGuid, deviceName);
        }

        /// <summary>
        /// Asks controller manager to command agent to execute a Daldario quick scan.
        /// Controller manager will connect to the remote agent,
        /// retrieve the remote [agent/controller/cluster] proxy and command the agent to execute the command
        /// </summary>
        /// <param name="tenant">Name of tenant.</param>
        /// <param name="deviceName">the name of the device the agent is running on. Will be used to look up the machine details in inventory catalog. 
        /// If set to string.Empty, will command all active agents to process the command</param>
        /// <returns>Task of response from agent. The result will be the same as calling the agent directly with AntivirusAgent.QuickScan(). Returns null if failed or no agent was found.</returns>
        public async Task<List<string>> DaldarioQuickScan(string tenant, string deviceName)
        {
            return await controllerWrapper.DaldarioQuickScan(ControllerLookup.GetControllerAndCheckActive(this, tenant, deviceName, "DaldarioQuickScan"), deviceName);
        }

        /// <summary>
        /// Asks controller manager to command agent to execute a Daldario quick scan.
        /// Controller manager will connect to the remote agent,
        /// retrieve the remote [agent/controller/cluster] proxy and command the agent to execute the command
        /// </summary>
        /// <param name="tenant">Name of tenant.</param>
        /// <param name="deviceName">the name of the device the agent is running on. Will be used to look up the machine details in inventory catalog. 
        /// If set to string.Empty, will command all active agents to process the command</param>
        /// <returns>Task of a XML Daldario event list. This will be the same result as calling the agent directly with AntivirusAgent.QuickScanByteArray(). Returns null if failed or no agent was found.</returns>
        public async Task<List<byte[]>> DaldarioQuickScanByteArray(string tenant, string deviceName)
        {
            return await controllerWrapper.DaldarioQuickScanByteArray(ControllerLookup.GetControllerAndCheckActive(this, tenant, deviceName, "DaldarioQuickScanByteArray"), deviceName);
        }

        /// <summary>
        /// Asks controller manager to command agent to execute a Daldario full scan.
        /// Controller manager will connect to the remote agent,
        /// retrieve the remote [agent/controller/cluster] proxy and command the agent to execute the command
        /// </summary>
        /// <param name="tenant">Name of tenant.</param>
        /// <param name="deviceName">the name of the device the agent is running on. Will be used to look up the machine details in inventory catalog. 
        /// If set to string.Empty, will command all active agents to process the command</param>
        /// <returns>List of responses. The result will be the same as calling the agent directly with AntivirusAgent.FullScan(). Returns null if failed or no agent was found.</returns>
        public async Task<List<string>> DaldarioFullScan(string tenant, string deviceName)
        {
            return await controllerWrapper.DaldarioFullScan(ControllerLookup.GetControllerAndCheckActive(this, tenant, deviceName, "DaldarioFullScan"), deviceName);
        }

        /// <summary>
        /// Asks controller manager to command agent to execute a Daldario full scan.
        /// Controller manager will connect to the remote agent,
        /// retrieve the remote [agent/controller/cluster] proxy and command the agent to execute the command
        /// </summary>
        /// <param name="tenant">Name of tenant.</param>
        /// <param name="deviceName">the name of the device the agent is running on. Will be used to look up the machine details in inventory catalog. 
        /// If set to string.Empty, will command all active agents to process the command</param>
        /// <returns>Task of a XML Daldario event list. This will be the same result as calling the agent directly with AntivirusAgent.FullScanByteArray(). Returns null if failed or no agent was found.</returns>
        public async Task<List<byte[]>> DaldarioFullScanByteArray(string tenant, string deviceName)
        {
            return await controllerWrapper.DaldarioFullScanByteArray(ControllerLookup.GetControllerAndCheckActive(this, tenant, deviceName, "DaldarioFullScanByteArray"), deviceName);
        }

        /// <summary>
        /// Asks controller manager to command agent to update its definitions.
        /// Controller manager will connect to the remote agent,
        /// retrieve the remote [agent/controller/cluster] proxy and command the agent to execute the command
        /// </summary>
        /// <param name="tenant">Name of tenant.</param>
        /// <param name="deviceName">the name of the device the agent is running on. Will be used to look up the machine details in inventory catalog. 
        /// If set to string.Empty, will command all active agents to process the command</param>
        /// <returns>Task of response from agent. The result will be the same as calling the agent directly with AntivirusAgent.UpdateAntivirus(). Returns null if failed or no agent was found.</returns>
        public async Task<List<string>> UpdateDaldarioDefinitions(string tenant, string deviceName)
        {
            return await controllerWrapper.UpdateDaldarioDefinitions(ControllerLookup.GetControllerAndCheckActive(this, tenant, deviceName, "UpdateDaldarioDefinitions"), deviceName);
        }

        /// <summary>
        /// Asks controller manager to command agent to rescan an item in quarantine
        /// Controller manager will connect to the remote agent as instructed,
        /// retrieve the remote [agent/controller/cluster] proxy and command the agent to process
        /// </summary>
        /// <param name="tenant">Name of tenant.</param>
        /// <param name="deviceName">"The name of the device the agent is running on. Will be used to look up the machine details in inventory catalog. If set to string.Empty, will command all active agents to process the command,</param>
        /// <param name="daldarioId">id of the daldario item to rescan</param>
        /// <param name="listType">Quarantine list or backup list</param>
        /// <returns>Task of response from agent. Return empty an empty List if failed or daldario Id was not found.</returns>
        public async Task<List<AntivirusEvent>> DaldarioRescan(string tenant, string deviceName, string daldarioId, AVListType listType)
        {
            var eventList = await controllerWrapper.DaldarioRescan(ControllerLookup.GetControllerAndCheckActive(this, tenant, deviceName, "DaldarioRescan"), deviceName, daldarioId, listType.ConvertListType());
            // Each item is converted with the requested device name. A null list from the wrapper
            // would throw here.
            return eventList.Select(item => item.ConvertToAntivirusEvent(deviceName, tenant)).ToList();
        }

        /// <summary>
        /// Asks controller manager to command agent to delete an item in quarantine
        /// Controller manager will connect to the remote agent as instructed,
        /// retrieve the remote [agent/controller/cluster] proxy and command the agent to process
        /// </summary>
        /// <param name="tenant">Name of tenant.</param>
        /// <param name="deviceName">"The name of the device the agent is running on. Will be used to look up the machine details in inventory catalog. If set to string.Empty, will command all active agents to process the command,</param>
        /// <param name="daldarioId">id of the daldario item to delete</param>
        /// <param name="listType">Quarantine list or backup list</param>
        /// <returns>Task of response from agent. Return true if success, otherwise false.</returns>
        public async Task<List<AntivirusEvent>> DaldarioDelete(string tenant, string deviceName, string daldarioId, AVListType listType)
        {
            var eventList = await controllerWrapper.DaldarioDelete(ControllerLookup.GetControllerAndCheckActive(this, tenant, deviceName, "DaldarioDelete"), deviceName, daldarioId, listType.ConvertListType());
            return eventList.Select(item => item.ConvertToAntivirusEvent(deviceName, tenant)).ToList();
        }

        /// <summary>
        /// Asks controller manager to command agent to restore an item in quarantine
        /// Controller manager will connect to the remote agent as instructed,
        /// retrieve the remote [agent/controller/cluster] proxy and command the agent to process
        /// </summary>
        /// <param name="tenant">Name of tenant.</param>
        /// <param name="deviceName">"The name of the device the agent is running on. Will be used to look up the machine details in inventory catalog. If set to string.Empty, will command all active agents to process the command,</param>
        /// <param name="daldarioId">id of the daldario item to restore</param>
        /// <param name="listType">Quarantine list or backup list</param>
        /// <returns>Task of response from agent. Return true if success, otherwise false.</returns>
        public async Task<List<AntivirusEvent>> DaldarioRestore(string tenant, string deviceName, string daldarioId, AVListType listType)
        {
            var eventList = await controllerWrapper.DaldarioRestore(ControllerLookup.GetControllerAndCheckActive(this, tenant, deviceName, "DaldarioRestore"), deviceName, daldarioId, listType.ConvertListType());
            return eventList.Select(item => item.ConvertToAntivirusEvent(deviceName, tenant)).ToList();
        }

        /// <summary>
        /// Asks controller manager to command agent to get an item in daldario quarantine or backup
        /// Controller manager will connect to the remote agent as instructed,
        /// retrieve the remote [agent/controller/cluster] proxy and command the agent to process
        /// </summary>
        /// <param name="tenant">Name of tenant.</param>
        /// <param name="deviceName">"The name of the device the agent is running on. Will be used to look up the machine details in inventory catalog. If set to string.Empty, will command all active agents to process the command,</param>
        /// <param name="daldarioId">id of the daldario item to get</param>
        /// <param name="listType">Quarantine list or backup list</param>
        /// <returns>Task of response from agent. Return true if success, otherwise false.</returns>
        public async Task<List<AntivirusEvent>> DaldarioGet(string tenant, string deviceName, string daldarioId, AVListType listType)
        {
            var eventList = await controllerWrapper.DaldarioGet(ControllerLookup.GetControllerAndCheckActive(this, tenant, deviceName, "DaldarioGet"), deviceName, daldarioId, listType.ConvertListType());
            return eventList.Select(item => item.ConvertToAntivirusEvent(deviceName, tenant)).ToList();
        }

        /// <summary>
        /// Asks controller manager to command agent to enable/disable daldario protection
        /// Controller manager will connect to the remote agent as instructed,
        /// retrieve the remote [agent/controller/cluster] proxy and command the agent to process
        /// </summary>
        /// <param name="deviceName">"The name of the device the agent is running on. Will be used to look up the machine details in inventory catalog.</param>
        /// <param name="enableValue">A boolean value, True to enable daldario and False to disable daldario</param>
        /// <param name="tenant">Name of tenant.</param>
        public async Task DaldarioEnableProtection(string tenant, string deviceName, bool enableValue)
        {
            await controllerWrapper.DaldarioEnableProtection(ControllerLookup.GetControllerAndCheckActive(this, tenant, deviceName, "DaldarioEnableProtection"), deviceName, enableValue);
        }

        /// <summary>
        /// Asks controller manager to command agent to enforce EndPointSecurity controlling policy.
        /// Controller manager will connect to the remote agent as instructed,
        /// retrieve the remote [agent/controller/cluster] proxy and command the agent to process
        /// </summary>
        /// <param name="tenant">Name of tenant.</param>
        /// <param name="deviceName">the name of the device the agent is running on. Will be used to look up the machine details in inventory catalog. 
        /// If set to string.Empty, will command all active agents to process the command</param>
        /// <param name="policyGuid">The guid of the policy. Controller manager will use this to query the configuration service for the values of the policy</param>
        /// <returns>response from agent. Return null if failed or no agent was found.</returns>
        public async Task<List<string>> EndPointSecurityNotifyPolicyChange(string tenant, string deviceName, string policyGuid)
        {
            return await controllerWrapper.EndPointSecurityNotifyPolicyChange(ControllerLookup.GetControllerAndCheckActive(this, tenant, deviceName, "EndPointSecurityNotifyPolicyChange"), policyGuid, deviceName);
        }

        #endregion

        #region IControllerManagementCallback Implementation ==============================================================

        /// <summary>
        /// Verifies whether license for the particular module/service is present or not for the Tenant,
        /// and has not expired for the device.
        /// </summary>
        /// <param name="serviceCode">Service to check the license.</param>
        /// <param name="deviceName">Device Name.</param>
        /// <param name="tenantName">Tenant Name.</param>
        /// <returns>True if device has license and not expired otherwise false.</returns>
        public bool IsLicensed(ServiceCode serviceCode, string deviceName, string tenantName)
        {
            Logger.Info("IsLicensed: ServiceCode [{0}], Device [{1}], Tenant [{2}] >>", TraceCategory, serviceCode.ToString(), deviceName, tenantName);
            var valid = true;

            try
            {
                using (var licensingInfoClient = new SEPClient<ILicensingInfo, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.Machine))
                {
                    valid = licensingInfoClient.Client.IsValidLicense(serviceCode, tenantName);
                    Logger.Info("IsLicensed: Has Valid Service License [{0}]", TraceCategory, valid);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("IsLicensed: Failed with [{0}]", TraceCategory, ex.ToString());
                valid = false;
            }

            // The device check runs only if the tenant-level service licence is valid. A failure
            // of the licensing call counts as unlicensed. The initial true is only a placeholder
            // until that call returns.
            if (valid)
            {
                var device = client.GetDevices(tenantName).FindDeviceByName(deviceName);
                // A device in the unclassified group, or one with no service statuses, is always
                // reported as unlicensed.
                if (device.ParentGuid != ConfigurationService.Base.Group.UNCLASSIFIED_GRP_GUID && device.ServiceStatuses != null && device.ServiceStatuses.Count > 0)
                {
                    // Only Core and EndPointProtection can be licensed per device.
                    // EndPointProtection is checked against the OnAccess service status, and every
                    // other code gives false.
                    switch (serviceCode)
                    {
                        case ServiceCode.PatchManagement:
                            valid = null != device.ServiceStatuses.Find(s => s.Service == Service.PatchManagement && s.IsLicensed);
                            break;
                        case ServiceCode.Antivirus:
                            valid = null != device.ServiceStatuses.Find(s => s.Service == Service.AntiVirus && s.IsLicensed);
                            break;
                        default:
                            valid = false;
                            break;
                    }

                    if (valid)
                    {
                        // Even a licensed service is reported false unless the device's parent
                        // group has an effective policy for it and that policy is enabled.
                        var policy = client.GetPolicies(tenantName).FindEffectiveGroupPolicyRelation(device.ParentGuid, serviceCode.Convert());
                        valid = null != policy && policy.Enabled;
                    }

                    Logger.Info("IsLicensed: Has Valid Device License [{0}]", TraceCategory, valid);
                }
                else
                {
                    valid = false;
                }
            }

            Logger.Info("IsLicensed: <<", TraceCategory);
            return valid;
        }
        #endregion

        #region private Methods
        /// <summary>
        /// Only enabled state, port, protocol, the credentials flag, user name and password are
        /// compared. Each difference is enough to report a change, and so is having no endpoint yet.
        /// </summary>
        private bool HaveCsSettingsChanged(ControllerEndpoint platformEndpoint, ControllerEndpoint myControllerEndpoint)
        {
            if (myControllerEndpoint == null)
                return true;

            if (platformEndpoint.Enabled != myControllerEndpoint.Enabled)
                return true;

            if (platformEndpoint.Port != myControllerEndpoint.Port)
                return true;

            if (platformEndpoint.Protocol != myControllerEndpoint.Protocol)
                return true;

            if (platformEndpoint.CredentialsRequired != myControllerEndpoint.CredentialsRequired)
                return true;

            if (platformEndpoint.UserName != myControllerEndpoint.UserName)
                return true;

            if (platformEndpoint.Password != myControllerEndpoint.Password)
                return true;

            return false;
        }

        /// <summary>
        /// Initializes controller manager asynchronously.
        /// </summary>
        private void InitAsync(CSPlatform settings = null)
        {
            // Init starts this work on a background task and returns true at once. Callers cannot
            // tell when, or whether, the wrapper is ready, and any failure here is only logged.
            Task.Factory.StartNew(() =>
            {
                Logger.Info("InitAsync: >>", CAT);
                try
                {
                    // Every handler attached here must be detached in OnPlatformSettingsChanged
                    // before the wrapper is disposed. Otherwise the old wrapper would keep calling
                    // into this instance.
                    controllerWrapper = new ControllerWrapper.ControllerWrapper();
                    controllerWrapper.ServerOpened += InitializeNotificationController;
                    controllerWrapper.OnGetAntivirusSettings += OnDaldarioSettingsRequest;
                    controllerWrapper.OnItemsAdded += OnAntivirusItemsAdded;
                    controllerWrapper.OnGetAntivirusLicense += OnGetAntivirusLicense;
                    controllerWrapper.OnAntivirusStatusChange += OnAntivirusStatusChange;
                    controllerWrapper.OnGetEndPointSecuritySettings += OnEndPointSecuritySettingsRequest;
                    controllerWrapper.OnEndPointSecurityAgentLogs += OnEndPointSecurityAgentLogs;

                    controllerWrapper.OnGetControllerSettings += OnGetControllerSettings;

                    // Get CS settings
                    if (null == settings)
                        settings = GetPlatformSettings();

                    if ((null != settings) && (null != settings.ControllerEndpoint))
                    {
                        // The endpoint is kept so that later change notifications can be compared
                        // against it in HaveCsSettingsChanged.
                        endpoint = settings.ControllerEndpoint;

                        var webSecure = false;
                        var port = "80";
                        var userName = string.Empty;
                        var password = string.Empty;

                        // A disabled endpoint still initialises the wrapper, but as plain http on
                        // port 80 with empty credentials. Credentials are used only when the
                        // endpoint is enabled and requires them.
                        if (settings.ControllerEndpoint.Enabled)
                        {
                            webSecure = endpoint.Protocol == ControllerEndpointProtocol.Https;
                            port = endpoint.Port.ToString();
                            if (endpoint.CredentialsRequired)
                            {
                                userName = endpoint.UserName;
                                password = endpoint.Password;
                            }
                        }

                        Logger.Info("InitAsync: Initializing controller wrapper using https [{0}], port [{1}], cred required [{2}] <<", CAT, webSecure, port, settings.ControllerEndpoint.CredentialsRequired);
                        controllerWrapper.Init(webSecure, port, userName, password);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("InitAsync: Failed with [{0}] <<", CAT, ex.ToString());
                }
            });
        }

        /// <summary>
        /// Callback function when platform settings are changed in Configuration Service.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="settings"></param>
        private void OnPlatformSettingsChanged(object obj, CSPlatform settings)
        {
            // A notification without a controller endpoint is ignored apart from the closing log
            // line.
            if (null != settings.ControllerEndpoint)
            {
                // Only the endpoint fields compared in HaveCsSettingsChanged trigger a restart.
                // Any other platform setting change leaves the running wrapper alone.
                if (HaveCsSettingsChanged(settings.ControllerEndpoint, endpoint))
                {
                    Logger.Info("OnPlatformSettingsChanged: CS Settings changed. Disposing controller wrapper and restarting >>", CAT);
                    try
                    {
                        // The notification controller is disposed here whether or not this
                        // instance created it, and the reference is then cleared.
                        notificationController?.Dispose();
                        // Handlers are removed before Dispose, so the wrapper being torn down
                        // raises no callbacks into this instance.
                        controllerWrapper.ServerOpened -= InitializeNotificationController;
                        controllerWrapper.OnGetAntivirusSettings -= OnDaldarioSettingsRequest;
                        controllerWrapper.OnItemsAdded -= OnAntivirusItemsAdded;
                        controllerWrapper.OnGetAntivirusLicense -= OnGetAntivirusLicense;
                        controllerWrapper.OnAntivirusStatusChange -= OnAntivirusStatusChange;
                        controllerWrapper.OnGetEndPointSecuritySettings -= OnEndPointSecuritySettingsRequest;
                        controllerWrapper.OnEndPointSecurityAgentLogs -= OnEndPointSecurityAgentLogs;
                        controllerWrapper.OnGetControllerSettings -= OnGetControllerSettings;

                        controllerWrapper.Dispose();

                        notificationController = null;
                        ownsNotificationController = false;
                        controllerWrapper = null;
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("OnPlatformSettingsChanged: Failed to dispose objects with [{0}]", TraceCategory, ex.ToString());
                    }
                    finally
                    {
                        // This is in finally, so a new wrapper is started even when disposing the
                        // old one fails. The new settings are passed along so they are not fetched
                        // again.
                        InitAsync(settings);
                    }
                }
                else
                {
                    Logger.Info("OnPlatformSettingsChanged: CS Settings changed but controller endpoint remained the same >>", CAT);
                }
            }
            Logger.Info("OnPlatformSettingsChanged: <<", CAT);

        }

        /// <summary>
        /// Get platform settings from Configuration service.
        /// </summary>
        /// <param name="minsTimeout">Timeout window to make sure CS is up and running</param>
        /// <returns></returns>
        private CSPlatform GetPlatformSettings(int minsTimeout = 1)
        {
            Logger.Info("GetPlatformSettings ...", CAT);

            CSPlatform platformSettings = null;
            Exception exception = null;

            DateTime timeout = DateTime.Now;
            // The loop stops as soon as the settings are obtained; while the configuration service
            // is not reachable yet, each attempt fails and is retried until the timeout. The
            // 3-second sleep only runs between failed attempts.
            while (((DateTime.Now - timeout).Minutes < minsTimeout) && (null == platformSettings))
            {
                try
                {
                    client = new CsClient();
                    client.PlatformSettingsChanged += OnPlatformSettingsChanged;
                    platformSettings = client.GetPlatformSettings();
                }
                catch (Exception ex)
                {
                    Logger.Info("GetPlatformSettings - waiting initialization ...", CAT);
                    exception = ex;
                    Thread.Sleep(3000);
                    continue;
                }
                break;
            }

            // A null result means InitAsync skips controllerWrapper.Init. The wrapper is then
            // created with its handlers attached, but it is never initialised with an endpoint.
            if (null == platformSettings)
            {
                Logger.Warn("GetPlatformSettings, could not obtain Platform settings, error message: {0}", CAT, exception?.Message);
            }
            else
            {
                Logger.Info("GetPlatformSettings obtained", CAT);
            }
            return platformSettings;
        }


        /// <summary>
        /// An id that is not a GUID is reported to the caller as an InvalidArgument fault.
        /// </summary>
        private static Guid ParseControllerId(string id)
        {
            try
            {
                return Guid.Parse(id);
            }
            catch (Exception ex)
            {
                ExceptionHelper.ThrowAsFault(new WrapperControllerException(Base.ControllerError.InvalidArgument, null, ex.Message));
            }
            // This return gives every path a value after the fault helper.
            return Guid.Empty;
        }

        private TimedSettings<AntivirusSettingsPolicy> OnDaldarioSettingsRequest(Guid controller, string agentId, string agentHostName, string policyGuid, DateTime timestamp)
        {
            TimedSettings<AntivirusSettingsPolicy> timedSettings = null;
            try
            {
                using (CsClient cs = new CsClient(null, true))
                {
                    string tenantName = null;
                    // Find tenant this device belongs to
                    foreach (KeyValuePair<string, CSSettings> entry in cs.Settings)
                    {
                        if (entry.Value.Settings != null && entry.Value.Settings.FindController(controller.ToString()) != null)
                        {
                            tenantName = entry.Key;
                            break;
                        }
                    }

                    // An unknown controller or an unknown policy GUID gives null settings rather
                    // than an exception.
                    if (null != tenantName)
                    {
                        AntivirusPolicy avPolicy = cs.Policies[tenantName].FindPolicyByGuid(policyGuid) as AntivirusPolicy;

                        if (avPolicy != null)
                        {
                            // Return the requested settings
                            Logger.Info("OnSettingsRequest: Policy found, returning policy settings", CAT);

                            timedSettings = new TimedSettings<global::AgentFramework.AntivirusSettingsPolicy>();

                            timedSettings.timestamp = avPolicy.LastUpdated;

                            timedSettings.settings = avPolicy.ConvertToPolicySettings();
                            // In global mode the policy's own exclusions are dropped and replaced
                            // by the tenant-wide list. Each global entry is added with subfolders
                            // included and an empty object name.
                            if (avPolicy.ExclusionListMode == ExclusionListMode.Global)
                            {
                                // only global exclusions will be used
                                timedSettings.settings.exclusionList.Clear();

                                // get global exclusion list
                                var globalEx = cs.GetServices(tenantName).AntivirusSettings;

                                if (globalEx.GlobalExclusionList != null)
                                {
                                    if (globalEx.GlobalExclusionList.Count > 0)
                                    {

                                        globalEx.GlobalExclusionList.ForEach(e =>
                                        {
                                            AntivirusExclusion exclusion = new AntivirusExclusion();

                                            exclusion.includeSubfolder = true;
                                            exclusion.objName = "";
                                            exclusion.path = e.Path;

                                            timedSettings.settings.exclusionList.Add(exclusion);
                                        });
                                    }
                                }
                            }

                            // Device-specific exclusions and the real-time protection state are
                            // applied after the mode handling, so they are added in both global
                            // and per-policy modes.
                            Device agentDevice = cs.GetDevices(tenantName).FindDeviceByName(agentHostName);

                            if (agentDevice != null)
                            {
                                ServiceStatus ss = agentDevice.GetStatusForService(Service.AntiVirus);
                                if (ss != null)
                                {
                                    // The device's OnAccess status overrides the real-time
                                    // protection value that came from the policy. If that status
                                    // is missing, the policy value stays.
                                    timedSettings.settings.realTimeProtection = ss.Enabled;
                                }

                                if (agentDevice.AvExclusionEntries != null)
                                {
                                    timedSettings.settings.exclusionList.AddRange(agentDevice.AvExclusionEntries.ConvertExclusionList());
                                }

                                foreach (var exc in timedSettings.settings.exclusionList)
                                {
                                    Logger.Info("OnSettingsRequest: Exclusion Path: " + exc.path, CAT);
                                }
                            }
                            else
                            {
                                Logger.Warn("OnSettingsRequest: Agent with name '{0}' was not found in CS", CAT, agentHostName);
                            }
                        }
                    }
                    else
                    {
                        Logger.Warn("OnSettingsRequest: Controller with ID {0} was not found in CS", CAT, controller);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("OnSettingsRequest: {0}", CAT, ex.ToString());
            }
            return timedSettings;
        }

        private void OnAntivirusItemsAdded(Guid controller, string agentId, string agentHostName, List<AntivirusAgent.AddedListItem> addedItems)
        {
            Logger.Info("OnAntivirusItemsAdded: For device [{0}] >>", CAT, agentHostName);
            try
            {
                using (CsClient cs = new CsClient(null, true))
                {
                    string tenantName = null;
                    // Find tenant this device belongs to
                    foreach (KeyValuePair<string, CSSettings> entry in cs.Settings)
                    {
                        if (entry.Value.Settings != null && entry.Value.Settings.FindController(controller.ToString()) != null)
                        {
                            tenantName = entry.Key;
                            break;
                        }
                    }

                    if (null != tenantName)
                    {
                        // Events are converted for each subscriber inside its own call, so one
                        // conversion failure only affects that subscriber.
                        ActiveSubscribers.ForEach(subscriber => {
                            try
                            {
                                // lck serialises subscriber callbacks with Register and
                                // Unregister, so one notification reaches subscribers one at a
                                // time. A failing subscriber is logged, and the others are still
                                // called.
                                lock (lck)
                                {
                                    subscriber.OnAntivirusNotification(addedItems.Select(newItem => newItem.ConvertToAntivirusEvent(agentHostName, tenantName)).ToList());
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Error("OnAntivirusItemsAdded: Failed to call subscriber with [{0}]", CAT, ex.ToString());
                            }
                        });
                    }
                    else
                    {
                        Logger.Warn("OnAntivirusItemsAdded: Controller with IP {0} was not found in CS", CAT, controller);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("OnAntivirusItemsAdded: {0}", CAT, ex.ToString());
            }

            Logger.Info("OnAntivirusItemsAdded: <<", CAT, agentHostName);
            
        }

        private void OnAntivirusStatusChange(Guid controllerId, string agentHostName, AntivirusAgent.SubagentStatus status)
        {
            Logger.Info("OnAntivirusStatusChange: For device [{0}] >>", CAT, agentHostName);

            // The tenant lookup is repeated inside the lock for every subscriber, using the shared
            // client field.
            ActiveSubscribers.ForEach(subscriber => {
                try
                {
                    lock (lck)
                    {
                        Logger.Info("OnAntivirusStatusChange: For device [{0}] , Status: [{1}]", CAT, agentHostName, status.StatusChange);

                        // If no tenant owns the controller, subscribers still get the status, but
                        // with an empty tenant name.
                        string tenantName = "";

                        // Find tenant this device belongs to
                        foreach (KeyValuePair<string, CSSettings> entry in client.Settings)
                        {
                            if (entry.Value.Settings != null && entry.Value.Settings.FindController(controllerId.ToString()) != null)
                            {
                                tenantName = entry.Key;
                                break;
                            }
                        }

                        subscriber.OnAntivirusStatusChange(new AntivirusStatus() { LastAVUpdateTime = status.lastAVUpdateTime, DeviceName = agentHostName, StatusChange = status.StatusChange, TenantName = tenantName });
                    }

                }
                catch (Exception ex)
                {
                    Logger.Error("OnAntivirusStatusChange: Failed to call subscriber with [{0}]", CAT, ex.ToString());
                }
            });

            Logger.Info("OnAntivirusStatusChange: <<", CAT, agentHostName);
        }

        private AgentFramework.Agent.AgentLicense<AntivirusLicense> OnGetAntivirusLicense(Guid controller, string agentId, string agentKnownName)
        {
            Logger.Info("OnGetAntivirusLicense: For device [{0}] >>", CAT, agentKnownName);

            AgentFramework.Agent.AgentLicense<AntivirusLicense> license = new AgentFramework.Agent.AgentLicense<AntivirusLicense>
            {
                license = new AntivirusLicense()
            };
            // The licence starts as invalid, so every early exit or exception reports it as not
            // valid.
            license.license.valid = false;

            try
            {
                string tenantName = null;
                // Find tenant this device belongs to
                foreach (KeyValuePair<string, CSSettings> entry in client.Settings)
                {
                    if (entry.Value.Settings != null && entry.Value.Settings.FindController(controller.ToString()) != null)
                    {
                        tenantName = entry.Key;
                        break;
                    }
                }

                if (null != tenantName)
                {
                    // The answer stays invalid when the controller belongs to no known tenant, or
                    // when the lookup throws.
                    license.license.valid = IsLicensed(ServiceCode.Antivirus, agentKnownName, tenantName);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("OnGetAntivirusLicense: {0}", CAT, ex.ToString());
            }
            return license;
        }

        private TimedSettings<ControllerSettings> OnGetControllerSettings(Guid controller, string policyId, DateTime timestamp)
        {
            Logger.Info("OnGetControllerSettings: For controller [{0}] >>", CAT, controller);

            try
            {
                using (var cs = new CsClient(null, true))
                {
                    string tenantName = null;
                    // Find tenant this device belongs to
                    foreach (KeyValuePair<string, CSSettings> entry in cs.Settings)
                    {
                        if (entry.Value.Settings != null && entry.Value.Settings.FindController(controller.ToString()) != null)
                        {
                            tenantName = entry.Key;
                            break;
                        }
                    }

                    // An unknown controller gets an empty TimedSettings rather than null, and so
                    // does an exception.
                    if (null == tenantName)
                    {
                        Logger.Warn("OnGetControllerSettings: Controller with ID {0} was not found in CS", CAT, controller);
                        return new TimedSettings<ControllerSettings>();
                    }


                    // Return the requested settings
                    Logger.Info("OnGetControllerSettings: Returning controller settings", CAT);

                    var settings = cs.Settings[tenantName].Settings;

                    var networkCredentials = GetNetworkCredentials(controller, settings);

                    return new TimedSettings<ControllerSettings>()
                    {
                        timestamp = DateTime.Now,
                        settings = new ControllerSettings()
                        {
                            updateScheduleSettings = null,
                            agentUpgradeCredentials = networkCredentials
                        }
                    };

                }
            }
            catch (Exception ex)
            {
                Logger.Error("OnGetControllerSettings: {0}", CAT, ex.ToString());
                return new TimedSettings<ControllerSettings>();
            }
        }

        private static LoginCredentials GetNetworkCredentials(Guid controller, Settings settings)
        {
            // Credentials specific to the controller take precedence. The tenant-wide network
            // control credentials are used only when the controller is not listed.
            var index = settings.Controllers.FindIndex(c => new Guid(c.Guid).Equals(controller));
            if (index != -1)
                return new LoginCredentials()
                {
                    user = settings.Controllers[index].ControllerUserName,
                    password = settings.Controllers[index].ControllerPassword
                };

            return new LoginCredentials()
            {
                user = settings.NetworkControlUserName,
                password = settings.NetworkControlPassword
            };
        }

        public override void Unregister(string clientIdentifier)
        {
            // The same lock as the notification callbacks, so a subscriber is never removed in the
            // middle of a callback.
            lock (lck)
            {
                base.Unregister(clientIdentifier);
            }
        }

        public override void Register(bool ignoreSubscription, string clientIdentifier)
        {
            Logger.Info("Register >> clientIdentifier= {0}, CurrentPrincipal.Identity={1}", CAT, clientIdentifier, System.Threading.Thread.CurrentPrincipal.Identity.Name);

            if (System.Threading.Thread.CurrentPrincipal.IsInRole("System") || System.Threading.Thread.CurrentPrincipal.IsInRole("DomainAdministrator"))
            {
                Logger.Info("Register >> IsInRole TRUE", CAT);
            }
            else
            {
                Logger.Info("Register >> IsInRole FALSE", CAT);
            }

            // Only principals in the System or DomainAdministrator role may subscribe to
            // callbacks. Everyone else gets a NotAuthorized fault.
            if (System.Threading.Thread.CurrentPrincipal.IsInRole("System") || System.Threading.Thread.CurrentPrincipal.IsInRole("DomainAdministrator"))
            {
                lock (lck)
                {
                    base.Register(ignoreSubscription, clientIdentifier);
                }
            }
            else
            {
                throw new FaultException<ManagerControllerException>
                    (new ManagerControllerException(Base.ControllerManagerError.Unauthorized),
                     "This duplex service can only be used in system mode");
            }

        }

        private EndPointControlPolicyRule ResolveRuleForUser(EndPointControlProtectionPolicy policy, string userName, string tenantName)
        {
            Logger.Info("+++ResolveRuleForUser() policy Name: {0}, userName: {1}", CAT, policy?.Name, userName, tenantName);
            EndPointControlPolicyRule foundRule = null;

            // A null policy skips the directory lookup entirely, and the method returns null.
            // Callers treat that as "no settings for this agent".
            if (policy != null)
            {

                using (var dirMng = new SEPClient<IDirectoryManagement, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.Machine))
                {
                    // order policy rules by rule priority in ascending order
                    List<EndPointControlPolicyRule> orderedPolicyRules =
                        policy.PolicyRules.OrderBy(o => o.RulePriority).ToList();

                    // The rules are sorted by ascending RulePriority, so Last() is the rule with
                    // the highest priority number. It is the result whenever no earlier rule
                    // matches the user. With an empty rule list Last() throws, and
                    // OnEndPointSecuritySettingsRequest catches that, logs it and returns null
                    // settings.
                    foundRule = orderedPolicyRules.Last(); // last rule is always Default which contains all users (*@*)

                    // Rules are tried from the lowest priority number upward, and the first rule
                    // whose users or groups contain the user wins. The fallback rule is also in
                    // this loop, so it can be chosen by an explicit match.
                    foreach (var rule in orderedPolicyRules)
                    {
                        if (dirMng.Client.DoesUserExistsInGroups(userName, rule?.PolicyUsers?.Select(p => new GroupUserModel()
                        {
                            IsGroup = p.IsGroup,
                            Name = p.Name,
                            TenantName = p.TenantName
                        }).ToList(), tenantName))
                        { 
                            // User was found in some of the user groups assigned to the policy rule, choose policy rule
                            foundRule = rule;
                            break;
                        }
                    }
                }
            }

            Logger.Info("---ResolveRuleForUser() userName: {0}, foundRule name: {1}", CAT, userName, foundRule != null ? foundRule.RuleName : "null");
            return foundRule;
        }

        private void ApplyECPowerUsersFallback(EndPointControlPolicyRule rule, string tenantName)
        {
            // This applies only when no power users are configured. A non-empty list is left
            // untouched. The rule object is changed in place, so the fallback stays on it
            // afterwards.
            if (rule.PowerUsers == null ||  rule.PowerUsers.Count == 0)
            {
                Logger.Info("ApplyECPowerUsersFallback() empty PowerUsers list. Applying falback to Domain Admins", CAT);

                using (var dirMng = new SEPClient<IDirectoryManagement, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.Machine))
                {
                    // Find Domain admins with Universal RID 512
                    string patternAdmins = @"^S-1-5-21.+512$";
                    Regex regexAdmins = new Regex(patternAdmins, RegexOptions.IgnoreCase);

                    DirectoryManagement.Base.Data.Group domAdmins = dirMng.Client.GetAllGroups("", tenantName).Find(group => {
                        if (regexAdmins.Match(group.SID).Success)
                        {
                            // Found domain admins
                            return true;
                        }
                        return false;
                    });

                    // If no group SID matches, PowerUsers stays null or empty, and the settings go
                    // out without power users.
                    if (domAdmins != null)
                    {
                        // Found Domain admins by Universal RID 512
                        UserRow domAdmin = new UserRow();
                        domAdmin.IsGroup = true;
                        domAdmin.Name = domAdmins.Name;
                        domAdmin.UserDescription = domAdmins.Description;
                        domAdmin.SID = domAdmins.SID;

                        rule.PowerUsers = new List<UserRow>() { domAdmin };
                    }
                }
            }
        }

        private TimedSettings<EndPointSecuritySettingsPolicy> OnEndPointSecuritySettingsRequest(Guid controller, string agentId, string agentHostName, string userName, string domainName)
        {
            Logger.Info("OnEndPointSecuritySettingsRequest: controller: {0}, agentId: {1}, agentHostName: {2}, userName: {3}, domainName: {4}",
                CAT, controller.ToString(), agentId, agentHostName, userName, domainName);

            TimedSettings<EndPointSecuritySettingsPolicy> timedSettings = null;
            try
            {
                using (CsClient cs = new CsClient(null, true))
                {
                    string tenantName = null;
                    // Find tenant this device belongs to
                    foreach (KeyValuePair<string, CSSettings> entry in cs.Settings)
                    {
                        if (entry.Value.Settings != null && entry.Value.Settings.FindController(controller.ToString()) != null)
                        {
                            tenantName = entry.Key;
                            break;
                        }
                    }

                    if (null != tenantName)
                    {
                        // retrieve the device by the name that agent sends
                        Logger.Info("OnEndPointSecuritySettingsRequest: Trying to figure out policy from Agent and tenant name.", CAT);

                        // This lookup goes through the long-lived client field, while the policies
                        // below come from the local cs instance.
                        Device device = client.GetDevices(tenantName).FindDeviceByName(agentHostName);


                        // get all effective EndPointControlProtectionPolicy policies for tenant
                        var effTenantEPC = cs.Policies[tenantName].GetEffectivePolicies<EndPointControlProtectionPolicy>();

                        // return all policies from group that is parent to device. Linq expression...
                        var effDevicegroupEPC = effTenantEPC.Where(group => group.Key.Equals(device.ParentGuid)).FirstOrDefault().Value;

                        // return the first policy from list, there should always be only one
                        EndPointControlProtectionPolicy epcPolicy = effDevicegroupEPC.FirstOrDefault();

                        // resolve which one rule to use when user, domain and domain users are filled, first match counts
                        EndPointControlPolicyRule epcRule = ResolveRuleForUser(epcPolicy, userName, tenantName);

                        if (epcRule != null)
                        {
                            // Return the requested settings
                            Logger.Info("OnEndPointSecuritySettingsRequest: Rule found, returning policy settings", CAT);

                            timedSettings = new TimedSettings<global::AgentFramework.EndPointSecuritySettingsPolicy>();
                            timedSettings.timestamp = DateTime.Now;

                            // Apply fallback to Domain Admins if power users are not defined
                            ApplyECPowerUsersFallback(epcRule, tenantName);

                            timedSettings.settings = epcRule.ConvertToPolicySettings(
                                epcPolicy.PathToUIDictionaries, 
                                epcPolicy.PathToProgramDataDictionaries, 
                                epcPolicy.PathToUIContentTemplateXml,
                                epcPolicy.PathToProgramDataContentTemplateXml);
                        }

                    }
                    else
                    {
                        Logger.Warn("OnSettingsRequest: Controller with ID {0} was not found in CS", CAT, controller);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("OnSettingsRequest: {0}", CAT, ex.ToString());
            }
            return timedSettings;
        }

        /// <summary>
        /// Logs are forwarded only when the controller belongs to a known tenant, and each entry is
        /// tagged with that tenant.
        /// </summary>
        private void OnEndPointSecurityAgentLogs(Guid controller, List<AgentFramework.EndPointSecurityAgent.AgentLogsItem> logs)
        {
            Logger.Info("+++OnEndPointSecurityAgentLogs(). Logs count: {0}", CAT, logs.Count);

            try
            {
                using (CsClient cs = new CsClient(null, true))
                {
                    string tenantName = null;
                    // Find tenant this device belongs to
                    foreach (KeyValuePair<string, CSSettings> entry in cs.Settings)
                    {
                        if (entry.Value.Settings != null && entry.Value.Settings.FindController(controller.ToString()) != null)
                        {
                            tenantName = entry.Key;
                            break;
                        }
                    }

                    if (null != tenantName)
                    {
                        ActiveSubscribers.ForEach(subscriber => {
                            try
                            {
                                lock (lck)
                                {
                                    subscriber.OnEndPointSecurityNotification(logs.Select(newItem => newItem.ConvertToEndPointSecurityEvent(tenantName)).ToList());
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Error("OnEndPointSecurityAgentLogs: Failed to call subscriber with [{0}]", CAT, ex.ToString());
                            }
                        });
                    }
                    else
                    {
                        Logger.Warn("OnEndPointSecurityAgentLogs: Controller with IP {0} was not found in CS", CAT, controller);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("OnEndPointSecurityAgentLogs: {0}", CAT, ex.ToString());
            }

            Logger.Info("---OnEndPointSecurityAgentLogs()", CAT);

        }
        #endregion

    }
}
