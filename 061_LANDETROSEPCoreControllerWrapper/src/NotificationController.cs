using System;
using System.Collections.Generic;
using System.Threading;
using AgentFramework;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Core.ControllerWrapper.Controllers;
using LANDETRO.SEP.WCF.Client;
using LANDETRO.SEP.Provisioning.Base;
using CSClient = LANDETRO.SEP.Core.ConfigurationService.Client.CsClient;
using System.Threading.Tasks;
using System.Net;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Base;
using ConfigurationService = LANDETRO.SEP.Core.ConfigurationService;
using System.Linq;
using System.ServiceModel;
using LANDETRO.SEP.WCF.Base.Elements;

namespace LANDETRO.SEP.Core.ControllerWrapper
{
    public class NotificationController : ControllerBase, INotificationController, IDisposable
    {
        private const int checkProvisioningTimeout = 60000;
        private const string CAT = "ControllerWrapper";

        private AgentFramework.DuplexHttpService service;
        private AgentFramework.ControllerEnrollment enrollmentService;
        private Dictionary<string, List<ControllerManager.Base.ControllerInfo>> connectedConcentrators;

        // key: tenant name - value: tenant key
        private Dictionary<string, string> activeTenants;

        // key: ControllerGuid(string) - value: ConcentratorInfo 
        private Dictionary<string, ConcentratorInfo> concentratorsInfo;

        // Here we add Controllers for which we are not able to get the Tenant Key.
        // When we are not able to get the setup package, we add it to the list. Then we schedule
        // on a timer, until we close processing the provisioning package.Then, remove info from Unknown, 
        // and to ConnectedConcentrators.
        // Note that we only run a single thread at a time, so locking is only necessary to guarantee that
        // the first task is running while we add new tasks to the list.
        private List<UnknownConcentrators> unknownConcentrators;
        private object concentratorsLock = new object();
        private object unknownLock = new object();
        private System.Threading.CancellationTokenSource ctsConnect = new System.Threading.CancellationTokenSource();

        private int CurrentUnknown
        {
            get
            {
                int count = 0;
                lock (unknownLock)
                {
                    count = unknownConcentrators.Count;
                }
                return count;
            }
        }

        private class UnknownConcentrators
        {
            public Guid Id { get; set; }
            public ConcentratorInfo Info { get; set; }
        }

        private SerializedTask proveTask;

        public class ConcentratorInfo
        {
            public string HostName { get; set; }
            public string CtrlId { get; set; }
            public string TenantKey { get; set; }
            public string Tenant { get; set; }
            public IPAddress Address { get; set; }

            // Clone only nullable elements, the other are initialized
            // when class is filled.
            public static ConcentratorInfo Copy(ConcentratorInfo src)
            {
                ConcentratorInfo dst = new ConcentratorInfo
                {
                    CtrlId = src.CtrlId,
                    HostName = src.HostName,
                    TenantKey = src.TenantKey,
                };
                if (src.Tenant != null)
                    dst.Tenant = src.Tenant;

                if (src.Address != null)
                    dst.Address = src.Address;

                return dst;
            }
        }



        public NotificationController(CancellationTokenSource cancellationToken,
            AgentFramework.ICommunicationServer server) :
            base(cancellationToken, new DuplexHttpService(server))
        {
            connectedConcentrators = new Dictionary<string, List<ControllerManager.Base.ControllerInfo>>();
            activeTenants = new Dictionary<string, string>();
            concentratorsInfo = new Dictionary<string, ConcentratorInfo>();
            unknownConcentrators = new List<UnknownConcentrators>();
            service = Service;

            this.server = server;
            this.server.onClientConnected += OnClientConnected;
            this.server.onClientDisconnected += OnClientDisconnected;

            enrollmentService = new ControllerEnrollment(this.server);
            enrollmentService.Enroll += OnEnrollmentRequest;
            
            Logger.Info("NotificationController subscribed to on client connected/disconnected events", CAT);

            proveTask = new SerializedTask();
        }

        ~NotificationController()
        {
            Logger.Warn("NotificationController has been destructed", CAT);

            // The finalizer clears the queue and aborts the serialized task, so a running
            // provisioning loop ends when the object is collected without Dispose.
            lock (unknownLock)
            {
                unknownConcentrators.Clear();
            }
            proveTask.Abort();
        }

        private static ConcentratorInfo ToConcentratorInfo(AgentFramework.ControllerInfo controllerInfo)
        {
            return new ConcentratorInfo
            {
                CtrlId = controllerInfo.ID,
                TenantKey = controllerInfo.tenantID,
                HostName = controllerInfo.hostName,
                Address = controllerInfo.address
            };
        }

        
        private void OnClientConnected(Guid clientId)
        {
            Logger.Info(">> OnClientConnected: A concentrator has connected [{0}]",
                CAT, clientId.ToString());

            UpdateToConfigurationService(clientId, "OnClientConnected");
            Logger.Info("<< OnClientConnected", CAT);
        }

        

        private void OnClientDisconnected(Guid clientId)
        {
            Logger.Info(">> OnClientDisconnected", CAT);
            bool removeUnknown = false;
            lock (concentratorsLock)
            {
                bool processed = false;
                foreach (var tenant in connectedConcentrators)
                {
                    if (tenant.Value.Any(ctrl => ctrl.Guid == clientId.ToString()))
                    {
                        Logger.Info(
                            "OnClientDisconnected: Removing disconnected concentrator [{0}]",
                            CAT, clientId.ToString());

                        try
                        {
                            List<ControllerManager.Base.ControllerInfo> connectedConcs = connectedConcentrators[tenant.Key];
                            ControllerManager.Base.ControllerInfo info = connectedConcs.FirstOrDefault(c => c.Guid == clientId.ToString());
                            if (info != null)
                            {
                                connectedConcs.Remove(info);
                                processed = true; // clientId info was found, and updated.
                            }

                            if (connectedConcs.Count == 0)
                            {
                                Logger.Info("OnClientDisconnected: Removing from ConnectedConcentrators", CAT);
                                connectedConcentrators.Remove(tenant.Key);

                                //Remove tenant from list of activeTenants as well
                                activeTenants.Remove(activeTenants.First(item => item.Value == tenant.Key).Key);
                            }
                            // The loop may only continue after a miss. Removing a key from
                            // connectedConcentrators while enumerating it invalidates the
                            // enumerator, and the next MoveNext throws outside the inner try.
                            if (processed == true)
                                break;  //break from inner for loop. 
                        }
                        catch (Exception)
                        {
                            //Exception when accessing dictionaries.
                            break;
                        }
                    }
                }

                // Try to find clientId in concentratorsInfo.
                ConcentratorInfo concInfo = concentratorsInfo.Values.FirstOrDefault(info => info.CtrlId == clientId.ToString());
                // Disconnect is treated as "seen" as well: a registered controller gets its
                // LastSeen refreshed with the tenant it was provisioned under. The
                // concentratorsInfo entry is kept after disconnect, so a reconnect can refresh it
                // too.
                if (concInfo != null)
                {
                    UpdateToConfigurationService(concInfo.Tenant, concInfo);
                }
                else
                {
                    // A controller with no provisioned info is dropped from the retry queue
                    // once concentratorsLock is released.
                    // This way the background loop stops querying a controller that is no
                    // longer connected.
                    removeUnknown = true;
                    Logger.Warn("Configuration Service update in progress ...", CAT);
                }

                if (processed == false)
                {
                    Logger.Warn("OnClientDisconnected: Concentrator [{0}] was not registered",
                        CAT, clientId.ToString());
                }
            }

            if (removeUnknown)
            {
                lock (unknownLock)
                {
                    unknownConcentrators.RemoveAll(element => element.Id == clientId);
                }
            }

            Logger.Info("<< OnClientDisconnected", CAT);
        }

        

        private void GetControllerKey(Guid controllerId)
        {
            Logger.Info(">> GetControllerKey, controllerId: {0}", CAT, controllerId.ToString());
            try
            {
                AgentFramework.ControllerInfo controllerInfo = RequestControllerInfo(controllerId);
                if (controllerInfo != null)
                {
                    lock (unknownLock)
                    {
                        // An entry counts as already queued only when id, tenant key, host name
                        // and address all match. Two null addresses count as equal. Any difference
                        // replaces the older entry for this guid, so each guid appears at most
                        // once in the queue.
                        if (!unknownConcentrators.Any(elem => elem.Info.CtrlId == controllerInfo.ID &&
                            elem.Info.TenantKey == controllerInfo.tenantID &&
                            elem.Info.HostName == controllerInfo.hostName &&
                            ((elem.Info.Address == null && controllerInfo.address == null) ||
                            (elem.Info.Address != null && elem.Info.Address.Equals(controllerInfo.address)))))
                        {
                            // If info changed for this guid, update unknownConcentrators list.
                            unknownConcentrators.RemoveAll(uc => uc.Id == controllerId);

                            //Add unknown controllers to the next run of the timer. 
                            unknownConcentrators.Add(new UnknownConcentrators() { Id = controllerId, Info = ToConcentratorInfo(controllerInfo) });
                            Logger.Info("Added controllerId: {0}, tenantID: {1}, hostName: {2} to unknownConcentrators",
                                CAT, controllerId.ToString(), controllerInfo.tenantID, controllerInfo.hostName);
                        }
                        else
                        {
                            Logger.Info("controllerId: {0}, tenantID: {1}, hostName: {2} already in unknownConcentrators",
                                CAT, controllerId.ToString(), controllerInfo.tenantID, controllerInfo.hostName);
                        }
                    }

                    // SerializedTask is expected to run ProcessTheUnknownConcentrators on one
                    // thread at a time. A connect that arrives while it is running should only add
                    // to the queue and wake the loop through the event.
                    proveTask.RunTask(ProcessTheUnknownConcentrators);
                }
                else
                {
                    Logger.Warn("GetControllerKey() RequestControllerInfo() returned null. controllerId: {0}", CAT, controllerId.ToString());
                }
            }
            catch (AggregateException ex)
            {
                // If timed out
                if (ex.InnerExceptions != null)
                {
                    foreach (Exception e in ex.InnerExceptions)
                    {
                        if (e is System.Threading.Tasks.TaskCanceledException)
                        {
                            //Log at info because it may take a while for the Concentrator to come
                            //on-line, do debrief the Diagnostics Agent.
                            Logger.Info("GetControllerKey: The operation timed out or was cancelled", CAT);
                        }
                        else
                        {
                            Logger.Error("GetControllerKey: {0}", CAT, e.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("GetControllerKey: {0}", CAT, ex.ToString());
            }

            Logger.Info("<< GetControllerKey, controllerId: {0}", CAT, controllerId.ToString());
        }

        private AgentFramework.ControllerInfo RequestControllerInfo(Guid controllerId)
        {
            AgentFramework.ControllerInfo info = null;
            try
            {
                // Blocks on Result until the controller answers or ctsConnect is cancelled.
                // Failures arrive wrapped in AggregateException and end in a null return, never a
                // throw.
                info = new Controller(server)
                {
                    Destination = controllerId

                    // We wait for the completion, this will throw an exception if timed out,
                    // so it'll be cached below and the request will be rescheduled.
                }.GetInfo(ctsConnect.Token).Result;
            }
            catch (AggregateException agEx)
            {
                // ClientNotFoundException means the controller is connected to another wrapper
                // instance, not this one. It is logged separately from other failures; either way
                // the result is null.
                if (agEx.InnerExceptions != null &&
                    agEx.InnerExceptions.Any(ex => ex is AgentFramework.ClientNotFoundException))
                {
                    // If the Controller has not connected with this CW instance, we'll get a 
                    // ClientNotFoundException 
                    Logger.Error("RequestControllerInfo(): ClientNotFoundException - Controller not connected.", CAT);
                }
                else
                {
                    // .. then, outer exceptions.
                    Logger.Error("RequestControllerInfo(): {0}", CAT, agEx.ToString());
                }
            }
            catch (Exception ex)
            {
                Logger.Error("RequestControllerInfo(): {0}", CAT, ex.ToString());
            }
            return info;
        }

        private void ProcessTheUnknownConcentrators(AutoResetEvent autoResetEvent)
        {
            DateTime start = DateTime.Now;
            Logger.Info("ProcessTheUnknownConcentrators>>", CAT);
            // Keeps looping while anything is still queued. Each pass waits up to
            // checkProvisioningTimeout (60000 ms, one minute) or until the event is signalled,
            // then retries the whole queue. With an empty queue it exits without waiting.
            do
            {
                Logger.Info("ProcessTheUnknownConcentrators started at {0}", CAT, start.ToShortTimeString());
                if (CurrentUnknown > 0)
                {
                    Logger.Info(string.Format("ProcessTheUnknownConcentrators - unknown concentrators found in list: {0}", unknownConcentrators.Count), CAT);
                    ProcessFromList(unknownConcentrators);
                }

                // Blocks until awaken by notifications from AF (Controllers connected)
                // or the timer elapsed.
                if (CurrentUnknown > 0)
                {
                    if (autoResetEvent.WaitOne(checkProvisioningTimeout) == true)
                    {
                        Logger.Info("ProcessTheUnknownConcentrators - notified", CAT);
                    }
                    else
                    {
                        Logger.Info("ProcessTheUnknownConcentrators - retry again ...", CAT);
                    }
                }
            } while (CurrentUnknown > 0);
            Logger.Info("ProcessTheUnknownConcentrators completed at {0}", CAT, start.ToShortTimeString());
            Logger.Info("<<ProcessTheUnknownConcentrators", CAT);
        }

        private bool IsConcentratorInfoValid(ConcentratorInfo info)
        {
            // All four fields must be present before provisioning is tried with the reported data.
            // Otherwise the code goes straight to asking the controller again.
            if (info.Address == null ||
                string.IsNullOrEmpty(info.CtrlId) ||
                string.IsNullOrEmpty(info.HostName) ||
                string.IsNullOrEmpty(info.TenantKey))
            {
                return false;
            }
            return true;
        }

        private void ProcessFromList(List<UnknownConcentrators> list)
        {
            bool removeFromUnknown = false;
            List<UnknownConcentrators> removeFromList = new List<UnknownConcentrators>();

            // The whole pass holds unknownLock, so GetControllerKey calls made meanwhile block
            // until the pass ends. Removals are collected and applied after the foreach, because
            // changing the list while enumerating it would throw.
            lock (unknownLock)
            {
                foreach (UnknownConcentrators item in list)
                {
                    removeFromUnknown = false;
                    Logger.Info("ProcessFromList(). ControllerId: {0}. Address: [{1}], CtrlId: [{2}], TenantKey: [{3}], HostName: [{4}]",
                        CAT, item.Id.ToString(),
                        (item.Info.Address == null ? "null" : item.Info.Address.ToString())
                        , (item.Info.CtrlId == null ? "null" : item.Info.CtrlId)
                        , (item.Info.TenantKey == null ? "null" : item.Info.TenantKey)
                        , (item.Info.HostName == null ? "null" : item.Info.HostName));

                    try
                    {
                        // Try to get trough the Concentrator provisioning
                        // We need to handle the case where the provisioning package was not
                        // received successfully by the Concentrator, so we attempt to fix
                        // it first.
                        // If we fail, try to obtain the info from the Controller directly.
                        if (IsConcentratorInfoValid(item.Info))
                        {
                            // The provisioning step is tried first with the data already held.
                            // Only if that fails is the controller asked again, and a retry
                            // happens only when its answer differs.
                            removeFromUnknown = UpdateProvisionWithKey(item.Id, item.Info);
                        }

                        if (!removeFromUnknown)
                        {
                            // 1. Save the current information, so we can compare with what the Controller provides.
                            IPAddress savedAddress = item.Info.Address;
                            string savedCtrlId = item.Info.CtrlId;
                            string savedTenantKey = item.Info.TenantKey;
                            string savedHostName = item.Info.HostName;

                            // 2. Update the information directly from the Controller.
                            Logger.Info(
                                "ProcessFromList(). ControllerId: {0}. Tenant not found for key reported by Controller. Getting Controller info directly from Controller.",
                                CAT, item.Id.ToString());
                            AgentFramework.ControllerInfo controllerInfo = RequestControllerInfo(item.Id);
                            // A controller that cannot be reached is dropped rather than retried.
                            // A later connect event puts it back through GetControllerKey.
                            if (controllerInfo == null)
                            {
                                Logger.Info(
                                    "ProcessFromList(). RequestControllerInfo() failed. ControllerId: {0}. Removing from unknownConcentrators list",
                                    CAT, item.Id.ToString());

                                // Controller did not respond correctly. 
                                // We don't know if the Controller will call us later when a connection attempt is made so, remove
                                // it from the list.
                                removeFromList.Add(item);
                            }
                            else
                            {
                                item.Info.Address = controllerInfo.address;
                                item.Info.CtrlId = controllerInfo.ID;
                                item.Info.HostName = controllerInfo.hostName;
                                item.Info.TenantKey = controllerInfo.tenantID;
                                Logger.Info(
                                    "ProcessFromList(). ControllerId: {0}. Info from Controller: Address: [{1}], Id: [{2}], TenantID: [{3}], HostName: [{4}]",
                                    CAT, item.Id.ToString(), (controllerInfo.address == null ? "null" : controllerInfo.address.ToString()), controllerInfo.ID, controllerInfo.tenantID, controllerInfo.hostName);


                                // 3. Determine if we have to take action.
                                if (((savedAddress == null && item.Info.Address != null) ||
                                    (savedAddress != null && !savedAddress.Equals(item.Info.Address))) ||
                                    savedCtrlId != item.Info.CtrlId ||
                                    savedTenantKey != item.Info.TenantKey ||
                                    savedHostName != item.Info.HostName)
                                {
                                    // The information reported direct from the Controller is different,
                                    // so we take action with the information we got directly from the Controller.
                                    Logger.Info("ProcessFromList(). ControllerId: {0} Controller reported different info.",
                                        CAT, item.Id.ToString());
                                    removeFromUnknown = UpdateProvisionWithKey(item.Id, item.Info);
                                }
                                else
                                {
                                    // For some reason we do not have enough information, so we leave
                                    // it here and we'll ry again then next timer pops.
                                    Logger.Info(
                                        "ProcessFromList(). ControllerId: {0}. Not enough info to process. Will try next time.",
                                        CAT, item.Id.ToString());
                                }
                            }
                        }

                        // Remove from unkwnon list only if we were able to provision the Concentrator.
                        if (removeFromUnknown)
                        {
                            removeFromList.Add(item);
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception leaves the item queued, so it is retried on the next pass.
                        Logger.Error("ProcessFromList - unexpected Exception accessing Provision: {0}", CAT, ex.Message);
                    }
                }

                // Remove all items that have been provisioned from the unknown list.
                if (removeFromList.Count > 0)
                {
                    Logger.Info(
                        string.Format("ProcessFromList - removing {0} concentrators",
                        removeFromList.Count), CAT);
                    foreach (UnknownConcentrators item in removeFromList)
                    {
                        list.Remove(item);
                    }
                }
            }
        }

        private bool UpdateProvisionWithKey(Guid controllerId, ConcentratorInfo info)
        {
            bool ok = false;
            // Holds concentratorsLock across the remote tenant lookup and the Configuration
            // Service write. This keeps connect and disconnect handlers from seeing a half-updated
            // connectedConcentrators, concentratorsInfo or activeTenants.
            lock (concentratorsLock)
            {
                try
                {
                    Logger.Info("UpdateProvisionWithKey for TenantKey: {0}, controllerId: {1}, HostName {2}",
                        CAT, info.TenantKey, controllerId.ToString(), info.HostName);
                    using (SEPClient<IProvisioning, SEPFormsInspector> pvClient = new SEPClient<IProvisioning, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.PartitionKey))
                    {
                        // This will throw a FaultException if tenant is not found,
                        // since there is a mismatch between TenantKey in the Concentrator Provision
                        // and the list reported by the Provisioning Service. Then, second time around
                        // the Controller will indicate that it's TenantKey is UNASSIGNED.
                        // Another scenario where this condition might happen is when the agent was unenrolled
                        // from a Tenant Model, but not removed from the Windows Agent. Then the Concentrator
                        // remains connected to this CW instance, and if Provisioning Management Tool
                        // receives a call from the Administrator, a new TenantKey will be created and 
                        // the Concentrators reset to connect to a Tenant Model. 
                        Tenant tenant = pvClient.Client.GetTenantForKey(info.TenantKey);
                        if (tenant != null)
                        {
                            // Update Configuration Service
                            if (UpdateToConfigurationService(tenant.TenantName, info))
                            {
                                // Keep track of concentrators in this Tenant
                                concentratorsInfo[info.CtrlId] = ConcentratorInfo.Copy(info);
                                concentratorsInfo[info.CtrlId].Tenant = tenant.TenantName;
                                concentratorsInfo[info.CtrlId].Address = info.Address;



                                // Lists are keyed by tenant key, and activeTenants maps the tenant
                                // name to that key. The same controller can be added twice if it
                                // is provisioned twice without a disconnect between.
                                if (!connectedConcentrators.ContainsKey(info.TenantKey))
                                {
                                    // Add Controller to list of active Controljlers for this tenant
                                    connectedConcentrators.Add(info.TenantKey, new List<ControllerManager.Base.ControllerInfo>
                                        { NotificationControllerHelper.ToControllerInfo(info) });

                                    // Add Tenant (name, handshake key) to list of active tenants.
                                    activeTenants[tenant.TenantName] = info.TenantKey;
                                }
                                else
                                {
                                    // Add Controller to list of active Controljlers for this tenant
                                    if (connectedConcentrators[info.TenantKey] == null)
                                    {
                                        connectedConcentrators[info.TenantKey] = new List<ControllerManager.Base.ControllerInfo>();
                                    }
                                    connectedConcentrators[info.TenantKey].Add(NotificationControllerHelper.ToControllerInfo(info));

                                    // Add Tenant (name, handshake key) to list of active tenants.
                                    activeTenants[tenant.TenantName] = info.TenantKey;
                                }
                                Logger.Info("TanantKey {0} for concentrator {1} updated successfully", CAT, info.TenantKey, info.CtrlId);
                                ok = true;
                            }
                        }
                        else
                        {
                            // Internal data structure indicates that the Tenant Key was not found, and the
                            // Controller was resent for processing.
                            Logger.Info("Tenant not available for key: {0} ...", CAT, info.TenantKey);
                        }
                    }
                }
                catch (FaultException<LANDETRO.SEP.Provisioning.Base.SEPProvisioningException> fex)
                {
                    // Tenant can not be found due to TenantKey mismatch from the Controller.
                    Logger.Info("Tenant not available for key: {0}, e.ToString(): {1}", CAT, info.TenantKey, fex.ToString());
                }
            }
            return ok;
        }

        /// <summary>
        /// Records a controller in the tenant's settings under the Configuration Service write
        /// lock. Returns true only when the settings were saved, and any exception gives false.
        /// info.Address must be non-null, or ToString throws, which is caught and reported as
        /// false.
        /// </summary>
        private static bool UpdateToConfigurationService(string tenantName, ConcentratorInfo info)
        {
            bool ok = false;
            Logger.Info("Updating Configuration Service for tenant {0}, id: {1} ", CAT, tenantName, info.CtrlId.ToString());
            // Update Configuration Service
            try
            {
                using (CSClient ccfg = new CSClient(tenantName, true))
                {
                    using (ccfg.WriteLock("UpdateToConfigurationService"))
                    {
                        CSSettings cfgSettings = ccfg.GetSettings(tenantName);
                        if (cfgSettings.Settings == null)
                        {
                            cfgSettings.AddSettings(new ConfigurationService.Base.Settings.Settings());
                            Logger.Info("Initialized new Settings in the Configuration Service", CAT);
                        }

                        if (cfgSettings.Settings != null)
                        {
                            ConfigurationService.Base.Settings.Controller controller = cfgSettings.Settings.FindController(info.CtrlId);
                            bool isGuidUpdated = false;
                            string previousGuid = null;
                            // If not found, check by IP address.
                            if (controller == null)
                            {
                                controller = cfgSettings.Settings.FindControllerByIp(info.Address.ToString());
                                isGuidUpdated = (controller != null);
                            }

                            if (controller == null)
                            {
                                ConfigurationService.Base.Settings.Settings cfgControllers = cfgSettings.Settings;
                                cfgControllers.AddController(new ConfigurationService.Base.Settings.Controller()
                                {
                                    Guid = info.CtrlId,
                                    IpAddress = info.Address.ToString(),
                                    LastSeen = DateTime.UtcNow,
                                    HostName = info.HostName
                                });
                                Logger.Info("Added new Controller to CS, id: {0}", CAT, info.CtrlId.ToString());
                            }
                            else
                            {
                                Logger.Info("Updated time on Controller in CS, id: {0}", CAT, info.CtrlId.ToString());
                                // LastSeen is always taken in UTC. Host name and address are
                                // overwritten with the reported values even when they differ, and
                                // a difference is only logged.
                                controller.LastSeen = DateTime.UtcNow;
                                if (isGuidUpdated) { previousGuid = controller.Guid; controller.Guid = info.CtrlId; }

                                if (controller.HostName != info.HostName)
                                {
                                    Logger.Warn("Host name has changed to: {0}", CAT, info.HostName);
                                }
                                controller.HostName = info.HostName;

                                if (controller.IpAddress != info.Address.ToString())
                                {
                                    Logger.Warn("IPaddress has changed to: {0}", CAT, info.Address.ToString());
                                }
                                controller.IpAddress = info.Address.ToString();
                            }
                            ccfg.SetSettings(tenantName, cfgSettings);
                            Logger.Info("Changes saved in CS", CAT);

                            // Devices are updated after the settings are saved. If the device
                            // write fails, the settings keep the new guid, the method returns
                            // false, and the devices still reference the old one.
                            if (isGuidUpdated)
                            {
                                Logger.Info("Updating new controller guid for the devices of the old guid, id {0}, tenant name {1}", CAT, info.CtrlId, tenantName);
                                CSDevices devices = ccfg.GetDevices(tenantName);
                                if (devices != null && devices.Devices != null)
                                {
                                    devices.Devices.ForEach(d => { if (string.Equals(d.ControllerGuid, previousGuid, StringComparison.InvariantCultureIgnoreCase)) d.ControllerGuid = info.CtrlId; });

                                    ccfg.SetDevices(tenantName, devices);
                                }
                            }
                            ok = true;
                        }
                        else
                        {
                            Logger.Error("Failed to obtain Settings from Configuration Service", CAT);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("UpdateToConfigurationService: Exception: {0}", CAT, ex.ToString());
            }
            return ok;
        }

        /// <summary>
        /// Handles connect and enrollment. An unregistered controller is resolved on a long-running
        /// background task, so the event thread is not blocked by the controller query. A
        /// registered one only has its LastSeen refreshed.
        /// </summary>
        private void UpdateToConfigurationService(Guid clientId, string context)
        {
            lock (concentratorsLock)    //need to do writes on connectedConcentrators. Otherwise there is a chance for an exception when accessing concentratorsInfo (list that is modified from within a task, and in other threads).
            {
                if (!connectedConcentrators.Values.Any(addresses =>
                    addresses.Any(ctrl => ctrl.Guid == clientId.ToString())))
                {
                    Logger.Info("{0}: Obtaining concentrator key and adding to list", CAT, context);

                    // The task runs outside concentratorsLock. It reads concentratorsInfo after
                    // GetControllerKey, which queues the controller and may leave provisioning to
                    // the background loop. The lookup then finds nothing, and the later
                    // provisioning performs the Configuration Service write itself.
                    Task.Factory.StartNew(() =>
                    {
                        Logger.Info("UpdateTask START", CAT);
                        GetControllerKey(clientId);

                        // After key is updated, we should already have tenant info on concentratorsInfo
                        ConcentratorInfo info;
                        lock (concentratorsLock)
                        {
                            info = concentratorsInfo.Values.FirstOrDefault(cinfo => cinfo.CtrlId == clientId.ToString());
                        }
                        if (info != null)
                        {
                            UpdateToConfigurationService(info.Tenant, info);
                        }
                        Logger.Info("UpdateTask END", CAT);
                    }, TaskCreationOptions.LongRunning);
                }
                else
                {
                    Logger.Warn("{0}: Concentrator already registered", CAT, context);

                    // Force update of 'lastSeen' property on Controller, as connect indicates seen.
                    ConcentratorInfo info = concentratorsInfo.Values.FirstOrDefault(cinfo => cinfo.CtrlId == clientId.ToString());
                    if (info != null)
                    {
                        UpdateToConfigurationService(info.Tenant, info);
                    }
                    else
                    {
                        Logger.Warn("Configuration Service update in progress ...", CAT);
                    }
                }
            }
        }

        #region INotificationController implementation

        public Dictionary<string, List<LANDETRO.SEP.Core.ControllerManager.Base.ControllerInfo>> ConnectedConcentrators
        {
            get
            {
                // Returns the live dictionary, not a copy. Callers enumerate it without
                // concentratorsLock, while connect and disconnect handlers change it.
                return connectedConcentrators;
            }
        }

        public List<String> GetActiveControllerIds(string tenant)
        {
            List<String> concentrators = new List<string>();
            lock (concentratorsLock)
            {
                if (activeTenants.ContainsKey(tenant))
                {
                    // Assumes every active tenant name still has a list under its key. The disconnect
                    // path removes both entries together to keep this true.
                    concentrators = connectedConcentrators[activeTenants[tenant]]
                        .Select(controller => controller.Guid).ToList();
                }
            }
            return concentrators;
        }

        public List<ControllerManager.Base.ControllerInfo> GetActiveControllersInfo(string tenant)
        {
            List<ControllerManager.Base.ControllerInfo> controllersInfo = new List<ControllerManager.Base.ControllerInfo>();
            lock (concentratorsLock)
            {
                if (activeTenants.ContainsKey(tenant) && connectedConcentrators.ContainsKey(activeTenants[tenant]))
                {
                    // A copy is returned, so the caller can enumerate it while controllers connect
                    // and disconnect.
                    controllersInfo = connectedConcentrators[activeTenants[tenant]].ToList();
                }
            }
            return controllersInfo;
        }
        #endregion

        /// <summary>
        /// Authenticates the given credentials and returns name, display name and handshake key for
        /// every tenant the user may enrol into: all SuperUserFor tenants for a super user,
        /// otherwise the user's own company. A null principal or identity gives an empty list, not
        /// an error.
        /// </summary>
        private List<AgentFramework.ControllerEnrollment.Tenant> OnEnrollmentRequest(string controllerID, string userName, string password)
        {
            List<string> tenants = new List<string>();
            List<AgentFramework.ControllerEnrollment.Tenant> tenantToRetrun = new List<AgentFramework.ControllerEnrollment.Tenant>();
            SEPPrincipal principal = null;
            try
            {
                Logger.Info("OnEnrollmentRequest >> controllerID={0}, userName={1}", LANDETRO.SEP.Core.ControllerWrapper.NotificationController.CAT, new object[] { controllerID, userName });

                //authenticate user
                using (LANDETRO.SEP.WCF.Client.SEPClient<LANDETRO.SEP.Core.Authentication.Base.IAuthentication, SEPFormsInspector> client = new SEPClient<LANDETRO.SEP.Core.Authentication.Base.IAuthentication, SEPFormsInspector>(new LANDETRO.Common.WCF.Base.ClientCredentials(userName, password)))
                {
                    if (client.Client != null)
                    {
                        principal = client.Client.Authenticate();
                    }
                    else
                    {
                        Logger.Info("OnEnrollmentRequest >> authentication is null.", LANDETRO.SEP.Core.ControllerWrapper.NotificationController.CAT);
                    }

                    Logger.Info("OnEnrollmentRequest >> principal={0}.", LANDETRO.SEP.Core.ControllerWrapper.NotificationController.CAT, new object[] { principal != null ? principal.ToString() : "NULL" });
                }


                //find tenant list associated with this user.
                SEPFormsIdentity identity = principal != null ? principal.Identity as SEPFormsIdentity : null;   //extract from principal
                if (identity != null)
                {
                    if (identity.IsSuperUser)
                    {
                        //if user is a  super user then just use super user list
                        Logger.Info("Identity is SuperUser: {0}", LANDETRO.SEP.Core.ControllerWrapper.NotificationController.CAT, new object[] { identity.SuperUserFor });
                        tenants.AddRange(identity.SuperUserFor);
                    }
                    else
                    {
                        //if user is not a super user just grab the users tenant name
                        Logger.Info("Identity is not SuperUser: {0}", LANDETRO.SEP.Core.ControllerWrapper.NotificationController.CAT, new object[] { identity.CompanyName });
                        tenants.Add(identity.CompanyName);
                    }
                }
                else
                {
                    Logger.Info("Identity is null.", LANDETRO.SEP.Core.ControllerWrapper.NotificationController.CAT);
                }

                //  create a list of tenants with their tenants keys 
                using (LANDETRO.SEP.WCF.Client.SEPClient<LANDETRO.SEP.Provisioning.Base.IProvisioning, SEPFormsInspector> client = new SEPClient<LANDETRO.SEP.Provisioning.Base.IProvisioning, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.PartitionKey))
                {
                    //grab tenant entiry by tenant name.   
                    foreach (string tenantName in tenants)
                    {
                        Logger.Info("Get tenant by name={0}", LANDETRO.SEP.Core.ControllerWrapper.NotificationController.CAT, new object[] { tenantName });
                        // A null tenant makes the log line below throw, which ends the request
                        // with the generic authentication failure.
                        Tenant tenant = client.Client.GetTenant(tenantName);
                        Logger.Info("Add tenant: name={0}, displayName={1}, handshakeKey={2}", LANDETRO.SEP.Core.ControllerWrapper.NotificationController.CAT, new object[] { tenant.TenantName, tenant.DisplayName, tenant.HandshakeKey });
                        tenantToRetrun.Add(new AgentFramework.ControllerEnrollment.Tenant() { name = tenant.TenantName, displayName = tenant.DisplayName, handshakeKey = tenant.HandshakeKey });
                    }
                }

                //update configuration service (lastseen info)
                UpdateToConfigurationService(Guid.Parse(controllerID), "OnEnrollmentRequest");

                Logger.Info("OnEnrollmentRequest <<", LANDETRO.SEP.Core.ControllerWrapper.NotificationController.CAT);
                return tenantToRetrun;
            }
            //need to be careful with what we throw here.. we cant svare detail here, so we can throw only certain exceptions...
            catch (FaultException<SEPWCFException> f) //thrown by SEPClient. Could be credential violation, etc.
            {
                Logger.Error("OnEnrollmentRequest: Failed with [{0}]", NotificationController.CAT, f.ToString());
                throw new ControllerEnrollmentException(AgentFramework.PlatformErrorCode.AccessDenied, (int)AgentFramework.HResult.E_FAIL);
            }
            catch (Exception ex)
            {
                Logger.Error("OnEnrollmentRequest: Failed with [{0}]", NotificationController.CAT, ex.ToString());
                throw new ControllerEnrollmentException(AgentFramework.PlatformErrorCode.AccessDenied, (int)AgentFramework.HResult.E_FAIL);
            }
        }

        #region IDispose implementation

        // Track whether Dispose has been called.
        private bool disposed = false;
        private ICommunicationServer server;

        // Implement IDisposable.
        // Do not make this method virtual.
        // A derived class should not be able to override this method.
        public void Dispose()
        {
            Dispose(true);
            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        // Dispose(bool disposing) executes in two distinct scenarios.
        // If disposing equals true, the method has been called directly
        // or indirectly by a user's code. Managed and unmanaged resources
        // can be disposed.
        // If disposing equals false, the method has been called by the
        // runtime from inside the finalizer and you should not reference
        // other objects. Only unmanaged resources can be disposed.
        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this.disposed)
            {
                // If disposing equals true, dispose all managed 
                // and unmanaged resources.
                if (disposing)
                {
                    // unsubscribe from OnClientConnected event.
                    if (server != null)
                    {
                        // Unsubscribing from both server events stops a disposed instance from
                        // receiving connect or disconnect callbacks.
                        Logger.Info("Unsubscribing from OnClientConnected", CAT, new object[0]);
                        server.onClientConnected -= OnClientConnected;
                        server.onClientDisconnected -= OnClientDisconnected;
                        enrollmentService.Enroll -= OnEnrollmentRequest;
                    }

                    Service?.Dispose();
                    ctsConnect?.Dispose();
                    proveTask?.Dispose();
                }

                // Note disposing has been done.
                disposed = true;
            }
        }
        #endregion
    }
}
