using System;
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
        public const string AgentName = "AGENTTESTPC";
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

        private void Start()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "start.sh")))
            {
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            }
            folder = Path.Combine(Path.GetTempPath(), "agent-tests-" + Guid.NewGuid().ToString("N"));
            Copy(Path.Combine(root, "058_MLSvc", "bin", "Debug"), folder);
            string settings = Path.Combine(folder, "Settings");
            // Its own configuration database: the policies the tests save stay out of the one other hosts use.
            global::Tests.Shared.MariaDb.Create(DatabaseName);
            string csConfig = Path.Combine(settings, "CsConfig.xml");
            File.WriteAllText(csConfig, Regex.Replace(File.ReadAllText(csConfig), "database=[^;<]*", "database=" + DatabaseName));
            var ports = new System.Collections.Generic.Dictionary<string, string>();
            foreach (string file in new[] { "WCFServices.xml", "WCFClientSettings.xml" })
            {
                string path = Path.Combine(settings, file);
                File.WriteAllText(path, Regex.Replace(File.ReadAllText(path), @"127\.0\.0\.1:(\d+)/", m =>
                {
                    string port;
                    if (!ports.TryGetValue(m.Groups[1].Value, out port))
                    {
                        ports[m.Groups[1].Value] = port = global::Tests.Shared.TestEnvironment.FreePort().ToString();
                    }
                    return "127.0.0.1:" + port + "/";
                }));
            }
            int agentPort = global::Tests.Shared.TestEnvironment.FreePort();
            string platform = Path.Combine(settings, "PlatformSettings.xml");
            File.WriteAllText(platform, Regex.Replace(File.ReadAllText(platform), @"<Port>\d+</Port>", "<Port>" + agentPort + "</Port>"));
            // A discovery pass every minute after the plug-in's first minute.
            string config = Path.Combine(folder, "ML.Svc.exe.config");
            File.WriteAllText(config, Regex.Replace(File.ReadAllText(config), "key=\"DiscoveryInterval\" value=\"\\d+\"", "key=\"DiscoveryInterval\" value=\"60000\""));
            TenantKey = XDocument.Load(Path.Combine(settings, "Tenants.xml")).Descendants("Tenant")
                .First(t => (string)t.Element("TenantName") == Tenant).Element("HandshakeKey").Value;

            var info = new ProcessStartInfo("mono", "ML.Svc.exe")
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            host = Process.Start(info);
            Task<bool> started = Task.Run(() =>
            {
                string line;
                while ((line = host.StandardOutput.ReadLine()) != null)
                {
                    if (line.Contains("Press Enter to exit"))
                    {
                        return true;
                    }
                }
                return false;
            });
            if (!started.Wait(TimeSpan.FromSeconds(180)) || !started.Result)
            {
                throw new TimeoutException("the host did not start");
            }
            Task.Run(() => host.StandardOutput.ReadToEnd());
            WCFEnvironment.ClientSettingsPath = settings;
            client = new SEPClient<IControllerManager, SEPFormsInspector>(new ControllerCallback(null, null, null), Authentication.System, ClientLifeTime.PerCall);
            Manager = client.Client;

            ControllerId = Guid.NewGuid();
            Agent = new AgentClient(string.Format("http://127.0.0.1:{0}/AlraDexServer/", agentPort), ControllerId, AgentName, "agent-test-1", null, null, TenantKey);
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
                Start();
                enrolled = Eventually(check, 120);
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

        public void Dispose()
        {
            cts.Cancel();
            client?.Dispose();
            if (host != null && !host.HasExited)
            {
                host.StandardInput.WriteLine();
                if (!host.WaitForExit(30000))
                {
                    host.Kill();
                }
            }
            try { run?.Wait(TimeSpan.FromSeconds(5)); } catch (AggregateException) { }
            if (folder != null)
            {
                try { Directory.Delete(folder, true); } catch (IOException) { }
            }
        }

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from).Where(f => !f.EndsWith(".log")))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
            foreach (string dir in Directory.GetDirectories(from))
            {
                Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
            }
        }
    }
}
