using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Core.ControllerManager.Utility;
using LANDETRO.SEP.Core.ControllerWrapper;
using StandInAgent;
using Xunit;

namespace AgentFramework.Tests
{
    /// <summary>
    /// The controller wrapper started on a free port, with the stand-in agent polling it on 127.0.0.1.
    /// </summary>
    public sealed class WrapperFixture : IDisposable
    {
        public const string AgentName = "WRAPPERPC";
        public ControllerWrapper Wrapper { get; private set; }
        public AgentClient Agent { get; private set; }
        public Guid ControllerId { get; private set; }
        /// <summary>
        /// Policy ids requested through OnGetAntivirusSettings. The wrapper's callback thread
        /// writes them and test threads read them, so both sides lock the list.
        /// </summary>
        public readonly List<string> AntivirusPolicyRequests = new List<string>();
        /// <summary>
        /// One entry per reported item, formatted as the callback's third argument, the virus name
        /// and the restore path, joined by bars. The watched-files test expects that first field to
        /// be the agent name.
        /// </summary>
        public readonly List<string> Infections = new List<string>();
        /// <summary>
        /// One entry per log record, formatted as computer name, message type and device path,
        /// joined by bars.
        /// </summary>
        public readonly List<string> DeviceLogs = new List<string>();
        /// <summary>
        /// Stops the agent's polling loop. Dispose cancels it before the wrapper's own token.
        /// </summary>
        private readonly CancellationTokenSource cts = new CancellationTokenSource();
        /// <summary>
        /// The agent loop's task. Dispose waits on it briefly so the loop can end before the
        /// fixture goes away.
        /// </summary>
        private readonly Task run;

        public WrapperFixture()
        {
            // The server start and the agent URL both use this port, so the two must agree.
            int port = global::Tests.Shared.TestEnvironment.FreePort();

            ControllerId = Guid.NewGuid();
            // Set by the server's client-connected event once this fixture's controller id
            // appears. The constructor blocks on it.
            var connected = new ManualResetEventSlim();
            Wrapper = new ControllerWrapper();
            // These callbacks return null or do nothing. Only the antivirus settings callback and
            // the two recording callbacks carry data.
            Wrapper.OnGetControllerSettings = (c, p, t) => null;
            Wrapper.OnGetAntivirusSettings = (c, a, k, p, t) =>
            {
                // Records the requested policy id before answering. The policy-change test looks
                // for that id here.
                lock (AntivirusPolicyRequests) { AntivirusPolicyRequests.Add(p); }
                // Every request gets the default antivirus policy converted to settings and
                // stamped with the current UTC time, whatever id was asked for.
                return new TimedSettings<AntivirusSettingsPolicy> { settings = DefaultPolicyGenerator.DefaultAntivirusPolicy.ConvertToPolicySettings(), timestamp = DateTime.UtcNow };
            };
            Wrapper.OnItemsAdded = (c, a, k, items) => { lock (Infections) { Infections.AddRange(items.Select(i => k + "|" + i.virusName + "|" + i.restorePath)); } };
            Wrapper.OnGetAntivirusLicense = (c, a, k) => null;
            Wrapper.OnAntivirusStatusChange = (c, k, s) => { };
            Wrapper.OnGetEndPointSecuritySettings = (c, a, k, u, d) => null;
            Wrapper.OnEndPointSecurityAgentLogs = (c, l) => { lock (DeviceLogs) { DeviceLogs.AddRange(l.Select(i => i.computerName + "|" + i.messageType + "|" + i.devicePath)); } };
            // The handler is hooked through ServerOpened before Start, so it is in place when the
            // server comes up. It signals only for this fixture's controller id, not for other
            // clients.
            Wrapper.ServerOpened += server => server.onClientConnected += id => { if (id == ControllerId) connected.Set(); };
            Wrapper.Start(false, port.ToString(), null, null);

            // The agent gets the same port plus the server path, the fixture's controller id and
            // AgentName. The last two arguments are null.
            Agent = new AgentClient(string.Format("http://127.0.0.1:{0}/AlraDexServer/", port), ControllerId, AgentName, "agent-2", null, null);
            // Runs the polling loop in the background. The task is kept so Dispose can wait on it.
            run = Agent.RunAsync(cts.Token);
            // Waits up to 20 seconds for the connect signal. A timeout throws from the
            // constructor, which fails every test in the class instead of running them against an
            // unconnected agent.
            if (!connected.Wait(TimeSpan.FromSeconds(20)))
            {
                throw new TimeoutException("stand-in agent did not connect");
            }
        }

        public void Dispose()
        {
            // Cancels the agent first and then the wrapper, then waits up to 5 seconds for the
            // agent loop. An AggregateException from the cancelled or faulted task is swallowed so
            // disposal does not throw.
            cts.Cancel();
            Wrapper.CancellationTokenSource.Cancel();
            try { run.Wait(TimeSpan.FromSeconds(5)); } catch (AggregateException) { }
        }
    }

    /// <summary>
    /// The jobs of the controller wrapper that the controller manager service passes through.
    /// </summary>
    public class ControllerWrapperTests : IClassFixture<WrapperFixture>
    {
        /// <summary>
        /// All tests in the class share this fixture through IClassFixture. The wrapper, agent and
        /// recorded lists carry over between tests, so tests use fresh ids or filter what they
        /// read.
        /// </summary>
        private readonly WrapperFixture fx;

        public ControllerWrapperTests(WrapperFixture fx)
        {
            this.fx = fx;
        }

        [Fact]
        public async Task Antivirus_policy_change_makes_the_agent_fetch_the_converted_policy()
        {
            string policyGuid = Guid.NewGuid().ToString();
            // Notifies the named agent of a new policy id. The returned text must contain that id.
            var result = await fx.Wrapper.DaldarioNotifyPolicyChange(fx.ControllerId, policyGuid, WrapperFixture.AgentName);
            Assert.Contains(policyGuid, result);

            // The agent fetches settings in its own loop, so the test polls every 100 ms for up to
            // 15 seconds until the antivirus entry appears. On timeout the asserts below fail
            // instead of the test hanging.
            var deadline = DateTime.UtcNow.AddSeconds(15);
            while (!fx.Agent.Operations.FetchedSettings.ContainsKey(StandInAgent.AgentOperations.AntivirusService) && DateTime.UtcNow < deadline)
            {
                await Task.Delay(100);
            }
            // The request the wrapper received must carry the new policy id, which shows the fetch
            // followed the notification.
            lock (fx.AntivirusPolicyRequests) { Assert.Contains(policyGuid, fx.AntivirusPolicyRequests); }
            Assert.NotEmpty(fx.Agent.Operations.FetchedSettings[StandInAgent.AgentOperations.AntivirusService].settings);
        }

        /// <summary>
        /// The endpoint-control policy an agent is handed: each user's ports and device categories
        /// all carry their priority.
        /// </summary>
        [Fact]
        public void Endpoint_control_policy_gives_every_port_and_device_category_its_priority()
        {
            // Converts the default endpoint-control rule and opens _PolicySettings.xml inside the
            // returned zip.
            byte[] zipped = DefaultPolicyGenerator.DefaultEndPointControlPolicyRule.ConvertToPolicySettings().zippedconfig;
            System.Xml.Linq.XDocument policy;
            using (var archive = new System.IO.Compression.ZipArchive(new MemoryStream(zipped)))
            using (Stream settings = archive.GetEntry("_PolicySettings.xml").Open())
            {
                policy = System.Xml.Linq.XDocument.Load(settings);
            }
            // Single throws unless the default rule yields exactly one User element.
            var user = policy.Root.Element("Policy").Element("Users").Elements("User").Single();
            // Only ports whose priority attribute is the string 1 are counted. The default policy
            // must give 8 such ports and 10 such device categories.
            Assert.Equal(8, user.Element("Ports").Elements("Port").Count(p => (string)p.Attribute("priority") == "1"));
            Assert.Equal(10, user.Element("DeviceCategories").Elements("Category").Count(c => (string)c.Attribute("priority") == "1"));
        }

        /// <summary>
        /// A rule other than the default one that names no users still converts, with its file types.
        /// </summary>
        [Fact]
        public void Endpoint_control_policy_of_a_rule_without_users_keeps_its_file_types()
        {
            // PolicyUsers is null, so conversion is checked for a rule that names no users.
            var rule = new EndPointControlPolicyRule { RuleName = "No users", PolicyUsers = null };
            rule.FileTypes.Add(new FileType { Extension = "txt" });

            byte[] zipped = rule.ConvertToPolicySettings().zippedconfig;
            System.Xml.Linq.XDocument policy;
            using (var archive = new System.IO.Compression.ZipArchive(new MemoryStream(zipped)))
            using (Stream settings = archive.GetEntry("_PolicySettings.xml").Open())
            {
                policy = System.Xml.Linq.XDocument.Load(settings);
            }
            // The txt file type added above must appear as a File element with a type attribute of
            // txt, anywhere in the document.
            Assert.Contains(policy.Descendants("File"), f => (string)f.Attribute("type") == "txt");
        }

        /// <summary>
        /// The content templates and dictionaries go into the policy while another reader has them open.
        /// </summary>
        [Fact]
        public void Endpoint_control_policy_takes_templates_and_dictionaries_that_another_reader_holds_open()
        {
            // A unique temporary folder holds a templates file and a Dictionaries folder with one
            // word list. The finally block deletes it recursively.
            string folder = Path.Combine(Path.GetTempPath(), "epc-" + Guid.NewGuid().ToString("N"));
            string dictionaries = Path.Combine(folder, "Dictionaries");
            Directory.CreateDirectory(dictionaries);
            string templates = Path.Combine(folder, "contentTemplates.xml");
            File.WriteAllText(templates, "<Templates />");
            File.WriteAllText(Path.Combine(dictionaries, "words.txt"), "secret");

            try
            {
                byte[] zipped;
                // Both files stay open for reading while the conversion runs. Because the holders
                // share only read access, the conversion must open them read-only and allow other
                // readers, or the open fails.
                using (File.Open(templates, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (File.Open(Path.Combine(dictionaries, "words.txt"), FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // Passes the dictionaries folder and the templates path. The other two
                    // arguments are null.
                    zipped = DefaultPolicyGenerator.DefaultEndPointControlPolicyRule.ConvertToPolicySettings(dictionaries, null, templates, null).zippedconfig;
                }
                using (var archive = new System.IO.Compression.ZipArchive(new MemoryStream(zipped)))
                {
                    // The templates must be stored as _toolcfg_contentTemplates.xml and the
                    // dictionaries as an entry named _dictionaries.zip.
                    Assert.NotNull(archive.GetEntry("_toolcfg_contentTemplates.xml"));
                    Assert.NotNull(archive.GetEntry("_dictionaries.zip"));
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public async Task Operation_on_a_controller_that_is_not_connected_faults_with_ControllerNotAvailable()
        {
            // A fresh controller id that no agent has connected with. The fault's detail must give
            // ControllerNotAvailable as its event-log id.
            var ex = await Assert.ThrowsAsync<FaultException<WrapperControllerException>>(
                () => fx.Wrapper.SendMessage(Guid.NewGuid(), WrapperFixture.AgentName, "nobody"));
            Assert.Equal((int)ControllerError.ControllerNotAvailable, ex.Detail.GetMessageEventLogID());
        }

        /// <summary>
        /// The same not-connected fault is expected whichever subagent's debug logs are requested.
        /// </summary>
        [Theory]
        [InlineData(Component.LanguardSubagent)]
        [InlineData(Component.AntivirusSubagent)]
        [InlineData(Component.EndPointSecuritySubagent)]
        public async Task Subagent_logs_from_a_controller_that_is_not_connected_fault_with_ControllerNotAvailable(Component target)
        {
            var ex = await Assert.ThrowsAsync<FaultException<WrapperControllerException>>(
                () => fx.Wrapper.CollectDebugLogs(target, Guid.NewGuid(), WrapperFixture.AgentName));
            Assert.Equal((int)ControllerError.ControllerNotAvailable, ex.Detail.GetMessageEventLogID());
        }

        /// <summary>
        /// The concentrator's settings for its agents and the agent installer it hands out.
        /// </summary>
        [Fact]
        public async Task Controller_gives_agent_communication_settings_and_installer()
        {
            var settings = await fx.Wrapper.GetAgentCommunicationSettings(fx.ControllerId);
            Assert.EndsWith("/AlraDexServer/", settings.serverAddress);

            var installer = await fx.Wrapper.GetAgentInstaller(fx.ControllerId);
            // The declared installer size must equal the number of bytes sent. The version string
            // must parse, because new Version throws on a malformed string.
            Assert.Equal(installer.InstallerSize, installer.InstallerData.Count);
            Assert.NotNull(new Version(installer.InstallerVersion));
        }

        /// <summary>
        /// Agent deployment on another computer: installed, its version read, uninstalled; a second
        /// uninstall faults.
        /// </summary>
        [Fact]
        public async Task Agent_is_installed_read_and_uninstalled_on_a_computer()
        {
            // A fresh computer name for each run, DEPLOY plus six hex characters, so nothing is
            // installed on it yet.
            string computer = "DEPLOY" + Guid.NewGuid().ToString("N").Substring(0, 6);
            Assert.Equal(computer, await fx.Wrapper.InstallAgent(fx.ControllerId, computer, "admin", "secret"));
            Assert.NotNull(await fx.Wrapper.GetAgentInfo(fx.ControllerId, computer, "admin", "secret"));
            Assert.Equal(computer, await fx.Wrapper.UninstallAgent(fx.ControllerId, computer, "admin", "secret"));
            // A second uninstall of the same computer must fault. ThrowsAnyAsync accepts any
            // FaultException subtype.
            await Assert.ThrowsAnyAsync<FaultException>(() => fx.Wrapper.UninstallAgent(fx.ControllerId, computer, "admin", "secret"));
        }

        /// <summary>
        /// The concentrator's user search answers with the directory's user the pattern names.
        /// </summary>
        [Fact]
        public async Task User_search_is_answered_by_the_concentrator()
        {
            Assert.StartsWith("LDAP://", global::Tests.Shared.Ldap.Url);
            // Assert.Single requires the pattern John* to match exactly one directory entry, and
            // that entry must be a user, not a group.
            FoundUser user = Assert.Single(await fx.Wrapper.SearchForUser("John*", 10, fx.ControllerId));
            Assert.Equal(new[] { "John Doe", "John", "Doe" }, new[] { user.Name, user.FirstName, user.LastName });
            Assert.False(user.IsGroup);
        }

        /// <summary>
        /// The concentrator's logs, and the endpoint-control subagent's debug level and logs.
        /// </summary>
        [Fact]
        public async Task Concentrator_logs_and_endpoint_control_debug_come_back()
        {
            // The concentrator's logs come back as one gzip-compressed blob whose text must
            // contain the word request followed by a space. No agent name is needed, so null is
            // passed.
            byte[] logs = Assert.Single(await fx.Wrapper.CollectDebugLogs(Component.Concentrator, fx.ControllerId, null));
            Assert.Contains("request ", System.Text.Encoding.UTF8.GetString(AgentFramework.GZip.Decompress(logs)));

            // Sets the endpoint-control subagent on the fixture's agent to Debug and reads it
            // back. For that single agent, exactly one level and one log blob are expected.
            await fx.Wrapper.SetDebugLevel(Component.EndPointSecuritySubagent, DebugLevel.Debug, fx.ControllerId, WrapperFixture.AgentName);
            Assert.Equal(DebugLevel.Debug, Assert.Single(await fx.Wrapper.GetDebugLevel(Component.EndPointSecuritySubagent, fx.ControllerId, WrapperFixture.AgentName)));
            Assert.Single(await fx.Wrapper.CollectDebugLogs(Component.EndPointSecuritySubagent, fx.ControllerId, WrapperFixture.AgentName));
        }

        /// <summary>
        /// A file holding the antivirus test string in the agent's watched folder is reported as an
        /// infection, a file dropped into its devices folder as a device plugged with its log; other
        /// files are not reported, and a file only once.
        /// </summary>
        [Fact]
        public void Watched_files_are_reported_as_infection_and_plugged_device()
        {
            // A unique root for the watched folders. The asserts keep only reports under this
            // root, so reports from other tests or runs don't count.
            string root = Path.Combine(Path.GetTempPath(), "agent-reports-" + Guid.NewGuid().ToString("N"));
            fx.Agent.Operations.InfectionsFolder = Directory.CreateDirectory(Path.Combine(root, "Infections")).FullName;
            fx.Agent.Operations.DevicesFolder = Directory.CreateDirectory(Path.Combine(root, "Devices")).FullName;
            string infected = Path.Combine(fx.Agent.Operations.InfectionsFolder, "infected.txt");
            // The test string follows other text, so detection must find it inside the file, not
            // only at its start. clean.txt holds no such string and must not be reported.
            File.WriteAllText(infected, "header " + StandInAgent.AgentOperations.Eicar);
            File.WriteAllText(Path.Combine(fx.Agent.Operations.InfectionsFolder, "clean.txt"), "nothing here");
            string device = Path.Combine(fx.Agent.Operations.DevicesFolder, "usbstick");
            // Any file in the devices folder stands for a plugged device, so an empty one is
            // enough.
            File.WriteAllText(device, "");
            try
            {
                // Reporting twice checks that a file already reported is not sent again. Each
                // filtered list must then hold exactly one entry.
                fx.Agent.Operations.ReportFiles();
                fx.Agent.Operations.ReportFiles();

                lock (fx.Infections) { Assert.Equal(new[] { WrapperFixture.AgentName + "|EICAR-Test-File|" + infected }, fx.Infections.Where(i => i.Contains(root))); }
                lock (fx.DeviceLogs) { Assert.Equal(new[] { WrapperFixture.AgentName + "|DeviceInserted|" + device }, fx.DeviceLogs.Where(i => i.Contains(root))); }
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
