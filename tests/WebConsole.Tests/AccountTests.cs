using System;
using System.IO;
using System.Linq;
using System.Net;
using LANDETRO.SEP.Core.DirectoryManagement;
using LANDETRO.SEP.Provisioning;
using Xunit;

namespace WebConsole.Tests
{
    /// <summary>
    /// Sign-in through the console's AccountController: the gateway asks the authentication
    /// service, which signs the user in against the tenant's directory (the directory stand-in).
    /// </summary>
    public class AccountTests
    {
        private const string Tenant = "Web";
        private const string JohnDoe = "cn=John Doe,ou=Users," + Ldap.NamingContext;

        /// <summary>
        /// A tenant's sign-in page posts to that tenant; a wrong password shows the page again
        /// with the refusal and gives no sign-in cookie, so the console's pages still send the
        /// user to the sign-in page.
        /// </summary>
        [Fact]
        public void AWrongPasswordShowsTheSignInPageAgainWithTheRefusal()
        {
            AuthorizationTests.WriteTenants(Ldap.Url, Tenant);
            using (var services = new Services(true, typeof(XmlProvisioningBackend), typeof(DirectoryManagement), typeof(LANDETRO.SEP.Core.Authentication.Authentication)) { Stopped = () => File.Delete("Tenants.xml") })
            using (var site = new Site(services))
            {
                Assert.Contains("action=\"/Web/Account/LoginUser\"", Site.Read(site.Send(Tenant + "/Account/Logon")));

                var page = site.Send(Tenant + "/Account/LoginUser", "username=" + Uri.EscapeDataString(JohnDoe) + "&password=wrong");

                Assert.Equal(HttpStatusCode.OK, page.StatusCode);
                Assert.Contains("<p class=\"result\">Invalid</p>", Site.Read(page));
                Assert.Equal(new[] { "ASP.NET_SessionId" }, site.Cookies.GetCookies(new Uri(site.Address)).Cast<Cookie>().Select(c => c.Name));
                var about = site.Send(Tenant + "/Misc/About");
                Assert.Equal(HttpStatusCode.Found, about.StatusCode);
                Assert.Equal("/Web/Account/Logon", about.Headers["Location"]);
            }
        }
    }
}
