using System;
using System.IO;
using System.Net;
using Tests.Shared;
using Xunit;
using static Tests.Shared.TestEnvironment;

namespace WebConsole.Tests
{
    /// <summary>
    /// The built plug-in host run from a copy of its folder (HostCopy), and the console served against it,
    /// signed in as the directory administrator of scripts/ldap/sep.ldif. MariaDB and the directory are
    /// started when they do not answer.
    /// </summary>
    public sealed class SignedInConsole : IDisposable
    {
        public const string Tenant = "sep";

        private readonly bool ldapStarted;

        private readonly System.Diagnostics.Process host;

        private readonly string folder = Path.Combine(Path.GetTempPath(), "webconsole-host-" + Guid.NewGuid().ToString("N"));

        public SignedInConsole()
        {
            try
            {
                StartIfSilent("SEP_DB_PORT", "3306", "scripts/mariadb.sh");
                ldapStarted = StartIfSilent("SEP_LDAP_PORT", "3890", "scripts/ldap.sh");
                Settings = HostCopy.Make(folder);
                host = HostCopy.Start(folder, TimeSpan.FromSeconds(180));
                Site = new Site(Settings);
                using (var signIn = Site.Send(Tenant + "/Account/LoginUser", "UserName=aadmin&Password=Passw0rd!"))
                {
                    Assert.Equal(HttpStatusCode.Found, signIn.StatusCode);
                }
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        internal Site Site { get; }

        /// <summary>
        /// The host copy's settings folder, with the client settings of its published services.
        /// </summary>
        public string Settings { get; }

        public void Dispose()
        {
            Site?.Dispose();
            HostCopy.Stop(host, folder);
            if (ldapStarted)
            {
                Run("scripts/ldap.sh", "stop");
            }
        }
    }

    [CollectionDefinition(Name)]
    public class SignedInConsoleCollection : ICollectionFixture<SignedInConsole>
    {
        public const string Name = "Signed-in console";
    }

    /// <summary>
    /// The console's pages and JSON actions past sign-in, answered from the host's services.
    /// </summary>
    [Collection(SignedInConsoleCollection.Name)]
    public class SignedInConsoleTests
    {
        private readonly SignedInConsole console;

        public SignedInConsoleTests(SignedInConsole console)
        {
            this.console = console;
        }

        [Fact]
        public void TheTenantChoiceOfAnAdministratorWhoIsNoSuperUserListsItsOneTenant()
        {
            Assert.Contains("<li><a href=\"/sep\">sep</a></li>", Site.Read(console.Site.Send(SignedInConsole.Tenant + "/Account/ChooseTenant")));
        }

        /// <summary>
        /// A directory user who is neither administrator nor super user is not signed in and is sent from the
        /// administrators' pages to the sign-in page.
        /// </summary>
        [Fact]
        public void APlainDirectoryUserIsRefusedTheAdministratorsPages()
        {
            using (var site = new Site(console.Settings))
            {
                Assert.Contains("<p class=\"result\">Invalid</p>", Site.Read(site.Send(SignedInConsole.Tenant + "/Account/LoginUser", "UserName=jdoe&Password=Passw0rd!")));
                foreach (string page in new[] { "/Groups/Index", "/Settings/RolesPermissions" })
                {
                    using (var refused = site.Send(SignedInConsole.Tenant + page))
                    {
                        Assert.Equal(HttpStatusCode.Found, refused.StatusCode);
                        Assert.Equal("/sep/Account/Logon", new Uri(refused.ResponseUri, refused.Headers["Location"]).AbsolutePath);
                    }
                }
            }
        }
    }
}
