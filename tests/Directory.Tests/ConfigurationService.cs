namespace Directory.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using LANDETRO.Common.WCF.Base;
    using LANDETRO.SEP.Core.ConfigurationService;
    using LANDETRO.SEP.Core.ConfigurationService.Base;
    using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
    using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
    using LANDETRO.SEP.Core.ConfigurationService.Base.Store;
    using LANDETRO.SEP.Provisioning;
    using LANDETRO.SEP.WCF.Client;
    using global::Tests.Shared;

    /// <summary>
    /// The configuration service published as the host publishes it, on a MariaDB database of its
    /// own (made afresh by scripts/mariadb.sh, settings SEP_DB_HOST, SEP_DB_PORT, SEP_DB_USER,
    /// SEP_DB_PASSWORD), with one tenant set up as post-install sets it up, and the provisioning
    /// service that lists the tenant.
    /// </summary>
    public sealed class ConfigurationService : IDisposable
    {
        public const string Collection = "Configuration service";

        public const string Tenant = "Acme";

        private const string Database = "directory_tests";

        private readonly Services services;

        public ConfigurationService()
        {
            string connectionString = MariaDb.Create(Database);

            // The tenant as provisioning lists it, and the patch-management policy template the
            // configuration service reads at start (no vendors).
            TenantSetup.WriteTenants(Tenant, "Configuration tenant", Directory.LdapUrl);
            services = new Services(true, TenantSetup.WriteVendorsTemplate, typeof(XmlProvisioningBackend), typeof(ConfigurationManager),
                typeof(LANDETRO.SEP.Core.DirectoryManagement.DirectoryManagement), typeof(LANDETRO.SEP.Core.Authentication.Authentication));

            using (var client = new SEPClient<IConfigurationManager, SEPFormsInspector>(Authentication.System))
            {
                client.Client.SetPostInstall(TenantSetup.PostInstall(Tenant, "SEP Administrators",
                    new List<DatabaseConfig> { new SqlConfig(DatabaseType.Configuration, connectionString, false) }));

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
    }

    /// <summary>
    /// The test classes that share one configuration service (one tenant set up once).
    /// </summary>
    [Xunit.CollectionDefinition(ConfigurationService.Collection)]
    public class ConfigurationServiceCollection : Xunit.ICollectionFixture<ConfigurationService>
    {
    }
}
