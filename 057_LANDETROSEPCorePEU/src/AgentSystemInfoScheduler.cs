using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Provisioning.Base;
using LANDETRO.SEP.Store.API;
using LANDETRO.SEP.WCF.Client;
using ML.Svc;

namespace LANDETRO.SEP.Core.PEU
{
    /// <summary>
    /// This class gathers system information about all devices within scope within a determined interval.
    /// </summary>
    public class AgentSystemInfoScheduler : MarshalByRefObject, IServicePlugin, IDisposable
    {
        /// <summary>
        /// Constant (category) for logging.
        /// </summary>
        private const string CAT = "AgentSystemInfoScheduler";

        /// <summary>
        /// Agent system info gathering interval.
        /// </summary>
        private long timerInterval;

        /// <summary>
        /// Timer for periodically (in the predefined interval) gathering system information.
        /// </summary>
        private Timer agentSystemInfoTimer;

        /// <summary>
        /// System info will be polled from any device that hasn't had its info updated within this period of time. (This is an optimization.)
        /// </summary>
        private TimeSpan agentSystemInfoExpiration;

        /// <summary>
        /// Controller manager callback.
        /// </summary>
        private ControllerCallback controllerCallback = new ControllerCallback(null, null, null);

        /// <summary>
        /// The cache used for the policy.
        /// </summary>
        private Lazy<IPolicyCache> policyCache = new Lazy<IPolicyCache>(CreatePolicyCache);

        /// <summary>
        /// Initializes a new instance of the <see cref="AgentSystemInfoScheduler" /> class.
        /// </summary>
        /// <param name="policyCache">The cache containing policy information.</param>
        public AgentSystemInfoScheduler(IPolicyCache policyCache)
        {
            // The given cache is wrapped so PolicyCache returns it instead of creating one through
            // CreatePolicyCache.
            this.policyCache = new Lazy<IPolicyCache>(() => { return policyCache; });
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AgentSystemInfoScheduler" /> class.
        /// </summary>
        public AgentSystemInfoScheduler()
        {
        }

        /// <summary>
        /// Gets the cache containing policy information.
        /// </summary>
        public IPolicyCache PolicyCache { get { return policyCache.Value; } }

        /// <summary>
        /// Creates the cache containing policy information.
        /// </summary>
        /// <returns>The cache containing policy information.</returns>
        private static IPolicyCache CreatePolicyCache()
        {
            return CSPolicyCache.CreateInstance();
        }

        #region IServicePlugin Members
        /// <summary>
        /// Gets the name of the plug-in.
        /// </summary>
        /// <returns>Pulgin name.</returns>
        public string GetPluginName()
        {
            return CAT;
        }

        /// <summary>
        /// Initialize the plug-in service.
        /// </summary>
        /// <param name="host">Initialize parameters.</param>
        /// <returns>False if it fails.</returns>
        public bool Init(IServiceHost host)
        {
            if (!Int64.TryParse(ConfigurationManager.AppSettings["AgentSystemInfoInterval"], out timerInterval))
            {
                // A missing or non-numeric AgentSystemInfoInterval falls back to one hour,
                // 3,600,000 ms, used as the timer period in Start.
                timerInterval = Convert.ToInt64(TimeSpan.FromHours(1).TotalMilliseconds);
            }
            Int64 expiration;
            if (!Int64.TryParse(ConfigurationManager.AppSettings["AgentSystemInfoExpirationPeriod"], out expiration))
            {
                // A missing or non-numeric expiration falls back to one day, 86,400,000 ms;
                // devices updated within this window are skipped by the timer pass.
                expiration = Convert.ToInt64(TimeSpan.FromDays(1).TotalMilliseconds);
            }
            agentSystemInfoExpiration = TimeSpan.FromMilliseconds(expiration);
            Logger.Info("Init: AgentSystemInfoInterval set to [{0}]", CAT, timerInterval);
            return true;
        }

        /// <summary>
        /// Start the plug-in service.
        /// </summary>
        /// <returns>False if it fails.</returns>
        public bool Start()
        {
            Logger.Info(">> Start: Starting AgentSystemInfoScheduler plugin", CAT);
            // A due time of 0 runs the first pass at once on a thread-pool thread, then every
            // timerInterval milliseconds; a slow pass can overlap the next tick.
            agentSystemInfoTimer = new Timer(GatherAgentSystemInfo, null, 0, timerInterval);
            Task.Factory.StartNew(() =>
            {
                Logger.Info(">> Start: Applying temporary 60s delay", CAT);
                // The install handler is attached only after 60 seconds on a background task, so
                // agents installed during that window get no install-time collection and wait for
                // a timer pass.
                Thread.Sleep(60000);
                PolicyCache.AgentsInstalled += OnAgentsInstalled;
            });
            Logger.Info("<< Start", CAT);
            return true;
        }

        /// <summary>
        /// Stop the plug-in service.
        /// </summary>
        public void Stop()
        {
            Logger.Info("Stop: Stopping AgentSystemInfoScheduler plugin", CAT);
            try
            {
                if (agentSystemInfoTimer != null)
                {
                    agentSystemInfoTimer.Dispose();
                }
                // Only a cache that was made is disposed: making one here would open a channel to
                // the configuration service while the host stops, and one that failed to be made
                // would throw its error again.
                if (policyCache.IsValueCreated && PolicyCache != null)
                {
                    PolicyCache.Dispose();
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Stop: Failed with [{0}]", CAT, ex.ToString());
            }
            Logger.Info("<< Stop", CAT);
        }
        #endregion

        /// <summary>
        /// Initialize the cross-domain functionality. 
        /// </summary>
        /// <returns>Null for infinite life cycle. The object has to die only when its plug-in dies.</returns>
        public override object InitializeLifetimeService()
        {
            // Returning null gives the remoting lease no expiry, so this cross-domain object stays
            // reachable as long as the plug-in holds it.
            return null; // means inifinite life cycle. The object has to die only when its plugin dies.
        }

        /// <summary>
        /// Hook up for device install event. Used to gather new device system data.
        /// </summary>
        /// <param name="sender">Sender of the event which is the Tenant name.</param>
        /// <param name="args">Arguments for the event.</param>
        private void OnAgentsInstalled(object sender, AgentsInstalledArgs args)
        {
            try
            {
                // The event sender is taken as the tenant name; a sender that is not a string
                // gives a null tenant.
                string tenant = sender as string;

                using (var controllerManager = new SEPClient<IControllerManager, SEPFormsInspector>(controllerCallback, Authentication.SEM))
                {
                    using (var agentSystemInfo = new SEPClient<IAgentSystemInfo, SEPFormsInspector>(Authentication.SEM))
                    {
                        foreach (string hostName in args.NewlyInstalled)
                        {
                            // Blocking on Result waits for each device in turn; any exception ends
                            // the remaining loop, since the only catch is outside it.
                            AgentSystemInfo rawData = controllerManager.Client.GetAgentSystemInfo(tenant, hostName, AgentSystemInfoType.Wrapper).Result;
                            if (rawData != null)
                            {
                                agentSystemInfo.Client.StoreAgentSystemInfo(rawData, hostName, tenant);
                                Logger.Info("GatherAgentSystemInfo: System information stored successfully for new device {0}", CAT, hostName);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("OnAgentsInstalled: {0}", CAT, ex.ToString());
            }
        }

        /// <summary>
        /// This method is the callback for the timer. It will query all agents for their system data, which
        /// is then gathered and saved within the server.
        /// </summary>
        /// <param name="state">State that was set when setting the timer (not used).</param>
        private async void GatherAgentSystemInfo(object state)
        {
            Logger.Info("GatherAgentSystemInfo: Gathering system information from all agents for all tenants", CAT);
            try
            {
                // The three clients are opened once per pass and shared across all tenants and
                // devices.
                using (var provisioning = new SEPClient<IProvisioning, SEPFormsInspector>(Authentication.SEM, 10, 60000))
                using (var wrapper = new SEPClient<IControllerManager, SEPFormsInspector>(controllerCallback, Authentication.SEM, 10, 60000))
                using (var store = new SEPClient<IAgentSystemInfo, SEPFormsInspector>(Authentication.SEM, 10, 60000))
                {
                    foreach (string tenantName in provisioning.Client.GetTenantNames())
                    {
                        Logger.Info("GatherAgentSystemInfo: Processing tenant {0}", CAT, tenantName);

                        var devsStr = PolicyCache.GetDevices(tenantName);
                        if (devsStr != null && devsStr.Devices != null)
                        {
                            Logger.Info("GatherAgentSystemInfo: Found {0} devices", CAT, devsStr.Devices.Count);
                        }
                        else
                        {
                            Logger.Info("GatherAgentSystemInfo: Could not retrieve devices", CAT);
                            // A tenant whose device list cannot be read is skipped, and the pass
                            // goes on with the tenants after it.
                            continue;
                        }

                        bool anyDevices = false;
                        var devicesRecentlyUpdated = store.Client.GetActivelyUpdatedDevices(agentSystemInfoExpiration, tenantName);
                        // Devices in the unclassified group and devices updated within
                        // agentSystemInfoExpiration are removed. Except also drops duplicate
                        // devices. For example, 10 devices with 2 unclassified and 3 recent leave
                        // 5 host names.
                        var devices = devsStr.Devices
                            .Except( // We don't want to repoll those that were updated recently
                                devsStr.Devices
                                .Where((Device d) => { return d.ParentGuid.Equals(Group.UNCLASSIFIED_GRP_GUID, StringComparison.InvariantCultureIgnoreCase) ||
                                    (devicesRecentlyUpdated != null && devicesRecentlyUpdated.Contains(d.FriendlyName)); }))
                            .Select((Device d) => { return d.FriendlyName; }).ToList();
                        List<string> devicesForTimestampUpdate = new List<string>();
                        foreach (string hostName in devices)
                        {
                            // The stored record is read before polling so unchanged data is not
                            // rewritten.
                            var existing = store.Client.GetWrapperAgentSystemInfo(hostName, tenantName);
                            // Set as soon as any device is left to poll, even when its poll later
                            // fails.
                            anyDevices = true;
                            Logger.Info("GatherAgentSystemInfo: Gathering system information from agent on device: {0}", CAT, hostName);
                            try
                            {
                                // Devices are polled one after another; a failure on one device is
                                // logged by the inner catch and the loop goes on.
                                var rawData = await wrapper.Client.GetAgentSystemInfo(tenantName, hostName, AgentSystemInfoType.Wrapper);
                                if (rawData != null)
                                {
                                    // Equals decides whether the stored record is replaced; equal
                                    // data is only marked fresh.
                                    if ((existing == null) || !existing.Equals(rawData))
                                    {
                                        store.Client.StoreAgentSystemInfo(rawData, hostName, tenantName);
                                        Logger.Info("GatherAgentSystemInfo: System information stored/updated successfully", CAT);
                                    }
                                    else // Data exactly the same as existing - update time stamp to differentiate freshness
                                    {
                                        Logger.Info("GatherAgentSystemInfo: Data retrieved was already up to date", CAT);
                                        devicesForTimestampUpdate.Add(hostName);
                                    }
                                }
                                else
                                {
                                    Logger.Warn("GatherAgentSystemInfo: Could not obtain system information", CAT);
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Error("GatherAgentSystemInfo: Failed for device [{0}] with [{1}]", CAT, hostName, ex.ToString());
                            }
                        }

                        if (devicesForTimestampUpdate.Count > 0) // Few updates at once are more efficient, so we get the ones that were not updated and do it after the calls.
                        {
                            // Unchanged devices get their timestamp refreshed in one call so they
                            // count as recently updated on the next pass and are skipped until the
                            // expiration period passes again.
                            store.Client.UpdateTimestamp(devicesForTimestampUpdate);
                        }

                        if (!anyDevices)
                        {
                            Logger.Info("No devices need to be updated for tenant {0}", CAT, tenantName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("GatherAgentSystemInfo: Failed with: [{0}]", CAT, ex.ToString());
            }
        }

        /// <summary>
        /// Dispose the objects used by the scheduler.
        /// </summary>
        /// <param name="disposing">Flag indicating whether it is disposing or not.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Like Stop, this disposes the policy cache and timer; calling both disposes each
                // of them twice.
                if(policyCache.IsValueCreated && PolicyCache != null)
                {
                    PolicyCache.Dispose();
                }
                if (agentSystemInfoTimer != null)
                {
                    agentSystemInfoTimer.Dispose();
                }
            }
        }

        /// <summary>
        /// Dispose the objects used by the scheduler.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
