using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Core.PEU;
using LANDETRO.SEP.Core.PEU.API;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.PEU.Facade;
using LANDETRO.SEP.Core.PEU.Utility;
using LANDETRO.SEP.Store.API;
using LANDETRO.SEP.Store.Base;
using AssetTrackingInfo = LANDETRO.SEP.Store.Base.Data.AssetTrackingInfo;
using LANDETRO.SEP.WCF.Client;
using LANDETRO.Common.WCF.Base;
using Xunit;

namespace AgentFramework.Tests
{
    /// <summary>
    /// The jobs of the controller manager through IControllerManager, against the host's services,
    /// with the stand-in agent installed for the host's tenant.
    /// </summary>
    public class ControllerManagerTests : IClassFixture<ControllerManagerHost>
    {
        private const string Tenant = ControllerManagerHost.Tenant;
        private static readonly string AgentName = ControllerManagerHost.AgentName;
        private readonly ControllerManagerHost fx;

        public ControllerManagerTests(ControllerManagerHost fx)
        {
            this.fx = fx;
            Assert.True(fx.Enrolled(Enrolled), "the stand-in agent did not enroll" + fx.Failure);
        }

        private bool Enrolled()
        {
            return fx.Manager.ConnectedConcentrators.TryGetValue(fx.TenantKey, out var controllers)
                && controllers.Any(c => c.Guid == fx.ControllerId.ToString())
                && AgentDevice() != null;
        }

        private Device AgentDevice()
        {
            using (var cs = new CsClient(Tenant, true))
            {
                Device device = cs.GetDevices(Tenant).FindDeviceByName(AgentName);
                return device != null && device.ControllerGuid == fx.ControllerId.ToString() ? device : null;
            }
        }

        [Fact]
        public void Installed_agent_enrolls_for_its_tenant_and_shows_as_connected()
        {
            var controller = fx.Manager.ConnectedConcentrators[fx.TenantKey].Single(c => c.Guid == fx.ControllerId.ToString());
            Assert.Equal("127.0.0.1", controller.IpAddress);
            Assert.Equal("agent-test-1", AgentDevice().AgentId);
        }

        [Fact]
        public async Task System_info_comes_back_from_the_agent()
        {
            AgentSystemInfo info = await fx.Manager.GetAgentSystemInfo(Tenant, AgentName, AgentSystemInfoType.All);
            Assert.Equal(AgentName, info.OperatingSystem.CSName);
        }

        /// <summary>
        /// The agent's patch scan and audit, stored as the patch-scan and asset-tracking jobs store
        /// them past their licence check: the missing patch of the agent's file and the machine's
        /// installed packages reach the stores.
        /// </summary>
        [Fact]
        public async Task Scan_and_audit_fill_the_patch_and_asset_tracking_stores()
        {
            StoreHelper.StorePatchManagementScanResults(Tenant, await fx.Manager.LanguardScanByteArray("ApplicationInternalMissingPatches", Tenant, AgentName));
            StoreHelper.StoreAuditResults(Tenant, await fx.Manager.LanguardScanByteArray("System Information", Tenant, AgentName));

            using (var patches = new SEPClient<IPatchReporting, SEPFormsInspector>(Authentication.System))
            {
                PatchInfo missing = patches.Client.GetPatchesStatus(Tenant).Single(p => p.Hostname == AgentName);
                Assert.Equal(ControllerManagerHost.MissingPatchTitle, missing.Title);
                Assert.Equal(PatchStatus.Missing, missing.Status);
            }
            AssetTrackingInfo asset = StoreHelper.GetAssetTrackingInfo(AgentName, Tenant);
            Assert.Equal(StandInAgent.ThisMachine.InstalledPackages().Count, asset.Software.GenericSoftware.Count);
        }

        /// <summary>
        /// The agent's system info, stored as the system-info scheduler stores it, under a host name
        /// of this test's own.
        /// </summary>
        [Fact]
        public async Task System_info_fills_the_system_info_store()
        {
            string hostName = "SYSINFO" + Guid.NewGuid().ToString("N").Substring(0, 8);
            AgentSystemInfo info = await fx.Manager.GetAgentSystemInfo(Tenant, AgentName, AgentSystemInfoType.Wrapper);
            using (var store = new SEPClient<IAgentSystemInfo, SEPFormsInspector>(Authentication.System))
            {
                store.Client.StoreAgentSystemInfo(info, hostName, Tenant);
                LANDETRO.SEP.Store.Base.Data.AgentSystemInfo stored = null;
                Assert.True(ControllerManagerHost.Eventually(() => (stored = store.Client.GetAgentSystemInfo(hostName, Tenant)) != null, 30), "the system info was not stored");
                Assert.NotNull(stored.Bios);
                Assert.NotEmpty(stored.PhysicalMemory);
                Assert.NotEmpty(stored.UserProfile);
            }
        }

        [Fact]
        public async Task Message_reaches_the_agent()
        {
            await fx.Manager.SendMessage(Tenant, AgentName, "from the console");
            lock (fx.Agent.Operations.ShownMessages)
            {
                Assert.Contains("from the console", fx.Agent.Operations.ShownMessages);
            }
        }

        [Fact]
        public async Task Patch_scan_result_is_read_back()
        {
            var result = await fx.Manager.LanguardScan("Full Scan", Tenant, AgentName);
            var host = System.Xml.Linq.XElement.Parse(Assert.Single(result)).Element("Scan").Element("hosts").Element("host");
            Assert.Equal(AgentName, (string)host.Element("hostname"));
            Assert.Equal(Environment.ProcessorCount, host.Element("processors").Elements("processor").Count());
        }

        [Fact]
        public async Task Antivirus_policy_change_makes_the_agent_fetch_the_policy()
        {
            string policyGuid;
            using (var cs = new CsClient((string)null, true))
            using (cs.WriteLock("AgentFramework.Tests"))
            {
                // the antivirus policy of the agent's group; a group without one gets the default
                string group = AgentDevice().ParentGuid;
                CSPolicies policies = cs.Policies[Tenant];
                AntivirusPolicy policy = policies.Relations.Where(r => r.Group.Guid == group).SelectMany(r => r.Policies).OfType<AntivirusPolicy>().FirstOrDefault();
                if (policy == null)
                {
                    policy = DefaultPolicyGenerator.DefaultAntivirusPolicy;
                    policies.AddManyPolicies(new[] { policy }, group, Service.AntiVirus);
                    cs.SetPolicies(Tenant, policies);
                }
                policyGuid = policy.Guid;
            }

            Assert.Contains(policyGuid, await fx.Manager.DaldarioNotifyPolicyChange(Tenant, AgentName, policyGuid));
            Assert.True(ControllerManagerHost.Eventually(() =>
            {
                lock (fx.Agent.Operations.FetchedSettings)
                {
                    return fx.Agent.Operations.FetchedSettings.TryGetValue(StandInAgent.AgentOperations.AntivirusService, out var fetched)
                        && fetched.settings != null && fetched.settings.Length > 0;
                }
            }, 20), "the agent did not get the policy's settings");
        }

        /// <summary>
        /// Two changed devices with antivirus reach the antivirus events facade, the first in a group
        /// whose antivirus set holds no policy, the second (the agent's, moved into a group of a policy
        /// of its own): the agent is still told of its new group's policy, and fetches it.
        /// </summary>
        [Fact]
        public void Changed_device_after_one_in_a_group_without_antivirus_policies_is_told_its_policy()
        {
            string emptyGroup = Guid.NewGuid().ToString(), policyGroup = Guid.NewGuid().ToString();
            AntivirusPolicy policy = DefaultPolicyGenerator.DefaultAntivirusPolicy;
            using (var cs = new CsClient((string)null, true))
            using (cs.WriteLock("AgentFramework.Tests"))
            {
                // two groups of their own with antivirus on: one with no antivirus policy, one with a new policy
                CSGroups groups = cs.GetGroups(Tenant);
                var empty = new Group("No antivirus policy " + emptyGroup.Substring(0, 8), string.Empty, string.Empty, emptyGroup, Group.ROOT_GRP_GUID, 0) { EntityChanged = true };
                var withPolicy = new Group("Antivirus policy " + policyGroup.Substring(0, 8), string.Empty, string.Empty, policyGroup, Group.ROOT_GRP_GUID, 0) { EntityChanged = true };
                groups.AddGroup(empty);
                groups.AddGroup(withPolicy);
                cs.SetGroups(Tenant, groups);
                CSPolicies policies = cs.Policies[Tenant];
                policies.SetupPoliciesForGroup(empty, false, true, Service.AntiVirus);
                policies.SetupPoliciesForGroup(withPolicy, false, true, Service.AntiVirus);
                policies.AddPolicy(policy, policyGroup, Service.AntiVirus);
                cs.SetPolicies(Tenant, policies);
            }

            var facade = new AntivirusEventsFacade();
            Assert.True(ControllerManagerHost.Eventually(() => facade.PolicyCache.GetPolicyForGroup(emptyGroup, Service.AntiVirus, Tenant) != null
                && facade.PolicyCache.GetPolicyForGroup(policyGroup, Service.AntiVirus, Tenant) != null, 30), "the new groups did not reach the cache");
            var other = new Device { Guid = Guid.NewGuid().ToString(), FriendlyName = "NOPOLICYPC", ParentGuid = emptyGroup, TenantName = Tenant };
            other.ServiceStatuses.Add(new ServiceStatus(Service.AntiVirus, true, AgentStatus.NotYetInstalled));
            Device moved = AgentDevice();
            moved.ParentGuid = policyGroup;
            var changes = new ConfigurationServiceEventArgs<Device>();
            changes.Changes.Modified.Add(other);
            changes.Changes.Modified.Add(moved);

            // the agent says when it has fetched the new policy's settings
            var fetched = new System.Threading.ManualResetEventSlim();
            Action<string> log = fx.Agent.Log;
            fx.Agent.Log = line => { log?.Invoke(line); if (line.StartsWith("settings of policy " + policy.Guid + " fetched")) fetched.Set(); };
            // the facade's calls go as the service host's own (as in Policy_change_without_identity_inside_the_service_host_reaches_the_agent)
            Environment.SetEnvironmentVariable("LANDETRO_WCF_SERVICE_HOST", "1");
            try
            {
                facade.OnDevicesChanged(this, changes);

                Assert.True(fetched.Wait(TimeSpan.FromSeconds(20)), "the agent was not told of its policy");
            }
            finally
            {
                Environment.SetEnvironmentVariable("LANDETRO_WCF_SERVICE_HOST", null);
                fx.Agent.Log = log;
            }
        }

        /// <summary>
        /// The host's network discovery pass through the stand-in controller: the computer it reports
        /// joins the tenant's unclassified devices, and an unclassified device unseen for longer than
        /// LastLogonDays (60 by default) is removed.
        /// </summary>
        [Fact]
        public void Discovery_adds_the_reported_computer_and_removes_a_stale_device()
        {
            const string stale = "STALETESTPC";
            DateTime started = DateTime.UtcNow;
            using (var cs = new CsClient(Tenant, true))
            {
                using (cs.WriteLock("AgentFramework.Tests"))
                {
                    CSDevices devices = cs.GetDevices(Tenant);
                    devices.RemoveManyDevices(devices.Devices.Where(d => d.FriendlyName == Environment.MachineName || d.FriendlyName == stale).ToList());
                    devices.AddDevice(new Device { Guid = Guid.NewGuid().ToString(), FriendlyName = stale, ParentGuid = Group.UNCLASSIFIED_GRP_GUID, TenantName = Tenant, UtcDiscoveryTime = started.AddDays(-61) });
                    cs.SetDevices(Tenant, devices);
                }

                Assert.True(ControllerManagerHost.Eventually(() =>
                {
                    CSDevices devices = cs.GetDevices(Tenant);
                    Device found = devices.FindDeviceByName(Environment.MachineName);
                    return found != null && found.ParentGuid == Group.UNCLASSIFIED_GRP_GUID && found.ControllerGuid == fx.ControllerId.ToString()
                        && devices.FindDeviceByName(stale) == null;
                }, 180), "discovery did not add the reported computer and remove the stale device");
            }
        }

        /// <summary>
        /// The host's own calls carry no identity (Authentication.None): made inside the service host
        /// (its mark in the process's environment), they go as its account, which the controller manager's
        /// Register takes, and the antivirus policy change reaches the agent.
        /// </summary>
        [Fact]
        public async Task Policy_change_without_identity_inside_the_service_host_reaches_the_agent()
        {
            Environment.SetEnvironmentVariable("LANDETRO_WCF_SERVICE_HOST", "1");
            try
            {
                await AntivirusHelper.DaldarioNotifyPolicyChange(Tenant, AgentName, Guid.NewGuid().ToString());
            }
            finally
            {
                Environment.SetEnvironmentVariable("LANDETRO_WCF_SERVICE_HOST", null);
            }
        }

        /// <summary>
        /// Patch management is removed, through the job engine, from the agent's device, which has
        /// no status entry for light asset tracking (the other service of the same subagent) as
        /// enrolled devices have none: the job succeeds and the subagent is gone from the agent.
        /// </summary>
        [Fact]
        public async Task Patch_management_removal_from_the_enrolled_device_removes_its_subagent()
        {
            SEPJobTicket ticket;
            using (var agent = new SEPClient<IAgent, SEPFormsInspector>(Authentication.System))
            {
                ticket = agent.Client.UninstallService(SEPPEUServiceType.PatchManagement, AgentName, Tenant);
            }

            SEPJobStatus status = SEPJobStatus.New;
            using (var jobs = new SEPClient<IJob, SEPFormsInspector>(Authentication.System))
            {
                Assert.True(ControllerManagerHost.Eventually(() => (status = jobs.Client.GetJobStatus(ticket)) == SEPJobStatus.Succeeded || status == SEPJobStatus.Failed, 60), "the job is still " + status);
            }

            Assert.Equal(SEPJobStatus.Succeeded, status);
            await Assert.ThrowsAsync<FaultException<WrapperAgentException>>(() => fx.Manager.GetSubagentInfo(Subagents.Languard, Tenant, AgentName));
            // back on the agent for the other tests
            await fx.Manager.InstallSubagent(Subagents.Languard, Tenant, AgentName);
        }

        /// <summary>
        /// A device of the tenant whose agent is not behind the connected controller.
        /// </summary>
        [Fact]
        public async Task Operation_on_an_agent_that_is_not_connected_faults_with_AgentNotFound()
        {
            const string offline = "OFFLINETESTPC";
            using (var cs = new CsClient(Tenant, true))
            using (cs.WriteLock("AgentFramework.Tests"))
            {
                CSDevices devices = cs.GetDevices(Tenant);
                Device device = devices.FindDeviceByName(offline);
                if (device == null)
                {
                    device = new Device { Guid = Guid.NewGuid().ToString(), FriendlyName = offline, ParentGuid = Group.UNCLASSIFIED_GRP_GUID, TenantName = Tenant };
                    devices.AddDevice(device);
                }
                device.ControllerGuid = fx.ControllerId.ToString();
                device.EntityChanged = true;
                cs.SetDevices(Tenant, devices);
            }

            var ex = await Assert.ThrowsAsync<FaultException<WrapperAgentException>>(() => fx.Manager.SendMessage(Tenant, offline, "nobody"));
            Assert.Equal((int)AgentError.AgentNotFound, ex.Detail.GetMessageEventLogID());
        }
    }
}
