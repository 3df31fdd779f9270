/*
 * Drives the published IDirectoryManagement against the shared ConfigurationService fixture's
 * tenant, calling as Authentication.System rather than as a directory user. Lists are checked with
 * Assert.Subset, so other objects in the directory do not break the test. Names resolve to object
 * GUIDs, which the membership and role calls then take. The nested step adds a uniquely named OU
 * holding a group that contains Staff, then removes it in finally.
 */
namespace Directory.Tests
{
    using System;
    using System.Linq;

    using LANDETRO.Common.Utilities;
    using LANDETRO.Common.WCF.Base;
    using LANDETRO.SEP.Core.DirectoryManagement.Base;
    using LANDETRO.SEP.WCF.Client;
    using Xunit;

    /// <summary>
    /// The published IDirectoryManagement on the tenant's directory: users and groups listed and
    /// searched, a group's members, a user's groups (nested ones too), and the administrator and
    /// super-user checks from membership.
    /// </summary>
    [Collection(ConfigurationService.Collection)]
    public class DirectoryServiceTests
    {
        /// <summary>
        /// The tenant the fixture set up on the shared directory.
        /// </summary>
        private const string Tenant = ConfigurationService.Tenant;

        [Fact]
        public void ListsUsersGroupsAndMembershipsFromTheDirectory()
        {
            using (var client = new SEPClient<IDirectoryManagement, SEPFormsInspector>(Authentication.System))
            {
                IDirectoryManagement directory = client.Client;
                // The directory's list is the superset: the four known users must be in it, and
                // extra users are allowed.
                Assert.Subset(directory.GetAllUsers(string.Empty, Tenant).Select(u => u.Username).ToHashSet(), new[] { "Ann Admin", "John Doe", "Lou Locked", "Sam Super" }.ToHashSet());
                // The search "Jo" must match exactly one user; Single throws on none or several.
                Assert.Equal("jdoe@sep.test", directory.GetAllUsers("Jo", Tenant).Single().EmailAddress);
                Assert.Subset(directory.GetAllGroups("S", Tenant).Select(g => g.Name).ToHashSet(), new[] { "SEP Administrators", "Staff", "SuperUsers" }.ToHashSet());

                // GetPerson accepts DOMAIN\name, UPN or account name; the ObjectGuid it returns is
                // the id the later calls take.
                string jdoe = directory.GetPerson("SEP\\jdoe", Tenant).ObjectGuid;
                string aadmin = directory.GetPerson("aadmin@sep.test", Tenant).ObjectGuid;
                string ssuper = directory.GetPerson("ssuper", Tenant).ObjectGuid;
                string staff = directory.GetAllGroups("Staff", Tenant).Single().ObjectGuid;
                Assert.Equal("John Doe", directory.GetUser(jdoe, Tenant).DisplayName);
                // Staff must hold exactly four users.
                Assert.Equal(4, directory.GetAllUsersInGroup(staff, Tenant).Count);

                // Both roles come from membership: aadmin is an administrator but not a super
                // user, ssuper is the reverse, and jdoe is no administrator.
                Assert.True(directory.IsAdministrator(aadmin, Tenant));
                Assert.False(directory.IsAdministrator(jdoe, Tenant));
                Assert.True(directory.IsSuperUser(ssuper, Tenant));
                Assert.False(directory.IsSuperUser(aadmin, Tenant));

                // A group that holds Staff makes its members members of it too.
                string ou = "ServiceTests" + Guid.NewGuid().ToString("N").Substring(0, 8);
                string ouPath = Directory.Path("OU=" + ou + "," + Directory.NamingContext);
                var helper = new ADHelper(Directory.LdapUrl);
                Assert.True(helper.CreateObject(ou, null, null, "organizationalUnit", null));
                try
                {
                    Assert.True(helper.CreateObject("Outer" + ou, null, ouPath, "group", null));
                    Assert.True(helper.AddMemberToGroup(Directory.Path("CN=Outer" + ou + ",OU=" + ou + "," + Directory.NamingContext), "cn=Staff,ou=Groups," + Directory.NamingContext));

                    // jdoe's groups must be exactly Staff and the new group it reaches through
                    // Staff, sorted because no order is relied on.
                    Assert.Equal(new[] { "Outer" + ou, "Staff" }, directory.GetAllGroupsForUser(jdoe, Tenant).Select(g => g.Name).OrderBy(n => n));
                }
                finally
                {
                    // Runs even when an assertion fails, so the OU does not outlive the test.
                    helper.DeleteObject(ouPath);
                }
            }
        }
    }
}
