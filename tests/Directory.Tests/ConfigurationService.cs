namespace Directory.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Xml.Serialization;

    using LANDETRO.Common.WCF.Base;
    using LANDETRO.SEP.Core.ConfigurationService;
    using LANDETRO.SEP.Core.ConfigurationService.Base;
    using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
    using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
    using LANDETRO.SEP.Core.ConfigurationService.Base.Policy_Templates.Patch_Management;
    using LANDETRO.SEP.Core.ConfigurationService.Base.PostInstall;
    using LANDETRO.SEP.Core.ConfigurationService.Base.Store;
    using LANDETRO.SEP.Provisioning;
    using LANDETRO.SEP.WCF.Client;
    using MySql.Data.MySqlClient;

    /// <summary>
    /// The configuration service published as the host publishes it, on a MariaDB database of its
    /// own (made afresh by scripts/mariadb.sh, settings SEP_DB_HOST, SEP_DB_PORT, SEP_DB_USER,
    /// SEP_DB_PASSWORD), with one tenant set up as post-install sets it up, and the provisioning
    /// service that lists the tenant.
    /// </summary>
    public sealed class ConfigurationService : IDisposable
    {
        public const string Tenant = "Acme";

        private const string Database = "directory_tests";

        private readonly Services services;

        public ConfigurationService()
        {
            string server = string.Format("server={0};port={1};uid={2};pwd={3}", Setting("SEP_DB_HOST", "127.0.0.1"),
                Setting("SEP_DB_PORT", "3306"), Setting("SEP_DB_USER", "sep"), Setting("SEP_DB_PASSWORD", "sep"));
            try
            {
                using (var connection = new MySqlConnection(server))
                using (var command = new MySqlCommand("DROP DATABASE IF EXISTS `" + Database + "`", connection))
                {
                    connection.Open();
                    command.ExecuteNonQuery();
                }
            }
            catch (MySqlException)
            {
                // No server or no user yet: the script makes both.
            }

            RunMariaDbScript();

            // The tenant as provisioning lists it, and the patch-management policy template the
            // configuration service reads at start (no vendors).
            var tenants = new LANDETRO.SEP.Provisioning.Base.Provisioning();
            tenants.Tenants.Add(new LANDETRO.SEP.Provisioning.Base.Tenant(Tenant, "Configuration tenant", Directory.LdapUrl));
            using (var file = new StreamWriter("Tenants.xml"))
            {
                new XmlSerializer(tenants.GetType()).Serialize(file, tenants);
            }

            services = new Services(true, folder =>
            {
                using (var file = File.Create(Path.Combine(folder, "VendorsTemplate.xml")))
                {
                    new XmlSerializer(typeof(VendorsTemplate)).Serialize(file, new VendorsTemplate { Version = 1, Vendors = new List<Vendor>() });
                }
            }, typeof(XmlProvisioningBackend), typeof(ConfigurationManager));

            using (var client = new SEPClient<IConfigurationManager, SEPFormsInspector>(Authentication.System))
            {
                client.Client.SetPostInstall(new PostInstallSettings
                {
                    CompanyName = Tenant,
                    AdminGroupName = "SEP Administrators",
                    AdminGroupGuid = Guid.NewGuid().ToString(),
                    IsEmbedded = false,
                    NotificationAdmins = new List<LANDETRO.SEP.Core.ConfigurationService.Base.Settings.Administrator>(),
                    DatabaseConfigs = new List<DatabaseConfig> { new SqlConfig(DatabaseType.Configuration, server + ";database=" + Database, false) },
                });

                // The devices go in before any client of the tests registers for the service's
                // notifications: saving devices asks each registered subscriber its tenant, and
                // under Mono a subscriber's callback of this process does not answer (it times out).
                CSDevices devices = client.Client.GetDevicesForTenant(Tenant);
                devices.AddDevice(NewDevice(InstalledAgent, AgentStatus.Installed));
                devices.AddDevice(NewDevice(PendingAgent, AgentStatus.NotYetInstalled));
                client.Client.SetDevicesForTenant(Tenant, devices);
            }
        }

        /// <summary>
        /// The agent id of a device of the tenant whose agent is installed.
        /// </summary>
        public string InstalledAgent { get; } = Guid.NewGuid().ToString("N");

        /// <summary>
        /// The agent id of a device of the tenant whose agent is not installed yet.
        /// </summary>
        public string PendingAgent { get; } = Guid.NewGuid().ToString("N");

        public void Dispose()
        {
            services.Dispose();
            File.Delete("Tenants.xml");
        }

        private static Device NewDevice(string agentId, AgentStatus status)
        {
            var device = new Device
            {
                FriendlyName = "pc-" + agentId.Substring(0, 8),
                Guid = Guid.NewGuid().ToString(),
                AgentId = new Guid(agentId).ToString("B"),
                ParentGuid = Group.ROOT_GRP_GUID,
                DeviceType = DeviceType.Workstation,
                EntityChanged = true,
            };
            device.ServiceStatuses.Add(new ServiceStatus(Service.MainAgent, true, status));
            return device;
        }

        private static void RunMariaDbScript()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "scripts", "mariadb.sh")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            }

            var info = new ProcessStartInfo("bash", "scripts/mariadb.sh") { WorkingDirectory = dir, UseShellExecute = false };
            info.EnvironmentVariables["SEP_DB_NAME"] = Database;
            using (Process process = Process.Start(info))
            {
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException("scripts/mariadb.sh failed with " + process.ExitCode);
                }
            }
        }

        private static string Setting(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }
    }
}
