#region # using directives #

using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Base;
using LANDETRO.SEP.Base.Utilities;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.Settings;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Core.PEU.API;
using LANDETRO.SEP.Provisioning.Base;
using LANDETRO.SEP.WCF.Client;
using ML.Svc;

using Action = System.Action;
using Device = LANDETRO.SEP.Core.ConfigurationService.Base.Device;
using DeviceType = LANDETRO.SEP.Core.ConfigurationService.Base.DeviceType;
using Settings = LANDETRO.SEP.Core.ConfigurationService.Base.Settings.Settings;
#endregion

namespace LANDETRO.SEP.Core.NetworkDiscovery
{
    public class NetworkDiscovery : MarshalByRefObject, IDisposable, IServicePlugin
    {
        private const int WaitTimeout = 60000;

        private ManualResetEvent mre = new ManualResetEvent(false);
        private Mutex mutex;
        private readonly bool useGlobalMutex;
        private readonly int MUTEX_WAIT_TIMEOUT;
        private const string CAT = "NetworkDiscovery";

        public const string GLOBAL_MUTEX_NAME = @"Global\{AF6E134E-5574-43AC-A2EA-3F023C535C60}"; // this is common GUID for all LANDETRO.SEP instances
        private readonly int DISCOVERY_INTERVAL;
        private readonly int NETWORK_DISCOVERY_TIMEOUT;
        private readonly int LAST_LOGON_START;

        SEPClient<IProvisioning, SEPFormsInspector> provisioning;
        SEPClient<IControllerManager, SEPFormsInspector> wrapper;
        ControllerCallback controllerCallback = new ControllerCallback(null, null, null);
        private readonly bool CLEANUP_MANAGED_DEVICES;

        CsClient csClient = null;
        Thread loopThread;

        IControllerManager currentWrapper;
        #region Constructor

        public NetworkDiscovery()
        {
            // A missing or unparsable setting leaves this false, so the interval-driven mode is
            // the default.
            bool.TryParse(ConfigurationManager.AppSettings["UseGlobalMutex"],
                out useGlobalMutex);

            if (!int.TryParse(ConfigurationManager.AppSettings["MutexWaitTimeout"], out MUTEX_WAIT_TIMEOUT))
            {
                MUTEX_WAIT_TIMEOUT = WaitTimeout; // 60 sec corresponds to monitoring checks delay (1 minute)
            }

            if (!int.TryParse(ConfigurationManager.AppSettings["NetworkDiscoveryTimeout"],
                out NETWORK_DISCOVERY_TIMEOUT))
            {
                NETWORK_DISCOVERY_TIMEOUT = 300000; // 5 Min
            }

            if (!int.TryParse(ConfigurationManager.AppSettings["LastLogonDays"],
                out LAST_LOGON_START))
            {
                // A value of -1 is handled in ConfigureSettingsForDeviceDiscovery and in the
                // cleanup of old devices to mean no logon cutoff.
                LAST_LOGON_START = 60; // 60 days
            }

            if (!bool.TryParse(ConfigurationManager.AppSettings["CleanupManagedDevices"],
                out CLEANUP_MANAGED_DEVICES))
            {
                // False limits cleanup to devices still in the unclassified group. True also
                // removes stale devices that were moved into managed groups.
                CLEANUP_MANAGED_DEVICES = false; // without agents
            }

            if (useGlobalMutex)
            {
                Logger.Info("Use of global mutex enabled with a wait timeout of {0}ms. Mutex name: {1}", CAT,
                    MUTEX_WAIT_TIMEOUT.ToString(),
                    GLOBAL_MUTEX_NAME);
            }
            else
            {
                if (int.TryParse(ConfigurationManager.AppSettings["DiscoveryInterval"],
                    out DISCOVERY_INTERVAL))
                {
                    Logger.Info("Using a discovery interval of {0} read from configuration file", CAT,
                        DISCOVERY_INTERVAL.ToString());
                }
                else
                {
                    // This value is read only when the global mutex is off. In mutex mode it stays
                    // 0 and is never used.
                    DISCOVERY_INTERVAL = 300000; // 5 min
                    Logger.Info("Using default discovery interval: {0}", CAT, DISCOVERY_INTERVAL.ToString());
                }
            }
        }

        #endregion

        #region Business Logic

        private void Run()
        {
            Logger.Info(">> Run", CAT);

            // run indefinitely
            try
            {
                mre.Reset();
                bool firstTime = true;

                Logger.Info("Run: Waiting for 1 minute before starting network discovery", CAT);         
                // The event is reset first so that only a Shutdown call during this minute can cut
                // the wait short; a timeout is the normal path.
                mre.WaitOne(WaitTimeout);  //NOTE: Ensures monitoring is started, mainly to prevent race condition with PM ON when the WCF is made

                Logger.Info("Run: Initialising WCF channels...", CAT);

                wrapper = new SEPClient<IControllerManager, SEPFormsInspector>(controllerCallback, Authentication.SEP_FORMS, ClientLifeTime.PerCall);
                csClient = new CsClient();

                Logger.Info("Run: WCF channels initialised", CAT);

                // With the global mutex the loop never waits on the interval; each pass is paced
                // only by the mutex wait inside DoProcessLoop. Without it, Shutdown setting the
                // event makes WaitOne return true and ends the loop, and the first pass runs
                // without waiting.
                while (firstTime || useGlobalMutex ||
                       (!useGlobalMutex && !mre.WaitOne(DISCOVERY_INTERVAL)))
                {                  
                    // DoProcessLoop always returns false, so the first-pass handling runs once per
                    // Run call.
                    firstTime = DoProcessLoop(firstTime);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Run: Stopped network discovery loop: {0}", CAT, ex.ToString());
            }

            Logger.Info("<< Run", CAT);
        }

        private bool DoProcessLoop(bool firstTime)
        {
            var mutexTaken = false;

            // if a mutex is in use, obtain it first before putting services to work
            if (!useGlobalMutex || (useGlobalMutex && (mutexTaken = mutex.WaitOne(MUTEX_WAIT_TIMEOUT))))
            {
                // put services to work in try/catch block
                try
                {                 
                    Logger.Info("Run: Starting network discovery...", CAT);

                    currentWrapper = wrapper.Client;
                    var connectedConcentrators = wrapper.Client.ConnectedConcentrators;
                    if (connectedConcentrators.Keys.Count == 0)
                    {
                        // This welcome notification goes to every provisioned tenant, and only on
                        // the first pass after start when no controllers are connected. Later
                        // empty passes only log.
                        if (firstTime)
                        {
                            List<string> tenantNames;
                            // The client is also stored in the provisioning field, which Dispose
                            // disposes again later.
                            using (SEPClient<IProvisioning, SEPFormsInspector> sepClient = provisioning = new SEPClient<IProvisioning, SEPFormsInspector>())
                            {
                                tenantNames = sepClient.Client.GetTenantNames().ToList(); // First Time we want to get all the Tenants then process these in a second stage
                            }
                            foreach (var tenantKey in tenantNames)
                            {
                                SendNotification(
                                    NotificationCategory.DEVICE_MANAGEMENT,
                                    null,
                                    NotificationDetail.DiscoveryFailedNoController,
                                    tenantKey
                                    );
                            }
                        }

                        Logger.Info("Run: There are no concentrators connected to the platform", CAT);
                    }

                    // HANDLING: Each Controller will have discovered and may send devices to the same tenant.
                    var tenantToControllerMappings = connectedConcentrators.Keys;

                    // Each tenant needs to be handled independently
                    foreach (var tenantKey in tenantToControllerMappings)
                    {
                        ProcessDiscoveryOfDevices(tenantKey, connectedConcentrators);
                    }
                }
                catch (Exception ex)
                {
                    // One failing tenant ends this whole pass, and any later tenants wait for the
                    // next pass. The loop itself keeps running.
                    Logger.Error("Run: Exception caught while running network discovery loop: {0}", CAT, ex.ToString());
                }
                finally
                {
                    // Release has to stay in finally. A tenant failure must not leave the
                    // machine-wide mutex owned, or other instances would keep timing out.
                    if (mutexTaken && useGlobalMutex)
                    {
                        mutex.ReleaseMutex();
                    }
                }
            }
            else
            {
                if (useGlobalMutex)
                {
                    Logger.Warn("Run: Could not get mutex ownership", CAT);
                }
            }

            return false;
        }

        private void ProcessDiscoveryOfDevices(string key, IReadOnlyDictionary<string, List<ControllerInfo>> connectedContentrators)
        {
            Guard.NotNull(connectedContentrators, "connectedContentrators");

            Tenant provisionedTenant;
            using (SEPClient<IProvisioning, SEPFormsInspector> sepClient = provisioning = new SEPClient<IProvisioning, SEPFormsInspector>())
            {
                provisionedTenant = sepClient.Client.GetTenantForKey(key);
            }
            if (provisionedTenant == null)
            {
                Logger.Warn("Run: Tenant details could not be obtained for specified key [{0}]", CAT, key);
                return;
            }

            var devicesToAdd = new List<Device>();
            var devicesToUpdate = new List<Device>();

            // Any discovery still running for this tenant is cancelled before a new round starts,
            // using the same timeout as the discovery itself.
            wrapper.Client.CancelDiscovery(NETWORK_DISCOVERY_TIMEOUT, provisionedTenant.TenantName);
         
            // Cleanup runs under its own write lock before discovery, so a device reported again
            // in this pass is re-added as new rather than kept.
            using (csClient.WriteLock("NetworkDiscovery::Run1"))
            {
                // CleanUP first
                // Remove devices from the managed device group i.e (unclassifiedGroup) - i.e. AgentlessDevices
                // Devices that are DELETED from the AD so that these don't get picked up again.
                // with UTCDiscoveryTime > 60 Days (this is a configurable option).

                CSDevices existingDevices;
                Logger.Info("Run: Cleaning up old devices from CS", CAT);
                existingDevices = csClient.GetDevices(provisionedTenant.TenantName);
                DateTime currentDateTime = DateTime.UtcNow;
                // A device is removed once it has gone unseen for at least LAST_LOGON_START whole
                // days. With 60, a device last discovered 61.5 days ago goes and one seen 59 days
                // ago stays. UtcDiscoveryTime is stamped on every rediscovery, so only devices no
                // controller reports any more age out. With -1 no device is removed.
                IEnumerable<Device> devicesToBeRemoved =
                    existingDevices.Devices.Where(
                        device =>
                            LAST_LOGON_START != -1
                            && (currentDateTime.Subtract(device.UtcDiscoveryTime).TotalDays >= LAST_LOGON_START)
                            && (CLEANUP_MANAGED_DEVICES ||
                                device.ParentGuid.Equals(Group.UNCLASSIFIED_GRP_GUID,
                                    StringComparison.InvariantCultureIgnoreCase)));
                existingDevices.RemoveManyDevices(devicesToBeRemoved);

                csClient.SetDevices(provisionedTenant.TenantName, existingDevices);
                Logger.Info("Run: Cleanup completed successfully, {0} devices removed.", CAT, devicesToBeRemoved.Count());
            }

            // One tenant can be served by several controllers. All their results build up in the
            // same add and update lists before anything is saved.
            foreach (var controllerInfo in connectedContentrators[key])
            {
                ProcessControllerInfo(controllerInfo, provisionedTenant, devicesToAdd, devicesToUpdate);
            }

            // Save the devices for future reference
            Logger.Info("Run: Network discovery completed - saving device data. devicesToAdd.Count: {0}, devicesToUpdate.Count: {1}", CAT, devicesToAdd.Count, devicesToUpdate.Count);

            // Devices are re-read inside this lock rather than reusing an earlier copy, so changes
            // made by others between the locks are merged rather than overwritten.
            using (csClient.WriteLock("NetworkDiscovery::Run4"))
            {
                var existingCsDevices = csClient.GetDevices(provisionedTenant.TenantName);
                if (devicesToAdd.Count > 0)
                {                    
                    existingCsDevices.AddMany(devicesToAdd);

                    Dictionary<string, string> templateData = new Dictionary<string, string>
                    {
                        { "[COUNT]", devicesToAdd.Count.ToString() }
                    };

                    // The default category is passed here, unlike the DEVICE_MANAGEMENT category
                    // used for error notifications.
                    SendNotification(
                        default(NotificationCategory),
                        templateData,
                        NotificationDetail.DiscoveredDevices,
                        provisionedTenant.TenantName
                        );
                }

                // Just resave or recalculate based on addition/removal of devices.
                existingCsDevices.UpdateMany(devicesToUpdate);

                csClient.SetDevices(provisionedTenant.TenantName, existingCsDevices);
            }

            Logger.Info("Run: Device data saved successfully", CAT);
        }

        private void ProcessControllerInfo(ControllerInfo controllerInfo, Tenant provisionedTenant, IList<Device> devicesToAdd, IList<Device> devicesToUpdate)
        {
            Guard.NotNull(controllerInfo, "controllerInfo");
            Guard.NotNull(provisionedTenant, "provisionedTenant");
            Guard.NotNull(devicesToAdd, "devicesToAdd");
            Guard.NotNull(devicesToUpdate, "devicesToUpdate");

            Logger.Info("Run: Discovering devices through concentrator with Id [{0}] and Hostname [{1}]",
                CAT,
                controllerInfo.Guid,
                controllerInfo.Hostname);

            var results = (List<DiscoveredDevice>)null;
            var discoveryResultDetail = DiscoveryResultDetail.None;

            try
            {
                var queryResultTuple = ConfigureSettingsForDeviceDiscovery(provisionedTenant, controllerInfo);
                // This is a list of attributes that were discovered and explicitly added to the list
                results = queryResultTuple.Item1;
                discoveryResultDetail = queryResultTuple.Item2;                                      
            }
            catch (AggregateException ag)
            {
                HandleAggregateExceptions(ag, controllerInfo, provisionedTenant);
            }

            RunDiscoveryAndProcessResults(
                controllerInfo,
                results,
                discoveryResultDetail,
                provisionedTenant,
                devicesToAdd,
                devicesToUpdate);
        }

        private Tuple<List<DiscoveredDevice>, DiscoveryResultDetail> ConfigureSettingsForDeviceDiscovery(Tenant provisionedTenant, 
            ControllerInfo controllerInfo)
        {
            Guard.NotNull(provisionedTenant, "provisionedTenant");
            Guard.NotNull(controllerInfo, "controllerInfo");

            var settings = csClient.GetSettings(provisionedTenant.TenantName);

            // Ensure account credentials are pushed down - it is up to the Controller to ignore
            // Credentials should be established per controller, but only work on given controller info
            Settings settingsObj = settings != null ? settings.Settings : null;

            // These stay empty when the tenant has no settings. The call below is still made with
            // them.
            string accountName = string.Empty;
            string accountPassword = string.Empty;

            if (settingsObj != null)
            {
                var controller = settingsObj.FindController(controllerInfo.Guid);
                if (controller != null)
                {
                    if (controller.UseDefaultCredentials)
                    {
                        Logger.Info("Run: Using default credentials", CAT);
                        accountName = settingsObj.NetworkControlUserName;
                        accountPassword = settingsObj.NetworkControlPassword;
                    }
                    else
                    {
                        Logger.Info("Run: Using controller credentials", CAT);
                        accountName = controller.ControllerUserName;
                        accountPassword = controller.ControllerPassword;
                    }
                }
                else
                {
                    Logger.Info("Run: Controller Not found using default credentials", CAT);
                    accountName = settingsObj.NetworkControlUserName;
                    accountPassword = settingsObj.NetworkControlPassword;
                }
            }

            if (string.IsNullOrWhiteSpace(accountName) || string.IsNullOrWhiteSpace(accountPassword))
            {
                Logger.Warn("Run: Credentials found empty....attempting call anyway", CAT);
            }

            Logger.Info("Run: calling StartDeviceDiscovery", CAT);
            // Blocking on Result wraps any fault or cancellation in an AggregateException, which
            // ProcessControllerInfo catches. Any other exception thrown before this point is not
            // caught there.
            var queryResultTuple =
                wrapper.Client.StartDeviceDiscovery(accountName, accountPassword,
                        LAST_LOGON_START == -1 ? DateTime.MinValue : DateTime.UtcNow.Subtract(TimeSpan.FromDays(LAST_LOGON_START)), controllerInfo.Guid)
                    .Result;
            // This is a list of attributes that were discovered and explicitly added to the list
            var results = queryResultTuple.Item1;
            var discoveryResultDetail = queryResultTuple.Item2;
            Logger.Info("Run: done StartDeviceDiscovery", CAT);

            // Even if the discovery is empty, we should update the timestamp to show the concentrator is online.            
            using (csClient.WriteLock("NetworkDiscovery::Run2"))
            {
                // Inside the lock, get the latest settings. Do not use the same object
                // because we are changing the Controller LastSeen and saving, so the record can be empty of AD credentials/etc
                settings = csClient.GetSettings(provisionedTenant.TenantName);

                // One last check if Removed, as we don't want to re-add them and waste resources during this thread
                // (or restore deleted controllers etc)
                Logger.Info("Run: calling FindController", CAT);
                // This uses the freshly read settings, checked for null like settingsObj above,
                // so a missing settings record skips the update.
                Controller controller = settings != null && settings.Settings != null
                    ? settings.Settings.FindController(controllerInfo.Guid)
                    : null;
                Logger.Info("Run: done FindController", CAT);
                if (controller != null)
                {
                    Logger.Info("Run: Controller found for Id [{0}]; update Controller lastSeen: from {1} to {2}", CAT,
                        controllerInfo.Guid, controller.LastSeen, DateTime.UtcNow);
                    // LastSeen is updated even when discovery found nothing, because a reply alone
                    // shows the controller is online.
                    controller.LastSeen = DateTime.UtcNow;
                    // Push updated settings back down to CS
                    csClient.SetSettings(provisionedTenant.TenantName, settings);
                }
                else
                {
                    Logger.Info("Run: Controller not found for Id [{0}]. skip update Controller lastSeen.", CAT, controllerInfo.Guid);
                }
            }
            return new Tuple<List<DiscoveredDevice>, DiscoveryResultDetail>(results, discoveryResultDetail);
        }

        private void RunDiscoveryAndProcessResults(
            ControllerInfo controllerInfo,
            IList<DiscoveredDevice> results,
            DiscoveryResultDetail discoveryResultDetail,
            Tenant provisionedTenant,
            IList<Device> devicesToAdd,
            IList<Device> devicesToUpdate)
        {
            Guard.NotNull(controllerInfo, "controllerInfo");
            Guard.NotNull(discoveryResultDetail, "discoveryResultDetail");
            Guard.NotNull(provisionedTenant, "provisionedTenant");
            Guard.NotNull(devicesToAdd, "devicesToAdd");
            Guard.NotNull(devicesToUpdate, "devicesToUpdate");

            Logger.Info("Run: Discovery of devices using concentrator [{0}] completed - {1} {2} discovered.",
                CAT,
                controllerInfo.Guid,
                results == null ? "0" : results.Count.ToString(),
                results != null && results.Count == 1 ? "device" : "devices");

            if (results != null)
            {
                // After the browser-started notification the results are still processed, even if
                // the list is empty, because this branch skips the empty-list return.
                if (discoveryResultDetail == DiscoveryResultDetail.BrowserServiceStarted)
                {
                    Logger.Info("Run: BrowserServiceStarted -> sending notification.", CAT);

                    Dictionary<string, string> templateData = new Dictionary<string, string>
                    {
                        { "[CONTROLLER]", controllerInfo.Hostname },
                        { "[IP]", controllerInfo.IpAddress }
                    };

                    SendNotification(
                           default(NotificationCategory),
                           templateData,
                           NotificationDetail.DiscoverDevicesBrowserServiceStarted,
                           provisionedTenant.TenantName
                           );
                }
                else if (results.Count == 0)
                {
                    Logger.Info("Run: No devices discovered (and BrowserService not just started) -> sending notification.", CAT);
                    SendNotification(NotificationCategory.DEVICE_MANAGEMENT,
                                    null,
                                    NotificationDetail.DISCOVERY_NO_DEVICES_FOUND_0,
                                    provisionedTenant.TenantName);
                    // An empty result ends processing for this controller only. Other controllers
                    // of the tenant are still handled.
                    return;
                }

                // NOTE: For each computer discovered, check to see if it is in the CS DB
                // If it is not, add it to an array to add later.
                // If  it is, update its time & OS & discovery time.
                using (csClient.WriteLock("NetworkDiscovery::Run3"))
                {
                    // This copy is used only for lookup. The new and changed devices are written
                    // back later in ProcessDiscoveryOfDevices under another lock.
                    CSDevices existingCsDevices = csClient.GetDevices(provisionedTenant.TenantName);

                    foreach (var discoveredDevice in results)
                    {
                        // NOTE: Rough, but the guid and parentGUID are not set, so we need to
                        // check for an existing device
                        // One other option is to add a FQDN to the Device entity.
                        var existingDevice = existingCsDevices.FindDeviceByName(discoveredDevice.Name);

                        Device device;
                        if (existingDevice == null)
                        {
                            // New devices go into the unclassified group, which makes them subject
                            // to stale-device cleanup by default.
                            device = new Device
                            {
                                Guid = Guid.NewGuid().ToString(),
                                // by default, all discovered computers are direct descendants of the controlled unclassified group
                                ParentGuid = Group.UNCLASSIFIED_GRP_GUID,
                                FriendlyName = discoveredDevice.Name,
                                AgentStatus = AgentStatus.NotYetInstalled,
                                ServiceStatuses = new List<ServiceStatus>()
                                {
                                    new ServiceStatus(Service.MainAgent, true, AgentStatus.NotYetInstalled),
                                    new ServiceStatus(Service.AntiVirus, true, AgentStatus.NotYetInstalled),
                                    new ServiceStatus(Service.PatchManagement, true, AgentStatus.NotYetInstalled),
                                    new ServiceStatus(Service.SIGN_TEST, true, AgentStatus.NotYetInstalled)
                                }
                            };
                            devicesToAdd.Add(device);
                        }
                        else
                        {
                            // Update time, OS & LogonDate:

                            device = existingDevice;
                            devicesToUpdate.Add(device);
                        }

                        device.LastLogon = discoveredDevice.LastLogon;
                        device.OS = discoveredDevice.OperatingSystem;
                        device.OsVersion = discoveredDevice.OsVersion;
                        device.ServicePack = discoveredDevice.ServicePack;
                        device.DeviceType = Convert(discoveredDevice.Type);
                        // Every rediscovery refreshes this timestamp. That is what keeps a device
                        // out of the next cleanup.
                        device.UtcDiscoveryTime = DateTime.UtcNow;
                        device.ControllerGuid = controllerInfo.Guid;
                    }
                }  
            }
        }

        private void HandleAggregateExceptions(AggregateException aggregateException, 
            ControllerInfo controllerInfo, 
            Tenant provisionedTenant)
        {
            Guard.NotNull(aggregateException, "aggregateException");
            Guard.NotNull(controllerInfo, "controllerInfo");
            Guard.NotNull(provisionedTenant, "provisionedTenant");

            if (aggregateException.InnerExceptions != null)
            {
                // N.B: Only treats as a fatal error that would be worthy of sending a notification, in the
                // case that all of the defined exceptions are exhausted, this allows us to support multiple
                // discoveries even if one fails, this is of course unlikely but is handled in principle.
                bool notificationRequired = true;

                foreach (var exception in aggregateException.InnerExceptions)
                {
                    if (exception is TaskCanceledException)
                    {
                        Logger.Warn("Run: Timeout for network discovery exceeded.", CAT);
                        //NOTE: It is quite possible that multiple computers exist in a network browsing nightmare, where the services fail to respond due to document hell.
                    }
                    else if (exception is FaultException<WrapperControllerException>)
                    {
                        // Depending on this value.
                        var controllerException = ((FaultException<WrapperControllerException>)exception).Detail;
                        // The event log id from the fault detail chooses which specific
                        // notification, if any, is sent.
                        var controllerError = (ControllerError)controllerException.GetMessageEventLogID();

                        // Access denied is reported as bad credentials with the controller IP.
                        // This replaces the general notification.
                        if (controllerError == ControllerError.AccessDenied) //9005
                        {
                            Logger.Error("Run: Access denied error (ControllerError.AccessDenied)", CAT);

                            Dictionary<string, string> templateData = new Dictionary<string, string>
                            {
                                { "[IP]", controllerInfo.IpAddress }
                            };

                            SendNotification(
                                NotificationCategory.DEVICE_MANAGEMENT,
                                templateData,
                                NotificationDetail.DiscoveryFailedInvalidCredentials,
                                provisionedTenant.TenantName);

                            // We don't wish to throw a bunch of notifications with respect to the various exceptions, just indicate this conveys
                            // the problems that exist, also sends notification that the controller is unable to discovery his network.

                            notificationRequired = false; // This is the most importantly wanted exception to notify here!
                        }
                        else if (controllerError == ControllerError.NoDiscoveryService)
                        {
                            Logger.Error("Run: Computer Browser start error (ControllerError.NoDiscoveryService)", CAT);
                            Dictionary<string, string> templateData = new Dictionary<string, string>
                            {
                                { "[CONTROLLER]", controllerInfo.Hostname },
                                { "[IP]", controllerInfo.IpAddress },
                                { "[ERROR_MESSAGE]", controllerException.DetailedMessage }
                            };

                            SendNotification(
                                NotificationCategory.DEVICE_MANAGEMENT,
                                templateData,
                                NotificationDetail.DiscoverDevicesBrowserServiceStartFailed,
                                provisionedTenant.TenantName);

                            notificationRequired = false; // This is a worthy exception to notify!                          
                        }
                    }
                    else
                    {
                        Logger.Error(exception.ToString(), CAT);
                    }
                }

                if (notificationRequired)
                {
                    Dictionary<string, string> templateData = new Dictionary<string, string>
                    {
                       { "[IP]", controllerInfo.IpAddress },
                       { "[HOSTNAME]", controllerInfo.Hostname }
                    };

                    SendNotification(
                       NotificationCategory.DEVICE_MANAGEMENT,
                       templateData,
                       NotificationDetail.DiscoverDevicesFailed,
                       provisionedTenant.TenantName);
                }
            }
        }

        /// <summary>
        /// Failures are logged and swallowed, so a notification problem never interrupts discovery
        /// or error handling.
        /// </summary>
        private void SendNotification(NotificationCategory cat,
                                      Dictionary<string, string> templateData,
                                      NotificationDetail template,
                                      string tenantName)
        {
            try
            {
                // Evaluate the tenant name, Master = NULL since CS will not resolve on null without DB definition.
                if (String.IsNullOrWhiteSpace(tenantName))
                {
                    tenantName = GetMasterTenant();
                }

                // A null template data is replaced with an empty dictionary, so callers may pass
                // null when the template has no placeholders.
                if (templateData == null)
                {
                    templateData = new Dictionary<string, string>();
                }

                using (SEPClient<INotification, SEPFormsInspector> sepClient = new SEPClient<INotification, SEPFormsInspector>())
                {
                    sepClient.Client.CreateNotification(new NotificationData(
                                                              cat,
                                                              NotificationSource.System,
                                                              templateData,
                                                              template),
                                                              tenantName
                                                         );
                }

                Logger.Info("SendNotification: Cat: {0}, Type: {1}, Tenant: {2}.", CAT, cat, template, tenantName);
            }
            catch (Exception ex)
            {
                // NOTE: Log or ignore you should not just throw exception as this may break the flow
                Logger.Warn("Failed to send [{0}] notification to tenant '{1}'. {2}", CAT, template, tenantName, ex);
            }
        }


        private string GetMasterTenant()
        {
            using (SEPClient<IProvisioning, SEPFormsInspector> sepClient = new SEPClient<IProvisioning, SEPFormsInspector>())
            {               
                return sepClient.Client.GetMasterTenantName();
            }          
        }

        private void Shutdown()
        {
            // Setting the event ends the start-up wait and the interval wait, so Stop does not
            // have to wait up to a full interval.
            if (mre != null)
            {
                // complete the wait handle so the plugin can stop prematurely if not doing
                // an actual discovery task
                mre.Set();
            }
            if (currentWrapper != null)
            {
                
                // Stopping discovery runs on a separate task so Stop returns without waiting on
                // the controller service.
                new TaskFactory().StartNew(() =>
                {
                    currentWrapper.StopAllDeviceDiscovery();
                    currentWrapper.Dispose();
                });
                  
            }

            // The loop thread is aborted even if it is in the middle of a discovery. The mutex is
            // created with this thread as its owner context, and its release sits in a finally
            // block that an abort still runs.
            loopThread.Abort();
        }
        #endregion
        #region IDisposable Members

        public void Dispose()
        {
            if (csClient != null) // Using Read-Lock internally so no timeouts!
            {
                csClient.Dispose();
            }
            if (provisioning != null)
            {
                provisioning.Dispose();
            }
            if (wrapper != null) // Make sure wrapper is disposed not finalised
            {
                wrapper.Dispose();
            }

            // Only dispose if not already disposed
            if (mre != null && !mre.SafeWaitHandle.IsClosed)
            {
                mre.Dispose();
            }
            if (mutex != null)
            {
                mutex.Dispose();
            }
        }
        #endregion
        #region IServicePlugin Members

        public string GetPluginName()
        {
            return CAT;
        }

        public bool Init(IServiceHost host)
        {
            return true;
        }

        public bool Start()
        {
            try
            {
                Logger.Info(">> Start: Starting network discovery plugin", CAT);
                // All instances open the same named mutex. The global prefix makes it shared
                // across sessions on the machine, so only one instance discovers at a time when
                // UseGlobalMutex is on.
                mutex = new Mutex(false, GLOBAL_MUTEX_NAME);
                loopThread = new Thread(Run);
                loopThread.Start();

                Logger.Info("<< Start", CAT);

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error("Start: Could not start network discovery plugin: {0}", CAT, ex.ToString());
                return false;
            }
        }

        public override object InitializeLifetimeService()
        {
            // A null lease keeps this remoted object alive for as long as the host holds it,
            // instead of letting the default lease expire.
            return null;
        }


        public void Stop()
        {
            Logger.Info(">> Stop: Stopping network discovery plugin", CAT);
            Shutdown();
            Logger.Info("<< Stop: Network discovery plugin stopped successfully", CAT);
        }

        /// <summary>
        /// Any controller device type not listed here maps to NotAvailable.
        /// </summary>
        private DeviceType Convert(ControllerManager.Base.DeviceType type)
        {
            DeviceType result = DeviceType.NotAvailable;
            switch (type)
            {
                case ControllerManager.Base.DeviceType.Workstation:
                {
                    result = DeviceType.Workstation;
                    break;
                }
                case ControllerManager.Base.DeviceType.PHONE:
                {
                    result = DeviceType.PHONE;
                    break;
                }
                case ControllerManager.Base.DeviceType.PRINTER:
                {
                    result = DeviceType.PRINTER;
                    break;
                }
            }
            return result;
        }
        #endregion
    }
}
