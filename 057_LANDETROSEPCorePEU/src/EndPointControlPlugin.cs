/*
 * Once started, this service plugin opens a client to the controller manager. Batches of endpoint
 * security events arrive through its callback. Each event goes through a static table that maps
 * its message type to a notification detail, a severity category and a placeholder builder, and is
 * then stored as an alert. The plugin also listens for grouped policy changes from a lazily
 * created policy cache and tells every device in an affected group about each endpoint-control
 * policy. Start must run before events or policy changes are handled, and Stop disposes the client
 * and the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ML.Svc;

using LANDETRO.SEP.WCF.Client;
using LANDETRO.SEP.WCF.Base;

using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Store.Base;

using NotificationInfo = System.Tuple<LANDETRO.SEP.Core.NotificationServices.Base.NotificationDetail, LANDETRO.SEP.Core.NotificationServices.Base.NotificationCategory, System.Func<LANDETRO.SEP.Core.ControllerManager.Base.EndPointSecurityEvent, System.Collections.Generic.Dictionary<string, string>>>;
using Utility = LANDETRO.SEP.Core.PEU.Utility;

namespace LANDETRO.SEP.Core.PEU
{
    /// <summary>
    /// Deriving from MarshalByRefObject lets the host call the plugin through a proxy across an
    /// application-domain boundary instead of copying it.
    /// </summary>
    public class EndPointControlPlugin : MarshalByRefObject , IServicePlugin
    {
        /// <summary>
        /// This is the factory handed to the Lazy in Init, so the cache is created on the first
        /// access to policyCache.Value rather than at construction.
        /// </summary>
        private static CSPolicyCache CreatePolicyCache()
        {
            return CSPolicyCache.CreateInstance();
        }

        /// <summary>
        /// Placeholder builder for the four device lifecycle message types, giving three values.
        /// MessageTimestamp is read as an OLE Automation date, where the fractional part is the
        /// time of day, so a value ending in .5 means noon. ToString then formats it in the current
        /// culture.
        /// </summary>
        private readonly static Func<EndPointSecurityEvent, Dictionary<string, string>> NotificationArgsSetterType1 = (evt) =>
        {
            return new Dictionary<string, string>
                {
                {   "[DEVICENAME]", evt.ComputerName},
                {   "[DATE]", DateTime.FromOADate(evt.MessageTimestamp).ToString()},
                {   "[DESCRIPTION]", evt.DeviceDescription}
                };
        };

        /// <summary>
        /// Placeholder builder for the transfer, access and injection message types, giving sixteen
        /// values. [DEVICE] and [SYSTEMCLASS] both carry DeviceClassName. [REQUESTACCESS] carries
        /// the message type's ToString text rather than an access right; the requested access goes
        /// in [ACCESSMASK].
        /// </summary>
        private readonly static Func<EndPointSecurityEvent, Dictionary<string, string>> NotificationArgsSetterType2 = (evt) =>
        {
            return new Dictionary<string, string>
                        {
                            {       "[DEVICENAME]", evt.ComputerName},
                            {       "[DATE]", DateTime.FromOADate(evt.MessageTimestamp).ToString()},
                            {       "[USERNAME]", evt.UserName},
                            {       "[DEVICE]", evt.DeviceClassName},
                            {       "[FILEPATH]", evt.DevicePath},
                            {       "[DESCRIPTION]", evt.DeviceDescription}, 
                            {       "[CATEGORY]", evt.CategoryName.ToString()},
                            {       "[SYSTEMCLASS]", evt.DeviceClassName},
                            {       "[CONNECTIVITYPORT]", evt.ConnectivityPort.ToString()},
                            {       "[VENDORID]", evt.ProductVendorName},
                            {       "[PRODUCTID]", evt.ProductId},
                            {       "[SERIAL]", evt.ProductSerial},
                            {       "[REQUESTACCESS]", evt.MessageType.ToString()},
                            {       "[APPLICATION]", evt.ApplicationName},
                            {       "[PROCESSID]", evt.ProcessId.ToString()},
                            {       "[ACCESSMASK]", evt.RequestedAccess}
                        };
        };

        /* This Dictionary helps in determining what needs to be done at the 
         * Server for different types of messages. 
         * Mapping is performed in the following order:
         * MessageType -> Notification Details to be sent to the notification service , NOCategory to be used , dictionary values
         */
        private readonly static Dictionary<MessageType, NotificationInfo> MessageType2NotificationInfo
            = new Dictionary<MessageType, NotificationInfo>
        {
            {EDR_ServerToMlNetInterface.SDL_MSG_EDR_DEVICE_ADDED, Tuple.Create( NotificationDetail.PCEVEVENT_DEVICE_ADDED, NotificationCategory.eCategoryInfo, NotificationArgsSetterType1)},
            {EDR_ServerToMlNetInterface.SDL_MSG_EDR_DEVICE_REMOVED, Tuple.Create( NotificationDetail.PCEVEVENT_DEVICE_REMOVED, NotificationCategory.eCategoryWarning, NotificationArgsSetterType1)},
            {EDR_ServerToMlNetInterface.SDL_MSG_EDR_NEW_DEVICE_CONTROL, Tuple.Create( NotificationDetail.PCEVEVENT_NEW_DEVICE_CONTROL, NotificationCategory.eCategoryWarning, NotificationArgsSetterType1)},
            {EDR_ServerToMlNetInterface.SDL_MSG_EDR_NEW_DEVICE_BLOCK, Tuple.Create( NotificationDetail.PCEVEVENT_NEW_DEVICE_BLOCKED, NotificationCategory.eCategoryWarning, NotificationArgsSetterType1)},

            {EDR_ServerToMlNetInterface.SDL_MSG_EDR_DEVICE_TRANSFERED, Tuple.Create( NotificationDetail.PCEVEVENT_DEVICE_TRANSFERRED, NotificationCategory.eCategoryInfo, NotificationArgsSetterType2)},
            {EDR_ServerToMlNetInterface.SDL_MSG_EDR_FILE_ACCESS_NOT_ALLOWED_MESSAGE, Tuple.Create( NotificationDetail.PCEVEVENT_BLOCKED_EXECUTION_OF_FILE, NotificationCategory.eCategoryError, NotificationArgsSetterType2)},
            {EDR_ServerToMlNetInterface.SDL_MSG_EDR_MEDIA_ACCESS_NOT_ALLOWED_READONLY, Tuple.Create( NotificationDetail.PCEVEVENT_BLOCKED_MEDIA_ACCESS_READONLY, NotificationCategory.eCategoryError, NotificationArgsSetterType2)},

            {EDR_ServerToMlNetInterface.SD_MSG_EDR_FILE_INJECT_ALLOWED, Tuple.Create( NotificationDetail.PCEVEVENT_ALLOWED_FILE_INJECTION, NotificationCategory.eCategoryInfo, NotificationArgsSetterType2)},
            {EDR_ServerToMlNetInterface.SDL_MSG_EDR_FILE_INJECTION_NOT_ALLOWED, Tuple.Create( NotificationDetail.PCEVEVENT_BLOCKED_FILE_INJECTION, NotificationCategory.eCategoryError, NotificationArgsSetterType2)},

            {EDR_ServerToMlNetInterface.SDL_MSG_EDR_MEDIA_ACCESS_NOT_ALLOWED, Tuple.Create( NotificationDetail.PCEVEVENT_BLOCKED_MEDIA_ACCESS, NotificationCategory.eCategoryError, NotificationArgsSetterType2)},
            {EDR_ServerToMlNetInterface.SD_MSG_EDR_FILE_READ_ALLOW, Tuple.Create( NotificationDetail.PCEVEVENT_ALLOWED_FILE_ACCESS, NotificationCategory.eCategoryInfo, NotificationArgsSetterType2)},
            {EDR_ServerToMlNetInterface.SDL_MSG_EDR_FILE_ACCESS_NOT_ALLOWED, Tuple.Create( NotificationDetail.PCEVEVENT_BLOCKED_FILE_ACCESS, NotificationCategory.eCategoryError, NotificationArgsSetterType2)}
        };

        /// <summary>
        /// The callback object that owns the event-batch handler; the client is built with it so
        /// that server calls reach the lambda in Init.
        /// </summary>
        private ControllerCallback controllerCallback;
        /// <summary>
        /// The duplex client to the controller manager; it is null before Start and after Stop.
        /// </summary>
        private SEPClient<IControllerManager, SEPFormsInspector> controllerManager;

        /// <summary>
        /// It is left non-null after Stop if the cache was never created, because UnInit only
        /// clears it once the value exists.
        /// </summary>
        private Lazy<IPolicyCache> policyCache;
        /// <summary>
        /// Every logger call passes this as its category argument.
        /// </summary>
        private const string Category = "PEUEndPointControlPlugin";

        /// <summary>
        /// No work is done here, so the host can construct the plugin and ask its name without any
        /// connection being made.
        /// </summary>
        public EndPointControlPlugin()
        {
        }

        /// <summary>
        /// The order of steps matters. The callback must exist before the client that carries it,
        /// and the policy subscription comes last, so policy changes are only forwarded once
        /// Register has succeeded.
        /// </summary>
        private void Init()
        {
            Common.Utilities.Logger.Info("Init: >>", Category);
            // Initialize the policy cache
            this.policyCache = new Lazy<IPolicyCache>(CreatePolicyCache);
            // Initialize controller manager
            controllerCallback = new ControllerCallback(null, null,
                (events) =>
                {
                    // End point security events are forwarded to the notification service and stored
                    foreach (var evt in events)
                    {
                        // Both calls catch and log their own exceptions, so a failing event
                        // neither stops the rest of the batch nor keeps itself from being stored.
                        SendUserNotification(evt);
                        StoreNotification(evt);
                    }
                });

            // The callback is wired into the client here, but per the note below it is only
            // subscribed once the channel opens on the first Register call.
            controllerManager = new SEPClient<IControllerManager, SEPFormsInspector>(this.controllerCallback);
            // The callback is subscribed when the client's channel opens: open it now, once the
            // controller manager answers.
            for (int attempt = 0; ; attempt++)
            {
                // The exception filter holds for attempts 0 through 29, which gives 30 retries two
                // seconds apart, about 60 seconds of waiting. On attempt 30 the filter is false,
                // so that 31st failure propagates out of Init and Start.
                try { controllerManager.Client.Register(true, null); break; }
                catch (Exception ex) when (attempt < 30) { Common.Utilities.Logger.Warn("Init: controller manager not reached: {0}", Category, ex.Message); System.Threading.Thread.Sleep(2000); }
            }
            // Reading Value here forces the cache to be created. If Register gave up above, this
            // line is never reached and the cache stays uncreated.
            this.policyCache.Value.PoliciesChangedGrouped += OnPoliciesChanged;
            Common.Utilities.Logger.Info("Init: <<", Category);
        }

        /// <summary>
        /// The null checks let Stop run without a prior Start, or run twice, without throwing. The
        /// cache is disposed only if the Lazy actually created it, so Stop never creates a cache
        /// just to dispose it.
        /// </summary>
        private void UnInit()
        {
            if (this.controllerManager != null)
            {
                this.controllerManager.Dispose();
                this.controllerManager = null;
            }

            if (this.policyCache != null && this.policyCache.IsValueCreated)
            {
                this.policyCache.Value.Dispose();
                this.policyCache = null;
            }
        }

        /// <summary>
        /// Only endpoint-control policies (ServiceType EndPointControl) are forwarded. For each one, every
        /// device in the policy's group for its tenant is told the policy Guid. Added and Modified
        /// lists are handled the same way, and either may be null.
        /// </summary>
        public void OnPoliciesChanged(object obj, PolicyEventArgs args)
        {
            Common.Utilities.Logger.Info("OnPoliciesChanged: Policies changed >> ", Category);

            try
            {
                // A null ListOfModifiedPolicies or Changes throws here, and the outer catch logs
                // it; only the Added and Modified lists themselves are null-checked.
                if (args.ListOfModifiedPolicies.Changes.Added != null)
                {
                    foreach (var polListForGroup in args.ListOfModifiedPolicies.Changes.Added)
                    {
                        // The dictionary key is the group id, and the value is that group's list
                        // of policies of any service type.
                        var curGroupId = polListForGroup.Key;

                        foreach (var policy in polListForGroup.Value.Where(a => a.ServiceType == Service.EndPointControl))
                        {
                            // Devices are looked up once per matching policy, so a group with two
                            // endpoint-control policies is queried twice and each device gets two
                            // notifications.
                            var devices = policyCache.Value.GetDevicesForGroup(curGroupId, policy.TenantName);

                            // Send the policy change to all devices
                            foreach (var device in devices)
                            {
                                Common.Utilities.Logger.Info("OnPoliciesChanged: Added - Notifying [{0}] for tenant [{1}] for policy [{2}]  ", Category, device.FriendlyName, device.TenantName, policy.Guid);

                                // The returned task is not awaited. Notifications to devices run
                                // without the loop waiting, and their failures are only logged by
                                // the continuation and never reach the outer catch.
                                Utility.EndPointControlHelper.EndPointControlNotifyPolicyChange(device.TenantName, device.FriendlyName, policy.Guid).ContinueWith(task =>
                                {
                                    if (task.IsFaulted)
                                    {
                                        Common.Utilities.Logger.Error("OnPoliciesChanged: Failed to notify added policy, agent with [{0}] <<", Category, task.Exception.ToString());
                                    }
                                });
                            }
                        }
                    }
                }

                // The Modified list is handled exactly like Added; only the log texts differ.
                if (args.ListOfModifiedPolicies.Changes.Modified != null)
                {
                    foreach (var polListForGroup in args.ListOfModifiedPolicies.Changes.Modified)
                    {
                        var curGroupId = polListForGroup.Key;

                        foreach (var policy in polListForGroup.Value.Where(a => a.ServiceType == Service.EndPointControl))
                        {
                            var devices = policyCache.Value.GetDevicesForGroup(curGroupId, policy.TenantName);

                            // Send the policy change to all devices
                            foreach (var device in devices)
                            {
                                Common.Utilities.Logger.Info("OnPoliciesChanged: Modified - Notifying [{0}] for tenant [{1}] for policy [{2}]  ", Category, device.FriendlyName, device.TenantName, policy.Guid);
                                Utility.EndPointControlHelper.EndPointControlNotifyPolicyChange(device.TenantName, device.FriendlyName, policy.Guid).ContinueWith(task =>
                                {
                                    if (task.IsFaulted)
                                    {
                                        Common.Utilities.Logger.Error("OnPoliciesChanged: Failed to notify modify policy, agent with [{0}] <<", Category, task.Exception.ToString());
                                    }
                                });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only synchronous failures land here, such as cache lookups, enumeration, or the
                // helper throwing before it returns a task. One such failure skips all remaining
                // groups and policies.
                Common.Utilities.Logger.Error("OnPoliciesChanged: Failed to notify agent with [{0}] <<", Category, ex.ToString());
            }

            Common.Utilities.Logger.Info("OnPoliciesChanged: <<", Category);
        }

        /// <summary>
        /// It returns null when the message type has no table entry. For example, a device-removed
        /// event maps to PCEVEVENT_DEVICE_REMOVED with the warning category and the three-value
        /// builder.
        /// </summary>
        private NotificationData CreateNotificationData(EndPointSecurityEvent evt)
        {
            Common.Utilities.Logger.Info("+++CreateNotificationData()", Category);
            NotificationData ret = null;

            // ContainsKey followed by the indexer means two lookups; the indexer cannot throw
            // because of this check.
            if (!MessageType2NotificationInfo.ContainsKey(evt.MessageType))
            {
                Common.Utilities.Logger.Warn("CreateNotificationData() cannot map event type to notification category. EventType: {0}", Category, evt.MessageType.ToString());
                return null;
            }

            var info = MessageType2NotificationInfo[evt.MessageType];
            var notificationId = info.Item1;
            var category = info.Item2;
            // The builder runs against the event here, so every placeholder value is read from evt
            // at this point.
            var args = info.Item3(evt);

            // Each placeholder value is written to the log at info level.
            foreach (var val in args)
            {
                Common.Utilities.Logger.Info("{0} {1}", Category, val.Key, val.Value);
            }

            // The source is always EndPointControl; the device group and name are filled in later
            // by SendUserNotification.
            ret = new NotificationData(category, NotificationSource.EndPointControl, args, notificationId);

            Common.Utilities.Logger.Info("---CreateNotificationData()", Category);
            return ret;
        }
        
        /// <summary>
        /// Events whose type is not in the table produce no notification but still reach
        /// StoreNotification, because the two calls are independent.
        /// </summary>
        private void SendUserNotification(EndPointSecurityEvent evt)
        {
            try
            {
                Common.Utilities.Logger.Info("SendUserNotification: >>", Category);
                // Notify the notification service
                NotificationData data = CreateNotificationData(evt);

                if (data != null)
                {
                    // This is an empty string when the cache does not know the device; the
                    // notification is still sent in that case.
                    data.DeviceGroupGuid = GetParentGuidForDevice(evt.ComputerName, evt.TenantName);
                    data.DeviceName = evt.ComputerName;

                    // The policy Guid and tenant come straight from the event, not from the cache.
                    Utility.NotificationServiceHelper.CreateEndPointControlNotification(data, evt.PolicyGuid, evt.TenantName);
                }
            }
            catch (Exception ex)
            {
                Common.Utilities.Logger.Error("SendUserNotification: Failed with [{0}]", Category, ex.ToString());
            }

            Common.Utilities.Logger.Info("SendUserNotification: <<", Category);
        }

        /// <summary>
        /// The four device lifecycle types are stored as endpoint-security alerts. Every other type
        /// becomes a device-access alert, including types that have no notification mapping.
        /// </summary>
        private void StoreNotification(EndPointSecurityEvent evt)
        {
            try
            {
                Common.Utilities.Logger.Info("StoreNotification: >>", Category);

                if (evt.MessageType == EDR_ServerToMlNetInterface.SDL_MSG_EDR_DEVICE_ADDED ||
                    evt.MessageType == EDR_ServerToMlNetInterface.SDL_MSG_EDR_DEVICE_REMOVED ||
                    evt.MessageType == EDR_ServerToMlNetInterface.SDL_MSG_EDR_NEW_DEVICE_BLOCK ||
                    evt.MessageType == EDR_ServerToMlNetInterface.SDL_MSG_EDR_NEW_DEVICE_CONTROL)
                {
                    // The tenant is passed separately from the converted alert.
                    StoreHelper.AddEndPointSecurityAlert(Utility.EndPointSecurityExtensions.ToEndPointControlAlert(evt), evt.TenantName);
                }
                else
                {
                    StoreHelper.AddDeviceAccessAlert(Utility.EndPointSecurityExtensions.ToDeviceAccessAlert(evt), evt.TenantName);
                }
            }
            catch (Exception ex)
            {
                Common.Utilities.Logger.Error("StoreNotification: Failed with [{0}]", Category, ex.ToString());
            }
            Common.Utilities.Logger.Info("StoreNotification: <<", Category);
        }

        /// <summary>
        /// It falls back to an empty string when the device is not found; a found device's
        /// ParentGuid is returned as is, even if it is null.
        /// </summary>
        private string GetParentGuidForDevice(string deviceName, string tenantName)
        {
            var parentGuid = string.Empty;
            // This reads policyCache.Value, so calling it before Start creates the cache through
            // the Lazy factory.
            var device = policyCache.Value.GetDevice(deviceName, tenantName);

            if (device != null)
            {
                parentGuid = device.ParentGuid;
            }
            else
            {
                Common.Utilities.Logger.Warn("GetParentGuidForDevice: Could not retrieve parent guid for device [{0}] and tenant [{1}]", Category, deviceName, tenantName);
            }

            return parentGuid;
        }

        #region IServicePlugin implementation

        /// <summary>
        /// The host is ignored and no setup happens here; connecting and subscribing wait for
        /// Start. It always returns true.
        /// </summary>
        public bool Init(IServiceHost host)
        {            
            Common.Utilities.Logger.Info("+++Init()", Category);
            Common.Utilities.Logger.Info("---Init()", Category);
            return true;
        }

        /// <summary>
        /// It returns true only if Init completes. If Register exhausts its retries, the exception
        /// escapes instead of a false result.
        /// </summary>
        public bool Start()
        {
            Common.Utilities.Logger.Info("+++Start()", Category);
            Init();
            Common.Utilities.Logger.Info("---Start()", Category);
            return true;
        }

        /// <summary>
        /// Stop disposes the controller client first, then the policy cache.
        /// </summary>
        public void Stop()
        {
            Common.Utilities.Logger.Info("+++Stop()", Category);
            UnInit();
            Common.Utilities.Logger.Info("---Stop()", Category);
        }

        /// <summary>
        /// A constant name that does not depend on whether the plugin has been started.
        /// </summary>
        public string GetPluginName()
        {
            Common.Utilities.Logger.Info("+++GetPluginName()", Category);
            Common.Utilities.Logger.Info("---GetPluginName()", Category);
            return "EndPointControlPlugin";
        }

        #endregion
    }
}
