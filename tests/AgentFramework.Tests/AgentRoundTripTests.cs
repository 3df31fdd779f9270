using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AgentFramework;
using Xunit;

// The fixtures' stand-in agents run in this one process: one test class at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AgentFramework.Tests
{
    /// <summary>
    /// All tests share one AgentHostFixture, so the agent stays connected from one test to the
    /// next.
    /// </summary>
    public class AgentRoundTripTests : IClassFixture<AgentHostFixture>
    {
        private readonly AgentHostFixture host;
        /// <summary>
        /// Each read creates a new 90-second token, so every awaited call gets its own limit,
        /// counted from the moment the property is read.
        /// </summary>
        private static CancellationToken Timeout { get { return new CancellationTokenSource(TimeSpan.FromSeconds(90)).Token; } }

        public AgentRoundTripTests(AgentHostFixture host)
        {
            this.host = host;
        }

        /// <summary>
        /// Builds a service on the fixture's server and addresses it to the fixture's controller
        /// id, which is the one the agent connected under.
        /// </summary>
        private T Service<T>(Func<ICommunicationServer, T> make) where T : DuplexHttpService
        {
            T service = make(host.Server);
            service.Destination = host.ControllerId;
            return service;
        }

        [Fact]
        public async Task LanGuard_scan_and_remediation_reach_the_agent_and_come_back()
        {
            using (var service = Service(s => new AgentService(s)))
            {
                byte[] scan = await service.Scan(AgentHostFixture.AgentName, "Full Scan", Timeout);
                // Decodes the reply as UTF-8 XML and takes the first Scan/hosts/host element; if
                // any step is missing, Element returns null and the next step throws, which fails
                // the test.
                var host = System.Xml.Linq.XElement.Parse(Encoding.UTF8.GetString(scan)).Element("Scan").Element("hosts").Element("host");
                Assert.Equal(AgentHostFixture.AgentName, (string)host.Element("hostname"));
                Assert.Equal(Environment.ProcessorCount, host.Element("processors").Elements("processor").Count());

                // Completes without throwing for the agent's own name; the same call under another
                // name must fail instead.
                await service.RemediatePatches(AgentHostFixture.AgentName, new List<string> { "d1", "d2" }, Timeout);
                // a refused remediation comes back as the agent's error code and text
                var ex = await Assert.ThrowsAsync<RemediationException>(() => service.RemediatePatches("OTHERPC", new List<string> { "d1" }, Timeout));
                // The agent's refusal arrives as a typed error code, and its description names the
                // host that was asked for.
                Assert.Equal(LanGuardErrorCode.AgentNotFound, ex.ErrorCode);
                Assert.Contains("OTHERPC", ex.ErrorDescription);
            }
        }

        [Fact]
        public async Task LanGuard_operation_on_an_agent_not_connected_fails_with_AgentNotFound()
        {
            using (var service = Service(s => new AgentService(s)))
            {
                var ex = await Assert.ThrowsAsync<ScanException>(() => service.Scan("OTHERPC", "Full Scan", Timeout));
                Assert.Equal(LanGuardErrorCode.AgentNotFound, ex.ErrorCode);
                Assert.Contains("OTHERPC", ex.ErrorDescription);
            }
        }

        [Fact]
        public async Task Call_to_a_controller_that_is_not_connected_throws_ClientNotFound()
        {
            using (var service = new AgentService(host.Server))
            {
                // A fresh Guid belongs to no connected client, so the call fails at the server
                // before it reaches any agent.
                service.Destination = Guid.NewGuid();
                await Assert.ThrowsAsync<ClientNotFoundException>(() => service.Scan(AgentHostFixture.AgentName, "p", Timeout));
            }
        }

        [Fact]
        public async Task LanGuard_empty_digest_list_is_refused_before_sending()
        {
            using (var service = Service(s => new AgentService(s)))
            {
                var ex = await Assert.ThrowsAsync<RemediationException>(() => service.RemediatePatches(AgentHostFixture.AgentName, new List<string>(), Timeout));
                // The empty list is refused by the service itself, and the exception carries
                // E_INVALIDARG as its HResult.
                Assert.Equal((int)HResult.E_INVALIDARG, ex.HResult);
            }
        }

        [Fact]
        public async Task EndPointSecurity_debug_level_set_then_read_back()
        {
            using (var service = Service(s => new EndPointSecurityAgent(s)))
            {
                // Reading the level back after setting it shows that the agent kept the value, not
                // only that it acknowledged the call.
                await service.SetDebugLevel(AgentHostFixture.AgentName, Common.DebugSeverityLevelType.Debug, Timeout);
                Assert.Equal(Common.DebugSeverityLevelType.Debug, await service.GetDebugLevel(AgentHostFixture.AgentName, Timeout));
            }
        }

        [Fact]
        public async Task Antivirus_policy_change_makes_the_agent_fetch_its_settings()
        {
            using (var service = Service(s => new AntivirusAgent(s)))
            {
                var asked = new TaskCompletionSource<string>();
                // A fixed UTC stamp, so that the timestamp the agent receives can be compared
                // exactly as a FILETIME value later in the test.
                var stamp = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc);
                // Records the arguments of the agent's settings request, joined with "|", and
                // answers with a policy whose update interval is 6 hours.
                service.OnGetAntivirusSettings = (controller, agentId, agentName, policyId, timestamp) =>
                {
                    asked.TrySetResult(controller + "|" + agentId + "|" + agentName + "|" + policyId);
                    return new TimedSettings<AntivirusSettingsPolicy>()
                    {
                        settings = new AntivirusSettingsPolicy() { exclusionList = new List<AntivirusExclusion>(), checkUpdateIntervalHours = 6 },
                        timestamp = stamp
                    };
                };

                // The server refuses (400) a client's request that comes within a second of each of its
                // last 30 (CommServerHost's flood protection). The earlier tests' exchanges come that fast,
                // and the agent asks for its controller's settings every two seconds: the notice goes after
                // two seconds of quiet, so the agent's fetch is not refused as a flood.
                await Task.Delay(2100);
                // The notice carries only the policy id; the agent must then ask for its settings,
                // and that request runs the callback above.
                await service.NewSettings(AgentHostFixture.AgentName, "policy-7", Timeout);

                // If the callback is not called within 90 seconds, WhenAny returns the delay task
                // instead and Assert.Same fails.
                Assert.Same(asked.Task, await Task.WhenAny(asked.Task, Task.Delay(90000)));
                Assert.Equal(host.ControllerId + "|agent-1|" + AgentHostFixture.AgentName + "|policy-7", await asked.Task);
                IntegratorController.GetSettingsResult fetched = null;
                // Polls the agent's fetched settings up to 100 times, 100 ms apart (about 10
                // seconds). The dictionary is locked because the agent's thread writes to it.
                for (int i = 0; i < 100 && fetched == null; i++)
                {
                    lock (host.Agent.Operations.FetchedSettings)
                    {
                        host.Agent.Operations.FetchedSettings.TryGetValue(15, out fetched);
                    }
                    if (fetched == null) await Task.Delay(100);
                }
                Assert.NotNull(fetched);
                Assert.Equal(stamp.ToFileTimeUtc(), fetched.timestamp);
                // The settings arrive serialized with protobuf; deserializing them must give back
                // the 6 set in the callback.
                var policy = ProtoBufDataSerializer.Deserialize<IntegratorAntivirus.AntivirusSettingsPolicy>(fetched.settings);
                Assert.Equal(6u, policy.checkUpdateIntervalHours);
            }
        }

        [Fact]
        public async Task Antivirus_quarantine_item_and_collected_logs_come_back()
        {
            using (var service = Service(s => new AntivirusAgent(s)))
            {
                // the agent's file times come back as the times of the item
                DateTime asked = DateTime.UtcNow;
                var items = await service.QuarantineOperation(AgentHostFixture.AgentName, AntivirusAgent.QuarantineOperations.Get,
                    AntivirusAgent.ListType.Backup, "item-3", Timeout);
                // The item's store time must fall between the moment just before the call and the
                // moment after it returns.
                Assert.InRange(Assert.Single(items).storeTime, asked, DateTime.UtcNow);

                byte[] logs = await service.CollectDebugLogs(AgentHostFixture.AgentName, Timeout);
                // The collected logs come back gzip-compressed; once decompressed and decoded as
                // UTF-8 they must contain the text "request ".
                Assert.Contains("request " , Encoding.UTF8.GetString(GZip.Decompress(logs)));
            }
        }
    
        [Fact]
        public async Task Agent_system_info_message_and_reboot_reach_the_agent()
        {
            using (var agent = Service(s => new Agent(s)))
            {
                SystemInfo info = await agent.GetAgentSystemInfo(AgentHostFixture.AgentName, SystemInfoType.All, Timeout);
                Assert.Equal(AgentHostFixture.AgentName, info.operatingSystem.csName);
                // The agent reports this machine's own values, so the expected values are read
                // from Environment.
                Assert.Equal((uint)Environment.ProcessorCount, info.processor[0].numberOfLogicalProcessors);

                await agent.SendMessage(AgentHostFixture.AgentName, "hello from the console", Timeout);
                // Locked because the agent's thread adds to ShownMessages; the message is expected
                // to be recorded by the time SendMessage returns.
                lock (host.Agent.Operations.ShownMessages)
                {
                    Assert.Contains("hello from the console", host.Agent.Operations.ShownMessages);
                }

                await agent.Reboot(AgentHostFixture.AgentName, false, 5, "Restart required", "Save your work", Timeout);
                // The Agent service reports an unknown name with its own AgentErrorCode, separate
                // from the LanGuard codes.
                var ex = await Assert.ThrowsAsync<SendMessageException>(() => agent.SendMessage("OTHERPC", "x", Timeout));
                Assert.Equal(AgentErrorCode.AgentNotFound, ex.ErrorCode);
            }
        }

        [Fact]
        public async Task Agent_announces_itself_when_it_connects()
        {
            // the fixture's agent announced on connect; a second announce reaches a fresh Agent service
            using (var agent = new Agent(host.Server))
            {
                var awake = new TaskCompletionSource<string>();
                // Joins the announced id, name, controller id and addresses, so that a single
                // string comparison checks them all.
                agent.AwakeAgent += (id, name, fqdn, ips, controller) => awake.TrySetResult(id + "|" + name + "|" + controller + "|" + string.Join(",", ips));
                // The fixture's agent announced only when it connected, before this service
                // existed, so the test has it announce again for this subscriber.
                Assert.True(host.Agent.Operations.Announce());
                Assert.Same(awake.Task, await Task.WhenAny(awake.Task, Task.Delay(10000)));
                Assert.Equal("agent-1|" + AgentHostFixture.AgentName + "|" + host.ControllerId + "|127.0.0.1", await awake.Task);
            }
        }

        [Fact]
        public async Task Connected_controller_reports_its_identity()
        {
            using (var controller = Service(s => new Controller(s)))
            {
                ControllerInfo info = await controller.GetInfo(Timeout);
                Assert.Equal(host.ControllerId.ToString(), info.ID);
                Assert.Equal(System.Net.IPAddress.Loopback, info.address);
            }
        }
}
}
