using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using LANDETRO.SEP.Provisioning;
using Xunit;

namespace WebConsole.Tests
{
    /// <summary>
    /// The console right after installation, before any tenant exists, served by the IIS stand-in
    /// with the provisioning and setup services published on 127.0.0.1.
    /// </summary>
    public class PostInstallTests
    {
        /// <summary>
        /// The setup page asks for a domain administrator's sign-in first (AuthorizationController),
        /// while the setup's local-database steps answer without one, from the setup service: it
        /// stops and deletes the LocalDB instance through the Windows shell (`cmd /C sqllocaldb ...`),
        /// which stands here as a script on the PATH that records its arguments. The updater's
        /// progress page opens too.
        /// </summary>
        [Fact]
        public void BeforeAnyTenantExistsTheSetupAsksForASignInAndItsDatabaseStepsAnswerWithout()
        {
            string shell = Path.Combine(Path.GetTempPath(), "postinstall-shell-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(shell);
            File.WriteAllText(Path.Combine(shell, "cmd"), "#!/bin/sh\necho \"$*\" >> \"$(dirname \"$0\")/calls\"\necho Running\n");
            Process.Start("chmod", "+x \"" + Path.Combine(shell, "cmd") + "\"").WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", shell + Path.PathSeparator + path);

            AuthorizationTests.WriteTenants("LDAP://127.0.0.1:1");
            try
            {
                using (var services = new Services(typeof(XmlProvisioningBackend), typeof(LANDETRO.SEP.Core.PostInstall.PostInstall)) { Stopped = () => File.Delete("Tenants.xml") })
                using (var site = new Site(services))
                {
                    using (var setup = site.Send("PostInstall"))
                    {
                        Assert.Equal(HttpStatusCode.Found, setup.StatusCode);
                        Assert.Equal("/Account/Logon", setup.Headers["Location"]);
                    }

                    Assert.Equal("{\"result\":true}", Site.Read(site.Send("PostInstall/DeleteLocalDb", string.Empty)));
                    Assert.Equal(new[] { "/C sqllocaldb", "/C sqllocaldb stop LANDETROAlraDex", "/C sqllocaldb delete LANDETROAlraDex" },
                        File.ReadAllLines(Path.Combine(shell, "calls")));

                    var progress = Site.Read(site.Send("AutoUpdate/Index"));
                    Assert.Contains("<h1>Progress Title</h1>", progress);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                Directory.Delete(shell, true);
            }
        }
    }
}
