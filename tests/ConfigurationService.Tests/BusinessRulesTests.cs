/*
 * Calls the configuration service's business classes directly, against either a connection string
 * that reaches no server or the shared test database. The unreachable store shows which calls turn
 * away null or empty input and how store failures surface, as a throw or as null. The database
 * cases check group children, deleting an unknown relation, and removing patch approvals on real
 * rows. Writes and the reads that check them use separate instances, so reads see what was stored.
 */
using System;
using System.Linq;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ConfigurationService.Base.RBAC;
using LANDETRO.SEP.Core.ConfigurationService.Business;
using Xunit;

namespace ConfigurationService.Tests
{
    /// <summary>
    /// Where the business layer (045) refuses or reshapes what it is given.
    /// </summary>
    [Collection(ConfigurationServiceCollection.Name)]
    public class BusinessRulesTests
    {
        /// <summary>
        /// A store that can't be reached: a call that gets to it fails.
        /// </summary>
        private const string NoStore = "server=127.0.0.1;port=1;database=none;uid=none;pwd=none;Connection Timeout=2";

        /// <summary>
        /// The collection's shared fixture. Its Database gives the connection string for the real
        /// store.
        /// </summary>
        private readonly ConfigurationServiceFixture fixture;

        public BusinessRulesTests(ConfigurationServiceFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void Missing_input_is_turned_away_before_the_store()
        {
            // Each object points at the unreachable store, with a 2-second connect timeout. The
            // void calls given null or empty input must not throw, and the lookups must return
            // null.
            using (var groups = new Groups(NoStore))
            using (var devices = new Devices(NoStore))
            using (var policies = new Policies(NoStore))
            using (var rbac = new RoleBasedAccess(NoStore))
            {
                groups.AddGroup(null);
                groups.UpdateGroup(null);
                Assert.Null(groups.FindGroup(string.Empty));
                Assert.Null(groups.GetChildGroups(null));
                devices.AddDevice(null);
                devices.RemoveDevice(null);
                Assert.Null(devices.FindDevicebyGuid(string.Empty));
                policies.DeleteRelation(null);
                Assert.Null(policies.FindPolicyByGuid(string.Empty));
                Assert.Null(policies.GetPoliciesForGroup(null, true));
                rbac.AddRole(null);
                Assert.Null(rbac.FindRoleByGuid(string.Empty));
            }
        }

        [Fact]
        public void A_failed_move_is_reported_and_a_failed_lookup_gives_null_not_an_empty_list()
        {
            using (var devices = new Devices(NoStore))
            {
                // Against the unreachable store, a move throws. A lookup by group instead returns
                // null.
                Assert.ThrowsAny<Exception>(() => devices.MoveDevicesFromGroupToGroup(new[] { Guid.NewGuid().ToString() }, Group.ROOT_GRP_GUID));
                Assert.Null(devices.GetDevicesGuidByGroup(Group.ROOT_GRP_GUID));
            }

            using (var devices = new Devices(fixture.Database.ConnectionString))
            {
                // On a reachable store, a group with no devices gives an empty list, so null
                // stands only for a failed lookup.
                Assert.Empty(devices.GetDevicesGuidByGroup(Guid.NewGuid().ToString()));
            }
        }

        [Fact]
        public void The_children_of_a_group_are_its_devices_and_its_subgroups()
        {
            string parent = Guid.NewGuid().ToString();
            // The child group and the device both name the new parent, which sits under the root
            // group.
            var child = new Group("Child", string.Empty, string.Empty, Guid.NewGuid().ToString(), parent, 0);
            var device = new Device { FriendlyName = "pc-" + Guid.NewGuid().ToString("N").Substring(0, 8), Guid = Guid.NewGuid().ToString(), ParentGuid = parent };
            using (var groups = new Groups(fixture.Database.ConnectionString))
            using (var devices = new Devices(fixture.Database.ConnectionString))
            {
                groups.AddGroup(new Group("Parent", string.Empty, string.Empty, parent, Group.ROOT_GRP_GUID, 0));
                groups.AddGroup(child);
                devices.AddDevice(device);
            }

            using (var groups = new Groups(fixture.Database.ConnectionString))
            {
                // Children mix devices and subgroups, told apart by Type. Exactly the one device
                // and the one subgroup are expected, and the child's parent must resolve back to
                // the new group.
                IGroupable[] children = groups.GetChildrenForGroup(parent);
                Assert.Equal(2, children.Length);
                Assert.Contains(children, c => c.Type == MemberType.Device && c.Guid == device.Guid);
                Assert.Contains(children, c => c.Type == MemberType.Group && c.Guid == child.Guid);
                Assert.Equal(parent, groups.GetGroupParent(child.Guid).Guid);
            }
        }

        [Fact]
        public void Deleting_a_relation_that_is_not_stored_leaves_its_policies()
        {
            string policyGuid;
            using (var policies = new Policies(fixture.Database.ConnectionString))
            {
                // Wraps an existing stored policy in a relation with a new guid, so no stored
                // relation matches it.
                Policy stored = policies.PolicyList.First();
                policyGuid = stored.Guid;
                var unknown = new GroupPolicyRelation { Guid = Guid.NewGuid().ToString(), ServiceType = stored.ServiceType };
                unknown.Policies.Add(stored);

                policies.DeleteRelation(unknown);
            }

            // A new Policies instance reads from the store, so the policy's survival is checked
            // there and not in memory.
            using (var policies = new Policies(fixture.Database.ConnectionString))
            {
                Assert.NotNull(policies.FindPolicyByGuid(policyGuid));
            }
        }

        [Fact]
        public void A_group_without_patch_approvals_has_none_to_remove()
        {
            using (var groups = new Groups(fixture.Database.ConnectionString))
            {
                // A brand-new group has no approvals, and the call must complete without throwing.
                groups.RemovePatchApprovalsForGroup(new Group("No approvals", string.Empty, string.Empty, Guid.NewGuid().ToString(), Group.ROOT_GRP_GUID, 0));
            }
        }
    }
}
