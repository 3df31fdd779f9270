/*
 * Checks the System.DirectoryServices behaviour the directory code relies on, straight against the
 * shared directory through Directory.LdapUrl and Directory.Path, with no published service in
 * between. The bind and missing-object tests only read. The nested-group test adds a uniquely
 * named OU holding a group that contains Staff, and deletes the OU in finally so a failed
 * assertion still removes it. Tests in this assembly run one at a time, so no other test sees that
 * OU while it exists.
 */
namespace Directory.Tests
{
    using System;
    using System.DirectoryServices;
    using System.Linq;
    using System.Security.Principal;

    using LANDETRO.Common.Utilities;
    using Xunit;

    /// <summary>
    /// What the directory code rests on: the user names a bind takes, the groups tokenGroups
    /// holds, and GUID and SID paths.
    /// </summary>
    public class DirectoryBindTests
    {
        [Fact]
        public void BindTakesEveryUserNameFormAndRefusesAWrongPassword()
        {
            // The four forms name the same user: account name, DOMAIN\name, UPN and full DN, each
            // with the same password.
            foreach (string name in new[] { "jdoe", "SEP\\jdoe", "jdoe@sep.test", "cn=John Doe,ou=Users," + Directory.NamingContext })
            {
                using (var entry = new DirectoryEntry(Directory.LdapUrl, name, "Passw0rd!", AuthenticationTypes.Secure))
                {
                    // RefreshCache forces the bind, so a refused name throws here rather than when
                    // the entry is constructed.
                    entry.RefreshCache();
                    // With no DN in the path, the entry is the naming context itself, so Name is
                    // its RDN.
                    Assert.Equal("dc=sep", entry.Name);
                }
            }

            // The wrong password must throw on bind, and ExtendedErrorMessage must carry that
            // exact server diagnostic.
            var refused = Assert.Throws<DirectoryServicesCOMException>(() => new DirectoryEntry(Directory.LdapUrl, "jdoe", "wrong").RefreshCache());
            Assert.Contains("data 52e", refused.ExtendedErrorMessage);
        }

        /// <summary>
        /// tokenGroups holds the groups the user is in directly and through a group in a group;
        /// the SID and GUID paths bind those objects.
        /// </summary>
        [Fact]
        public void TokenGroupsHoldNestedGroupsAndBindBySid()
        {
            // Eight hex characters of a new GUID keep the OU name apart from any earlier run's.
            string ou = "BindTests" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string ouPath = Directory.Path("OU=" + ou + "," + Directory.NamingContext);
            var helper = new ADHelper(Directory.LdapUrl);
            Assert.True(helper.CreateObject(ou, "bind tests", null, "organizationalUnit", null));
            // The OU is created before try, so finally only deletes something that exists.
            try
            {
                Assert.True(helper.CreateObject("Outer", "holds Staff", ouPath, "group", "Outer"));
                string outer = Directory.Path("CN=Outer,OU=" + ou + "," + Directory.NamingContext);
                // jdoe is a member of Staff, and Staff now sits in Outer, so jdoe reaches Outer
                // only through nesting.
                Assert.True(helper.AddMemberToGroup(outer, "cn=Staff,ou=Groups," + Directory.NamingContext));

                using (var user = new DirectoryEntry(Directory.Path("cn=John Doe,ou=Users," + Directory.NamingContext)))
                {
                    // tokenGroups is a constructed attribute that is returned only when named, so
                    // it is requested by name.
                    user.RefreshCache(new[] { "tokenGroups" });
                    var names = user.Properties["tokenGroups"].Cast<byte[]>().Select(sid =>
                    {
                        // The binary SID's string form in a <SID=...> path binds the group without
                        // knowing its DN.
                        using (var group = new DirectoryEntry(Directory.LdapUrl + "/<SID=" + new SecurityIdentifier(sid, 0) + ">"))
                        {
                            return group.Name;
                        }
                    });

                    // Lowering and sorting make the comparison independent of case and of
                    // tokenGroups order; exactly these two groups must come back.
                    Assert.Equal(new[] { "cn=outer", "cn=staff" }, names.Select(n => n.ToLowerInvariant()).OrderBy(n => n));
                }

                // NativeGuid gives the GUID in the form a <GUID=...> path takes, and both entries
                // must report the same Guid.
                using (var group = new DirectoryEntry(outer))
                using (var byGuid = new DirectoryEntry(Directory.LdapUrl + "/<GUID=" + group.NativeGuid + ">"))
                {
                    Assert.Equal(group.Guid, byGuid.Guid);
                    Assert.StartsWith("S-1-5-21-1000-2000-3000-", new SecurityIdentifier((byte[])group.Properties["objectSid"].Value, 0).Value);
                }
            }
            finally
            {
                // Runs even when an assertion fails, so the OU does not outlive the test.
                helper.DeleteObject(ouPath);
            }
        }

        [Fact]
        public void GuidAndSidPathsOfAMissingObjectAreNoSuchObject()
        {
            // A fresh random GUID, and a SID under the directory's prefix with a relative id this
            // test takes to be unused.
            foreach (string path in new[] { "<GUID=" + Guid.NewGuid().ToString("N") + ">", "<SID=S-1-5-21-1000-2000-3000-999999>" })
            {
                // Exists answers false for a path that names no object rather than throwing.
                Assert.False(DirectoryEntry.Exists(Directory.LdapUrl + "/" + path));
                var missing = Assert.Throws<DirectoryServicesCOMException>(() => new DirectoryEntry(Directory.LdapUrl + "/" + path).RefreshCache());
                // Binding such a path throws, with the same error code for both path forms.
                Assert.Equal(unchecked((int)0x80072030), missing.ErrorCode);
            }
        }
    }
}
