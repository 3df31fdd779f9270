using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Principal;
using System.Threading;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.RBAC;
using Group = LANDETRO.SEP.Core.ConfigurationService.Base.Group;
using LANDETRO.SEP.Core.ConfigurationService;
using LANDETRO.SEP.Core.Reporting.Base;
using Xunit;

namespace Reporting.Tests
{
    /// <summary>
    /// The built plug-in host (058_MLSvc/bin/Debug) run from a copy of its folder, each published endpoint moved to
    /// a free port of 127.0.0.1, with its stores, configuration and directory services and the reporting service:
    /// the designers of this process read the stores and the configuration service through it. The reporting
    /// schema is loaded by ReportingDatabase; the directory (scripts/ldap.sh) is started when it does not answer.
    /// The host's tenant gets a group with one device; reports are written under the copy's Reports folder.
    /// </summary>
    public sealed class ReportingHost : IDisposable
    {
        public const string Tenant = "sep";

        /// <summary>
        /// The test classes that share the one host.
        /// </summary>
        public const string Collection = "Reporting host";

        private readonly string root;

        private readonly bool ldapStarted;

        private readonly Process host;

        public ReportingHost()
        {
            try
            {
                var database = new ReportingDatabase();
                root = ReportingDatabase.Root();
                ldapStarted = !Answers(ReportingDatabase.Setting("SEP_LDAP_PORT", "3890"));
                if (ldapStarted)
                {
                    Run("scripts/ldap.sh");
                }

                Folder = Path.Combine(Path.GetTempPath(), "reporting-tests-" + Guid.NewGuid().ToString("N"));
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

                // The group and its device go into the configuration database before the host loads it, through a
                // configuration service of this process on the host's settings.
                string suffix = Guid.NewGuid().ToString("N").Substring(0, 8);
                Originator = Guid.NewGuid().ToString();
                DeviceName = "ws-" + suffix;
                GroupGuid = Guid.NewGuid().ToString();
                IPrincipal principal = Thread.CurrentPrincipal;
                Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity("SYSTEM"), new[] { "System" });
                var configuration = new ConfigurationManager();
                configuration.Init(settings);
                try
                {
                    CSGroups groups = configuration.GetGroupsForTenant(Tenant);
                    groups.AddGroup(new Group("Reports " + suffix, string.Empty, string.Empty, GroupGuid, Group.ROOT_GRP_GUID, 0) { EntityChanged = true });
                    configuration.SetGroupsForTenant(Tenant, groups);
                    CSDevices devices = configuration.GetDevicesForTenant(Tenant);
                    devices.AddDevice(new Device { FriendlyName = DeviceName, Guid = Guid.NewGuid().ToString(), ParentGuid = GroupGuid, DeviceType = DeviceType.Workstation, EntityChanged = true });
                    configuration.SetDevicesForTenant(Tenant, devices);

                    // The originator holds the platform permission to generate reports as a user of its own, which
                    // the reporting service and the stores check without the directory.
                    CSRoleBasedAccess rbac = configuration.GetRoleBasedAccessForTenant(Tenant);
                    var role = new Role("Reports " + suffix, string.Empty, Guid.NewGuid().ToString(), RoleType.Platform,
                        new List<Permission> { new PlatformPermission { Guid = Guid.NewGuid().ToString(), PermissionType = PlatformPermissionType.GenerateReports } });
                    rbac.AddRole(role);
                    rbac.AddRoleAssignment(Originator, ADObjectType.User, role.Guid, CSRoleBasedAccess.PLATFORM_ROLE_DUMMY_GROUP_GUID);
                    configuration.SetRoleBasedAccessForTenant(Tenant, rbac);
                }
                finally
                {
                    configuration.UnInit();
                }

                // A new device is migrated (and saved again) on the next read after a start; done here, where no
                // subscriber is told of it, as the host's read would.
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

                // The tests read the tenant's reporting store on the same database as the host.
                database.Cache(Tenant);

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
                if (!started.Wait(TimeSpan.FromSeconds(90)) || !started.Result)
                {
                    throw new InvalidOperationException("the host did not start");
                }

                Task.Run(() => host.StandardOutput.ReadToEnd());
                WCFEnvironment.ClientSettingsPath = settings;
                ReportingSettings.ReportBaseRepositoryUri = Path.Combine(Folder, "Reports");
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// The host's folder (a copy), with its settings in Settings and the report files in Reports.
        /// </summary>
        public string Folder { get; }

        /// <summary>
        /// The user the reports are generated for.
        /// </summary>
        public string Originator { get; }

        /// <summary>
        /// The group added for these tests, and its device.
        /// </summary>
        public string GroupGuid { get; }

        public string DeviceName { get; }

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

            foreach (string dir in Directory.GetDirectories(from).Where(d => Path.GetFileName(d) != "Reports"))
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

    [CollectionDefinition(ReportingHost.Collection)]
    public class ReportingHostCollection : ICollectionFixture<ReportingHost>
    {
    }
}
