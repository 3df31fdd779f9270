using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Principal;
using System.Threading;
using System.Xml.Serialization;
using LANDETRO.SEP.Base;
using LANDETRO.SEP.Core.ConfigurationService;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policy_Templates.Patch_Management;
using LANDETRO.SEP.Core.ConfigurationService.Base.PostInstall;
using LANDETRO.SEP.Core.ConfigurationService.Base.Store;

namespace ConfigurationService.Tests
{
    /// <summary>
    /// The tests that share the configuration service and its database run one after another.
    /// </summary>
    [Xunit.CollectionDefinition(Name)]
    public class ConfigurationServiceCollection : Xunit.ICollectionFixture<ConfigurationServiceFixture>
    {
        public const string Name = "Configuration service";
    }

    /// <summary>
    /// A configuration service on the tests' database, with one tenant set up the way the
    /// post-install does it (SetPostInstall). Start() gives a new service on the same configuration
    /// folder, as after a restart.
    /// </summary>
    public class ConfigurationServiceFixture : IDisposable
    {
        public const string Tenant = "Acme";

        public ConfigurationServiceFixture()
            : this(ConfigurationDatabase.Name, Tenant)
        {
        }

        internal ConfigurationServiceFixture(string database, string tenant)
        {
            Database = new ConfigurationDatabase(database);
            ConfigDir = Path.Combine(Path.GetTempPath(), "cs-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(ConfigDir);

            // The patch-management policy template the service reads at start (no vendors: the
            // default policies are already at its version).
            using (var file = File.Create(Path.Combine(ConfigDir, "VendorsTemplate.xml")))
            {
                new XmlSerializer(typeof(VendorsTemplate)).Serialize(file, new VendorsTemplate { Version = 1, Vendors = new List<Vendor>() });
            }

            Service = Start();
            AsSystem();
            Service.SetPostInstall(new PostInstallSettings
            {
                CompanyName = tenant,
                AdminGroupName = "Security Admins",
                AdminGroupGuid = Guid.NewGuid().ToString(),
                IsEmbedded = false,
                NotificationAdmins = new List<LANDETRO.SEP.Core.ConfigurationService.Base.Settings.Administrator>(),
                DatabaseConfigs = new List<DatabaseConfig> { new SqlConfig(DatabaseType.Configuration, Database.ConnectionString, false) },
            });
        }

        public ConfigurationDatabase Database { get; private set; }

        public string ConfigDir { get; private set; }

        public ConfigurationManager Service { get; private set; }

        public ConfigurationManager Start()
        {
            var service = new ConfigurationManager();
            service.Init(ConfigDir);
            return service;
        }

        public static void AsSystem()
        {
            Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity("SYSTEM"), new[] { "System" });
        }

        public static void AsTenantUser(string tenant)
        {
            Thread.CurrentPrincipal = new GenericPrincipal(new SEPFormsIdentity("operator", string.Empty, tenant), new string[0]);
        }

        public void Dispose()
        {
            Service.UnInit();
            Directory.Delete(ConfigDir, true);
        }
    }
}
