namespace Host.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using System.Xml.Linq;

    using LANDETRO.Common.WCF.Base;
    using Xunit;

    /// <summary>
    /// The built plug-in host (058_MLSvc/bin/Debug) as the README starts it, with the services it
    /// needs: MariaDB (scripts/mariadb.sh) and the directory (scripts/ldap.sh) are started when they
    /// do not answer; the host runs from a copy of its folder, each published endpoint moved to a
    /// free port of 127.0.0.1, and this process finds them in the copy's client settings file.
    /// </summary>
    public sealed class HostProcess : IDisposable
    {
        private readonly string root;

        private readonly bool ldapStarted;

        private readonly Process host;

        public HostProcess()
        {
            root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "start.sh")))
            {
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            }

            if (!Answers(Setting("SEP_DB_PORT", "3306")))
            {
                Run("scripts/mariadb.sh");
            }

            ldapStarted = !Answers(Setting("SEP_LDAP_PORT", "3890"));
            if (ldapStarted)
            {
                Run("scripts/ldap.sh");
            }

            Folder = Path.Combine(Path.GetTempPath(), "host-tests-" + Guid.NewGuid().ToString("N"));
            Copy(Path.Combine(root, "058_MLSvc", "bin", "Debug"), Folder);
            string settings = Path.Combine(Folder, "Settings");
            var ports = new System.Collections.Generic.Dictionary<string, string>();
            foreach (string file in new[] { WCFServicePublisher.SettingsFileName, WCFEnvironment.ClientSettingsFileName })
            {
                string path = Path.Combine(settings, file);
                File.WriteAllText(path, Regex.Replace(File.ReadAllText(path), @"127\.0\.0\.1:(\d+)/", m =>
                {
                    string port;
                    if (!ports.TryGetValue(m.Groups[1].Value, out port))
                    {
                        ports[m.Groups[1].Value] = port = FreePort().ToString();
                    }

                    return "127.0.0.1:" + port + "/";
                }));
            }

            // The tenant that the provisioning test adds gets a configuration database, as
            // post-install gives each tenant, so the configuration service can set it up.
            string csConfig = Path.Combine(settings, "CsConfig.xml");
            XDocument tenants = XDocument.Load(csConfig);
            var tenant = new XElement(tenants.Root.Elements().First());
            tenant.Element("TenantName").Value = ProvisionedTenant;
            tenants.Root.Add(tenant);
            tenants.Save(csConfig);

            var info = new ProcessStartInfo("mono", "ML.Svc.exe")
            {
                WorkingDirectory = Folder,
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
            Assert.True(started.Wait(TimeSpan.FromSeconds(60)) && started.Result, "the host did not start");
            Task.Run(() => host.StandardOutput.ReadToEnd());
            WCFEnvironment.ClientSettingsPath = settings;
        }

        /// <summary>
        /// A tenant that the host's configuration service knows and the directory does not hold.
        /// </summary>
        public const string ProvisionedTenant = "HostTests";

        /// <summary>
        /// The stores' database, as the host's Settings/CsConfig.xml names it.
        /// </summary>
        public static string ConnectionString
        {
            get
            {
                return string.Format("server=127.0.0.1;port={0};database={1};uid={2};pwd={3}", Setting("SEP_DB_PORT", "3306"),
                    Setting("SEP_DB_NAME", "dbo"), Setting("SEP_DB_USER", "sep"), Setting("SEP_DB_PASSWORD", "sep"));
            }
        }

        /// <summary>
        /// The directory of the host's tenant (Settings/Tenants.xml).
        /// </summary>
        public static string LdapUrl
        {
            get { return "LDAP://127.0.0.1:" + Setting("SEP_LDAP_PORT", "3890"); }
        }

        /// <summary>
        /// The host's folder, with its settings in Settings.
        /// </summary>
        public string Folder { get; }

        public void Dispose()
        {
            host.StandardInput.WriteLine();
            if (!host.WaitForExit(30000))
            {
                host.Kill();
            }

            try
            {
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
                // A file the host was still writing as it ended: the temporary folder stays.
            }

            if (ldapStarted)
            {
                Run("scripts/ldap.sh", "stop");
            }
        }

        private static string Setting(string name, string defaultValue)
        {
            return Environment.GetEnvironmentVariable(name) ?? defaultValue;
        }

        private static bool Answers(string port)
        {
            try
            {
                using (new TcpClient("127.0.0.1", int.Parse(port)))
                {
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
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

        private void Run(string script, string argument = "")
        {
            using (Process process = Process.Start(new ProcessStartInfo("bash", (script + " " + argument).Trim()) { WorkingDirectory = root, UseShellExecute = false }))
            {
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, script + " failed");
            }
        }
    }

    [CollectionDefinition("Host")]
    public class HostCollection : ICollectionFixture<HostProcess>
    {
    }
}
