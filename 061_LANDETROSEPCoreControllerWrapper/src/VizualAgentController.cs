/*
 * Lets a controller host manage remote agents. It registers each agent that wakes up as a device
 * in its tenant's configuration. It answers each agent's settings request with the subagents it
 * should run. It also forwards remote commands to per-controller agent-framework services. The
 * constructor hooks two handlers on AgentService: a wake-up event goes through AwakeAgent into
 * ProcessAwakenAgents, and a settings request goes through OnGetAgentSettingsRequest into
 * OnGetAgentSetting and GetSubagentInstalledStatus. Both paths first resolve the tenant from the
 * controller guid with FindTenantNameByControllerGuid and match devices by name with
 * AreNamesEqual. Each command method builds a service with MakeService for the given controller
 * id, awaits one call and disposes the service. Dispose unhooks the handlers.
 */
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Core.ControllerWrapper.Controllers;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CSSettingsVO = LANDETRO.SEP.Core.ConfigurationService.Base.Settings;
using EntVO = LANDETRO.SEP.Core.ConfigurationService.Base;
using PolicyVO = LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using ConfigCacheVO = LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using ProvisioningLicenseVO = LANDETRO.SEP.Core.Licensing.Base.ServiceCode;
using SepConfigClient = LANDETRO.SEP.Core.ConfigurationService.Client.CsClient;
using SepLicensingClientChannel = LANDETRO.SEP.WCF.Client.SEPClient<LANDETRO.SEP.Core.Licensing.Base.ILicensingInfo, LANDETRO.SEP.WCF.Client.SEPFormsInspector>;
using ServiceStatus = LANDETRO.SEP.Core.ConfigurationService.Base.ServiceStatus;

namespace LANDETRO.SEP.Core.ControllerWrapper
{
    /// <summary>
    /// Implementation class of a Viazul (new) controller.
    /// </summary>
    public class VizualAgentController : ControllerBase, IVizualAgentController
    {
        /// <summary>
        /// Install timeout in seconds, read once in the constructor from the
        /// VizualAgentInstallTimeout app setting, with 300 used when the setting is absent or not
        /// an integer.
        /// </summary>
        private readonly int TIMEOUT;

        /// <summary>
        /// Category string passed as the second argument to every Logger call in this class, so all
        /// of its log lines can be filtered together.
        /// </summary>
        private const string CAT = "ControllerWrapper";

        /// <summary>
        /// This is a object event of the Agent class, which handles messages from agents (like reboot notification)
        /// </summary>
        public AgentFramework.Agent AgentService;

        //  An API class for Vizul/Unicorn controllers, based on the Agent SDK
        public VizualAgentController(CancellationTokenSource cancellationToken, AgentFramework.CommServerHost server) :
            base(cancellationToken, new AgentFramework.DeploymentService(server))
        {
            // The Agent is built on the same Server the base class exposes, and the two handlers
            // attached here are the only way wake-up and settings requests reach this class;
            // Dispose detaches them again before disposing the Agent.
            this.AgentService = new AgentFramework.Agent(Server);
            this.AgentService.AwakeAgent += AwakeAgent;
            this.AgentService.OnGetAgentSettings += OnGetAgentSettingsRequest;
            // TryParse fails for a missing key (null) or a non-numeric value, leaving TIMEOUT at
            // 0, so the fallback overwrites it: "abc" gives 300. Any value that parses is kept as
            // is, so "0" or "-5" passes through unchanged.
            if (!int.TryParse(ConfigurationManager.AppSettings["VizualAgentInstallTimeout"], out TIMEOUT))
            {
                TIMEOUT = 300; // 5 minutes. Default value in case the provided ones are not valid.
            }

            Logger.Info("Using agent install timeout of [{0}s]", CAT, TIMEOUT.ToString());
        }


        /// <summary>
        /// Runs once per wake-up notification and opens a fresh configuration client for each. The
        /// boolean from ProcessAwakenAgents is dropped, so a failure shows up only in the log.
        /// </summary>
        private void AwakeAgent(string agentId, string agentName, string agentFullyQualifiedDomainName, List<string> agentIpAddresses, string controllerGuid)
        {
            Logger.Info("VizualAgentController: AwakeAgent event for agentId {0} with agentName {1} for controllerGuid {2}",
                CAT, agentId, agentName, controllerGuid);

            // The client is disposed when processing ends, whether ProcessAwakenAgents returns
            // true, returns false or throws.
            using (var confService = new SepConfigClient())
            {
                Logger.Info(">> ProcessAwakenAgents", CAT);
                ProcessAwakenAgents(confService, agentId, agentName, agentIpAddresses, controllerGuid);
                Logger.Info("<< ProcessAwakenAgents", CAT);
            }
        }


        /// <summary>
        /// Walks every tenant's settings and every controller in each, comparing guids
        /// case-insensitively. The loop does not stop on a match, so if the same guid is listed
        /// under two tenants, the tenant enumerated last wins. When there is no match it returns
        /// "", and callers treat that as "no tenant". If an exception interrupts the scan, it is
        /// logged and whatever was found before the failure, possibly "", is returned.
        /// </summary>
        internal string FindTenantNameByControllerGuid(SepConfigClient confService, string controllerGuid)
        {
            string tenantName = "";
            try
            {
                foreach (var p in confService.Settings)
                {
                    foreach (var c in p.Value.Settings.Controllers)
                    {
                        if (c.Guid.Equals(controllerGuid, StringComparison.InvariantCultureIgnoreCase))
                        {
                            tenantName = p.Key;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed to find TenantName by ControllerGuid: {0}. Error: {1}",
                     CAT, controllerGuid, ex.ToString());
            }

            Logger.Info("TenantName is {0} for ControllerGuid {1}", CAT, tenantName, controllerGuid);
            return tenantName;
        }


        /// <summary>
        /// Registers or refreshes the device for an awakened agent under the tenant owning
        /// controllerGuid. There are three cases. A device with a matching name outside the
        /// unclassified group only gets its AgentId refreshed. A matching device inside the
        /// unclassified group is replaced by a freshly built one. No match adds a new device. Each
        /// new device ends up in the manually installed group. The method returns false when no
        /// tenant is found or any step throws, and true otherwise.
        /// </summary>
        internal bool ProcessAwakenAgents(SepConfigClient confService, string agentId, string agentName, List<string> agentIpAddresses, string controllerGuid)
        {
            try
            {
                string tenantName = FindTenantNameByControllerGuid(confService, controllerGuid);

                if (string.IsNullOrEmpty(tenantName))
                {
                    Logger.Error("TenantName is empty. Can not continue to process awaken installed agents.", CAT);
                    return false;
                }

                // The write lock spans the whole read-modify-write sequence, so repeated wake-ups
                // for the same agent cannot interleave and each add a device. The string is only a
                // label for the lock holder.
                using (confService.WriteLock("ProcessAwakenAgents"))
                {
                    // AwakeAgent is called several times - Check if device already exists outside the unclassified group,
                    //  just update AgentId and do not add new device because it will be duplicated records.
                    ConfigCacheVO.CSDevices csDevices = confService.GetDevices(tenantName);

                    // Despite the variable name, this matches the first device in any group whose
                    // name equals agentName under AreNamesEqual, which compares at most 15
                    // characters unless both names are longer.
                    EntVO.Device entryFoundInUnclassifiedGrp = csDevices.Devices.FirstOrDefault(f => AreNamesEqual(f.FriendlyName, agentName));
                    if (entryFoundInUnclassifiedGrp != null &&
                        entryFoundInUnclassifiedGrp.ParentGuid != EntVO.Group.UNCLASSIFIED_GRP_GUID)
                    {
                        Logger.Info("Device with Guid {0} was found for agent {1}, agentId: {2}.",
                            CAT, entryFoundInUnclassifiedGrp.Guid, agentName, entryFoundInUnclassifiedGrp.AgentId == null ? "null" : entryFoundInUnclassifiedGrp.AgentId);

                        // Plain string inequality, so a null stored AgentId always differs from a
                        // non-null agentId. The configuration is written only when the id actually
                        // changed.
                        if (entryFoundInUnclassifiedGrp.AgentId != agentId)
                        {
                            Logger.Info("Updating agentId for agent: {0}. {1} -> {2}",
                                CAT, agentName, entryFoundInUnclassifiedGrp.AgentId == null ? "null" : entryFoundInUnclassifiedGrp.AgentId, agentId);

                            entryFoundInUnclassifiedGrp.AgentId = agentId;
                            confService.SetDevices(tenantName, csDevices);
                        }
                        return true;
                    }
                    else if (entryFoundInUnclassifiedGrp != null &&
                        entryFoundInUnclassifiedGrp.ParentGuid == EntVO.Group.UNCLASSIFIED_GRP_GUID)
                    {
                        Logger.Info("Device with Guid {0} was found for agent {1} in unclassified group.", CAT, entryFoundInUnclassifiedGrp.Guid, agentName);
                    }

                    // The manually installed group is looked up by its fixed guid, so its policies
                    // are created only the first time any agent of this tenant needs them. If
                    // creation throws, the catch below returns false before any device is saved.
                    if (confService.GetGroups(tenantName).Groups.FirstOrDefault(f => f.Guid == EntVO.Group.MANUALLY_INSTALLED_GRP_GUID) == null)
                    {
                        AddManuallyInstalledGroup(confService, tenantName);
                    }

                    // The new device starts in the unclassified group with a new guid and
                    // unlicensed service statuses; see GetDevice.
                    var manuallyInstalledDevice = GetDevice(agentId, agentName, agentIpAddresses, tenantName, controllerGuid);

                    // The device list is read again after the group setup. The matched entry from
                    // the first read is then handed to RemoveDevice on this new list.
                    csDevices = confService.GetDevices(tenantName);

                    //  If device was already added to unclassified - delete newly added from the unclassified before moving it to manually installed group
                    if (entryFoundInUnclassifiedGrp != null &&
                        entryFoundInUnclassifiedGrp.ParentGuid == EntVO.Group.UNCLASSIFIED_GRP_GUID)
                    {
                        // Drops the earlier unclassified entry and saves, so the same computer is
                        // not listed twice once the new device is added.
                        csDevices.RemoveDevice(entryFoundInUnclassifiedGrp);
                        confService.SetDevices(tenantName, csDevices);
                        Logger.Info("Device deleted from UNCLASSIFIED_GRP_GUID group", CAT);
                    }

                    // The new device is first saved under its initial unclassified parent; the
                    // existing note below explains why the move must follow this save.
                    csDevices.AddDevice(manuallyInstalledDevice);
                    confService.SetDevices(tenantName, csDevices);
                    Logger.Info("Device saved to UNCLASSIFIED_GRP_GUID group", CAT);

                    // We need to move device to the group after saving it to the unclassified group, 
                    //  otherwise it would throw error during MoveDevice method.
                    csDevices.MoveDevice(manuallyInstalledDevice, EntVO.Group.MANUALLY_INSTALLED_GRP_GUID);
                    // Third write in this branch; it persists the device's move to the manually
                    // installed group.
                    confService.SetDevices(tenantName, csDevices);
                    Logger.Info("Device moved to MANUALLY_INSTALLED_GRP_GUID group", CAT);

                    Logger.Info("New manually installed device was added for agent {0}.", CAT, agentName);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed to process awaken installed agents. Exception: {0}", CAT, ex.ToString());
                return false;
            }

            return true;
        }


        /// <summary>
        /// Builds an unsaved device record for an agent. It gets a new random guid, the
        /// unclassified group as parent, an address picked by GetIpAddress, and the same UTC time
        /// for discovery and last logon.
        /// </summary>
        internal EntVO.Device GetDevice(string agentId, string agentName, List<string> agentIpAddresses, string tenantName, string controllerGuid)
        {
            Logger.Info("+++GetDevice() creating new device. agentId: {0}, agentName: {1}",
                CAT, agentId, agentName);

            var device = new EntVO.Device()
            {
                Guid = Guid.NewGuid().ToString(),
                ParentGuid = EntVO.Group.UNCLASSIFIED_GRP_GUID,
                IpAddress = GetIpAddress(agentIpAddresses),
                FriendlyName = agentName,
                DeviceType = EntVO.DeviceType.NotAvailable,
                AgentStatus = EntVO.AgentStatus.Installed,
                AgentId = agentId,
                UtcDiscoveryTime = DateTime.UtcNow,
                LastLogon = DateTime.UtcNow,
                TenantName = tenantName,
                ControllerGuid = controllerGuid
            };

            // Adds one status for each of four services: antivirus, asset tracking, patch
            // management and endpoint control. Each status starts enabled but with IsLicensed
            // false. GetSubagentInstalledStatus requires IsLicensed to report the antivirus, patch
            // and endpoint subagents, so those stay off until something else sets the flag.
            device.ServiceStatuses.Add(GetDeviceServiceStatus(EntVO.Service.AntiVirus, tenantName));
            device.ServiceStatuses.Add(GetDeviceServiceStatus(EntVO.Service.AssetTracking, tenantName));
            device.ServiceStatuses.Add(GetDeviceServiceStatus(EntVO.Service.PatchManagement, tenantName));
            device.ServiceStatuses.Add(GetDeviceServiceStatus(EntVO.Service.EndPointControl, tenantName));

            Logger.Info("---GetDevice() creating new device. agentId: {0}, agentName: {1}",
                CAT, agentId, agentName);
            return device;
        }


        internal string GetIpAddress(List<string> ipAddresses)
        {
            if (ipAddresses == null || ipAddresses.Count == 0)
            {
                return "";
            }

            foreach (var ip in ipAddresses)
            {
                // Exclude IPv6 addresses since Configuration Service does not work with IPv6
                //  Prefer real LAN address if there's any
                if (!ip.Contains(":") && !ip.StartsWith("127.") && !ip.StartsWith("169."))
                {
                    return ip;
                }
            }

            return ipAddresses[0];
        }


        /// <summary>
        /// Each call makes a status with its own new guid, enabled, not licensed, and with its
        /// subagent marked not yet installed.
        /// </summary>
        internal ServiceStatus GetDeviceServiceStatus(EntVO.Service service, string tenantName)
        {
            var serviceStatus = new ServiceStatus()
            {
                Guid = Guid.NewGuid().ToString(),
                Enabled = true,
                Service = service,
                IsLicensed = false, // default value
                TenantName = tenantName,
                SubagentStatus = EntVO.AgentStatus.NotYetInstalled
            };
            return serviceStatus;
        }


        /// <summary>
        /// Creates the manually installed group through four separate load-modify-save passes over
        /// the tenant's policies, in this order: patch management, antivirus, asset tracking,
        /// endpoint control. A failure in one pass is rethrown, so later services are skipped while
        /// earlier passes stay saved. Otherwise the method returns true.
        /// </summary>
        internal bool AddManuallyInstalledGroup(SepConfigClient confService, string tenantName)
        {
            AddGroupAndSetPolicySettings(confService, GetNewGroupRelations(confService, EntVO.Service.PatchManagement, tenantName), tenantName);
            AddGroupAndSetPolicySettings(confService, GetNewGroupRelations(confService, EntVO.Service.AntiVirus, tenantName), tenantName);
            AddGroupAndSetPolicySettings(confService, GetNewGroupRelations(confService, EntVO.Service.AssetTracking, tenantName), tenantName);
            AddGroupAndSetPolicySettings(confService, GetNewGroupRelations(confService, EntVO.Service.EndPointControl, tenantName), tenantName);

            Logger.Info("Manually Installed group was created", CAT);
            return true;
        }


        /// <summary>
        /// Returns a single relation for the new group and the given service. It is marked
        /// inherited, and it is enabled exactly when the root group's policy for that service is
        /// enabled.
        /// </summary>
        internal IEnumerable<PolicyVO.GroupPolicyRelation> GetNewGroupRelations(SepConfigClient confService, EntVO.Service serviceType, string tenantName)
        {
            return new PolicyVO.GroupPolicyRelation[] { new PolicyVO.GroupPolicyRelation() {
                    Group = GetNewGroup(),
                    Inherited = true,
                    Enabled = IsParentServiceEnabled(confService, serviceType, tenantName),
                    ServiceType = serviceType }
            };
        }


        /// <summary>
        /// Each call returns a new Group object with the same fixed guid. That guid is what the
        /// existence check in ProcessAwakenAgents looks for. The parent is the root group.
        /// </summary>
        internal EntVO.Group GetNewGroup()
        {
            var newGroup = new EntVO.Group()
            {
                DisplayName = "Manually Installed",
                Description = "Manually Installed group",
                Guid = EntVO.Group.MANUALLY_INSTALLED_GRP_GUID,
                Notes = "",
                ParentGuid = EntVO.Group.ROOT_GRP_GUID
            };

            return newGroup;
        }


        /// <summary>
        /// Uses the first relation that belongs to the root group and the given service, compared
        /// case-insensitively. When none exists, asset tracking defaults to enabled and every other
        /// service defaults to disabled.
        /// </summary>
        internal bool IsParentServiceEnabled(SepConfigClient confService, EntVO.Service serviceType, string tenantName)
        {
            // Ignore group policies and just check the root default policy
            var rootGroupPolicyRelation = confService.GetPolicies(tenantName).Relations.ToList()
                .FirstOrDefault(relation => relation.Group.Guid.Equals(EntVO.Group.ROOT_GRP_GUID, StringComparison.InvariantCultureIgnoreCase) &&
                                                    relation.ServiceType == serviceType);

            if (rootGroupPolicyRelation == null)
            {
                if (serviceType == EntVO.Service.AssetTracking) // Default to Enabled
                {
                    return true; ;
                }
                return false;  // default to disabled
            }
            return rootGroupPolicyRelation.Enabled; ;
        }


        /// <summary>
        /// Loads the tenant's policies once, applies every relation to that copy, and saves once.
        /// Any exception is logged and rethrown unchanged to the caller.
        /// </summary>
        internal bool AddGroupAndSetPolicySettings(SepConfigClient confService, IEnumerable<PolicyVO.GroupPolicyRelation> grpRelList, string tenantName)
        {
            try
            {
                var policies = confService.GetPolicies(tenantName);
                foreach (var grpRel in grpRelList)
                {
                    policies.SetupPoliciesForGroup(grpRel.Group, grpRel.Inherited, grpRel.Enabled, grpRel.ServiceType);
                }
                confService.SetPolicies(tenantName, policies);
            }
            catch (Exception ex)
            {
                Logger.Error("Failed while adding groups and relation to policies. Exception: {0}",
                    CAT, ex.ToString());
                throw;
            }
            return true;
        }


        /// <summary>
        /// Installs the agent via the Agent framework. This acts both remotee (from ELM) and locally (in the same process as the controller) .
        /// It will use the registered remote controller information to install this controller
        /// </summary>
        /// <param name="controller">The controller ID which we're issuing this command for</param>
        /// <param name="deviceName">The device name to install. May be a domain\computer or just the computer</param>
        /// <param name="userName">Optional credentials username</param>
        /// <param name="password">Optional credentials password</param>
        /// <returns>
        /// Returns the newly generated Agent ID
        /// </returns>
        public async Task<string> InstallAgent(Guid controller, string deviceName, string userName, string password)
        {
            // Unlike the other commands, which use the shared CancellationToken, this call passes
            // the token returned by GetToken for this controller. The deployment service is
            // disposed after the awaited install finishes or throws.
            string agentId = null;
            using (AgentFramework.DeploymentService service = MakeService<AgentFramework.DeploymentService>(controller))
            {
                agentId = await service.Install(deviceName, userName, password, GetToken(controller));
                return agentId;
            }
        }

        /// <summary>
        /// Performs the same exact function as GetAgentInfo but using the credentials passed in the agent package from the provided controller
        /// </summary>
        /// <param name="controller">controller ID we're using to GetAgentInfo</param>
        /// <param name="deviceName">target agent device</param>
        /// <param name="userName">username</param>
        /// <param name="password">password</param>
        /// <returns></returns>
        public async Task<Version> GetAgentInfo(Guid controller, string deviceName, string userName, string password)
        {
            // Same query as the two-argument overload, but sent through the deployment service
            // with explicit credentials instead of through the Agent service.
            using (AgentFramework.DeploymentService service = MakeService<AgentFramework.DeploymentService>(controller))
            {
                Version agentVersion = await service.GetAgentInfo(deviceName, userName, password, this.CancellationToken.Token);
                return agentVersion;
            }
        }

        /// <summary>
        /// Acquires information about a remote agent
        /// </summary>
        /// <param name="deviceName">The device we are selecting</param>
        /// <returns></returns>
        public async Task<Version> GetAgentInfo(Guid controller, string deviceName)
        {
            // Asks the Agent service of the given controller for the version of the agent on
            // deviceName.
            using (AgentFramework.Agent agentService = MakeService<AgentFramework.Agent>(controller))
            {
                Version agentVersion = await agentService.GetAgentInfo(deviceName, this.CancellationToken.Token);
                return agentVersion;
            }
        }


        /// <summary>
        /// Reboot remote remote machine.
        /// </summary>
        /// <param name="controller">The controller id</param>
        /// <param name="deviceName">The device name (domain\computer)</param>
        /// <param name="forced">TRUE for a harsh reboot. Forclibly shut down applications</param>
        /// <param name="minutes">Time to wait before rebooting in minutes (0 for immediate)</param>
        /// <param name="headerText">Text to display as the notification header</param>
        /// <param name="messageText">Text to display as the notification message</param>
        public async Task Reboot(Guid controller, string deviceName, bool forced, int minutes, string headerText, string messageText)
        {
            // Passes all arguments through unchanged; the shared cancellation token can abort the
            // request.
            using (AgentFramework.Agent agentService = MakeService<AgentFramework.Agent>(controller))
            {
                await agentService.Reboot(deviceName, forced, minutes, headerText, messageText, this.CancellationToken.Token);
            }
        }

        /// <summary>
        /// Shutdown remote remote machine.
        /// </summary>
        /// <param name="controller">The controller id</param>
        /// <param name="deviceName">The device name (domain\computer)</param>
        /// <param name="forced">TRUE for a harsh shut down. Forclibly shut down applications</param>
        /// <param name="minutes">Time to wait before rebooting in minutes (0 for immediate)</param>
        /// <param name="headerText">Text to display as the notification header</param>
        /// <param name="messageText">Text to display as the notification message</param>
        public async Task Shutdown(Guid controller, string deviceName, bool forced, int minutes, string headerText, string messageText)
        {
            // Same pattern as Reboot: one Agent service per call, disposed after the awaited
            // request.
            using (AgentFramework.Agent agentService = MakeService<AgentFramework.Agent>(controller))
            {
                await agentService.Shutdown(deviceName, forced, minutes, headerText, messageText, this.CancellationToken.Token);
            }
        }

        /// <summary>
        /// Sends a message to the user on the remote machine
        /// </summary>
        /// <param name="controller">The controller id</param>
        /// <param name="deviceName">The device name (domain\computer)</param>
        /// <param name="messageText">The message to send.</param>
        /// <returns></returns>
        public async Task SendMessage(Guid controller, string deviceName, string messageText)
        {
            // Delivers the text through the controller's Agent service; nothing is returned.
            using (AgentFramework.Agent agentService = MakeService<AgentFramework.Agent>(controller))
            {
                await agentService.SendMessage(deviceName, messageText, this.CancellationToken.Token);
            }
        }

        /// <summary>
        /// The wrapper's info type is cast to the framework's type by underlying value, so the two
        /// enums must keep matching numbers. The reply is then mapped back into the wrapper's
        /// result type for the same infoType.
        /// </summary>
        public async Task<AgentSystemInfo> GetAgentSystemInfo(Guid controller, string deviceName, AgentSystemInfoType infoType)
        {
            AgentSystemInfo retVal;

            using (var agentService = MakeService<AgentFramework.Agent>(controller))
            {
                AgentFramework.SystemInfoType querySystemInfoType = (AgentFramework.SystemInfoType)infoType;

                var info = await agentService.GetAgentSystemInfo(deviceName, querySystemInfoType, CancellationToken.Token);
                retVal = info.FromSystemInfo(infoType);
            }

            return retVal;
        }

        /// <summary>
        /// Returns whatever string the deployment service's uninstall call returns, or null if that
        /// call returns null.
        /// </summary>
        public async Task<string> UninstallAgent(Guid controller, string deviceName, string userName, string password)
        {
            string retVal = null;
            using (AgentFramework.DeploymentService service = MakeService<AgentFramework.DeploymentService>(controller))
            {
                retVal = await service.Uninstall(deviceName, userName, password, this.CancellationToken.Token);
            }
            return retVal;
        }

        /// <summary>
        /// The debug service can address several agents, so it returns one result per destination.
        /// Only deviceName is set as the destination. Each successful result's text is parsed as an
        /// integer and cast to DebugLevel, for example "3" becomes (DebugLevel)3; text that is not
        /// a number makes Convert.ToInt32 throw. The first failed result is logged and turned into
        /// a WrapperAgentException fault, and levels already gathered are discarded. A null result
        /// list yields an empty list.
        /// </summary>
        public async Task<List<DebugLevel>> GetAgentDebugLevel(Guid controller, string deviceName)
        {
            List<DebugLevel> retVal = new List<DebugLevel>();

            IList<AgentFramework.AgentResult> results = null;
            try
            {
                using (AgentFramework.AgentDebugService debugService = MakeService<AgentFramework.AgentDebugService>(controller))
                {
                    //  Remote is required for forwation service! We must clear the list of destinations and set the intended destination agent
                    debugService.agentDestinations.Clear();
                    debugService.agentDestinations.Add(deviceName);

                    // Transport errors from this call are logged by the catch below and rethrown.
                    // Failures reported by an agent arrive instead as unsuccessful entries in the
                    // results.
                    results = await debugService.GetLevel(this.CancellationToken.Token);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("GetDebugLevel: {0}", CAT, ex.ToString());
                throw ex;
            }

            if (results != null)
            {
                foreach (var r in results)
                {
                    if (r.Succeded)
                    {
                        retVal.Add((DebugLevel)Convert.ToInt32(r.Get<string>()));
                    }
                    else
                    {
                        Logger.Error("GetDebugLevel: Agent {0} returned error code: {1}. Error: {2}",
                            CAT, r.Name, r.ErrorCode.ToString(), r.Get<string>());
                        throw ExceptionHelper.ThrowAsFault<WrapperAgentException>(ExceptionHelper.Convert(r));
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Same destination setup and result handling as GetAgentDebugLevel, but each successful
        /// agent's reply is returned as its raw string.
        /// </summary>
        public async Task<List<string>> SetAgentDebugLevel(Guid controller, string deviceName, DebugLevel level)
        {
            List<string> retVal = new List<string>();

            IList<AgentFramework.AgentResult> results = null;
            try
            {
                using (AgentFramework.AgentDebugService debugService = MakeService<AgentFramework.AgentDebugService>(controller))
                {
                    //  Remote is required for forwation service! We must clear the list of destinations and set the intended destination agent
                    debugService.agentDestinations.Clear();
                    debugService.agentDestinations.Add(deviceName);

                    results = await debugService.SetLevel(level, this.CancellationToken.Token);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("SetDebugLevel: {0}", CAT, ex.ToString());
                throw ex;
            }

            if (results != null)
            {
                foreach (var r in results)
                {
                    if (r.Succeded)
                    {
                        retVal.Add(r.Get<string>());
                    }
                    else
                    {
                        Logger.Error("SetDebugLevel: Agent {0} returned error code: {1}. Error: {2}",
                            CAT, r.Name, r.ErrorCode.ToString(), r.Get<string>());
                        throw ExceptionHelper.ThrowAsFault<WrapperAgentException>(ExceptionHelper.Convert(r));
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Same flow again, but each successful agent's payload is read as a byte array. An agent's
        /// failure text is still read as a string for the log before the fault is thrown.
        /// </summary>
        public async Task<List<byte[]>> CollectAgentDebugLogs(Guid controller, string deviceName)
        {
            List<byte[]> retVal = new List<byte[]>();

            IList<AgentFramework.AgentResult> results = null;
            try
            {
                using (AgentFramework.AgentDebugService debugService = MakeService<AgentFramework.AgentDebugService>(controller))
                {
                    //  Remote is required for forwation service! We must clear the list of destinations and set the intended destination agent
                    debugService.agentDestinations.Clear();
                    debugService.agentDestinations.Add(deviceName);

                    results = await debugService.CollectLogs(this.CancellationToken.Token);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("CollectDebugLogs: {0}", CAT, ex.ToString());
                throw ex;
            }

            if (results != null)
            {
                foreach (var r in results)
                {
                    if (r.Succeded)
                    {
                        retVal.Add(r.Get<byte[]>());
                    }
                    else
                    {
                        Logger.Error("CollectDebugLogs: Agent {0} returned error code: {1}. Error: {2}",
                            CAT, r.Name, r.ErrorCode.ToString(), r.Get<string>());
                        throw ExceptionHelper.ThrowAsFault<WrapperAgentException>(ExceptionHelper.Convert(r));
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Queries the controller service itself rather than an agent, so no device name is
        /// involved.
        /// </summary>
        public async Task<AgentFramework.AgentCommunicationSettings> GetAgentCommunicationSettings(Guid controllerId)
        {
            AgentFramework.AgentCommunicationSettings retVal = null;
            using (AgentFramework.Controller service = MakeService<AgentFramework.Controller>(controllerId))
            {
                retVal = await service.GetAgentCommunicationSettings(CancellationToken.Token);
            }
            return retVal;
        }

        /// <summary>
        /// Fetches the installer package from the controller service; the service is disposed
        /// before the response is returned.
        /// </summary>
        public async Task<AgentFramework.AgentInstallerResponse> GetAgentInstaller(Guid controllerId)
        {
            AgentFramework.AgentInstallerResponse retVal = null;
            using (AgentFramework.Controller service = MakeService<AgentFramework.Controller>(controllerId))
            {
                retVal = await service.GetAgentInstaller(CancellationToken.Token);
            }
            return retVal;
        }

        /// <summary>
        /// Answers an agent's settings request by looking up settings from the controller id, as a
        /// string, and the agent's known name. The other request arguments do not affect the
        /// result. The timestamp is the local time at which the reply is built.
        /// </summary>
        private AgentFramework.TimedSettings<AgentFramework.AgentSettings> OnGetAgentSettingsRequest(Guid controllerClient, string agentId, string agentKnownName, string policyId, DateTime timestamp)
        {
            var agentSettings = new AgentFramework.TimedSettings<AgentFramework.AgentSettings>();
            agentSettings.timestamp = DateTime.Now;
            agentSettings.settings = OnGetAgentSetting(controllerClient.ToString(), agentKnownName);
            return agentSettings;
        }


        /// <summary>
        /// Resolves the tenant, then fills in two things: the client id from the licensing service
        /// and the per-subagent install flags. With no tenant the client id comes back empty, but
        /// the subagent lookup still runs. An unknown agent name makes that lookup throw, and the
        /// exception propagates to the framework's caller.
        /// </summary>
        private AgentFramework.AgentSettings OnGetAgentSetting(string controllerId, string agentName)
        {
            Logger.Info("+++OnGetAgentSetting() controllerId: {0}, agentName: {1}",
                CAT, controllerId, agentName);

            var agentSettings = new AgentFramework.AgentSettings();

            using (var confService = new SepConfigClient())
            {
                string tenantName = FindTenantNameByControllerGuid(confService, controllerId);

                agentSettings.unicornClientId = GetUnicornClientId(tenantName);
                agentSettings.subagentsInstalledStatus = GetSubagentInstalledStatus(confService, tenantName, agentName);

                Logger.Info("---OnGetAgentSetting() controllerId: {0}, agentName: {1}",
                   CAT, controllerId, agentName);
                return agentSettings;
            }
        }


        /// <summary>
        /// Returns "" without contacting licensing when the tenant is empty. Otherwise it opens a
        /// licensing channel with Windows authentication and returns the id that licensing call
        /// produces for the tenant.
        /// </summary>
        string GetUnicornClientId(string tenantName)
        {
            if (string.IsNullOrEmpty(tenantName))
            {
                Logger.Error("TenantName is empty. Can not continue to get settings for installed agent.",
                    CAT);
                return string.Empty;
            }

            using (var licClient = new SepLicensingClientChannel(LANDETRO.Common.WCF.Base.Authentication.WindowsAuthentication))
            {
                var clientId = licClient.Client.UpdateLicensingInformationBasedOnEvaluationTenantName(tenantName);
                Logger.Info("Unicorn client id: {0}", CAT, clientId);

                return clientId;
            }
        }


        /// <summary>
        /// A group with no relation for the service counts as disabled. This differs from
        /// IsParentServiceEnabled, where a missing root relation enables asset tracking.
        /// </summary>
        bool ServiceEnabledForGroup(SepConfigClient confService, EntVO.Service service, string groupGuid, string tenantName)
        {
            PolicyVO.GroupPolicyRelation grpRelavEnt = confService.GetPolicies(tenantName).FindGroupPolicyRelation(groupGuid, service);
            if (grpRelavEnt == null)
            {
                return false;
            }
            return grpRelavEnt.Enabled;
        }


        /// <summary>
        /// Works out which subagents the named agent should run. The antivirus, patch (Langaurd)
        /// and endpoint subagents each need four things: the service enabled for the device's
        /// group, an enabled status on the device, a valid tenant license, and a licensed status on
        /// the device. The Langaurd flag is also set whenever asset tracking is enabled for both
        /// group and device, with no license check. Example: a device whose group and status enable
        /// only asset tracking gets Langaurd true and the other two false.
        /// </summary>
        Dictionary<AgentFramework.SubagentType, bool> GetSubagentInstalledStatus(SepConfigClient confService, string tenantName, string agentName)
        {
            Logger.Info("+++GetSubagentInstalledStatus() tenant: {0}, agentName: {1}",
                CAT, tenantName, agentName);

            var csDevices = confService.GetDevices(tenantName);
            // Matches the first device with an equal name under AreNamesEqual; an agent without a
            // device record makes the whole settings request fail.
            var device = csDevices.Devices.FirstOrDefault(f => AreNamesEqual(f.FriendlyName, agentName));
            if (device == null)
            {
                Logger.Info("Unknown agent \"{0}\" requesting settings.", CAT, agentName);
                throw new Exception("Unknown agent");
            }

            Dictionary<AgentFramework.SubagentType, bool> retVal = new Dictionary<AgentFramework.SubagentType, bool>();

            bool avGrpEnabled = ServiceEnabledForGroup(confService, EntVO.Service.AntiVirus, device.ParentGuid, tenantName);
            bool pmGrpEnabled = ServiceEnabledForGroup(confService, EntVO.Service.PatchManagement, device.ParentGuid, tenantName);
            bool atGrpEnabled = ServiceEnabledForGroup(confService, EntVO.Service.AssetTracking, device.ParentGuid, tenantName);
            bool ecGrpEnabled = ServiceEnabledForGroup(confService, EntVO.Service.EndPointControl, device.ParentGuid, tenantName);

            // A device counts as enabled for a service if any of its statuses for that service is
            // enabled; a missing status means disabled.
            bool avDevEnabled = device.ServiceStatuses.Find(s => s.Service == EntVO.Service.AntiVirus && s.Enabled) != null;
            bool pmDevEnabled = device.ServiceStatuses.Find(s => s.Service == EntVO.Service.PatchManagement && s.Enabled) != null;
            bool atDevEnabled = device.ServiceStatuses.Find(s => s.Service == EntVO.Service.AssetTracking && s.Enabled) != null;
            bool ecDevEnabled = device.ServiceStatuses.Find(s => s.Service == EntVO.Service.EndPointControl && s.Enabled) != null;

            bool avenabled = avGrpEnabled && avDevEnabled;
            bool lgenabled = pmGrpEnabled && pmDevEnabled;
            bool epsenabled = atGrpEnabled && atDevEnabled;
            bool sbcenabled = ecGrpEnabled && ecDevEnabled;

            Logger.Info("AV service enabled for group {0} : {1}, for device: {2} => enabled: {3}", CAT,
                device.ParentGuid, avGrpEnabled, avDevEnabled, avenabled);
            Logger.Info("PM service enabled for group {0} : {1}, for device: {2} => enabled: {3}", CAT,
                device.ParentGuid, pmGrpEnabled, pmDevEnabled, lgenabled);
            Logger.Info("AT service enabled for group {0} : {1}, for device: {2} => enabled: {3}", CAT,
                device.ParentGuid, atGrpEnabled, atDevEnabled, epsenabled);
            Logger.Info("EC service enabled for group {0} : {1}, for device: {2} => enabled: {3}", CAT,
                device.ParentGuid, ecGrpEnabled, ecDevEnabled, sbcenabled);

            bool avLicenseValid = false;
            bool pmLicenseValid = false;
            bool ecLicenseValid = false;
            // The licensing channel is opened only if antivirus, patch or endpoint control is
            // enabled. Asset tracking needs no license check, so a device with only that service
            // makes no licensing call.
            if (avenabled | lgenabled | sbcenabled)
            {
                using (SepLicensingClientChannel client = new SepLicensingClientChannel(LANDETRO.Common.WCF.Base.Authentication.WindowsAuthentication))
                {
                    if (avenabled)
                    {
                        avLicenseValid = client.Client.IsValidLicense(ProvisioningLicenseVO.Antivirus, tenantName);
                    }
                    if (lgenabled)
                    {
                        pmLicenseValid = client.Client.IsValidLicense(ProvisioningLicenseVO.PatchManagement, tenantName);
                    }
                    if (sbcenabled)
                    {
                        ecLicenseValid = client.Client.IsValidLicense(ProvisioningLicenseVO.EndPointControl, tenantName);
                    }
                }
            }

            Logger.Info("avLicenseValid: {0},  pmLicenseValid: {1}, ecLicenseValid: {2}", CAT,
                avLicenseValid, pmLicenseValid, ecLicenseValid);

            // The tenant license and the device's own IsLicensed flag must both be true, on top of
            // being enabled, for the subagent to be reported.
            retVal[AgentFramework.SubagentType.AntivirusSubagent] = avenabled && avLicenseValid && device.ServiceStatuses.Find(s => s.Service == EntVO.Service.AntiVirus && s.IsLicensed) != null;
            retVal[AgentFramework.SubagentType.LangaurdSubagent] = lgenabled && pmLicenseValid && device.ServiceStatuses.Find(s => s.Service == EntVO.Service.PatchManagement && s.IsLicensed) != null;
            // OR-ing in the asset tracking result means the Langaurd subagent is requested even
            // when patch management is disabled or unlicensed.
            retVal[AgentFramework.SubagentType.LangaurdSubagent] |= epsenabled;
            retVal[AgentFramework.SubagentType.EndpointSecuritySubagent] = sbcenabled && ecLicenseValid && device.ServiceStatuses.Find(s => s.Service == EntVO.Service.EndPointControl && s.IsLicensed) != null;

            // For asset tracking the logged license column always reads "True"; the device's
            // stored IsLicensed value is not shown for it.
            device.ServiceStatuses.ForEach((ss) => Logger.Info("DeviceName: {0} service: {1} [e: {2}, l: {3}]", CAT,
                 device.FriendlyName, ss.Service, ss.Enabled, ss.Service == EntVO.Service.AssetTracking ? "True" : ss.IsLicensed.ToString()));

            Logger.Info("--- GetSubagentInstalledStatus() avenabled: {0}, lgenabled: {1}, epsenabled: {2}", CAT,
                retVal[AgentFramework.SubagentType.AntivirusSubagent], retVal[AgentFramework.SubagentType.LangaurdSubagent], retVal[AgentFramework.SubagentType.EndpointSecuritySubagent]);
            return retVal;
        }


        /// <summary>
        /// Names longer than 15 characters on both sides are compared in full. Otherwise at most
        /// the first 15 characters are compared, ignoring case under the current culture. Example:
        /// "WORKSTATION-ACCOUNTING" against "WORKSTATION-ACC" compares "WORKSTATION-ACC" with
        /// itself and returns true, while "PC1" against "PC12" returns false. A null name throws.
        /// </summary>
        bool AreNamesEqual(string computer1, string computer2)
        {
            if (computer1.Length > 15 && computer2.Length > 15)
            {
                //  If both names are longer than 15 characters - regular comparison
                return computer1.Equals(computer2, StringComparison.CurrentCultureIgnoreCase);
            }

            return String.Compare(computer1, 0, computer2, 0, 15, StringComparison.CurrentCultureIgnoreCase) == 0;
        }


        /// <summary>
        /// Standard dispose pattern: cleanup runs through Dispose(true), and finalization is
        /// suppressed because nothing is left to release afterwards.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Set after the first Dispose(bool) call so later calls return at once and handlers are
        /// not detached or the Agent disposed twice.
        /// </summary>
        private bool disposed = false;
        /// <summary>
        /// Detaches both handlers before disposing the Agent, so no wake-up or settings request can
        /// call into this object once it is disposed. With disposing false, only the flag is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                if (this.AgentService != null)
                {
                    this.AgentService.AwakeAgent -= AwakeAgent;
                    this.AgentService.OnGetAgentSettings -= OnGetAgentSettingsRequest;
                    this.AgentService.Dispose();
                }
            }

            // Note disposing has been done.
            disposed = true;
        }
    }
}
