namespace Mail.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Security.Principal;
    using System.Threading;
    using System.Xml.Linq;
    using System.Xml.Serialization;
    using LANDETRO.Common.WCF.Base;
    using LANDETRO.SEP.Core.ConfigurationService;
    using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
    using LANDETRO.SEP.Core.ConfigurationService.Base.Policy_Templates.Patch_Management;
    using LANDETRO.SEP.Core.ConfigurationService.Base.PostInstall;
    using LANDETRO.SEP.Core.ConfigurationService.Base.RBAC;
    using LANDETRO.SEP.Core.ConfigurationService.Base.Store;
    using LANDETRO.SEP.Core.ConfigurationService.Base;
    using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
    using LANDETRO.SEP.Core.NotificationServices.Base;
    using LANDETRO.SEP.Store.API;
    using LANDETRO.SEP.Provisioning;
    using LANDETRO.SEP.Provisioning.Base;
    using LANDETRO.SEP.Store.Core;
    using LANDETRO.SEP.WCF.Client;
    using ML.Svc;
    using MySql.Data.MySqlClient;
    using Xunit;

    using Administrator = LANDETRO.SEP.Core.ConfigurationService.Base.Settings.Administrator;
    using ProvisionedTenant = LANDETRO.SEP.Provisioning.Base.Tenant;
    using ProvisioningData = LANDETRO.SEP.Provisioning.Base.Provisioning;

    /// <summary>
    /// The services the notification service works with, as the host publishes them: the
    /// configuration service and the notification store, on MariaDB (scripts/mariadb.sh; settings SEP_DB_HOST, SEP_DB_PORT,
    /// SEP_DB_USER, SEP_DB_PASSWORD), and the provisioning service that names the tenant. The tenant is set up the way the post-install does it, with one
    /// more user who manages antivirus on the device group <see cref="AntivirusGroup"/>; the directory
    /// service is named in the client settings but not running.
    /// </summary>
    public sealed class NotificationServices : IDisposable, IServiceHost
    {
        public const string Tenant = "NotifyTests";
        public const string ConfigurationDatabase = "sepnotify_cs";
        public const string StoreDatabase = "sepnotify_store";

        private const string TenantsFile = "Tenants.xml";

        private readonly WCFServicePublisher publisher = new WCFServicePublisher();

        public NotificationServices()
        {
            // Under Mono, aborting a kept (duplex) channel also aborts the binding's channel factory,
            // so a configuration client disposed once spoils the shared factory for the next one.
            SEPClient<IConfigurationManager, SEPFormsInspector>.DisallowChannelFactoryCache = true;
            Folder = Path.Combine(Path.GetTempPath(), "notification-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            using (var file = File.Create(Path.Combine(Folder, "VendorsTemplate.xml")))
            {
                new XmlSerializer(typeof(VendorsTemplate)).Serialize(file, new VendorsTemplate { Version = 1, Vendors = new List<Vendor>() });
            }

            // The provisioning service reads the tenants from the working folder.
            var tenants = new ProvisioningData();
            tenants.Tenants.Add(new ProvisionedTenant(Tenant, "Notification tests", "LDAP://127.0.0.1:3890"));
            using (var file = new StreamWriter(TenantsFile))
            {
                new XmlSerializer(typeof(ProvisioningData)).Serialize(file, tenants);
            }

            string configuration = Database(ConfigurationDatabase);
            string store = Database(StoreDatabase);

            Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity("SYSTEM"), new[] { "System" });
            var setup = new ConfigurationManager();
            setup.Init(Folder);
            setup.SetPostInstall(new PostInstallSettings
            {
                CompanyName = Tenant,
                AdminGroupName = "Security Admins",
                AdminGroupGuid = Guid.NewGuid().ToString(),
                IsEmbedded = false,
                NotificationAdmins = new List<Administrator>(),
                DatabaseConfigs = new List<DatabaseConfig>
                {
                    new SqlConfig(DatabaseType.Configuration, configuration, false),
                    new SqlConfig(DatabaseType.Notifications, store, false),
                },
            });

            // The mail groups are device groups of the tenant, managed by one user, whose antivirus
            // policies send alerts (for the mail group; not for the silent group) to their own
            // recipient through the SMTP server of the tenant's settings. They are set up here,
            // before the service is published: under Mono a change saved through the published
            // service fails in its callback to the subscribed clients.
            Group[] mailGroups =
            {
                new Group("Mail", string.Empty, string.Empty, MailGroup, Group.ROOT_GRP_GUID, 0) { EntityChanged = true },
                new Group("Silent", string.Empty, string.Empty, SilentGroup, Group.ROOT_GRP_GUID, 1) { EntityChanged = true },
            };
            CSGroups groups = setup.GetGroupsForTenant(Tenant);
            Array.ForEach(mailGroups, groups.AddGroup);
            setup.SetGroupsForTenant(Tenant, groups);

            var rbac = setup.GetRoleBasedAccessForTenant(Tenant);
            Role operations = rbac.Roles.First(role => role.RoleType == RoleType.Operations);
            rbac.AddRoleAssignment(AntivirusManager, ADObjectType.User, operations.Guid, AntivirusGroup);
            rbac.AddRoleAssignment(MailManager, ADObjectType.User, operations.Guid, MailGroup, SilentGroup);

            // A new group takes the role assignments of its parent: the administrators' directory
            // group is taken off the mail groups, so their owners don't need the directory, which
            // Mono can't ask for a group's members.
            foreach (RoleAssignment assignment in rbac.RoleAssignments.Where(ra => ra.AdObjectType == ADObjectType.Group))
            {
                assignment.GroupRoleRelations.RemoveAll(relation => mailGroups.Any(group => group.Guid == relation.Group.GroupGuid));
            }

            setup.SetRoleBasedAccessForTenant(Tenant, rbac);

            CSPolicies policies = setup.GetPoliciesForTenant(Tenant);
            foreach (Group group in mailGroups)
            {
                var policy = new AntivirusPolicy { Name = group.DisplayName, Guid = Guid.NewGuid().ToString(), EnableAlerts = group.Guid == MailGroup, NotifyUsersWithAccess = false };
                policy.AlertRecipients.Add(new Recipient("security@test.local"));
                policies.SetupPoliciesForGroup(group, false, true, Service.AntiVirus);
                policies.AddPolicy(policy, group.Guid, Service.AntiVirus);
            }

            setup.SetPoliciesForTenant(Tenant, policies);

            MailServer = new SmtpListener();
            CSSettings settings = setup.GetSettingsForTenant(Tenant);
            settings.Settings.SmtpServerAddress = "127.0.0.1";
            settings.Settings.SmtpServerPort = MailServer.Port;
            settings.Settings.SmtpEmailAddress = "notifications@test.local";
            setup.SetSettingsForTenant(Tenant, settings);
            setup.UnInit();

            var services = new XElement("WCFServices", new XElement("Authentication", new XAttribute("ApplicationName", "NotificationTests"),
                new XAttribute("Manager", "LANDETRO.SEP.WCF.SEPFormsAuthenticationManager, LANDETRO.SEP.WCF"),
                new XAttribute("Authorization", "LANDETRO.SEP.WCF.SEPAuthorization, LANDETRO.SEP.WCF")));
            var clients = new XElement("WCFClientSettings");
            var published = new Dictionary<Type, Type>
            {
                { typeof(XmlProvisioningBackend), typeof(IProvisioning) },
                { typeof(ConfigurationManager), typeof(IConfigurationManager) },
                { typeof(NotificationStore), typeof(INotificationStore) },
            };
            foreach (KeyValuePair<Type, Type> serviceContract in published)
            {
                Type service = serviceContract.Key;
                Type contract = serviceContract.Value;
                string address = Address(service.Name);
                services.Add(new XElement("Service", new XAttribute("Assembly", service.Assembly.Location), new XAttribute("Type", service.FullName),
                    new XAttribute("Contract", contract.FullName), new XAttribute("Address", address)));
                clients.Add(new XElement("Endpoint", new XAttribute("Contract", contract.FullName), new XAttribute("Address", address)));
            }

            clients.Add(new XElement("Endpoint", new XAttribute("Contract", "LANDETRO.SEP.Core.DirectoryManagement.Base.IDirectoryManagement"),
                new XAttribute("Address", Address("NotRunning"))));

            new XDocument(services).Save(Path.Combine(Folder, WCFServicePublisher.SettingsFileName));
            new XDocument(clients).Save(Path.Combine(Folder, WCFEnvironment.ClientSettingsFileName));
            WCFEnvironment.ClientSettingsPath = Folder;
            if (!publisher.Init(this) || !publisher.Start())
            {
                throw new InvalidOperationException("The services were not published");
            }

            // Under Mono the first use of the store's EF context in a process fails in its database
            // check ("The current TransactionScope is already complete") and leaves its thread with
            // that completed scope; the next use succeeds. That first use is made here, on a thread
            // of its own that then ends.
            var warmUp = new Thread(() =>
            {
                try
                {
                    new NotificationStore().GetNotificationCount(new NotificationFilter(), AntivirusManager, Tenant);
                }
                catch (Exception)
                {
                }
            });
            warmUp.Start();
            warmUp.Join();
        }

        /// <summary>
        /// A device group that exists only in the test user's role assignment, so no other owner
        /// (such as the post-install's administrators group) holds a permission on it.
        /// </summary>
        public string AntivirusGroup { get; } = Guid.NewGuid().ToString();

        public string AntivirusManager { get; } = Guid.NewGuid().ToString();

        public string MailGroup { get; } = Guid.NewGuid().ToString();

        public string SilentGroup { get; } = Guid.NewGuid().ToString();

        public string MailManager { get; } = Guid.NewGuid().ToString();

        internal SmtpListener MailServer { get; }

        public string Folder { get; }

        public void Dispose()
        {
            publisher.Stop();
            MailServer.Dispose();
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
            return string.Format("net.tcp://127.0.0.1:{0}/{1}", SmtpListener.UnusedPort(), name);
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

    [CollectionDefinition("NotificationServices")]
    public class NotificationServicesCollection : ICollectionFixture<NotificationServices>
    {
    }
}
