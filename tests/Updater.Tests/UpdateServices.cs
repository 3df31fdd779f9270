namespace Updater.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Security.Principal;
    using System.Threading;
    using System.Xml.Linq;
    using System.Xml.Serialization;
    using LANDETRO.Common.WCF.Base;
    using LANDETRO.SEP.Core.ConfigurationService;
    using LANDETRO.SEP.Core.ConfigurationService.Base;
    using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
    using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
    using LANDETRO.SEP.Core.ConfigurationService.Base.Policy_Templates.Patch_Management;
    using LANDETRO.SEP.Core.ConfigurationService.Base.PostInstall;
    using LANDETRO.SEP.Core.ConfigurationService.Base.Store;
    using LANDETRO.SEP.Core.PEU;
    using LANDETRO.SEP.Core.PEU.API;
    using LANDETRO.SEP.Provisioning;
    using LANDETRO.SEP.Provisioning.Base;
    using LANDETRO.SEP.WCF.Client;
    using ML.Svc;
    using MySql.Data.MySqlClient;
    using Xunit;

    using Administrator = LANDETRO.SEP.Core.ConfigurationService.Base.Settings.Administrator;
    using ProvisionedTenant = LANDETRO.SEP.Provisioning.Base.Tenant;
    using ProvisioningData = LANDETRO.SEP.Provisioning.Base.Provisioning;

    /// <summary>
    /// The services the platform-update jobs call, as the host publishes them: the provisioning
    /// service (one tenant, from Tenants.xml in the working folder), the configuration service (the
    /// tenant set up the way the post-install does it, on MariaDB through
    /// scripts/mariadb.sh; settings SEP_DB_HOST, SEP_DB_PORT, SEP_DB_USER, SEP_DB_PASSWORD) and the
    /// PEU AutoUpdate service.
    /// </summary>
    public sealed class UpdateServices : IDisposable, IServiceHost
    {
        public const string Tenant = "UpdaterTests";
        public const string DatabaseName = "sepupdater_cs";
        private const string TenantsFile = "Tenants.xml";

        private readonly WCFServicePublisher publisher = new WCFServicePublisher();

        public UpdateServices()
        {
            // Under Mono, aborting a kept (duplex) channel also aborts the binding's channel factory,
            // so a configuration client disposed once spoils the shared factory for the next one.
            SEPClient<IConfigurationManager, SEPFormsInspector>.DisallowChannelFactoryCache = true;
            Folder = Path.Combine(Path.GetTempPath(), "updater-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            using (var file = File.Create(Path.Combine(Folder, "VendorsTemplate.xml")))
            {
                new XmlSerializer(typeof(VendorsTemplate)).Serialize(file, new VendorsTemplate { Version = 1, Vendors = new List<Vendor>() });
            }

            var tenants = new ProvisioningData();
            tenants.Tenants.Add(new ProvisionedTenant(Tenant, "Updater tests", "LDAP://127.0.0.1:3890"));
            using (var file = new StreamWriter(TenantsFile))
            {
                new XmlSerializer(typeof(ProvisioningData)).Serialize(file, tenants);
            }

            AsSystem();
            var setup = new ConfigurationManager();
            setup.Init(Folder);
            setup.SetPostInstall(new PostInstallSettings
            {
                CompanyName = Tenant,
                AdminGroupName = "Security Admins",
                AdminGroupGuid = Guid.NewGuid().ToString(),
                IsEmbedded = false,
                NotificationAdmins = new List<Administrator>(),
                DatabaseConfigs = new List<DatabaseConfig> { new SqlConfig(DatabaseType.Configuration, Database(DatabaseName), false) },
            });

            // The platform-update settings the check reads: new updates are told, nothing is
            // installed by itself, and the daily check is due (its time of day an hour ago).
            CSSettings settings = setup.GetSettingsForTenant(Tenant);
            settings.Settings.NotifyNewUpdatesAvailable = true;
            settings.Settings.AutoInstallUpdates = false;
            settings.Settings.NextUpdateCheckTime = CheckDue;
            setup.SetSettingsForTenant(Tenant, settings);
            setup.UnInit();

            var services = new XElement("WCFServices", new XElement("Authentication", new XAttribute("ApplicationName", "UpdaterTests"),
                new XAttribute("Manager", "LANDETRO.SEP.WCF.SEPFormsAuthenticationManager, LANDETRO.SEP.WCF"),
                new XAttribute("Authorization", "LANDETRO.SEP.WCF.SEPAuthorization, LANDETRO.SEP.WCF")));
            var clients = new XElement("WCFClientSettings");
            var published = new Dictionary<Type, Type>
            {
                { typeof(XmlProvisioningBackend), typeof(IProvisioning) },
                { typeof(ConfigurationManager), typeof(IConfigurationManager) },
                { typeof(AutoUpdate), typeof(IAutoUpdate) },
            };
            foreach (KeyValuePair<Type, Type> serviceContract in published)
            {
                string address = Address(serviceContract.Key.Name);
                services.Add(new XElement("Service", new XAttribute("Assembly", serviceContract.Key.Assembly.Location),
                    new XAttribute("Type", serviceContract.Key.FullName), new XAttribute("Contract", serviceContract.Value.FullName),
                    new XAttribute("Address", address)));
                clients.Add(new XElement("Endpoint", new XAttribute("Contract", serviceContract.Value.FullName), new XAttribute("Address", address)));
            }

            new XDocument(services).Save(Path.Combine(Folder, WCFServicePublisher.SettingsFileName));
            new XDocument(clients).Save(Path.Combine(Folder, WCFEnvironment.ClientSettingsFileName));
            WCFEnvironment.ClientSettingsPath = Folder;
            if (!publisher.Init(this) || !publisher.Start())
            {
                throw new InvalidOperationException("The services were not published");
            }
        }

        public string Folder { get; }

        public DateTime CheckDue { get; } = DateTime.Now.AddHours(-1);

        public static void AsSystem()
        {
            Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity("SYSTEM"), new[] { "System" });
        }

        public void Dispose()
        {
            publisher.Stop();
            Directory.Delete(Folder, true);
            File.Delete(TenantsFile);
        }

        public void LogEvent(string message, int eventId)
        {
        }

        public void LogWarning(string message, int eventId)
        {
        }

        public void LogError(string message, int eventId)
        {
        }

        public void LogException(IServicePlugin plugin, Exception exception)
        {
        }

        public void LogException(string pluginName, Exception exception)
        {
        }

        public string GetConfigDir()
        {
            return Folder;
        }

        private static string Address(string name)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return string.Format("net.tcp://127.0.0.1:{0}/{1}", port, name);
        }

        /// <summary>
        /// Makes the database afresh through scripts/mariadb.sh (which starts the server where it is not
        /// running) and returns its connection string.
        /// </summary>
        private static string Database(string name)
        {
            string server = string.Format("server={0};port={1};uid={2};pwd={3}", Setting("SEP_DB_HOST", "127.0.0.1"),
                Setting("SEP_DB_PORT", "3306"), Setting("SEP_DB_USER", "sep"), Setting("SEP_DB_PASSWORD", "sep"));
            try
            {
                using (var connection = new MySqlConnection(server))
                using (var command = connection.CreateCommand())
                {
                    connection.Open();
                    command.CommandText = "DROP DATABASE IF EXISTS `" + name + "`";
                    command.ExecuteNonQuery();
                }
            }
            catch (MySqlException)
            {
                // No server or no user yet: the script makes both.
            }

            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (dir != null && !File.Exists(Path.Combine(dir, "scripts", "mariadb.sh")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }

            Assert.True(dir != null, "scripts/mariadb.sh not found above the test folder");
            var start = new ProcessStartInfo("bash", "\"" + Path.Combine(dir, "scripts", "mariadb.sh") + "\"") { UseShellExecute = false };
            start.EnvironmentVariables["SEP_DB_NAME"] = name;
            using (var script = Process.Start(start))
            {
                script.WaitForExit();
                Assert.True(script.ExitCode == 0, "scripts/mariadb.sh failed");
            }

            return server + ";database=" + name;
        }

        private static string Setting(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }
    }

    [CollectionDefinition("UpdateServices")]
    public class UpdateServicesCollection : ICollectionFixture<UpdateServices>
    {
    }
}
