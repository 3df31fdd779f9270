/*
 * Drives the configuration service on the MariaDB test database through its tenant-level get and
 * set calls. Each test reads one of a tenant's collections (groups, devices, policies or
 * settings), changes it in memory and writes the whole collection back. It then reads the result
 * through the service or through a second, freshly started instance. The constructor makes the
 * caller a user of the test tenant before each test. One test switches to another tenant to see
 * access refused. Groups and devices get new guids each time, so tests sharing the database don't
 * collide.
 */
using System;
using System.Linq;
using System.ServiceModel;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ConfigurationService.Base.Store;
using Xunit;

namespace ConfigurationService.Tests
{
    /// <summary>
    /// The configuration service's jobs, through ConfigurationManager on MariaDB.
    /// </summary>
    [Collection(ConfigurationServiceCollection.Name)]
    public class ConfigurationManagerTests
    {
        private const string Tenant = ConfigurationServiceFixture.Tenant;

        private readonly ConfigurationServiceFixture fixture;

        public ConfigurationManagerTests(ConfigurationServiceFixture fixture)
        {
            this.fixture = fixture;
            // Runs before each test, since xUnit builds a new class instance for every test. This
            // resets the caller after the other-tenant test has switched it.
            ConfigurationServiceFixture.AsTenantUser(Tenant);
        }

        private Group AddGroup(string name)
        {
            // A new guid under the root group, marked with EntityChanged like every object these
            // tests add or replace.
            var group = new Group(name, string.Empty, string.Empty, Guid.NewGuid().ToString(), Group.ROOT_GRP_GUID, 0) { EntityChanged = true };
            // Reads the tenant's groups, adds the new one and writes the whole collection back.
            CSGroups groups = fixture.Service.GetGroupsForTenant(Tenant);
            groups.AddGroup(group);
            fixture.Service.SetGroupsForTenant(Tenant, groups);
            return group;
        }

        private static Device NewDevice(string name, string groupGuid)
        {
            return new Device { FriendlyName = name, Guid = Guid.NewGuid().ToString(), ParentGuid = groupGuid, DeviceType = DeviceType.Workstation, EntityChanged = true };
        }

        [Fact]
        public void PostInstall_gives_the_tenant_its_default_groups_policies_and_roles()
        {
            CSGroups groups = fixture.Service.GetGroupsForTenant(Tenant);
            // The root group's display name is the tenant name followed by Network.
            Assert.Contains(groups.Groups, g => g.Guid == Group.ROOT_GRP_GUID && g.DisplayName == Tenant + " Network");
            Assert.Contains(groups.Groups, g => g.Guid == Group.UNCLASSIFIED_GRP_GUID);

            CSPolicies policies = fixture.Service.GetPoliciesForTenant(Tenant);
            Assert.NotNull(policies.FindGroupPolicyRelation(Group.ROOT_GRP_GUID, Service.AntiVirus));

            CSRoleBasedAccess rbac = fixture.Service.GetRoleBasedAccessForTenant(Tenant);
            // Sorted by name and compared whole, so an extra or a missing default role fails.
            Assert.Equal(new[] { "Full Access Manager Group", "Full Access Platform" }, rbac.Roles.Select(r => r.Name).OrderBy(n => n).ToArray());
        }

        [Fact]
        public void A_new_group_is_stored_and_read_back_after_a_restart()
        {
            Group group = AddGroup("Branch office");

            // A second instance on the same database must find the group, which shows it was
            // stored and not only held in memory. The finally block uninitialises it.
            var restarted = fixture.Start();
            try
            {
                Group stored = restarted.GetGroupsForTenant(Tenant).FindGroup(group.Guid);
                Assert.NotNull(stored);
                Assert.Equal("Branch office", stored.DisplayName);
                Assert.Equal(Group.ROOT_GRP_GUID, stored.ParentGuid);
            }
            finally
            {
                restarted.UnInit();
            }
        }

        [Fact]
        public void Devices_are_added_to_a_group_and_moved_to_another()
        {
            Group from = AddGroup("Servers A");
            Group to = AddGroup("Servers B");
            Device moving = NewDevice("srv-" + Guid.NewGuid().ToString("N").Substring(0, 8), from.Guid);
            Device staying = NewDevice("srv-" + Guid.NewGuid().ToString("N").Substring(0, 8), from.Guid);
            CSDevices devices = fixture.Service.GetDevicesForTenant(Tenant);
            devices.AddDevice(moving);
            devices.AddDevice(staying);
            fixture.Service.SetDevicesForTenant(Tenant, devices);

            // Only one of the two devices is moved, and the bulk call must report success.
            Assert.True(fixture.Service.MoveDevicesFromGroupToGroupBulk(new[] { moving.Guid }, to.Guid));

            // Both groups are checked, so the move neither copies the device nor takes the staying
            // one. The moved device's ParentGuid must follow the move.
            Assert.Equal(new[] { moving.Guid }, fixture.Service.GetDevicesGuidByGroup(to.Guid).ToArray());
            Assert.Equal(new[] { staying.Guid }, fixture.Service.GetDevicesGuidByGroup(from.Guid).ToArray());
            Assert.Equal(to.Guid, fixture.Service.GetDevicesForTenant(Tenant).FindDeviceByGuid(moving.Guid).ParentGuid);
        }

        [Fact]
        public void A_renamed_device_is_stored_once()
        {
            Device device = NewDevice("ws-" + Guid.NewGuid().ToString("N").Substring(0, 8), Group.ROOT_GRP_GUID);
            CSDevices devices = fixture.Service.GetDevicesForTenant(Tenant);
            devices.AddDevice(device);
            fixture.Service.SetDevicesForTenant(Tenant, devices);

            // A name is set once on a device object, so the renamed device comes as a new object
            // with the same guid, as a controller reports it.
            devices = fixture.Service.GetDevicesForTenant(Tenant);
            devices.Devices.Remove(devices.FindDeviceByGuid(device.Guid));
            Device renaming = NewDevice(device.FriendlyName + "-renamed", Group.ROOT_GRP_GUID);
            renaming.Guid = device.Guid;
            devices.Devices.Add(renaming);
            fixture.Service.SetDevicesForTenant(Tenant, devices);

            // After the renamed object is written back, exactly one stored device has that guid.
            Assert.Single(fixture.Service.GetDevicesForTenant(Tenant).Devices, d => d.Guid == device.Guid);
        }

        [Fact]
        public void A_database_connection_string_set_again_replaces_the_earlier_one()
        {
            fixture.Service.SetConnectionString(Tenant, DatabaseType.Reporting, "server=127.0.0.1;database=first");
            fixture.Service.SetConnectionString(Tenant, DatabaseType.Reporting, "server=127.0.0.1;database=second");

            // The second value for the same tenant and database type wins.
            Assert.Equal("server=127.0.0.1;database=second", fixture.Service.GetConnectionString(Tenant, DatabaseType.Reporting));
        }

        [Fact]
        public void A_group_policy_is_saved_and_read_back()
        {
            Group group = AddGroup("Laboratory");
            CSPolicies policies = fixture.Service.GetPoliciesForTenant(Tenant);
            var policy = new AntivirusPolicy { Name = "Lab antivirus", Guid = Guid.NewGuid().ToString() };
            // The new group is set up before the policy is added to it. The relation read back
            // must be enabled and hold the policy, matched by guid and name.
            policies.SetupPoliciesForGroup(group, false, true, Service.AntiVirus);
            policies.AddPolicy(policy, group.Guid, Service.AntiVirus);
            fixture.Service.SetPoliciesForTenant(Tenant, policies);

            GroupPolicyRelation relation = fixture.Service.FindGroupPolicyRelation(Tenant, group.Guid, Service.AntiVirus);
            Assert.NotNull(relation);
            Assert.True(relation.Enabled);
            Assert.Contains(relation.Policies, p => p.Guid == policy.Guid && p.Name == "Lab antivirus");
        }

        [Fact]
        public void The_effective_relation_of_a_disabled_inheriting_group_leaves_its_parent_enabled()
        {
            Group parent = AddGroup("Head office");
            var child = new Group("Head office desks", string.Empty, string.Empty, Guid.NewGuid().ToString(), parent.Guid, 0) { EntityChanged = true };
            CSGroups groups = fixture.Service.GetGroupsForTenant(Tenant);
            groups.AddGroup(child);
            fixture.Service.SetGroupsForTenant(Tenant, groups);
            CSPolicies policies = fixture.Service.GetPoliciesForTenant(Tenant);
            policies.SetupPoliciesForGroup(parent, false, true, Service.AntiVirus);
            policies.AddPolicy(new AntivirusPolicy { Name = "Head office antivirus", Guid = Guid.NewGuid().ToString() }, parent.Guid, Service.AntiVirus);
            // The child gets the opposite flags from its parent.
            policies.SetupPoliciesForGroup(child, true, false, Service.AntiVirus);
            fixture.Service.SetPoliciesForTenant(Tenant, policies);

            policies = fixture.Service.GetPoliciesForTenant(Tenant);
            // The child's effective relation is its parent's, yet it reports disabled. After
            // writing the collection back, the parent's stored relation must still be enabled, so
            // resolving the child did not change the parent.
            GroupPolicyRelation effective = policies.FindEffectiveGroupPolicyRelation(child.Guid, Service.AntiVirus);
            fixture.Service.SetPoliciesForTenant(Tenant, policies);

            Assert.Equal(parent.Guid, effective.Group.Guid);
            Assert.False(effective.Enabled);
            Assert.True(fixture.Service.FindGroupPolicyRelation(Tenant, parent.Guid, Service.AntiVirus).Enabled);
        }

        [Fact]
        public void The_tenant_settings_are_saved_and_read_back()
        {
            CSSettings settings = fixture.Service.GetSettingsForTenant(Tenant);
            // Both SMTP values must survive a restart, as groups do.
            settings.Settings.SmtpServerAddress = "mail.acme.test";
            settings.Settings.SmtpServerPort = 2525;
            fixture.Service.SetSettingsForTenant(Tenant, settings);

            var restarted = fixture.Start();
            try
            {
                CSSettings stored = restarted.GetSettingsForTenant(Tenant);
                Assert.Equal("mail.acme.test", stored.Settings.SmtpServerAddress);
                Assert.Equal(2525, stored.Settings.SmtpServerPort);
            }
            finally
            {
                restarted.UnInit();
            }
        }

        [Fact]
        public void A_group_that_is_its_own_parent_is_refused_and_nothing_is_stored()
        {
            string guid = Guid.NewGuid().ToString();
            CSGroups groups = fixture.Service.GetGroupsForTenant(Tenant);
            // A group whose parent guid equals its own guid.
            groups.AddGroup(new Group("Loop", string.Empty, string.Empty, guid, guid, 0) { EntityChanged = true });

            // The write faults with GroupGuidSameAsParent, and afterwards that group is not
            // stored.
            var fault = Assert.Throws<FaultException<SEPConfigurationException>>(() => fixture.Service.SetGroupsForTenant(Tenant, groups));
            Assert.Equal((int)SEPConfigurationErrorType.GroupGuidSameAsParent, fault.Detail.GetMessageEventLogID());
            Assert.Null(fixture.Service.GetGroupsForTenant(Tenant).FindGroup(guid));
        }

        [Fact]
        public void A_device_without_a_guid_is_refused()
        {
            CSDevices devices = fixture.Service.GetDevicesForTenant(Tenant);
            Device device = NewDevice("no-guid", Group.ROOT_GRP_GUID);
            // The guid is cleared after creation, and the write must fault.
            device.Guid = null;
            devices.Devices.Add(device);

            Assert.Throws<FaultException<SEPConfigurationException>>(() => fixture.Service.SetDevicesForTenant(Tenant, devices));
        }

        [Fact]
        public void A_user_of_another_tenant_is_denied()
        {
            // The caller becomes a user of another tenant, so reading this tenant's groups must
            // fault with AccessDenied.
            ConfigurationServiceFixture.AsTenantUser("Globex");

            var fault = Assert.Throws<FaultException<SEPConfigurationException>>(() => fixture.Service.GetGroupsForTenant(Tenant));
            Assert.Equal((int)SEPConfigurationErrorType.AccessDenied, fault.Detail.GetMessageEventLogID());
        }
    }
}
