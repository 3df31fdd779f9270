/*
 * Drives the telemetry service both end to end and in parts. A push through a published client
 * lands in a per-tenant file, and the reporter posts an encrypted report to a local HTTP listener.
 * Incomplete pushes are refused, the report generator merges values, platform info is collected,
 * and the licensing usage scan counts a tenant's devices. Both service-level tests first write the
 * tenant list with WriteTenants and run the configuration post-install with SetUpConfiguration
 * against the shared database, and only then publish the contracts they need. Static
 * TelemetrySettings and the thread principal are assigned before the services or service objects
 * run.
 */
namespace Licensing.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Security.Principal;
    using System.ServiceModel;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Xml.Serialization;

    using LANDETRO.Common.Utilities.Cryptography.RC4;
    using LANDETRO.Common.WCF.Base;
    using LANDETRO.SEP.Core.ConfigurationService;
    using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
    using LANDETRO.SEP.Core.ConfigurationService.Base.Policy_Templates.Patch_Management;
    using LANDETRO.SEP.Core.ConfigurationService.Base.PostInstall;
    using LANDETRO.SEP.Core.ConfigurationService.Base.Store;
    using LANDETRO.SEP.Core.Telemetry;
    using LANDETRO.SEP.Core.Telemetry.Base;
    using LANDETRO.SEP.Core.Telemetry.Base.Exceptions;
    using LANDETRO.SEP.Core.Telemetry.Base.Xml;
    using LANDETRO.SEP.Provisioning;
    using LANDETRO.SEP.WCF.Client;
    using Xunit;

    /// <summary>
    /// Tests in one xUnit collection run one after another, which these need because they assign
    /// the static TelemetrySettings, swap Thread.CurrentPrincipal and share one database.
    /// </summary>
    [Collection("Licensing")]
    public class TelemetryTests
    {
        /// <summary>
        /// Two tenant names keep the push test's and the usage test's post-install setups apart in
        /// the shared database.
        /// </summary>
        private const string Tenant = "Acme";
        private const string UsageTenant = "AcmeUsage";

        // made once: EF sets up a database's tables once a process
        private static readonly Lazy<ConfigurationDatabase> Database = new Lazy<ConfigurationDatabase>(() => new ConfigurationDatabase());

        /// <summary>
        /// With the telemetry, provisioning and configuration services published (the
        /// configuration on the tests' MariaDB, tenant Acme set up by its post-install), a client's
        /// push lands in the tenant's telemetry file, and the reporter's upload, on the first run
        /// of its timer, posts the report to the call-home address (a listener on 127.0.0.1): the
        /// licence query with the report encrypted and in base64, which holds the pushed value;
        /// the tenant's file is emptied once read.
        /// </summary>
        [Fact]
        public async Task PushedTelemetryIsStoredThenUploaded()
        {
            using (var services = new Services())
            {
                // The tenant list is written first and deleted in the finally block, so a failed
                // run leaves no Tenants.xml behind in the working directory.
                string tenantsFile = WriteTenants(Tenant);
                // Post-install runs on the settings folder before Start, as Services expects of
                // files a service needs.
                SetUpConfiguration(services.Folder, Database.Value, Tenant);

                // The telemetry files go under TData in the settings folder, and the directory is
                // created up front.
                string logs = Path.Combine(services.Folder, "TData");
                Directory.CreateDirectory(logs);
                // HttpListener prefixes must end in a slash, and this one string serves both as
                // the listener prefix and as the reporter's target.
                string callHome = string.Format("http://127.0.0.1:{0}/callhome/", global::Tests.Shared.TestEnvironment.FreePort());
                TelemetrySettings.TelemetryLogsDirectory = logs;
                TelemetrySettings.CallHomeURL = callHome;
                // One resubmission attempt and a first run after 4 seconds keep the upload inside
                // the 40-second wait below. PurgeLogsOnTransmission is what empties the tenant
                // file that is checked at the end.
                TelemetrySettings.TelemetryReportResubmissionAttempts = 1;
                TelemetrySettings.PurgeLogsOnTransmission = true;
                TelemetrySettings.RunTelemetryInXSeconds = 4;

                var listener = new HttpListener();
                listener.Prefixes.Add(callHome);
                // Listening starts before the services are published, so the reporter's first post
                // finds the prefix already registered.
                listener.Start();
                try
                {
                    // The context task is taken before the services start and awaited only later;
                    // it completes with the first request to the prefix.
                    Task<HttpListenerContext> upload = listener.GetContextAsync();
                    services.Start(
                        Tuple.Create(typeof(ConfigurationManager), typeof(LANDETRO.SEP.Core.ConfigurationService.Base.IConfigurationManager)),
                        Tuple.Create(typeof(XmlProvisioningBackend), typeof(LANDETRO.SEP.Provisioning.Base.IProvisioning)),
                        Tuple.Create(typeof(Telemetry), typeof(ITelemetry)));

                    // This is a daily block whose keys split on '/'. Its one key, ManagedDevices =
                    // 12, gives the element that both the file and the report are searched for.
                    var block = new TelemetryBlock(InfoType.Daily, '/');
                    block.PropertyBag.Add("ManagedDevices", 12);
                    // The client is disposed right after its single push, so the file check below
                    // runs once the call has returned.
                    using (var client = new SEPClient<ITelemetry, SEPFormsInspector>(Authentication.None))
                    {
                        client.Client.Push(Tenant, "CS", block);
                    }

                    // The service keeps one file per tenant and module, under the logs folder, the
                    // tenant's folder and then CS.bin.
                    string file = Path.Combine(logs, Tenant, "CS.bin");
                    Assert.Contains(">12</ManagedDevices>", File.ReadAllText(file));

                    // WhenAny returns whichever task ends first. If the 40-second delay wins, no
                    // post came and the test fails instead of hanging.
                    Assert.True(await Task.WhenAny(upload, Task.Delay(TimeSpan.FromSeconds(40))) == upload, "no upload arrived");
                    HttpListenerContext context = upload.Result;
                    string body;
                    // Reading as ASCII is enough because the body is a query of key=value pairs
                    // and its report is base64.
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.ASCII))
                    {
                        body = reader.ReadToEnd();
                    }

                    // The request is completed with 200 on the reporter's side before any
                    // assertion can throw.
                    context.Response.StatusCode = 200;
                    context.Response.Close();

                    Assert.Equal("POST", context.Request.HttpMethod);
                    Assert.StartsWith("Basic ", context.Request.Headers["Authorization"]);
                    Assert.StartsWith("license=", body);
                    // The report is everything after the first &hashdata= marker, so it has to be
                    // the body's last field; for example "license=x&hashdata=QUJD" yields "QUJD"
                    // before decoding.
                    string report = Decrypt(body.Substring(body.IndexOf("&hashdata=", StringComparison.Ordinal) + "&hashdata=".Length));
                    Assert.Contains(">" + Tenant + "</TenantName>", report);
                    Assert.Contains(">12</ManagedDevices>", report);
                    // Reading the report purged the tenant file, which stays in place but is
                    // empty.
                    Assert.Equal(string.Empty, File.ReadAllText(file));
                }
                finally
                {
                    // These run even when an assertion throws, so the listener frees its port and
                    // the tenant list is removed.
                    listener.Close();
                    File.Delete(tenantsFile);
                }
            }
        }

        /// <summary>
        /// A push without tenant, without module or without data is refused with its own fault
        /// and writes nothing.
        /// </summary>
        [Fact]
        public void IncompletePushIsRefused()
        {
            // The folder name is fresh and the folder is never created. If any refused push had
            // written, the folder would exist and the final assertion would catch it.
            string logs = Path.Combine(Path.GetTempPath(), "telemetry-" + Guid.NewGuid().ToString("N"));
            TelemetrySettings.TelemetryLogsDirectory = logs;
            // The service object is called directly, without publishing, and each refusal is
            // thrown as FaultException<SEPTelemetryException>.
            var service = new Telemetry();
            var block = new TelemetryBlock(InfoType.Daily, '/');
            block.PropertyBag.Add("Groups", 1);

            // Each case leaves out one argument, and the fault's event-log ID must equal that
            // case's TelemetryErrorType value.
            Assert.Equal((int)TelemetryErrorType.TenantIdEmpty, Assert.Throws<FaultException<SEPTelemetryException>>(() => service.Push(string.Empty, "CS", block)).Detail.GetMessageEventLogID());
            Assert.Equal((int)TelemetryErrorType.ModuleIdEmpty, Assert.Throws<FaultException<SEPTelemetryException>>(() => service.Push(Tenant, null, block)).Detail.GetMessageEventLogID());
            Assert.Equal((int)TelemetryErrorType.TelemetryBlockNull, Assert.Throws<FaultException<SEPTelemetryException>>(() => service.Push(Tenant, "CS", null)).Detail.GetMessageEventLogID());
            Assert.False(Directory.Exists(logs));
        }

        /// <summary>
        /// The report keeps, per tenant, the newest value of an information field and the sum of
        /// an accumulated one, and puts the platform's data outside the tenants.
        /// </summary>
        [Fact]
        public void ReportKeepsNewestInformationAndSumsAccumulatedValues()
        {
            // The folder is unique to this run and is removed with its contents in the finally
            // block.
            string logs = Path.Combine(Path.GetTempPath(), "telemetry-" + Guid.NewGuid().ToString("N"));
            try
            {
                Write(logs, Tenant, "CS", InfoType.Daily, "ManagedDevices", 3);
                // The pause keeps the two daily writes more than a second apart, so 5 is clearly
                // the newer ManagedDevices value and 3 must not appear.
                Thread.Sleep(1100);
                Write(logs, Tenant, "CS", InfoType.Daily, "ManagedDevices", 5);
                // Accumulative values are summed, so 2 + 4 gives the 6 asserted for Blocked.
                Write(logs, Tenant, "Store", InfoType.Accumulative, "AV/Blocked", 2);
                Write(logs, Tenant, "Store", InfoType.Accumulative, "AV/Blocked", 4);
                var platform = new TelemetryBlock(InfoType.Daily, '/');
                platform.PropertyBag.Add("Platform/Cores", "8");
                // The block is written under the tenant name .Platform, and its Platform/Cores key
                // ends up as a Cores element holding 8.
                LANDETRO.SEP.Core.Telemetry.FileIO.TelemetryReaderWriter.WriteTelemetry(".Platform", "PlatformInfo", logs, platform, true);

                // The constructor is given only the folder, so the report is built from the files
                // written above.
                string report = new LANDETRO.SEP.Core.Telemetry.Reporting.TelemetryReportConstructor(logs).GenerateReport().ToString();

                Assert.Contains(">5</ManagedDevices>", report);
                Assert.DoesNotContain(">3</ManagedDevices>", report);
                Assert.Contains(">6</Blocked>", report);
                Assert.Contains(">8</Cores>", report);
            }
            finally
            {
                Directory.Delete(logs, true);
            }
        }

        /// <summary>
        /// The platform block holds the processor count. The OS and CPU names come from WMI, which
        /// Mono lacks, so they are not checked here.
        /// </summary>
        [Fact]
        public void PlatformInfoIsCollected()
        {
            using (var collector = new LANDETRO.SEP.Core.Telemetry.Services.PlatformInfoCollector())
            {
                // The XML of every element AsXml yields is joined into one string, so the Cores
                // check can search all of it.
                string block = string.Concat(collector.ConstructPlatformInfo().AsXml().Select(e => e.ToString()));
                Assert.Contains(">" + Environment.ProcessorCount + "</Cores>", block);
            }
        }

        /// <summary>
        /// The console's usage scan: the licensing service counts, for each tenant the provisioning
        /// service lists, the devices the configuration service holds per service (none in a new tenant).
        /// </summary>
        [Fact]
        public void UsageScanCountsTheTenantsDevices()
        {
            using (var services = new Services())
            {
                string tenantsFile = WriteTenants(UsageTenant);
                SetUpConfiguration(services.Folder, Database.Value, UsageTenant);
                // The principal is swapped for a SYSTEM identity in the System role for the
                // licensing calls and restored in the finally block.
                IPrincipal previous = Thread.CurrentPrincipal;
                Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity("SYSTEM"), new[] { "System" });
                // It is created before the try, so the finally block can always call UnInit on it.
                var licensing = new LANDETRO.SEP.Core.Licensing.LicensingInfo();
                try
                {
                    services.Start(
                        Tuple.Create(typeof(ConfigurationManager), typeof(LANDETRO.SEP.Core.ConfigurationService.Base.IConfigurationManager)),
                        Tuple.Create(typeof(XmlProvisioningBackend), typeof(LANDETRO.SEP.Provisioning.Base.IProvisioning)));
                    // Init is pointed at the folder that holds the published services' settings
                    // and must report success.
                    Assert.True(licensing.Init(services.Folder));
                    Func<int> antivirusUsage = () => licensing.Usage.GetCurrentIfChanged(UsageTenant, LANDETRO.SEP.Core.Licensing.Base.ServiceCode.Antivirus, LANDETRO.SEP.Core.Licensing.HostType.Unknown);
                    // The value is -1 before any scan, because nothing has been recorded for the
                    // tenant yet.
                    Assert.Equal(-1, antivirusUsage());

                    ((LANDETRO.SEP.Core.Licensing.Base.ILicensingInfo)licensing).ScanUsage();
                    // SpinUntil polls for up to 60 seconds. The expected 0 is the antivirus device
                    // count of a new tenant, which holds no devices.
                    Assert.True(SpinWait.SpinUntil(() => antivirusUsage() == 0, TimeSpan.FromSeconds(60)), "no usage recorded for the tenant");
                }
                finally
                {
                    licensing.UnInit();
                    Thread.CurrentPrincipal = previous;
                    File.Delete(tenantsFile);
                }
            }
        }

        /// <summary>
        /// Writes Tenants.xml to the working directory with one tenant named by the argument; the
        /// other fields are fixed, and callers delete the returned path.
        /// </summary>
        private static string WriteTenants(string tenant)
        {
            string tenantsFile = Path.Combine(Environment.CurrentDirectory, "Tenants.xml");
            File.WriteAllText(tenantsFile,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><Provisioning><Tenants><Tenant><TenantName>" + tenant +
                "</TenantName><DisplayName>acme.test</DisplayName><LdapUrl>LDAP://127.0.0.1:3890</LdapUrl><DirectoryMode>AD</DirectoryMode><Port>0</Port></Tenant></Tenants></Provisioning>");
            return tenantsFile;
        }

        /// <summary>
        /// Writes one block with a single key and value straight through the file layer, without
        /// the service.
        /// </summary>
        private static void Write(string logs, string tenant, string module, InfoType type, string key, int value)
        {
            var block = new TelemetryBlock(type, '/');
            block.PropertyBag.Add(key, value);
            LANDETRO.SEP.Core.Telemetry.FileIO.TelemetryReaderWriter.WriteTelemetry(tenant, module, logs, block, true);
        }

        /// <summary>
        /// RC4 is its own inverse: the key stream is the cipher of as many zero bytes.
        /// </summary>
        private static string Decrypt(string base64)
        {
            // The base64 decodes to the RC4 cipher bytes.
            byte[] cipher = Convert.FromBase64String(base64);
            // Each NUL character is one byte in UTF-8, so n of them give a key stream n bytes
            // long, the same length as the cipher.
            byte[] stream = new RC4Engine("<report-encryption-key>").EncryptAsUtf8(new string('\0', cipher.Length));
            // XOR-ing each cipher byte with the key-stream byte at the same index gives back the
            // UTF-8 report text.
            return Encoding.UTF8.GetString(cipher.Select((b, i) => (byte)(b ^ stream[i])).ToArray());
        }

        /// <summary>
        /// The configuration service's files and tenant, as its post-install leaves them.
        /// </summary>
        private static void SetUpConfiguration(string folder, ConfigurationDatabase database, string tenant)
        {
            // The configuration service finds an empty vendors template, version 1, in its folder.
            using (var file = File.Create(Path.Combine(folder, "VendorsTemplate.xml")))
            {
                new XmlSerializer(typeof(VendorsTemplate)).Serialize(file, new VendorsTemplate { Version = 1, Vendors = new List<Vendor>() });
            }

            IPrincipal previous = Thread.CurrentPrincipal;
            // Init runs before the principal switch. The finally block restores the principal and
            // uninitializes the service even if the post-install throws.
            var service = new ConfigurationManager();
            service.Init(folder);
            try
            {
                Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity("SYSTEM"), new[] { "System" });
                // CompanyName carries the tenant name, and the one SqlConfig points the
                // configuration database at the shared test database.
                service.SetPostInstall(new PostInstallSettings
                {
                    CompanyName = tenant,
                    AdminGroupName = "Security Admins",
                    AdminGroupGuid = Guid.NewGuid().ToString(),
                    IsEmbedded = false,
                    NotificationAdmins = new List<LANDETRO.SEP.Core.ConfigurationService.Base.Settings.Administrator>(),
                    DatabaseConfigs = new List<DatabaseConfig> { new SqlConfig(DatabaseType.Configuration, database.ConnectionString, false) },
                });
            }
            finally
            {
                Thread.CurrentPrincipal = previous;
                service.UnInit();
            }
        }
    }
}
