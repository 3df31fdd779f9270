using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.WCF.Client;
using StandInAgent;

namespace AgentFramework.Tests
{
    /// <summary>
    /// The built plug-in host (058_MLSvc/bin/Debug) run from a copy of its folder, every published
    /// endpoint and the controller endpoint on a free port of 127.0.0.1; 003's ControllerManager is
    /// reached through its published endpoint, as the plug-ins reach it. The stand-in agent is installed for the host's tenant (its handshake key from the copy's
    /// Settings/Tenants.xml). All start on first use; MariaDB is started through scripts/mariadb.sh
    /// when it does not answer.
    /// </summary>
    public sealed class ControllerManagerHost : IDisposable
    {
        public const string Tenant = "sep";
        public const string DatabaseName = "sep_agent_tests";
        /// <summary>
        /// The agent's name, its own per run: the stores keep what earlier runs stored.
        /// </summary>
        public static readonly string AgentName = "AGENT" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
        public const string MissingPatchTitle = "Stand-in test update 1.0";
        public AgentClient Agent { get; private set; }
        public Guid ControllerId { get; private set; }
        public string TenantKey { get; private set; }
        public IControllerManager Manager { get; private set; }
        private string folder;
        private Process host;
        private SEPClient<IControllerManager, SEPFormsInspector> client;
        private readonly CancellationTokenSource cts = new CancellationTokenSource();
        private Task run;
        private bool? enrolled;
        private readonly List<string> agentLog = new List<string>();

        /// <summary>
        /// The host copy's and the stand-in agent's last log lines when the agent did not enroll (else empty).
        /// </summary>
        public string Failure { get; private set; } = "";

        private void Start()
        {
            folder = Path.Combine(Path.GetTempPath(), "agent-tests-" + Guid.NewGuid().ToString("N"));
            string settings = global::Tests.Shared.HostCopy.Make(folder);
            // Its own configuration database: the policies the tests save stay out of the one other hosts use.
            global::Tests.Shared.MariaDb.Create(DatabaseName);
            string csConfig = Path.Combine(settings, "CsConfig.xml");
            File.WriteAllText(csConfig, Regex.Replace(File.ReadAllText(csConfig), "database=[^;<]*", "database=" + DatabaseName));
            int agentPort = global::Tests.Shared.TestEnvironment.FreePort();
            string platform = Path.Combine(settings, "PlatformSettings.xml");
            File.WriteAllText(platform, Regex.Replace(File.ReadAllText(platform), @"<Port>\d+</Port>", "<Port>" + agentPort + "</Port>"));
            // A discovery pass every minute after the plug-in's first minute.
            string config = Path.Combine(folder, "ML.Svc.exe.config");
            File.WriteAllText(config, Regex.Replace(File.ReadAllText(config), "key=\"DiscoveryInterval\" value=\"\\d+\"", "key=\"DiscoveryInterval\" value=\"60000\""));
            TenantKey = XDocument.Load(Path.Combine(settings, "Tenants.xml")).Descendants("Tenant")
                .First(t => (string)t.Element("TenantName") == Tenant).Element("HandshakeKey").Value;

            host = global::Tests.Shared.HostCopy.Start(folder, TimeSpan.FromSeconds(180));
            WCFEnvironment.ClientSettingsPath = settings;
            client = new SEPClient<IControllerManager, SEPFormsInspector>(new ControllerCallback(null, null, null), Authentication.System, ClientLifeTime.PerCall);
            Manager = client.Client;

            ControllerId = Guid.NewGuid();
            Agent = new AgentClient(string.Format("http://127.0.0.1:{0}/AlraDexServer/", agentPort), ControllerId, AgentName, "agent-test-1", null, null, TenantKey);
            // The patch its scan reports missing, in the file its user edits.
            Agent.Operations.MissingPatchesFile = Path.Combine(folder, "MissingPatches.xml");
            File.WriteAllText(Agent.Operations.MissingPatchesFile, "<missing_hotfixes><product><hotfix><title>" + MissingPatchTitle
                + "</title><name>ST-1</name><vendor>Stand-in</vendor><Product>Stand-in tools</Product><severity>Critical</severity>"
                + "<date>2026-01-15</date><filedigest>5d41402abc4b2a76</filedigest><updatetype>6</updatetype><IsSecurityUpdate>1</IsSecurityUpdate>"
                + "<IsDeployable>1</IsDeployable></hotfix></product></missing_hotfixes>");
            // No reports of its own: this client is a subscriber of the controller manager's callbacks,
            // which Mono's duplex channel crosses with the client's own calls.
            Agent.Operations.Reports = false;
            Agent.Log = line => { lock (agentLog) { agentLog.Add(DateTime.UtcNow.ToString("HH:mm:ss.fff ") + line); } };
            run = Agent.RunAsync(cts.Token);
        }

        /// <summary>
        /// Whether the stand-in agent enrolled: its controller shows as connected for the tenant and
        /// its device is recorded under it (starts the host and waits for it the first time).
        /// </summary>
        public bool Enrolled(Func<bool> check)
        {
            if (!enrolled.HasValue)
            {
                enrolled = false;
                try
                {
                    Start();
                    enrolled = Eventually(check, 240);
                }
                finally
                {
                    if (!enrolled.Value)
                    {
                        Failure = LastLines();
                    }
                }
            }
            return enrolled.Value;
        }

        /// <summary>
        /// Waits until the condition holds, at most the given seconds.
        /// </summary>
        public static bool Eventually(Func<bool> condition, int seconds)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                {
                    return false;
                }
                Thread.Sleep(500);
            }
            return true;
        }

        /// <summary>
        /// The last lines the host copy's controller manager, its wrapper and its clients logged (the copy's
        /// folder is kept), and the stand-in agent's last lines.
        /// </summary>
        private string LastLines()
        {
            // Each line reads "Category: yyyy-MM-dd HH:mm:ss.fff [Level] ..."; each plug-in's domain logs to a file of its own.
            var time = new Regex(@"\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d+");
            var hostLines = new List<string>();
            foreach (string log in Directory.GetFiles(folder, "*.log"))
            {
                using (var reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    hostLines.AddRange(reader.ReadToEnd().Split('\n').Where(l => Regex.IsMatch(l, @"^(Controller|CommServerHost|WCFClient)|\[Error\]")));
                }
            }
            hostLines = hostLines.OrderBy(l => time.Match(l).Value, StringComparer.Ordinal).ToList();
            lock (agentLog)
            {
                return "\nThe host's last log lines (" + folder + "):\n" + string.Join("\n", hostLines.Skip(Math.Max(0, hostLines.Count - 40)))
                    + "\nThe stand-in agent's last log lines:\n" + string.Join("\n", agentLog.Skip(Math.Max(0, agentLog.Count - 20)));
            }
        }

        public void Dispose()
        {
            cts.Cancel();
            client?.Dispose();
            try { run?.Wait(TimeSpan.FromSeconds(5)); } catch (AggregateException) { }
            // The copy of a host whose agent did not enroll stays, with its logs.
            global::Tests.Shared.HostCopy.Stop(host, enrolled == false ? null : folder);
        }
    }
}
