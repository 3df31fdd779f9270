/*
 * Connects the server's antivirus handling to a controller manager and to configuration changes.
 * On construction it builds a callback that receives antivirus events and status changes from
 * agents, then registers with the controller manager, retrying while that service is unreachable.
 * Malware events each become one notification and one stored antivirus event. Status changes
 * either timestamp a definition-database update or raise a restart notification. The two public
 * handlers react to device and policy changes by finding the group's antivirus policy through the
 * policy cache and passing tenant, device and policy guid to
 * AntivirusHelper.DaldarioNotifyPolicyChange without waiting for the result, logging any fault.
 */
using LANDETRO.Common.Utilities;
#region Imports

using System;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.PEU.Utility;
using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Core.PEU.API;
using LANDETRO.SEP.WCF.Client;
using LANDETRO.Common.WCF.Base;
#endregion

#pragma warning disable 1591
namespace LANDETRO.SEP.Core.PEU.Facade
{
    /// <summary>
    /// PolicyCache, used by every handler and lookup below, is not declared here and so comes from
    /// BaseFacade.
    /// </summary>
    public class AntivirusEventsFacade : BaseFacade
    {
        #region Private Enumerations

        /// <summary>
        /// Additional events we get from the antivirus agent
        /// </summary>
        private enum OtherAntivirusChangeEvents
        {
            /// <summary>
            /// These members are matched by name: OnAntivirusStatusChangeEvent compares
            /// StatusChange with their ToString() text, so renaming a member changes the exact
            /// string the incoming status must carry.
            /// </summary>
            ADSystemRestarting,
            DBUpdateComplete
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Log category passed with every Logger call in this class.
        /// </summary>
        string Category = "PEUAntivirusEventsFacade";
        /// <summary>
        /// Kept as a field so the callback instance handed to the client stays referenced for the
        /// facade's lifetime.
        /// </summary>
        private ControllerCallback controllerCallback;
        /// <summary>
        /// Client through which the facade registers; it is built with controllerCallback, so
        /// antivirus events and status changes arrive through that callback.
        /// </summary>
        private SEPClient<IControllerManager, SEPFormsInspector> controllerManager;

        #endregion

        #region Constructors

        public AntivirusEventsFacade()
            : base()
        {
            this.Init();
        }

        /// <summary>
        /// The policy cache given here is the one the change handlers and device lookups read. Both
        /// constructors end in Init, so either can block while registration is retried.
        /// </summary>
        public AntivirusEventsFacade(IPolicyCache policyCache)
            : base(policyCache)
        {
            this.Init();
        }

        private void Init()
        {
            Logger.Info("Ctor: >>", Category);

            // Malware events go to SendUserNotification first and then to StoreNotification. Each
            // has its own try/catch, so a failed notification does not stop the events from being
            // stored.
            this.controllerCallback = new ControllerCallback(
                (avItems) => { SendUserNotification(avItems); StoreNotification(avItems); },
                OnAntivirusStatusChangeEvent,
                null);

            this.controllerManager = new SEPClient<IControllerManager, SEPFormsInspector>(this.controllerCallback, LANDETRO.Common.WCF.Base.Authentication.SystemAccount, 10, 10000, ClientLifeTime.PerCall);
            // The callback is subscribed when the client's channel opens: open it now, once the
            // controller manager answers (the facade is made while the host publishes its services).
            for (int attempt = 0; ; attempt++)
            {
                // Register is retried every 10 seconds. Failures on attempts 0 to 29 are caught
                // and logged; a failure on attempt 30 escapes the exception filter and propagates
                // out of the constructor, after about five minutes of waiting.
                try { this.controllerManager.Client.Register(true, null); break; }
                catch (Exception ex) when (attempt < 30) { Logger.Warn("Ctor: controller manager not reached: {0}", Category, ex.Message); System.Threading.Thread.Sleep(10000); }
            }

            Logger.Info("Ctor: <<", Category);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// listens to changes in any device, to handle changing to the correct policy
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="devices"></param>
        public void OnDevicesChanged(Object sender, ConfigurationServiceEventArgs<Device> devices)
        {
            Logger.Info("OnDevicesChanged: Devices changed '{0}' >> ", Category, devices.Changes.Modified.Count);

            try
            {
                // Only the Modified set is read; when it is empty the handler just logs entry and
                // exit.
                if (devices.Changes.Modified.Count > 0)
                {
                    // Notify all modified devices of the change
                    foreach (Device device in devices.Changes.Modified)
                    {
                        // Devices without an antivirus status are skipped, so only devices that
                        // carry the antivirus service are notified.
                        if (device.GetStatusForService(Service.AntiVirus) != null)
                        {
                            // The policy is found through the device's parent group, so a device
                            // that moved to another group is told that group's policy.
                            var policy = PolicyCache.GetPolicyForGroup(device.ParentGuid, Service.AntiVirus, device.TenantName);
                            // A group without an antivirus policy, or with an empty antivirus
                            // set, has nothing to tell its devices.
                            if (policy == null || policy.Policies.Count == 0)
                            {
                                continue;
                            }

                            // This takes the first policy of the group's antivirus set.
                            var policyGuid = policy.Policies[0].Guid;

                            Logger.Info("OnDevicesChanged: Change - Notifying [{0}] for tenant [{1}] for policy [{2}]  ", Category, device.FriendlyName, device.TenantName, policyGuid);
                            
                            // The returned task is not awaited: the loop moves on at once and a
                            // fault is only logged in the continuation. An exception thrown before
                            // the task exists falls to the outer catch and stops the remaining
                            // devices.
                            AntivirusHelper.DaldarioNotifyPolicyChange(device.TenantName, device.FriendlyName, policyGuid).ContinueWith(task =>
                            {
                                if (task.IsFaulted)
                                {
                                    Logger.Error("OnDevicesChanged: Failed to notify agent with [{0}] <<", Category, task.Exception.ToString());
                                }
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("OnDevicesChanged: Failed to notify agent with [{0}] <<", Category, ex.ToString());
            }

            Logger.Info("OnDevicesChanged: <<", Category);
        }

        /// <summary>
        /// listens to changes in any policy, to handle policy which are assigned to a device group
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="args"></param>
        public void OnPoliciesChanged(object obj, PolicyEventArgs args)
        {
            Logger.Info("OnPoliciesChanged: Policies changed >> ", Category);

            try
            {
                // Added and Modified are handled the same way. Each entry maps a group key to that
                // group's changed policies, and only the antivirus ones are used.
                if (args.ListOfModifiedPolicies.Changes.Added != null)
                {
                    foreach (var policyChange in args.ListOfModifiedPolicies.Changes.Added)
                    {
                        string policyGroup = policyChange.Key;

                        var antivirusPolicies = policyChange.Value.Where(a => a.ServiceType == Service.AntiVirus);

                        foreach (var antivirusPolicy in antivirusPolicies)
                        {
                            // Every device in the group is notified once per antivirus policy in
                            // the entry. For example, two antivirus policies and three devices
                            // give six notifications.
                            var deviceInGroup = PolicyCache.GetDevicesForGroup(policyGroup, antivirusPolicy.TenantName);
                            
                            foreach (var device in deviceInGroup)
                            {
                                Logger.Info("OnPoliciesChanged: Added - Notifying [{0}] for tenant [{1}] for policy [{2}]  ", Category, device.FriendlyName, device.TenantName, antivirusPolicy.Guid );

                                // As in OnDevicesChanged, the notification runs without being
                                // awaited and its fault is only logged.
                                AntivirusHelper.DaldarioNotifyPolicyChange(device.TenantName, device.FriendlyName, antivirusPolicy.Guid).ContinueWith(task =>
                                {
                                    if (task.IsFaulted)
                                    {
                                        Logger.Error("OnPoliciesChanged: Failed to notify added policy, agent with [{0}] <<", Category, task.Exception.ToString());
                                    }
                                });
                            }
                        }

                    }
                }

                // Checked separately from Added, so a change that carries only modifications still
                // notifies devices.
                if (args.ListOfModifiedPolicies.Changes.Modified != null)
                {
                    foreach (var policyChange in args.ListOfModifiedPolicies.Changes.Modified)
                    {
                        string policyGroup = policyChange.Key;

                        var antivirusPolicies = policyChange.Value.Where(a => a.ServiceType == Service.AntiVirus);

                        foreach (var antivirusPolicy in antivirusPolicies)
                        {
                            var deviceInGroup = PolicyCache.GetDevicesForGroup(policyGroup, antivirusPolicy.TenantName);

                            foreach (var device in deviceInGroup)
                            {
                                Logger.Info("OnPoliciesChanged: Modified - Notifying [{0}] for tenant [{1}] for policy [{2}]  ", Category, device.FriendlyName, device.TenantName, antivirusPolicy.Guid);

                                AntivirusHelper.DaldarioNotifyPolicyChange(device.TenantName, device.FriendlyName, antivirusPolicy.Guid).ContinueWith(task =>
                                {
                                    if (task.IsFaulted)
                                    {
                                        Logger.Error("OnPoliciesChanged: Failed to notify modify policy, agent with [{0}] <<", Category, task.Exception.ToString());
                                    }
                                });
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("OnPoliciesChanged: Failed to notify agent with [{0}] <<", Category, ex.ToString());
            }

            Logger.Info("OnPoliciesChanged: <<", Category);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Send notification to user if new active malware was detected
        /// </summary>
        /// <param name="changes"></param>
        private void SendUserNotification(List<AntivirusEvent> changes)
        {
            try
            {
                Logger.Info("SendUserNotification: >>", Category);
                
                //cache this for performance.
                string deviceName = string.Empty;
                string tenantName = string.Empty;
                string deviceGroupGuid = string.Empty;

                // The group guid is looked up only when the device or tenant differs from the
                // previous event's. For events from devices A, A, B, A that is three lookups: for
                // A, for B, and for A again.
                foreach (AntivirusEvent av in changes)
                {
                    // True on the first event, and again after any event whose device or tenant
                    // name was empty.
                    if (string.IsNullOrEmpty(deviceName) || string.IsNullOrEmpty(tenantName))
                    {
                        deviceName = av.DeviceName;
                        tenantName = av.TenantName;

                        deviceGroupGuid = GetParentGuidForDevice(deviceName, tenantName);

                    }
                    else if (!deviceName.Equals(av.DeviceName) || !tenantName.Equals(av.TenantName))
                    {

                        //if we are here then its likey we are processing the events from another device.
                        //so get that device's parent guid
                        deviceName = av.DeviceName;
                        tenantName = av.TenantName;
                        deviceGroupGuid = GetParentGuidForDevice(deviceName, tenantName);
                    }


                    // One notification is created per event, with the placeholders filled from
                    // that event. The severity comes from ConvertToSeverity on the event's status.
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("[VIRUSNAME]", av.VirusName);
                    parameters.Add("[DEVICENAME]", av.DeviceName);
                    parameters.Add("[SEVERITY]", av.Status.ConvertToSeverity().ToString());
                    parameters.Add("[PATH]", av.RestorePath);
                    NotificationData data = new NotificationData(NotificationCategory.Reminders, NotificationSource.Server, parameters, NotificationDetail.AVMalwareDetected);
                    data.DeviceGroupGuid = deviceGroupGuid;
                    data.DeviceName = deviceName;
                    // A device missing from the cache leaves DeviceGroupGuid as an empty string.
                    // An exception here ends the loop, so later events in the list get no
                    // notification.
                    NotificationServiceHelper.CreateNotification(data, tenantName);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("SendUserNotification: Failed with [{0}]", Category, ex.ToString());
            }

            Logger.Info("SendUserNotification: <<", Category);
        }

        /// <summary>
        /// Store new AV events for each malware found
        /// </summary>
        /// <param name="changes"></param>
        private void StoreNotification(List<AntivirusEvent> changes)
        {
            try
            {
                Logger.Info("StoreNotification: >>", Category);

                // Events are stored one at a time. Because the try surrounds the whole loop, a
                // failure on one event skips the rest of the list.
                foreach (AntivirusEvent av in changes)
                {
                    StoreHelper.AddAntivirusEvent(AntivirusExtensions.Convert(av), av.DeviceName, av.TenantName);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("SendUserNotification: Failed with [{0}]", Category, ex.ToString());
            }

            Logger.Info("StoreNotification: <<", Category);
        }

        /// <summary>
        /// Handle additional events received from the antivirus status, such as virus database updated and DB restart events
        /// </summary>
        /// <param name="status">The antivirus status</param>
        private void OnAntivirusStatusChangeEvent(AntivirusStatus status)
        {
            // A whitespace-only StatusChange counts as empty and is only logged.
            if (string.IsNullOrWhiteSpace(status.StatusChange))
            {
                Logger.Warn("OnAntivirusStatusChangeEvent() StatusChange empty. DeviceName: {0}, TenantName: {1}", Category, status.DeviceName, status.TenantName);
                return;
            }

            // The comparison is ordinal and case-sensitive against the enum member names. Any text
            // matching neither member falls through to the unknown-event warning.
            if (status.StatusChange == OtherAntivirusChangeEvents.DBUpdateComplete.ToString())
            {
                this.UpdateAntivirusDefinitionDBUpdateTime(status);
                return;
            }
            if (status.StatusChange == OtherAntivirusChangeEvents.ADSystemRestarting.ToString())
            {
                // This branch has no try/catch of its own, so a failure in the device lookup or in
                // creating the notification propagates to whatever invoked the callback.
                this.SendNotificationOnScanningSystemRestart(status.TenantName, status.DeviceName);
                return;
            }

            Logger.Warn("OnAntivirusStatusChangeEvent() unknown Antivirus event: {0}, DeviceName: {1}, TenantName: {2}", Category, status.StatusChange, status.DeviceName, status.TenantName);
        }

        /// <summary>
        /// On antivirus virus definitions update this stores the time stamp for last update time
        /// </summary>
        /// <param name="status">Antivirus status</param>
        private void UpdateAntivirusDefinitionDBUpdateTime( AntivirusStatus status)
        {
            try
            {
                Logger.Info("UpdateAntivirusDefinitionDBUpdateTime: >>", Category);

                // ToLocalTime converts from UTC. A value whose Kind is Local is returned
                // unchanged, and one whose Kind is Unspecified is treated as UTC.
                StoreHelper.TimestampUpdate(AntivirusDateType.DBUpdateTime, status.LastAVUpdateTime.ToLocalTime(), status.DeviceName, status.TenantName);
            }
            catch (Exception ex)
            {
                Logger.Error("UpdateAntivirusDefinitionDBUpdateTime: Failed with [{0}]", Category, ex.ToString());
            }

            Logger.Info("UpdateAntivirusDefinitionDBUpdateTime: <<", Category);
        }

        /// <summary>
        /// Retrieve the device parentGuid (Group Id) for the antivirus device.
        /// </summary>
        /// <param name="deviceName">Name of the device</param>
        /// <param name="tenantName">Name of device's tenant</param>
        /// <returns>The parentGuid or string.Empty if not retrieved</returns>
        private string GetParentGuidForDevice(string deviceName, string tenantName)
        {
            // Reads the device from the policy cache by name and tenant. A miss yields
            // string.Empty, which SendUserNotification stores as the notification's group guid.
            Device device = this.PolicyCache.GetDevice(deviceName, tenantName);
            string deviceGroupGuid = string.Empty;

            if (device != null)
            {
                deviceGroupGuid = device.ParentGuid;
            }
            else
            {
                Logger.Warn("GetParentGuidForDevice: Could not retrieve parent guid for device [{0}] and tenant [{1}]", Category, deviceName, tenantName);
            }

            return deviceGroupGuid;
        }

        /// <summary>
        /// Prepare parameters and send notification UserBasedScanningSystemRestarted
        /// </summary>
        /// <param name="tenantName">Name of device's tenant</param>
        /// <param name="deviceName">Name of the device</param>
        private void SendNotificationOnScanningSystemRestart(string tenantName, string deviceName)
        {
            // As in SendUserNotification, a device not in the cache still gets its notification,
            // just without a group guid.
            Device device = this.PolicyCache.GetDevices(tenantName).FindDeviceByName(deviceName);

            var notificationParams = new Dictionary<string, string>();
            notificationParams.Add("[DEVICENAME]", deviceName);
            // Uses the Information category, where malware detections use Reminders. Only the
            // device name placeholder is filled.
            NotificationData data = new NotificationData(NotificationCategory.Information, NotificationSource.Server, notificationParams, NotificationDetail.UserBasedScanningSystemRestarted);
            data.DeviceGroupGuid = device?.ParentGuid ?? string.Empty;
            data.DeviceName = deviceName;
            NotificationServiceHelper.CreateNotification(data, tenantName);
        }

        #endregion
    }
}
#pragma warning restore 1591
