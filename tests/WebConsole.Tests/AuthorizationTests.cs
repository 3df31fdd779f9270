/*
 * Checks where the console sends requests that are not signed in, using a Site backed by Services
 * that hosts XmlProvisioningBackend. Before the services start, the tenants are written to
 * Tenants.xml in the working directory. Tenants returns Services with a Stopped callback that
 * deletes that file, so it exists only inside the test's using block. Redirect expects a 302 and
 * reduces its Location to a path. WriteTenants is also called from the other console tests.
 */
using System;
using System.IO;
using System.Net;
using System.Xml.Serialization;
using LANDETRO.SEP.Provisioning;
using Xunit;
using ProvisioningData = LANDETRO.SEP.Provisioning.Base.Provisioning;
using Tenant = LANDETRO.SEP.Provisioning.Base.Tenant;

namespace WebConsole.Tests
{
    /// <summary>
    /// Where the console sends a request that is not signed in (AuthorizationController), served by
    /// the IIS stand-in, with the provisioning service published on 127.0.0.1.
    /// </summary>
    public class AuthorizationTests
    {
        [Fact]
        public void APageRequestedWithoutSigningInIsSentToTheSignInPageOfItsTenant()
        {
            using (var services = Tenants("sep"))
            using (var site = new Site(services))
            {
                // A path with no tenant segment goes to the root sign-in page, and a tenant path
                // goes to that tenant's sign-in page.
                Assert.Equal("/Account/Logon", Redirect(site.Send("Misc/About")));
                Assert.Equal("/Acme/Account/Logon", Redirect(site.Send("Acme/Misc/About")));
                // For an ajax request the body carries a script that navigates to the tenant's
                // sign-in page, instead of a Location for the browser to follow.
                var ajax = site.Send("Acme/Misc/About", ajax: true);
                Assert.Contains("window.location.href = '/Acme/Account/Logon'", Site.Read(ajax));

                var signIn = site.Send("Account/Logon");
                Assert.Equal(HttpStatusCode.OK, signIn.StatusCode);
                Assert.Contains("LoginUser", Site.Read(signIn));
            }
        }

        [Fact]
        public void BeforeAnyTenantExistsEveryPageGoesToTheSetup()
        {
            // With no names, the file holds an empty tenant list and a null master tenant.
            using (var services = Tenants())
            using (var site = new Site(services))
            {
                Assert.Equal("/PostInstall", Redirect(site.Send("Misc/About")));
            }
        }

        private static string Redirect(HttpWebResponse response)
        {
            using (response)
            {
                Assert.Equal(HttpStatusCode.Found, response.StatusCode);
                return new Uri(response.ResponseUri, response.Headers["Location"]).AbsolutePath;
            }
        }

        /// <summary>
        /// Publishes the provisioning service with the given tenants in its Tenants.xml.
        /// </summary>
        internal static Services Tenants(params string[] names)
        {
            WriteTenants("LDAP://127.0.0.1:1", names);
            return new Services(typeof(XmlProvisioningBackend)) { Stopped = () => File.Delete("Tenants.xml") };
        }

        internal static void WriteTenants(string ldapUrl, params string[] names)
        {
            // The first name becomes the master tenant; with no names there is none.
            var tenants = new ProvisioningData { MasterTenant = names.Length > 0 ? names[0] : null };
            foreach (string name in names)
            {
                tenants.Tenants.Add(new Tenant(name, name, ldapUrl));
            }
            // The file path is relative to the current directory and is overwritten on each call,
            // which is why the tests sharing it run one at a time.
            using (var file = new StreamWriter("Tenants.xml"))
            {
                new XmlSerializer(typeof(ProvisioningData)).Serialize(file, tenants);
            }
        }
    }
}
