/*
 * Keeps agent and service deployments on devices in step with policy and group changes from a
 * policy cache, by turning cache events into install and uninstall jobs on a job-manager client.
 * Start launches a background loop that retries until a cache instance can be created, then
 * subscribes handlers to its grouped-policy, device-move and policy-enabled events. The move and
 * enable handlers decide per device and service whether to queue an install, an uninstall or a
 * combined master-agent-plus-services job. They then hand the affected devices to a background
 * task that writes pending status and registration timestamps back into the cache under its write
 * lock.
 */
namespace LANDETRO.SEP.Core.PEU
{
    using LANDETRO.Common.Utilities;
    using LANDETRO.Common.WCF.Base;
    using LANDETRO.SEP.Core.ConfigurationService.Base;
    using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
    using LANDETRO.SEP.Core.PEU.API;
    using LANDETRO.SEP.Core.PEU.Base;
    using LANDETRO.SEP.WCF.Client;
    using ML.Svc;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Responsible for deploying/undeploying services accordingly
    /// </summary>
    public class AgentDeployment : MarshalByRefObject, IServicePlugin
    {
        #region constants
        /// <summary>
        /// Category string passed with every log call; GetPluginName also returns it as the plugin
        /// name.
        /// </summary>
        private const string CAT = "AgentDeployment";
        /// <summary>
        /// Delay in milliseconds before each of the first five connection attempts.
        /// </summary>
        private const int FREQ_CS_RETRY = 5000; // MS
        /// <summary>
        /// Delay in milliseconds before every attempt once five attempts have failed.
        /// </summary>
        private const int RARE_CS_RETRY = 60000; // MS
        #endregion //constants

        #region fields
        /// <summary>
        /// Policy cache used by the handlers and by UpdateAgentsStatus; Run replaces whatever value
        /// it holds, including one passed to the constructor, once a connection succeeds.
        /// </summary>
        private IPolicyCache csCache;
        #endregion //fields

        #region constructors
        public AgentDeployment()
        {

        }

        /// <summary>
        /// Stores the given cache, but a later successful Run assigns a newly created CSPolicyCache
        /// over it.
        /// </summary>
        public AgentDeployment(IPolicyCache policyCache)
        {
            this.csCache = policyCache;
        }
        #endregion //constructors

        #region public methods

        public string GetPluginName()
        {
            return AgentDeployment.CAT;
        }

        /// <summary>
        /// Returning null gives this remoting object an unlimited lease, so it is not collected
        /// while the host keeps calling it across application domains.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Does nothing with the host and always reports success.
        /// </summary>
        public bool Init(IServiceHost host)
        {
            return true;
        }

        /// <summary>
        /// Returns before any connection is made; Run executes on a pool task, so event handling
        /// only begins once that task has connected.
        /// </summary>
        public bool Start()
        {
            Logger.Info(">> Start: Starting AgentDeployment plugin", CAT);
            Task.Factory.StartNew(() =>
                {
                    Run();
                });
            Logger.Info("<< Start", CAT);
            return true;
        }

        public void Stop()
        {
            Logger.Info(">> Stop: Stopping AgentDeployment plugin", CAT);
            Logger.Info("<< Stop", CAT);
        }

        #endregion //public methods

        #region private methods

        /// <summary>
        /// Connects to the policy cache and wires up its events, looping until one attempt
        /// succeeds.
        /// </summary>
        private void Run()
        {
            try
            {
                // Count of failed attempts, which selects the delay before the next one.
                int retryConnect = 0;
                while (true)
                {
                    try
                    {
                        // The sleep comes before each attempt, including the first: attempts one
                        // to five wait 5000 ms each, and from the sixth attempt on each waits
                        // 60000 ms.
                        Thread.Sleep(retryConnect < 5 ? AgentDeployment.FREQ_CS_RETRY : AgentDeployment.RARE_CS_RETRY);

                        // Assigned before the subscriptions so the handlers, once raised, find the
                        // cache set.
                        csCache = CSPolicyCache.CreateInstance();

                        ((CSPolicyCache)csCache).PoliciesChangedGrouped += this.OnPoliciesChanged;
                        ((CSPolicyCache)csCache).DevicesMoved += this.OnDevicesMoved;
                        ((CSPolicyCache)csCache).PoliciesEnabledChanged += this.OnPoliciesEnabledChanged;

                        Logger.Info("Run: Successfully connected to CS", CAT);
                        // Leaves the loop only after the assignment and all three subscriptions
                        // succeed; any exception among them counts as a failed attempt.
                        break;
                    }
                    catch(Exception ex)
                    {
                        // The incremented count is what the warning reports, so after the fifth
                        // failure it already announces the 60000 ms delay.
                        retryConnect++;
                        Logger.Warn("Run: Could not connect to CS. Number of times failed: {0}, retrying in {1}ms: {2}",
                            CAT, retryConnect.ToString(), retryConnect < 5 ? AgentDeployment.FREQ_CS_RETRY.ToString() : AgentDeployment.RARE_CS_RETRY.ToString(), ex.ToString());
                    }
                }
            }
            catch(Exception ex)
            {
                // Reached only by exceptions thrown outside the retry body, and it ends the task
                // without further attempts.
                Logger.Error("Run: {0}", CAT, ex.ToString());
            }
        }

        /// <summary>
        /// when a policy is newly assigned or a policy gets changed (tier) for a group
        /// </summary>
        /// <param name="sender">TenantName</param>
        /// <param name="args"></param>
        private void OnPoliciesChanged(object sender, EventArgs args)
        {
            //not used anymore because the installation type of the policy doesnt get changed anymore
            //if a device is in a group, wether policies are enabled or disabled (installation type) doesnt matter
        }

        /// <summary>
        /// Queues an install or uninstall job for each changed service on every device in the
        /// affected group, then records registration times for the services that were enabled.
        /// </summary>
        private void OnPoliciesEnabledChanged(object sender, PolicyChangedEventArgs args)
        {
            Logger.Info("OnPoliciesEnabledChanged: Policies were enabled/disabled", CAT);
            
            // The cache raises this event with the tenant name as sender; a missing or empty name
            // stops the handler before any job is created.
            string tenantName = sender as string;
            if(string.IsNullOrEmpty(tenantName)) return;

            List<PolicyEnableChange> changes = args.PoliciesEnabledChanged;

            // Maps device friendly name to the services enabled on it, so UpdateAgentsStatus can
            // stamp their registered dates.
            Dictionary<string, List<Service>> toUpdateRegisteredDate = new Dictionary<string, List<Service>>();

            // One client is shared by every job this handler creates and is disposed when the
            // handler returns.
            using (SEPClient<IAgent, SEPFormsInspector> jobManagerClient = new SEPClient<IAgent, SEPFormsInspector>(Authentication.ServiceProof))
            {
                foreach (var change in changes)
                {
                    foreach (var device in csCache.GetDevicesForGroup(change.GroupGuid, tenantName))
                    {
                        // NewStatus true means install and false means uninstall; Convert throws
                        // for a service type it does not map, which aborts the remaining changes.
                        DeployService(jobManagerClient.Client, change.NewStatus, Convert(change.ServiceType), device.FriendlyName, tenantName);
                        
                        // Only enabled services are stamped; if two changes name the same service
                        // for a device, it appears twice and is simply stamped twice.
                        if(change.NewStatus)
                        {
                            if (toUpdateRegisteredDate.ContainsKey(device.FriendlyName))
                            {
                                toUpdateRegisteredDate[device.FriendlyName].Add(change.ServiceType);
                            }
                            else
                            {
                                toUpdateRegisteredDate.Add(device.FriendlyName, new List<Service>() { change.ServiceType });
                            }
                        }
                    } //foreach devices
                } //foreach change

                // Runs on a pool task so the handler does not wait for the cache write lock; null
                // skips the pending-status pass.
                Task.Factory.StartNew(() =>
                    {
                        UpdateAgentsStatus(null, toUpdateRegisteredDate, tenantName);
                    });

            } //using SEP client
        }

        /// <summary>
        /// Handles devices changing group: moving out of the unclassified group installs the master
        /// agent with services, moving into it uninstalls the master agent, and moving between two
        /// other groups adjusts individual services.
        /// </summary>
        private void OnDevicesMoved(object sender, DevicesMovedEventArgs args)
        {
            Logger.Info("+++OnDevicesMoved()", CAT);
            
            string tenantName = sender as string;
            if (string.IsNullOrEmpty(tenantName))
            {
                Logger.Info("---OnDevicesMoved() tenantName empty", CAT);
                return;
            }
                

            List<DeviceMove> movedDevices = args.DevicesMoved;

            // Devices that get only a master-agent install and are to be marked PendingDeployment.
            List<Device> toUpdateStatus = new List<Device>(); 
            Dictionary<string, List<Service>> toUpdateRegisteredDate = new Dictionary<string, List<Service>>();
            // True when the device leaves the unclassified group; it is reset at the start of each
            // move so one device's case never carries into the next.
            bool isDeviceMoved = false;

            foreach (DeviceMove move in movedDevices)
            {
                isDeviceMoved = false;

                //move from unassigned to new group
                if (move.PreviousGroup.Equals(Group.UNCLASSIFIED_GRP_GUID, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Checked before the new group, so a move whose previous group is unclassified
                    // is treated as an arrival whatever the new group is.
                    isDeviceMoved = true;
                } //move from known group to unassigned
                else if (move.NewGroup.Equals(Group.UNCLASSIFIED_GRP_GUID, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Moving into the unclassified group only uninstalls the master agent with no
                    // credentials; per-service jobs and registration stamps are skipped for that
                    // device.
                    using (SEPClient<IAgent, SEPFormsInspector> jobManagerClient = new SEPClient<IAgent, SEPFormsInspector>(Authentication.ServiceProof))
                    {
                        DeployMainAgent(jobManagerClient.Client, false, move.DeviceName, tenantName, null, null);
                    }
                    continue;
                }

                // A device the cache does not know for this tenant is skipped entirely.
                Device csDevice = csCache.GetDevice(move.DeviceName, tenantName);

                //currently, services deploy does not consider if the GROUP policy is enabled or disabled.
                //more info: when a device is not classified, the JobManager does not process any deploy services task, even knowing if group policy is enabled or disabled
                //the JobManager processes main agent deployment (not dependent on group policy)

                if (csDevice != null)
                {
                    List<Service> services = new List<Service>();
                    // Every value of the Service enum is considered, whatever the device currently
                    // has.
                    foreach (Service serviceType in (Service[])Enum.GetValues(typeof(Service)))
                    {
                        //1st, we need to verify if the service is enabled for the new group
                        bool serviceEnabledForGroup = csCache.ServiceEnabledForGroup(serviceType, move.NewGroup, tenantName);

                        Logger.Info("OnDevicesMoved() device: {0}, service: {1}, enabledforGroup: {2}", CAT, csDevice.FriendlyName, serviceType.ToString(), serviceEnabledForGroup);
                        
                        // Registration dates are collected for each service enabled in the new
                        // group, whether or not ShouldDeploy selects it.
                        if(serviceEnabledForGroup)
                        {
                            if (toUpdateRegisteredDate.ContainsKey(csDevice.FriendlyName))
                            {
                                toUpdateRegisteredDate[csDevice.FriendlyName].Add(serviceType);
                            }
                            else
                            {
                                toUpdateRegisteredDate.Add(csDevice.FriendlyName, new List<Service>() { serviceType });
                            }
                        }

                        //2nd, we check if the service is actually installed in the device. if it is, by what means: standalone subagent or sep master.
                        ServiceStatus deviceServiceStatus = csDevice.GetStatusForService(serviceType);

                        // Selected services are either gathered for one combined job on arrival or
                        // sent one at a time for a group-to-group move.
                        if (ShouldDeploy(deviceServiceStatus, serviceEnabledForGroup))
                        {
                            services.Add(serviceType);

                            // For a group-to-group move, the service is installed when the new
                            // group enables it and uninstalled otherwise, each through its own
                            // client.
                            if (!isDeviceMoved)
                            {
                                using (SEPClient<IAgent, SEPFormsInspector> jobManagerClient = new SEPClient<IAgent, SEPFormsInspector>(Authentication.ServiceProof))
                                {
                                    DeployService(jobManagerClient.Client, serviceEnabledForGroup, Convert(serviceType), move.DeviceName, tenantName);
                                }
                            }
                        }
                        else
                        {
                            Logger.Info("OnDevicesMoved() ShouldDeploy returned false", CAT);
                        }
                    } //foreach device.service.types
                    
                    // On arrival from the unclassified group, one job installs the master agent
                    // together with the selected services, or only the master agent when none were
                    // selected.
                    if(isDeviceMoved)
                    {
                        if (services.Count > 0)
                        {
                            using (SEPClient<IAgent, SEPFormsInspector> jobManagerClient = new SEPClient<IAgent, SEPFormsInspector>(Authentication.ServiceProof))
                            {
                                Logger.Info("Creating job for installation of master agent and {0} subagent{1} on device {2}", CAT,
                                    string.Join(", ", services.Select(sa => Convert(sa).ToString())),
                                    services.Count > 1 ? "s" : string.Empty,
                                    move.DeviceName);

                                // The ticket may be null; the log then shows an empty id.
                                SEPJobTicket ticket = jobManagerClient.Client.InstallAgentAndServices(
                                    services.Select(sa => Convert(sa)).ToList<SEPPEUServiceType>(),
                                    move.DeviceName,
                                    tenantName);
                                Logger.Info("Created job with Id [{0}]", CAT, ticket != null ? ticket.Id : String.Empty);
                            }
                        }
                        else
                        {
                            using (SEPClient<IAgent, SEPFormsInspector> jobManagerClient = new SEPClient<IAgent, SEPFormsInspector>(Authentication.ServiceProof))
                            {
                                DeployMainAgent(jobManagerClient.Client, true, move.DeviceName, tenantName, null, null);
                                // Only devices that received a master-agent-only job are marked
                                // PendingDeployment; those covered by the combined job are not.
                                toUpdateStatus.Add(csDevice);
                            }
                        }
                    } //if device moved
                } // if (csDevice != null)
            } //foreach moved device

            // Started after all moves are processed, with both collections possibly empty, in
            // which case UpdateAgentsStatus changes nothing.
            Task.Factory.StartNew(() =>
                {
                    UpdateAgentsStatus(toUpdateStatus, toUpdateRegisteredDate, tenantName);
                });

            Logger.Info("---OnDevicesMoved()", CAT);
        }

        /// <summary>
        /// Decides from the device's recorded subagent state whether a service job is needed; a
        /// device with no status entry for the service never gets one.
        /// </summary>
        private bool ShouldDeploy(ServiceStatus deviceService, bool serviceEnabledForGroup)
        {
            if(deviceService == null) return false;

            Logger.Info("ShouldDeploy() service: {0}, status: {1}, serviceEnabledForGroup: {2}", CAT, deviceService.Service.ToString(), deviceService.SubagentStatus.ToString(), serviceEnabledForGroup);

            // Example: enabled for the group with a subagent status other than None gives true;
            // enabled with status None falls through to false.
            if(serviceEnabledForGroup && deviceService.SubagentStatus != AgentStatus.None) return true;
		    // Example: disabled for the group with status None gives true; disabled with any other
		    // status gives false.
		    if(!serviceEnabledForGroup && deviceService.SubagentStatus == AgentStatus.None) return true;

            return false;
        }

        /// <summary>
        /// Creates a master-agent install or uninstall job; credentials are passed only on
        /// uninstall, and install always sends nulls for them.
        /// </summary>
        private void DeployMainAgent(IAgent agent, bool install, string deviceName, string tenantName, string userName, string password)
        {
            Logger.Info(">> InstallAgent: Creating job for {0}installation of master agent on device {1}", CAT, install ? string.Empty : "un", deviceName);
            SEPJobTicket ticket;
            if(install)
            {
                ticket = agent.InstallAgent(deviceName, null, null, tenantName);
            }
            else
            {
                ticket = agent.UninstallAgent(deviceName, userName, password, tenantName);
            }
            Logger.Info("<< InstallAgent: Created job with Id [{0}]", CAT, ticket != null ? ticket.Id : String.Empty);
        }

        /// <summary>
        /// Creates a single-service install or uninstall job on the given job manager and logs the
        /// returned ticket id, or an empty string when no ticket came back.
        /// </summary>
        private void DeployService(IAgent jobManager, bool install, SEPPEUServiceType serviceType, string deviceName, string tenantName)
        {
            Logger.Info(">> DeployService: Creating job for {0}installation of {1} service on device {2}", CAT, install ? string.Empty : "un", serviceType.ToString(), deviceName);
            SEPJobTicket ticket;
            if(install)
            {
                ticket = jobManager.InstallService(serviceType, deviceName, tenantName);
            }
            else
            {
                ticket = jobManager.UninstallService(serviceType, deviceName, tenantName);
            }
            Logger.Info("<< DeployService: Created job with Id [{0}]", CAT, ticket != null ? ticket.Id : String.Empty);
        }

        /// <summary>
        /// Writes deployment results back into the cache for one tenant while holding its write
        /// lock, so the read-modify-write of the device list is not interleaved with another
        /// writer.
        /// </summary>
        private void UpdateAgentsStatus(List<Device> movedDevices, Dictionary<string, List<Service>> toUpdateServices, string tenantName)
        {
            Logger.Info(">> UpdateAgentsStatus", CAT);
            using(csCache.WriteLock("UpdateAgentsStatus"))
            {
                // First pass: a null or empty list skips it; otherwise the listed devices, matched
                // by friendly name, are set to PendingDeployment.
                if(movedDevices != null && movedDevices.Count > 0)
                {
                    Logger.Info("UpdateAgentsStatus: Updating status for {0} devices", CAT, movedDevices.Count);

                    // The device list is re-read in each pass and written back with SetDevices
                    // after it, so the second pass sees the first pass's changes.
                    var csDevices = csCache.GetDevices(tenantName);
                    foreach(Device device in movedDevices)
                    {
                        var csDevice = csDevices.FindDeviceByName(device.FriendlyName);
                        if(csDevice != null)
                        {
                            csDevice.AgentStatus = AgentStatus.PendingDeployment;
                        }
                    }
                    csCache.SetDevices(csDevices, tenantName);
                }

                // Second pass: stamps the current UTC time as the registered date of each listed
                // service; devices or service entries missing from the cache are skipped silently.
                if (toUpdateServices != null && toUpdateServices.Keys.Count > 0)
                {
                    var csDevices = csCache.GetDevices(tenantName);
                    foreach (var deviceServices in toUpdateServices)
                    {
                        var csDevice = csDevices.FindDeviceByName(deviceServices.Key);
                        if (csDevice != null)
                        {
                            foreach (Service service in deviceServices.Value)
                            {
                                Logger.Info("UpdateAgentsStatus: Updating registered date for device {0} and service {1}", CAT, deviceServices.Key, service);
                                var status = csDevice.GetStatusForService(service);
                                if (status != null)
                                {
                                    Logger.Info("UpdateAgentsStatus: IsLicensed: {0}", CAT, status.IsLicensed);
                                    status.RegisteredDate = DateTime.UtcNow;
                                }
                            }
                        }
                    }
                    csCache.SetDevices(csDevices, tenantName);
                }

                

            }
            Logger.Info("<< UpdateAgentsStatus", CAT);
        }

        /// <summary>
        /// Maps the cache's Service values onto the job manager's service types one to one.
        /// </summary>
        private SEPPEUServiceType Convert(Service service)
        {
            switch(service)
            {
                case Service.AntiVirus:
                    return SEPPEUServiceType.Antivirus;
                case Service.PatchManagement:
                    return SEPPEUServiceType.PatchManagement;
                case Service.AssetTracking:
                    return SEPPEUServiceType.AssetTracking;
                case Service.EndPointControl:
                    return SEPPEUServiceType.EndpointControl;
            }

            // Any Service value without a case throws, and callers do not catch it, so the calling
            // handler stops at that point.
            throw new Exception(string.Format("Unhandled service: {0}", service));
        }

        #endregion //private methods
    }
}
