namespace Mail.Tests
{
    using System;
    using System.Collections.Generic;
    using System.DirectoryServices;
    using System.IO;
    using System.Linq;
    using System.Security.Principal;
    using System.Threading;
    using LANDETRO.Common.WCF.Base;
    using LANDETRO.SEP.Core.ConfigurationService;
    using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
    using LANDETRO.SEP.Core.ConfigurationService.Base.RBAC;
    using LANDETRO.SEP.Core.ConfigurationService.Base.Store;
    using LANDETRO.SEP.Core.ConfigurationService.Base;
    using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
    using LANDETRO.SEP.Core.ConfigurationService.Base.Settings;
    using LANDETRO.SEP.Core.DirectoryManagement;
    using LANDETRO.SEP.Core.DirectoryManagement.Base;
    using LANDETRO.SEP.Core.NotificationServices.Base;
    using LANDETRO.SEP.Store.API;
    using LANDETRO.SEP.Provisioning;
    using LANDETRO.SEP.Provisioning.Base;
    using LANDETRO.SEP.Store.Core;
    using LANDETRO.SEP.WCF.Client;
    using global::Tests.Shared;
    using Xunit;

    /// <summary>
    /// The services the notification service works with, as the host publishes them: the
    /// configuration service and the notification store, on MariaDB (scripts/mariadb.sh; settings SEP_DB_HOST, SEP_DB_PORT,
    /// SEP_DB_USER, SEP_DB_PASSWORD), and the provisioning service that names the tenant. The tenant is set up the way the post-install does it, with one
    /// more user who manages antivirus on the device group <see cref="AntivirusGroup"/>, and the
    /// directory service on the directory stand-in (scripts/ldap.sh).
    /// </summary>
    public sealed class NotificationServices : InProcessServices
    {
        public const string Tenant = "NotifyTests";
        public const string ConfigurationDatabase = "sepnotify_cs";
        public const string StoreDatabase = "sepnotify_store";

        private const string TenantsFile = "Tenants.xml";

        public NotificationServices()
            : base("notification-tests-")
        {
            // Under Mono, aborting a kept (duplex) channel also aborts the binding's channel factory,
            // so a configuration client disposed once spoils the shared factory for the next one.
            SEPClient<IConfigurationManager, SEPFormsInspector>.DisallowChannelFactoryCache = true;
            TenantSetup.WriteVendorsTemplate(Folder);

            // The provisioning service reads the tenants from the working folder.
            TenantSetup.WriteTenants(Tenant, "Notification tests", Ldap.Url);

            string configuration = MariaDb.Create(ConfigurationDatabase);
            string store = MariaDb.Create(StoreDatabase);

            Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity("SYSTEM"), new[] { "System" });
            var setup = new ConfigurationManager();
            setup.Init(Folder);
            setup.SetPostInstall(TenantSetup.PostInstall(Tenant, "Security Admins", new List<DatabaseConfig>
            {
                new SqlConfig(DatabaseType.Configuration, configuration, false),
                new SqlConfig(DatabaseType.Notifications, store, false),
            }));

            // The mail groups are device groups of the tenant, managed by one user, whose antivirus
            // policies send alerts (for the mail group; not for the silent group) to their own
            // recipient through the SMTP server of the tenant's settings. They are set up here,
            // before the service is published: under Mono a change saved through the published
            // service fails in its callback to the subscribed clients.
            Group[] mailGroups =
            {
                new Group("Mail", string.Empty, string.Empty, MailGroup, Group.ROOT_GRP_GUID, 0) { EntityChanged = true },
                new Group("Silent", string.Empty, string.Empty, SilentGroup, Group.ROOT_GRP_GUID, 1) { EntityChanged = true },
                new Group("Staff", string.Empty, string.Empty, StaffGroup, Group.ROOT_GRP_GUID, 2) { EntityChanged = true },
                new Group("Unprotected", string.Empty, string.Empty, UnprotectedGroup, Group.ROOT_GRP_GUID, 3) { EntityChanged = true },
                new Group("Team", string.Empty, string.Empty, TeamGroup, Group.ROOT_GRP_GUID, 4) { EntityChanged = true },
            };
            CSGroups groups = setup.GetGroupsForTenant(Tenant);
            Array.ForEach(mailGroups, groups.AddGroup);
            setup.SetGroupsForTenant(Tenant, groups);

            var rbac = setup.GetRoleBasedAccessForTenant(Tenant);
            Role operations = rbac.Roles.First(role => role.RoleType == RoleType.Operations);
            rbac.AddRoleAssignment(AntivirusManager, ADObjectType.User, operations.Guid, AntivirusGroup);
            rbac.AddRoleAssignment(MailManager, ADObjectType.User, operations.Guid, MailGroup, SilentGroup, TeamGroup);

            // A new group takes the role assignments of its parent: the administrators' directory
            // group is taken off the mail groups.
            foreach (RoleAssignment assignment in rbac.RoleAssignments.Where(ra => ra.AdObjectType == ADObjectType.Group))
            {
                assignment.GroupRoleRelations.RemoveAll(relation => mailGroups.Any(group => group.Guid == relation.Group.GroupGuid));
            }

            rbac.AddRoleAssignment(ObjectGuid("cn=Staff,ou=Groups"), ADObjectType.Group, operations.Guid, StaffGroup, UnprotectedGroup);
            setup.SetRoleBasedAccessForTenant(Tenant, rbac);

            CSPolicies policies = setup.GetPoliciesForTenant(Tenant);
            foreach (Group group in mailGroups)
            {
                var policy = new AntivirusPolicy { Name = group.DisplayName, Guid = Guid.NewGuid().ToString(), EnableAlerts = group.Guid != SilentGroup, NotifyUsersWithAccess = group.Guid == StaffGroup };
                policy.AlertRecipients.Add(new Recipient("security@test.local"));
                if (group.Guid == TeamGroup)
                {
                    policy.AlertRecipients.Add(new Recipient("team@test.local"));
                }

                policies.SetupPoliciesForGroup(group, false, true, Service.AntiVirus);
                if (group.Guid != UnprotectedGroup)
                {
                    policies.AddPolicy(policy, group.Guid, Service.AntiVirus);
                }
            }

            setup.SetPoliciesForTenant(Tenant, policies);

            MailServer = new SmtpListener();
            CSSettings settings = setup.GetSettingsForTenant(Tenant);
            settings.Settings.SmtpServerAddress = "127.0.0.1";
            settings.Settings.SmtpServerPort = MailServer.Port;
            settings.Settings.SmtpEmailAddress = "notifications@test.local";
            settings.Settings.NotificationAdmins.Add(new Administrator { DisplayName = "John Doe", ObjectGuid = ObjectGuid("cn=John Doe,ou=Users"), TenantName = Tenant });
            setup.SetSettingsForTenant(Tenant, settings);
            setup.UnInit();

            Publish(ServiceSettings.Authentication("NotificationTests"), new[]
            {
                Tuple.Create(typeof(XmlProvisioningBackend), typeof(IProvisioning)),
                Tuple.Create(typeof(ConfigurationManager), typeof(IConfigurationManager)),
                Tuple.Create(typeof(NotificationStore), typeof(INotificationStore)),
                Tuple.Create(typeof(DirectoryManagement), typeof(IDirectoryManagement)),
            });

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

        /// <summary>
        /// A device group managed by the directory group Staff, whose antivirus policy mails the
        /// owners; of Staff only John Doe is a notification administrator of the tenant.
        /// </summary>
        public string StaffGroup { get; } = Guid.NewGuid().ToString();

        /// <summary>
        /// A device group managed by the directory group Staff, with an antivirus relation but no
        /// antivirus policy.
        /// </summary>
        public string UnprotectedGroup { get; } = Guid.NewGuid().ToString();

        /// <summary>
        /// A device group like the mail group, whose antivirus policy sends alerts to two recipients.
        /// </summary>
        public string TeamGroup { get; } = Guid.NewGuid().ToString();

        internal SmtpListener MailServer { get; }

        private static string ObjectGuid(string rdn)
        {
            using (var entry = new DirectoryEntry(Ldap.Url + "/" + rdn + "," + Ldap.NamingContext))
            {
                return entry.NativeGuid;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            MailServer.Dispose();
            File.Delete(TenantsFile);
        }
    }

    [CollectionDefinition("NotificationServices")]
    public class NotificationServicesCollection : ICollectionFixture<NotificationServices>
    {
    }
}
