namespace Directory.Tests
{
    using System;
    using System.IO;
    using System.ServiceModel;
    using System.Xml.Serialization;

    using LANDETRO.SEP.Core.Authentication.Base;
    using LANDETRO.SEP.Core.DirectoryManagement;
    using LANDETRO.SEP.Provisioning;
    using LANDETRO.SEP.WCF.Authentication;
    using LANDETRO.SEP.WCF.Base.Elements;
    using Xunit;

    using ProvisioningData = LANDETRO.SEP.Provisioning.Base.Provisioning;
    using Tenant = LANDETRO.SEP.Provisioning.Base.Tenant;

    public class SignInTests
    {
        private const string Tenant = "Signin";
        private const string JohnDoe = "cn=John Doe,ou=Users," + Directory.NamingContext;

        /// <summary>
        /// Forms sign-in as the authentication manager makes it: the tenant's forms authentication
        /// asks the directory management service, which finds the tenant's directory through the
        /// provisioning service and binds to it with the credentials. The right password passes, a
        /// wrong one is refused.
        /// </summary>
        [Fact]
        public void RightPasswordSignsInAndWrongOneIsRefused()
        {
            var tenants = new ProvisioningData();
            tenants.Tenants.Add(new Tenant(Tenant, "Sign-in tenant", Directory.LdapUrl));
            using (var file = new StreamWriter("Tenants.xml"))
            {
                new XmlSerializer(typeof(ProvisioningData)).Serialize(file, tenants);
            }

            try
            {
                using (new Services(typeof(XmlProvisioningBackend), typeof(DirectoryManagement)))
                {
                    var forms = new FormsAuthentication(Tenant);

                    forms.Authenticate(JohnDoe, "Passw0rd!");
                    var refused = Assert.Throws<SEPWCFException>(() => forms.Authenticate(JohnDoe, "wrong"));
                    Assert.IsType<LANDETRO.SEP.Core.DirectoryManagement.Base.DirectoryManagementException>(refused.InnerException);
                }
            }
            finally
            {
                File.Delete("Tenants.xml");
            }
        }

        /// <summary>
        /// A password change needs the caller's forms identity, whose company names the tenant.
        /// </summary>
        [Fact]
        public void PasswordResetWithoutFormsIdentityIsRefused()
        {
            var service = new LANDETRO.SEP.Core.Authentication.Authentication();

            var fault = Assert.Throws<FaultException<SEPCoreAuthenticationException>>(() => service.ResetPassword("jdoe", "Passw0rd!", "N3wPassw0rd!"));

            Assert.Equal((int)SEPCoreErrorType.SEPIdentityExpected, fault.Detail.GetMessageEventLogID());
        }
    }
}
