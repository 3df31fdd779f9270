namespace Plugins.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Security.Principal;
    using System.Threading;
    using System.Xml.Linq;
    using System.Xml.Serialization;
    using LANDETRO.Common.WCF.Base;
    using LANDETRO.SEP.Core.ConfigurationService;
    using LANDETRO.SEP.Core.ConfigurationService.Base;
    using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
    using LANDETRO.SEP.Core.ConfigurationService.Base.Policy_Templates.Patch_Management;
    using LANDETRO.SEP.Core.ConfigurationService.Base.PostInstall;
    using LANDETRO.SEP.Core.ConfigurationService.Base.Store;
    using LANDETRO.SEP.Provisioning;
    using LANDETRO.SEP.Provisioning.Base;
    using LANDETRO.SEP.Store.API;
    using LANDETRO.SEP.Store.Base;
    using LANDETRO.SEP.Store.Core;
    using LANDETRO.SEP.Store.Repo;
    using LANDETRO.SEP.WCF.Client;
    using ML.Svc;
    using MySql.Data.MySqlClient;
    using Xunit;

    using Administrator = LANDETRO.SEP.Core.ConfigurationService.Base.Settings.Administrator;
    using ProvisionedTenant = LANDETRO.SEP.Provisioning.Base.Tenant;
    using ProvisioningData = LANDETRO.SEP.Provisioning.Base.Provisioning;

    /// <summary>
    /// The services the dashboards call, as the host publishes them: the provisioning service (one
    /// tenant, from Tenants.xml in the working folder), the configuration service (the tenant set up
    /// the way the post-install does it, with its store databases) and the antivirus and patch stores,
    /// on MariaDB (scripts/mariadb.sh; settings SEP_DB_HOST, SEP_DB_PORT, SEP_DB_USER, SEP_DB_PASSWORD).
    /// </summary>
    public sealed class PluginServices : IDisposable, IServiceHost
    {
        public const string Tenant = "PluginTests";
        public const string DatabaseName = "sepplugins_tests";
        public const string ConfigurationDatabase = "sepplugins_cs";
        private const string TenantsFile = "Tenants.xml";

        private readonly WCFServicePublisher publisher = new WCFServicePublisher();

        public PluginServices()
        {
            // Under Mono, aborting a kept (duplex) channel also aborts the binding's channel factory,
            // so a configuration client disposed once spoils the shared factory for the next one.
            SEPClient<IConfigurationManager, SEPFormsInspector>.DisallowChannelFactoryCache = true;
            Folder = Path.Combine(Path.GetTempPath(), "plugin-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            var tenants = new ProvisioningData();
            tenants.Tenants.Add(new ProvisionedTenant(Tenant, "Plug-in tests", "LDAP://127.0.0.1:3890"));
            using (var file = new StreamWriter(TenantsFile))
            {
                new XmlSerializer(typeof(ProvisioningData)).Serialize(file, tenants);
            }

            string connection = Database(DatabaseName);

            string configuration = Database(ConfigurationDatabase);
            using (var file = File.Create(Path.Combine(Folder, "VendorsTemplate.xml")))
            {
                new XmlSerializer(typeof(VendorsTemplate)).Serialize(file, new VendorsTemplate { Version = 1, Vendors = new List<Vendor>() });
            }

            Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity("SYSTEM"), new[] { "System" });
            var setup = new ConfigurationManager();
            setup.Init(Folder);
            var databases = new List<DatabaseConfig> { new SqlConfig(DatabaseType.Configuration, configuration, false) };
            foreach (DatabaseType type in new[] { DatabaseType.Antivirus, DatabaseType.PatchManagement })
            {
                databases.Add(new SqlConfig(type, connection, false));
            }

            setup.SetPostInstall(new PostInstallSettings
            {
                CompanyName = Tenant,
                AdminGroupName = "Security Admins",
                AdminGroupGuid = Guid.NewGuid().ToString(),
                IsEmbedded = false,
                NotificationAdmins = new List<Administrator>(),
                DatabaseConfigs = databases,
            });
            setup.UnInit();


            var services = new XElement("WCFServices", new XElement("Authentication", new XAttribute("ApplicationName", "PluginTests"),
                new XAttribute("Manager", "LANDETRO.SEP.WCF.SEPFormsAuthenticationManager, LANDETRO.SEP.WCF"),
                new XAttribute("Authorization", "LANDETRO.SEP.WCF.SEPAuthorization, LANDETRO.SEP.WCF")));
            var clients = new XElement("WCFClientSettings");
            // The publisher stops the services in this order: the stores' configuration clients
            // unregister from the configuration service when they stop, so it stops last (an
            // unregister sent to a closed service waits out the whole send timeout).
            var published = new List<KeyValuePair<Type, Type>>
            {
                new KeyValuePair<Type, Type>(typeof(XmlProvisioningBackend), typeof(IProvisioning)),
                new KeyValuePair<Type, Type>(typeof(AntivirusStore), typeof(IAntivirusStore)),
                new KeyValuePair<Type, Type>(typeof(PatchReporting), typeof(IPatchReporting)),
                new KeyValuePair<Type, Type>(typeof(ConfigurationManager), typeof(IConfigurationManager)),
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

            // Under Mono the first use of each store EF context in a process fails in its database
            // check ("The current TransactionScope is already complete") and leaves its thread with
            // that completed scope; the next use succeeds. The first uses are made here, on a thread
            // of its own that then ends.
            var warmUp = new Thread(() =>
            {
                Try(() => Repo<IAntivirusRepo>(repo => repo.GetAntivirusEntriesForDateRange(DateTime.UtcNow, DateTime.UtcNow)));
                Try(() => Repo<IAntivirusDeviceSummaryRepo>(repo => repo.GetAllAntivirusDeviceSummary(DateTime.UtcNow, DateTime.UtcNow)));
                Try(() => Repo<IPatchInfoReportingRepo>(repo => repo.DeletePatchesInfoForDevice("none")));
                Try(() => Repo<IPatchSummaryReportingRepo>(repo => repo.GetPatchDevicesSummary()));
            });
            warmUp.Start();
            warmUp.Join();
        }

        public string Folder { get; }

        public static void Repo<T>(Action<T> use) where T : class, IBaseRepo
        {
            using (T repo = RepoFactory.GetRepoForTenant<T>(Tenant))
            {
                use(repo);
            }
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

        private static void Try(Action action)
        {
            try
            {
                action();
            }
            catch (Exception)
            {
            }
        }

        private static string Address(string name)
        {
            return string.Format("net.tcp://127.0.0.1:{0}/{1}", global::Tests.Shared.TestEnvironment.FreePort(), name);
        }

        /// <summary>
        /// Makes the database afresh through scripts/mariadb.sh (which starts the server where it is not
        /// running and loads the stores' schema) and returns its connection string.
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

    [CollectionDefinition("PluginServices")]
    public class PluginServicesCollection : ICollectionFixture<PluginServices>
    {
    }
}
