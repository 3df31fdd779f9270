using System;
using System.IO;
using System.Linq;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Store.API;
using LANDETRO.SEP.Store.Base.Data.EndpointControl;
using LANDETRO.SEP.Store.Base.Data.Antivirus.Filters;
using LANDETRO.SEP.UI.Helpers;
using LANDETRO.SEP.WCF.Client;
using StandInAgent;
using Xunit;

namespace AgentFramework.Tests
{
    /// <summary>
    /// What the stand-in agent reports on its own, from the files of its watched folders, reaches the
    /// stores through the controller manager's callbacks to the host's plug-ins. No client of this
    /// class subscribes to the callbacks itself.
    /// </summary>
    public class AgentReportTests : IClassFixture<ControllerManagerHost>
    {
        private const string Tenant = ControllerManagerHost.Tenant;
        private readonly ControllerManagerHost fx;
        private readonly string folder = Path.Combine(Path.GetTempPath(), "agent-reports-" + Guid.NewGuid().ToString("N"));

        public AgentReportTests(ControllerManagerHost fx)
        {
            this.fx = fx;
            // The notification service asks the directory for the tenant's administrators.
            Assert.NotNull(global::Tests.Shared.Ldap.Url);
            Assert.True(fx.Enrolled(() =>
            {
                using (var cs = new CsClient(Tenant, true))
                {
                    return cs.GetDevices(Tenant).FindDeviceByName(ControllerManagerHost.AgentName)?.ControllerGuid == fx.ControllerId.ToString();
                }
            }), "the stand-in agent did not enroll" + fx.Failure);
            Directory.CreateDirectory(folder);
        }

        /// <summary>
        /// Drops a new file into the folder and has the agent report it, until the check holds (the
        /// plug-ins subscribe while the host starts: a report before that reaches no one).
        /// </summary>
        private bool ReportedUntil(string contents, Func<bool> check)
        {
            return ControllerManagerHost.Eventually(() =>
            {
                File.WriteAllText(Path.Combine(folder, Guid.NewGuid().ToString("N")), contents);
                fx.Agent.Operations.ReportFiles();
                return ControllerManagerHost.Eventually(check, 20);
            }, 240);
        }

        /// <summary>
        /// A file holding the EICAR test string is stored as a quarantined detection of the agent's
        /// device, and its malware notification is listed for the tenant.
        /// </summary>
        [Fact]
        public void Infection_fills_the_antivirus_store_and_is_notified()
        {
            fx.Agent.Operations.InfectionsFolder = folder;
            using (var store = new SEPClient<IAntivirusStore, SEPFormsInspector>(Authentication.System))
            {
                Assert.True(ReportedUntil(AgentOperations.Eicar, () => store.Client.GetAntivirusEntries(new AntivirusFilter(), AntivirusEntryType.DateFound, false, 1, int.MaxValue, Tenant)
                    .Any(e => e.HostName == ControllerManagerHost.AgentName && e.FileName.StartsWith(folder) && e.StorageLocation == LANDETRO.SEP.Store.Base.StorageLocation.Quarantine)),
                    "the infection was not stored");
            }
            using (var notifications = new SEPClient<INotificationStore, SEPFormsInspector>(Authentication.System))
            {
                Assert.True(ControllerManagerHost.Eventually(() => notifications.Client.GetAllNotificationOwners(Tenant).Any(owner =>
                    notifications.Client.GetNotifications(1, 100, NotificationSortStrategy.NewestFirst, new NotificationFilter(), owner, Tenant)
                        .Any(n => n.Notification.DeviceName == ControllerManagerHost.AgentName && n.Notification.Reason == NotificationDetail.AVMalwareDetected)), 30),
                    "the malware notification was not listed");
            }
        }

        /// <summary>
        /// A device plugged once the agent's group has an endpoint-control policy is stored as an
        /// endpoint-control alert of a USB storage device named after the file, and names the rule of
        /// the policy the agent fetched, which the notification service takes: its notification is listed.
        /// </summary>
        [Fact]
        public void Plugged_device_fills_the_endpoint_control_store_and_is_notified()
        {
            using (var cs = new CsClient((string)null, true))
            using (cs.WriteLock("AgentFramework.Tests"))
            {
                CSPolicies policies = cs.Policies[Tenant];
                policies.AddManyPolicies(new[] { DefaultPolicyGenerator.DefaultEndPointControlPolicy },
                    cs.GetDevices(Tenant).FindDeviceByName(ControllerManagerHost.AgentName).ParentGuid, Service.EndPointControl);
                cs.SetPolicies(Tenant, policies);
            }
            // the agent's start fetches its policy
            fx.Agent.Operations.ReportStart();
            fx.Agent.Operations.DevicesFolder = folder;
            using (var notifications = new SEPClient<INotificationStore, SEPFormsInspector>(Authentication.System))
            {
                Assert.True(ReportedUntil(string.Empty, () => notifications.Client.GetAllNotificationOwners(Tenant).Any(owner =>
                    notifications.Client.GetNotifications(1, 100, NotificationSortStrategy.NewestFirst, new NotificationFilter(), owner, Tenant)
                        .Any(n => n.Notification.DeviceName == ControllerManagerHost.AgentName && n.Notification.Source == NotificationSource.EndPointControl))),
                    "the device's notification was not listed");
            }
            using (var store = new SEPClient<IEndpointControlStore, SEPFormsInspector>(Authentication.System))
            {
                Assert.True(ControllerManagerHost.Eventually(() => store.Client.GetEndPointControlAlerts(Tenant)
                    .Any(a => Directory.GetFiles(folder).Any(f => Path.GetFileName(f) == a.Description) && a.DeviceName == "USB"), 30),
                    "the device alert was not stored");
            }
        }

        /// <summary>
        /// The agent's endpoint-control logs of a full access allowed and one denied are stored as
        /// device access alerts, the allowed one as allowed and the denied one as blocked.
        /// </summary>
        [Fact]
        public void Device_access_logs_are_stored_as_allowed_or_blocked()
        {
            string allowed = Path.Combine(folder, "allowed"), denied = Path.Combine(folder, "denied");
            var logs = new IntegratorEndPointSecurity.AgentLogs();
            logs.entries.Add(AccessLog(allowed, IntegratorEndPointSecurity.AgentLogsEntry.MessageType.FullAccessAlowed));
            logs.entries.Add(AccessLog(denied, IntegratorEndPointSecurity.AgentLogsEntry.MessageType.FullAccessDenied));
            using (var store = new SEPClient<IEndpointControlStore, SEPFormsInspector>(Authentication.System))
            {
                var alerts = new System.Collections.Generic.List<DeviceAccessAlert>();
                Assert.True(ControllerManagerHost.Eventually(() =>
                {
                    fx.Agent.SendAgentRequest(3, AgentOperations.EndPointSecurityService, 3, fx.Agent.Operations.AgentId, ControllerManagerHost.AgentName, global::AgentFramework.ProtoBufDataSerializer.Serialize(logs));
                    return ControllerManagerHost.Eventually(() =>
                    {
                        alerts = store.Client.GetAllAlerts(Tenant).Where(a => a.FilePath == allowed || a.FilePath == denied).ToList();
                        return alerts.Any(a => a.FilePath == allowed) && alerts.Any(a => a.FilePath == denied);
                    }, 20);
                }, 240), "the device access alerts were not stored");
                Assert.All(alerts, a => Assert.Equal(a.FilePath == allowed ? AccessStatus.Allow : AccessStatus.Block, a.Status));
            }
        }

        private static IntegratorEndPointSecurity.AgentLogsEntry AccessLog(string file, IntegratorEndPointSecurity.AgentLogsEntry.MessageType type)
        {
            return new IntegratorEndPointSecurity.AgentLogsEntry()
            {
                computerName = ControllerManagerHost.AgentName,
                messageTimestamp = DateTime.Now.ToOADate(),
                messageType = type,
                requestedAccess = 3,
                destination = IntegratorEndPointSecurity.AgentLogsEntry.Destination.DatabaseAndAlerting,
                userName = Environment.UserName,
                devicePath = file,
                applicationName = "",
                deviceClassName = "USB",
                deviceClassDescription = "Storage device",
                categoryName = IntegratorEndPointSecurity.AgentLogsEntry.DeviceCategory.StorageDevices,
                deviceDescription = Path.GetFileName(file),
                connectivityPort = IntegratorEndPointSecurity.AgentLogsEntry.DevicePort.USB,
                productVendorName = "",
                productId = "",
                productSerial = "",
                productName = Path.GetFileName(file),
                policyGuid = ""
            };
        }

        /// <summary>
        /// The antivirus policy the console makes (its default, which the groups it sets up take) saved
        /// for the agent's group reaches the agent: told of it, the agent's settings request is answered
        /// by the controller manager with the policy's settings.
        /// </summary>
        [Fact]
        public void Console_antivirus_policy_reaches_the_agent()
        {
            AntivirusPolicy policy = AVHelper.GetDefaultAVPolicy();
            long stamp;
            using (var cs = new CsClient((string)null, true))
            using (cs.WriteLock("AgentFramework.Tests"))
            {
                CSPolicies policies = cs.Policies[Tenant];
                policies.AddManyPolicies(new[] { policy }, cs.GetDevices(Tenant).FindDeviceByName(ControllerManagerHost.AgentName).ParentGuid, Service.AntiVirus);
                cs.SetPolicies(Tenant, policies);
            }
            // the settings come stamped with the policy's time as stored
            using (var cs = new CsClient((string)null, true))
            {
                stamp = ((AntivirusPolicy)cs.Policies[Tenant].FindPolicyByGuid(policy.Guid)).LastUpdated.ToFileTimeUtc();
            }
            Assert.True(ControllerManagerHost.Eventually(() =>
            {
                lock (fx.Agent.Operations.FetchedSettings)
                {
                    return fx.Agent.Operations.FetchedSettings.TryGetValue(AgentOperations.AntivirusService, out var fetched)
                        && fetched.timestamp == stamp && fetched.settings != null && fetched.settings.Length > 0;
                }
            }, 60), "the agent did not get the policy's settings");
        }
    }
}
