namespace Host.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    using LANDETRO.Common.WCF.Base;
    using global::Tests.Shared;
    using Xunit;

    using static global::Tests.Shared.TestEnvironment;

    /// <summary>
    /// The built plug-in host (058_MLSvc/bin/Debug) as the README starts it, with the services it
    /// needs: MariaDB (scripts/mariadb.sh) and the directory (scripts/ldap.sh) are started when they
    /// do not answer; the host runs from a copy of its folder, each published endpoint moved to a
    /// free port of 127.0.0.1, and this process finds them in the copy's client settings file.
    /// </summary>
    public sealed class HostProcess : IDisposable
    {
        private readonly bool ldapStarted;

        private readonly System.Diagnostics.Process host;

        public HostProcess()
        {

            StartIfSilent("SEP_DB_PORT", "3306", "scripts/mariadb.sh");

            ldapStarted = StartIfSilent("SEP_LDAP_PORT", "3890", "scripts/ldap.sh");

            Folder = Path.Combine(Path.GetTempPath(), "host-tests-" + Guid.NewGuid().ToString("N"));
            string settings = HostCopy.Make(Folder);

            // The tenant that the provisioning test adds gets a configuration database, as
            // post-install gives each tenant, so the configuration service can set it up.
            string csConfig = Path.Combine(settings, "CsConfig.xml");
            XDocument tenants = XDocument.Load(csConfig);
            var tenant = new XElement(tenants.Root.Elements().First());
            tenant.Element("TenantName").Value = ProvisionedTenant;
            tenants.Root.Add(tenant);
            tenants.Save(csConfig);

            host = HostCopy.Start(Folder, TimeSpan.FromSeconds(60));
            WCFEnvironment.ClientSettingsPath = settings;
        }

        /// <summary>
        /// A tenant that the host's configuration service knows and the directory does not hold.
        /// </summary>
        public const string ProvisionedTenant = "HostTests";

        /// <summary>
        /// The stores' database, as the host's Settings/CsConfig.xml names it.
        /// </summary>
        public static string ConnectionString
        {
            get
            {
                return string.Format("server=127.0.0.1;port={0};database={1};uid={2};pwd={3}", Setting("SEP_DB_PORT", "3306"),
                    Setting("SEP_DB_NAME", "dbo"), Setting("SEP_DB_USER", "sep"), Setting("SEP_DB_PASSWORD", "sep"));
            }
        }

        /// <summary>
        /// The directory of the host's tenant (Settings/Tenants.xml).
        /// </summary>
        public static string LdapUrl
        {
            get { return "LDAP://127.0.0.1:" + Setting("SEP_LDAP_PORT", "3890"); }
        }

        /// <summary>
        /// The host's folder, with its settings in Settings.
        /// </summary>
        public string Folder { get; }

        public void Dispose()
        {
            HostCopy.Stop(host, Folder);

            if (ldapStarted)
            {
                Run("scripts/ldap.sh", "stop");
            }
        }

        internal static int FreePort()
        {
            return TestEnvironment.FreePort();
        }
    }

    [CollectionDefinition("Host")]
    public class HostCollection : ICollectionFixture<HostProcess>
    {
    }
}
