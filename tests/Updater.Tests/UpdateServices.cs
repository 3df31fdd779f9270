namespace Updater.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Security.Principal;
    using System.Threading;
    using LANDETRO.Common.WCF.Base;
    using LANDETRO.SEP.Core.ConfigurationService;
    using LANDETRO.SEP.Core.ConfigurationService.Base;
    using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
    using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
    using LANDETRO.SEP.Core.ConfigurationService.Base.Store;
    using LANDETRO.SEP.Core.PEU;
    using LANDETRO.SEP.Core.PEU.API;
    using LANDETRO.SEP.Provisioning;
    using LANDETRO.SEP.Provisioning.Base;
    using LANDETRO.SEP.WCF.Client;
    using global::Tests.Shared;
    using Xunit;

    /// <summary>
    /// The services the platform-update jobs call, as the host publishes them: the provisioning
    /// service (one tenant, from Tenants.xml in the working folder), the configuration service (the
    /// tenant set up the way the post-install does it, on MariaDB through
    /// scripts/mariadb.sh; settings SEP_DB_HOST, SEP_DB_PORT, SEP_DB_USER, SEP_DB_PASSWORD) and the
    /// PEU AutoUpdate service.
    /// </summary>
    public sealed class UpdateServices : InProcessServices
    {
        public const string Tenant = "UpdaterTests";
        public const string DatabaseName = "sepupdater_cs";
        private const string TenantsFile = "Tenants.xml";

        public UpdateServices()
            : base("updater-tests-")
        {
            // Under Mono, aborting a kept (duplex) channel also aborts the binding's channel factory,
            // so a configuration client disposed once spoils the shared factory for the next one.
            SEPClient<IConfigurationManager, SEPFormsInspector>.DisallowChannelFactoryCache = true;
            TenantSetup.WriteVendorsTemplate(Folder);
            TenantSetup.WriteTenants(Tenant, "Updater tests", "LDAP://127.0.0.1:3890");

            AsSystem();
            var setup = new ConfigurationManager();
            setup.Init(Folder);
            setup.SetPostInstall(TenantSetup.PostInstall(Tenant, "Security Admins",
                new List<DatabaseConfig> { new SqlConfig(DatabaseType.Configuration, MariaDb.Create(DatabaseName), false) }));

            // The platform-update settings the check reads: new updates are told, nothing is
            // installed by itself, and the daily check is due (its time of day an hour ago).
            CSSettings settings = setup.GetSettingsForTenant(Tenant);
            settings.Settings.NotifyNewUpdatesAvailable = true;
            settings.Settings.AutoInstallUpdates = false;
            settings.Settings.NextUpdateCheckTime = CheckDue;
            setup.SetSettingsForTenant(Tenant, settings);
            setup.UnInit();

            Publish(ServiceSettings.Authentication("UpdaterTests"), new[]
            {
                Tuple.Create(typeof(XmlProvisioningBackend), typeof(IProvisioning)),
                Tuple.Create(typeof(ConfigurationManager), typeof(IConfigurationManager)),
                Tuple.Create(typeof(AutoUpdate), typeof(IAutoUpdate)),
            });
        }

        public DateTime CheckDue { get; } = DateTime.Now.AddHours(-1);

        public static void AsSystem()
        {
            Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity("SYSTEM"), new[] { "System" });
        }

        public override void Dispose()
        {
            base.Dispose();
            File.Delete(TenantsFile);
        }
    }

    [CollectionDefinition("UpdateServices")]
    public class UpdateServicesCollection : ICollectionFixture<UpdateServices>
    {
    }
}
