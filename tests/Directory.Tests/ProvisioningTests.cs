namespace Directory.Tests
{
    using System;
    using System.Collections.Generic;
    using System.DirectoryServices;
    using System.IO;
    using System.Linq;
    using System.Security.Principal;
    using System.ServiceModel;

    using LANDETRO.SEP.Core.DirectoryManagement;
    using LANDETRO.SEP.Provisioning;
    using LANDETRO.SEP.WCF.Authentication;
    using LANDETRO.SEP.Provisioning.Base;
    using Xunit;

    public class ProvisioningTests
    {
        private const string SepOu = "OU=LANDETRO SEP," + Directory.NamingContext;
        private const string SystemOu = "OU=GFIVP_System," + SepOu;

        /// <summary>
        /// A tenant with the longest names allowed (15 and 20 characters) is stored with its
        /// directory objects: its OU, administrators group and administrator, and the super user in
        /// SuperUsers, which the tenant's administrators group holds, with the GUIDs and SIDs the domain
        /// gives; the administrator signs in with the configured password and the super user by
        /// account name; a second tenant of the same name in other letter case is refused; deleting
        /// it removes the tenant and its OU.
        /// </summary>
        [Fact]
        public void AddsListsAndDeletesATenant()
        {
            string name = "T" + Guid.NewGuid().ToString("N").Substring(0, 14);
            string superUser = "su" + Guid.NewGuid().ToString("N").Substring(0, 18);
            string tenantOu = "OU=" + name + "," + SepOu;
            File.Delete("Tenants.xml");
            var backend = new XmlProvisioningBackend();

            try
            {
                backend.AddTenant(new Tenant(name, "Test tenant", Directory.LdapUrl), superUser, "Passw0rd!", false);
            }
            catch (FaultException<SEPProvisioningException>)
            {
                // The last step asks the configuration service, which is not published here, to
                // set the tenant up; the tenant and its directory objects are stored before it.
            }

            Assert.Contains(name, backend.GetTenantNames());
            Assert.Equal(Directory.LdapUrl, backend.GetTenant(name.ToLowerInvariant()).LdapUrl);
            Assert.True(DirectoryEntry.Exists(Directory.Path("CN=Admin" + name + "," + tenantOu)));
            Assert.Contains(("CN=SuperUsers," + SystemOu).ToLowerInvariant(), Members("CN=" + name + " Administrators," + tenantOu));
            Assert.Contains(("CN=" + superUser + "," + SystemOu).ToLowerInvariant(), Members("CN=SuperUsers," + SystemOu));
            using (var admin = new DirectoryEntry(Directory.Path("CN=Admin" + name + "," + tenantOu)))
            {
                Assert.Equal(16, admin.Guid.ToByteArray().Length);
                Assert.StartsWith("S-1-5-21-1000-2000-3000-", new SecurityIdentifier((byte[])admin.Properties["objectSid"].Value, 0).Value);
            }

            // The tenant's administrator signs in with the password of the host's settings.
            using (var admin = new DirectoryEntry(Directory.LdapUrl, "Admin" + name, "Tenant!Adm1n"))
            {
                admin.RefreshCache();
            }

            // The tenant's super user signs in by account name.
            using (new Services(typeof(XmlProvisioningBackend), typeof(DirectoryManagement)))
            {
                var forms = new FormsAuthentication(name);
                forms.Authenticate(superUser, "Passw0rd!");
                Assert.Equal(32, forms.ResolveUser(superUser).ObjectGuid.Length);
            }

            var duplicate = Assert.Throws<FaultException<SEPProvisioningException>>(
                () => backend.AddTenant(new Tenant(name.ToLowerInvariant(), "Again", Directory.LdapUrl), superUser, "Passw0rd!", false));
            Assert.Equal((int)SEPProvisioningErrorType.TenantAlreadyExists, duplicate.Detail.GetMessageEventLogID());

            // A new display name keeps the handshake key the tenant's gateway is known by.
            string key = backend.GetTenant(name).HandshakeKey;
            Assert.True(backend.EditTenantDisplayName(name, "Renamed tenant"));
            Assert.Equal(key, backend.GetTenant(name).HandshakeKey);

            Assert.True(backend.DeleteTenant(name));
            Assert.DoesNotContain(name, backend.GetTenantNames());
            Assert.False(DirectoryEntry.Exists(Directory.Path(tenantOu)));
            Assert.False(backend.DeleteTenant(name));
        }

        [Theory]
        [InlineData("", "admin", SEPProvisioningErrorType.InvalidTenantName)]
        [InlineData("SixteenCharsLong", "admin", SEPProvisioningErrorType.InvalidTenantName)]
        [InlineData("Tenant", "", SEPProvisioningErrorType.InvalidSuperUserName)]
        [InlineData("Tenant", "TwentyOneCharactersXX", SEPProvisioningErrorType.InvalidSuperUserName)]
        public void AddTenantRefusesNamesOutOfBounds(string tenantName, string superUser, SEPProvisioningErrorType error)
        {
            var backend = new XmlProvisioningBackend();

            var fault = Assert.Throws<FaultException<SEPProvisioningException>>(
                () => backend.AddTenant(new Tenant(tenantName, "Test tenant", "LDAP://127.0.0.1:1"), superUser, "Passw0rd!", false));

            Assert.Equal((int)error, fault.Detail.GetMessageEventLogID());
            Assert.DoesNotContain("Tenant", backend.GetTenantNames());
        }

        [Fact]
        public void EmptyTenantNamesKeysAndTenantsAreRefused()
        {
            var backend = new XmlProvisioningBackend();

            Assert.Equal((int)SEPProvisioningErrorType.NullTenant, Fault(() => backend.AddTenant(null, "admin", "pw", false)));
            Assert.Equal((int)SEPProvisioningErrorType.InvalidTenantName, Fault(() => backend.AddTenant(string.Empty)));
            Assert.Equal((int)SEPProvisioningErrorType.InvalidTenantName, Fault(() => backend.GetTenant(string.Empty)));
            Assert.Equal((int)SEPProvisioningErrorType.InvalidTenantName, Fault(() => backend.DeleteTenant(string.Empty)));
            Assert.Equal((int)SEPProvisioningErrorType.InvalidTenantName, Fault(() => backend.EditTenantDisplayName(string.Empty, "x")));
            Assert.Equal((int)SEPProvisioningErrorType.InvalidDisplayName, Fault(() => backend.EditTenantDisplayName("Tenant", string.Empty)));
            Assert.Equal((int)SEPProvisioningErrorType.InvalidTenantKey, Fault(() => backend.GetTenantForKey(string.Empty)));
            Assert.Throws<FaultException<ArgumentException>>(() => backend.TenantExists(string.Empty));
        }

        private static int Fault(Action action)
        {
            return Assert.Throws<FaultException<SEPProvisioningException>>(action).Detail.GetMessageEventLogID();
        }

        private static List<string> Members(string groupDn)
        {
            using (var group = new DirectoryEntry(Directory.Path(groupDn)))
            {
                return group.Properties["member"].Cast<object>().Select(m => m.ToString().ToLowerInvariant()).ToList();
            }
        }
    }
}
