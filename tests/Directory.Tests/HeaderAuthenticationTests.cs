/*
 * Publishes the authentication service in process with header authentication on, and checks the
 * fault codes it returns for two bad identity headers. The forms case writes its own Tenants.xml
 * naming only the tenant Headers, publishes provisioning, directory management and authentication,
 * and signs in through SEPClient with an unknown company. It deletes that file afterwards, since
 * other tests use the same file name. The System case bypasses SEPClient: it reads the
 * authentication endpoint from the client settings file in the services folder and opens a raw
 * net.tcp channel, so it can set the System header itself.
 */
namespace Directory.Tests
{
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Xml.Linq;
    using System.Xml.Serialization;

    using LANDETRO.Common.WCF.Base;
    using LANDETRO.SEP.Core.Authentication.Base;
    using LANDETRO.SEP.Core.DirectoryManagement;
    using LANDETRO.SEP.Provisioning;
    using LANDETRO.SEP.WCF.Base.Elements;
    using LANDETRO.SEP.WCF.Client;
    using Xunit;

    using ProvisioningData = LANDETRO.SEP.Provisioning.Base.Provisioning;
    using Tenant = LANDETRO.SEP.Provisioning.Base.Tenant;

    /// <summary>
    /// Sign-in through IAuthentication as the console makes it: the forms credentials travel in the
    /// request's identity header, the authentication manager signs them in against the tenant's
    /// directory, and the authorization policy refuses the call when that failed.
    /// </summary>
    public class HeaderAuthenticationTests
    {
        /// <summary>
        /// The only tenant the written Tenants.xml holds, so NoSuchCompany is certain to be
        /// unknown.
        /// </summary>
        private const string Tenant = "Headers";
        /// <summary>
        /// A real directory user with its right password, so only the company name can cause the
        /// refusal.
        /// </summary>
        private const string JohnDoe = "cn=John Doe,ou=Users," + Directory.NamingContext;

        /// <summary>
        /// A forms header naming a company that is not provisioned is refused as such, without
        /// asking any directory.
        /// </summary>
        [Fact]
        public void FormsHeaderOfAnUnknownCompanyIsRefused()
        {
            Assert.Equal(SEPWCFErrorType.ERROR_USER_COMPANY_NAME, Refusal(new ClientCredentials(JohnDoe, "Passw0rd!", "NoSuchCompany")));
        }

        /// <summary>
        /// A System header naming another account than the service's own is refused.
        /// </summary>
        [Fact]
        public void SystemHeaderOfAnotherAccountIsRefused()
        {
            // Only authentication is published; the test calls nothing else.
            using (var services = new Services(true, typeof(LANDETRO.SEP.Core.Authentication.Authentication)))
            {
                // The client settings list each published contract with its address, and the
                // endpoint is picked by the contract's full name; Single throws if it is absent or
                // listed twice.
                string address = XDocument.Load(Path.Combine(services.Folder, WCFEnvironment.ClientSettingsFileName)).Root.Elements("Endpoint")
                    .Single(e => (string)e.Attribute("Contract") == typeof(IAuthentication).FullName).Attribute("Address").Value;
                // No transport security, so the only identity the request carries is the header
                // added below.
                var factory = new ChannelFactory<IAuthentication>(new NetTcpBinding(SecurityMode.None), address);
                IAuthentication channel = factory.CreateChannel();
                try
                {
                    // The scope makes OperationContext.Current refer to this channel, so headers
                    // added to it go out with calls made inside the scope.
                    using (new OperationContextScope((IContextChannel)channel))
                    {
                        // A System header whose value is not the service's own account.
                        OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader("System", "http://www.vendor.example", "someone-else"));
                        var fault = Assert.Throws<FaultException<SEPWCFException>>(() => channel.Authenticate());
                        // The fault detail's event log id is the error type as an int.
                        Assert.Equal((int)SEPWCFErrorType.ERROR_USER_INVALID_SYSTEM_IDENTITY, fault.Detail.GetMessageEventLogID());
                    }
                }
                finally
                {
                    ((IClientChannel)channel).Abort();
                    // Abort ends the channel and the factory at once, without the close handshake
                    // that Close would attempt.
                    factory.Abort();
                }
            }
        }

        /// <summary>
        /// Makes one Authenticate call with the given credentials and returns the error type of its
        /// fault; Assert.Throws fails the test if the call succeeds.
        /// </summary>
        private static SEPWCFErrorType Refusal(ClientCredentials credentials)
        {
            // The file is written before the services start and deleted in finally, even if
            // publishing or the assertion throws.
            WriteTenants();
            try
            {
                using (new Services(true, typeof(XmlProvisioningBackend), typeof(DirectoryManagement), typeof(LANDETRO.SEP.Core.Authentication.Authentication)))
                using (var client = new SEPClient<IAuthentication, SEPFormsInspector>(credentials))
                {
                    // The fault comes from the services' header checks, before Authenticate's own
                    // code is reached.
                    var fault = Assert.Throws<FaultException<SEPWCFException>>(() => client.Client.Authenticate());
                    return (SEPWCFErrorType)fault.Detail.GetMessageEventLogID();
                }
            }
            finally
            {
                // Removes the file so the next test starts without this tenant list.
                File.Delete("Tenants.xml");
            }
        }

        /// <summary>
        /// Serializes a Provisioning holding the single tenant Headers on the shared directory into
        /// Tenants.xml in the working directory; StreamWriter overwrites any file already there.
        /// </summary>
        private static void WriteTenants()
        {
            var tenants = new ProvisioningData();
            tenants.Tenants.Add(new Tenant(Tenant, "Header tenant", Directory.LdapUrl));
            using (var file = new StreamWriter("Tenants.xml"))
            {
                new XmlSerializer(typeof(ProvisioningData)).Serialize(file, tenants);
            }
        }
    }
}
