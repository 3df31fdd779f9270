using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.ConfigurationService;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using MySql.Data.MySqlClient;
using Xunit;
using Group = LANDETRO.SEP.Core.ConfigurationService.Base.Group;

namespace PEU.Tests
{
    /// <summary>
    /// The built plug-in host (058_MLSvc/bin/Debug) run from a copy of its folder, each published
    /// endpoint moved to a free port of 127.0.0.1. Before it starts, the host's tenant gets, through
    /// the configuration service on the copy's settings, a group with one device (patch management
    /// on, no agent enrolled) and a patch management policy on that group, due once today a little
    /// after the policy scheduler has read the policies. MariaDB and the directory are started by
    /// scripts/mariadb.sh and scripts/ldap.sh when they do not answer.
    /// </summary>
    public sealed class PEUHost : IDisposable
    {
        public const string Tenant = "sep";

        public const string DatabaseName = "sep_peu_tests";

        /// <summary>
        /// How long after this fixture starts the policy is due: the host's start and the policy
        /// scheduler's first read, 20 s after its start, come before.
        /// </summary>
        public static readonly TimeSpan PolicyDelay = TimeSpan.FromSeconds(45);

        private readonly string root;

        private readonly bool ldapStarted;

        private readonly Process host;

        public PEUHost()
        {
            try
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

                Folder = Path.Combine(Path.GetTempPath(), "peu-tests-" + Guid.NewGuid().ToString("N"));
                Copy(Path.Combine(root, "058_MLSvc", "bin", "Debug"), Folder);
                string settings = Path.Combine(Folder, "Settings");
                var ports = new Dictionary<string, string>();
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

                // The tenant's databases: one of these tests' own, made afresh, in place of the
                // host's shared one.
                Database();
                string csConfig = Path.Combine(settings, "CsConfig.xml");
                File.WriteAllText(csConfig, Regex.Replace(File.ReadAllText(csConfig), "database=[^;<]*", "database=" + DatabaseName));

                string suffix = Guid.NewGuid().ToString("N").Substring(0, 8);
                DeviceName = "peu-" + suffix;
                GroupGuid = Guid.NewGuid().ToString();
                PolicyGuid = Guid.NewGuid().ToString();
                IPrincipal principal = Thread.CurrentPrincipal;
                Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity("SYSTEM"), new[] { "System" });
                var configuration = new ConfigurationManager();
                configuration.Init(settings);
                try
                {
                    CSGroups groups = configuration.GetGroupsForTenant(Tenant);
                    var group = new Group("Jobs " + suffix, string.Empty, string.Empty, GroupGuid, Group.ROOT_GRP_GUID, 0) { EntityChanged = true };
                    groups.AddGroup(group);
                    configuration.SetGroupsForTenant(Tenant, groups);

                    var device = new Device { FriendlyName = DeviceName, Guid = Guid.NewGuid().ToString(), ParentGuid = GroupGuid, DeviceType = DeviceType.Workstation, EntityChanged = true };
                    device.ServiceStatuses.Add(new ServiceStatus(Service.PatchManagement, true, AgentStatus.NotYetInstalled));
                    CSDevices devices = configuration.GetDevicesForTenant(Tenant);
                    devices.AddDevice(device);
                    configuration.SetDevicesForTenant(Tenant, devices);

                    // In whole seconds: the schedule's time column keeps none, and the server's
                    // note on cutting them is a warning that the MySQL connector can't read.
                    var schedule = new Schedule { Guid = Guid.NewGuid().ToString(), Occurrence = ScanOccurrence.Daily, Time = TimeSpan.FromSeconds(Math.Floor((DateTime.Now + PolicyDelay).TimeOfDay.TotalSeconds)) };
                    var policy = new PatchManagementPolicy { Name = "Jobs " + suffix, Guid = PolicyGuid, Enabled = true, Schedule = schedule };
                    CSPolicies policies = configuration.GetPoliciesForTenant(Tenant);
                    policies.SetupPoliciesForGroup(group, false, true, Service.PatchManagement);
                    policies.AddPolicy(policy, GroupGuid, Service.PatchManagement);
                    // With a policy of another service and none of endpoint control, the
                    // configuration database counts as one of an older version to upgrade.
                    policies.SetupPoliciesForGroup(group, false, true, Service.EndPointControl);
                    policies.AddPolicy(new EndPointControlProtectionPolicy { Name = "Devices " + suffix, Guid = Guid.NewGuid().ToString() }, GroupGuid, Service.EndPointControl);
                    configuration.SetPoliciesForTenant(Tenant, policies);
                }
                finally
                {
                    configuration.UnInit();
                }

                // A new device is migrated (and saved again) on the next read after a start; done
                // here, as the host's first read would.
                configuration = new ConfigurationManager();
                configuration.Init(settings);
                try
                {
                    configuration.GetDevicesForTenant(Tenant);
                }
                finally
                {
                    configuration.UnInit();
                    Thread.CurrentPrincipal = principal;
                }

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
                if (!started.Wait(TimeSpan.FromSeconds(60)) || !started.Result)
                {
                    throw new InvalidOperationException("the host did not start");
                }

                Task.Run(() => host.StandardOutput.ReadToEnd());
                WCFEnvironment.ClientSettingsPath = settings;
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// The host's folder (a copy), with its settings in Settings and its jobs in Jobs.
        /// </summary>
        public string Folder { get; }

        /// <summary>
        /// The group added for these tests, its device and its patch management policy.
        /// </summary>
        public string GroupGuid { get; }

        public string DeviceName { get; }

        public string PolicyGuid { get; }

        public void Dispose()
        {
            if (host != null && !host.HasExited)
            {
                host.StandardInput.WriteLine();
                if (!host.WaitForExit(30000))
                {
                    host.Kill();
                }
            }

            if (Folder != null && Directory.Exists(Folder))
            {
                try
                {
                    Directory.Delete(Folder, true);
                }
                catch (IOException)
                {
                    // A file the host was still writing as it ended: the temporary folder stays.
                }
            }

            if (ldapStarted)
            {
                Run("scripts/ldap.sh", "stop");
            }
        }

        /// <summary>
        /// Makes DatabaseName afresh through scripts/mariadb.sh, which loads the stores' schema.
        /// </summary>
        private void Database()
        {
            string server = string.Format("server=127.0.0.1;port={0};uid={1};pwd={2}", Setting("SEP_DB_PORT", "3306"), Setting("SEP_DB_USER", "sep"), Setting("SEP_DB_PASSWORD", "sep"));
            try
            {
                using (var connection = new MySqlConnection(server))
                using (var command = connection.CreateCommand())
                {
                    connection.Open();
                    command.CommandText = "DROP DATABASE IF EXISTS `" + DatabaseName + "`";
                    command.ExecuteNonQuery();
                }
            }
            catch (MySqlException)
            {
                // Not made yet, so not granted to the user yet: the script makes and grants it.
            }

            var start = new ProcessStartInfo("bash", "scripts/mariadb.sh") { WorkingDirectory = root, UseShellExecute = false };
            start.EnvironmentVariables["SEP_DB_NAME"] = DatabaseName;
            using (Process process = Process.Start(start))
            {
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException("scripts/mariadb.sh failed");
                }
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

        private static int FreePort()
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

            foreach (string dir in Directory.GetDirectories(from).Where(d => Path.GetFileName(d) != "Jobs" && Path.GetFileName(d) != "Reports"))
            {
                Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
            }
        }

        private void Run(string script, string argument = "")
        {
            using (Process process = Process.Start(new ProcessStartInfo("bash", (script + " " + argument).Trim()) { WorkingDirectory = root, UseShellExecute = false }))
            {
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException(script + " failed");
                }
            }
        }
    }

    [CollectionDefinition("PEUHost")]
    public class PEUHostCollection : ICollectionFixture<PEUHost>
    {
    }
}
