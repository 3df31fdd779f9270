using System.Linq;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.UserSearcher.Base;
using LANDETRO.SEP.WCF.Client;
using Xunit;

namespace AgentFramework.Tests
{
    /// <summary>
    /// The user search through the host's published IUserSearcher, as the console asks it for a
    /// signed-in directory user: each connected controller (the stand-in agent) searches the directory.
    /// </summary>
    public class UserSearcherTests : IClassFixture<ControllerManagerHost>
    {
        public UserSearcherTests(ControllerManagerHost fx)
        {
            Assert.StartsWith("LDAP://", global::Tests.Shared.Ldap.Url);
            Assert.True(fx.Enrolled(() => fx.Manager.ConnectedConcentrators.TryGetValue(fx.TenantKey, out var controllers)
                && controllers.Any(c => c.Guid == fx.ControllerId.ToString())), "the stand-in agent did not connect" + fx.Failure);
        }

        [Fact]
        public void Signed_in_user_finds_directory_users_and_groups_by_pattern()
        {
            using (var client = new SEPClient<IUserSearcher, SEPFormsInspector>(new ClientCredentials("jdoe", "Passw0rd!", ControllerManagerHost.Tenant)))
            {
                var found = client.Client.SearchForUser("*Admin*").Result;

                Assert.Equal(new[] { "Ann Admin", "Domain Admins", "SEP Administrators" }, found.Select(u => u.Name).OrderBy(n => n));
                Assert.Equal(new[] { false, true, true }, found.OrderBy(u => u.Name).Select(u => u.IsGroup));
            }
        }
    }
}
