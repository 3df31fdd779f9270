namespace Directory.Tests
{
    using System;
    using System.ServiceModel;

    using LANDETRO.Common.WCF.Base;
    using LANDETRO.SEP.Base;
    using LANDETRO.SEP.Core.Authentication.Base;
    using LANDETRO.SEP.Core.DirectoryManagement.Base;
    using LANDETRO.SEP.WCF.Client;
    using LANDETRO.SEP.WCF.Authentication;
    using LANDETRO.SEP.WCF.Base.Elements;
    using Xunit;

    [Collection(ConfigurationService.Collection)]
    public class SignInTests
    {
        private const string Tenant = ConfigurationService.Tenant;

        /// <summary>
        /// Forms sign-in through the published IAuthentication, as the console makes it: a directory
        /// user signs in by account name, DOMAIN\\name or name@upn; the identity's roles follow the
        /// user's groups (the tenant's administrators group, SuperUsers); a wrong
        /// password and a locked account are refused.
        /// </summary>
        [Fact]
        public void DirectoryUsersSignInThroughThePublishedService()
        {
            foreach (string name in new[] { "jdoe", "SEP\\jdoe", "jdoe@sep.test" })
            {
                SEPFormsIdentity user = SignIn(name, "Passw0rd!");
                Assert.True(user.IsAuthenticated);
                Assert.Equal("jdoe@sep.test", user.Mail);
                Assert.False(user.IsAdministrator || user.IsSuperUser);
            }

            SEPFormsIdentity admin = SignIn("aadmin", "Passw0rd!");
            Assert.True(admin.IsAdministrator, "administrator");
            Assert.False(admin.IsSuperUser);
            SEPFormsIdentity super = SignIn("ssuper", "Passw0rd!");
            Assert.True(super.IsSuperUser, "super user");
            Assert.False(super.IsAdministrator);

            Assert.Throws<FaultException<SEPWCFException>>(() => SignIn("jdoe", "wrong"));
            Assert.Throws<FaultException<SEPWCFException>>(() => SignIn("llocked", "Passw0rd!"));
        }

        /// <summary>
        /// The directory management service refuses a wrong password and a locked account with the
        /// faults the sign-in reads.
        /// </summary>
        [Fact]
        public void WrongPasswordAndLockedAccountAreRefusedAsSuch()
        {
            var forms = new FormsAuthentication(Tenant);

            forms.Authenticate("SEP\\jdoe", "Passw0rd!");
            Assert.Equal(DirectoryManagementError.ADFailedToAuthenticateMismatch, Refusal(() => forms.Authenticate("jdoe", "wrong")));
            Assert.Equal(DirectoryManagementError.ADFailedToAuthenticateMismatch, Refusal(() => forms.Authenticate("nobody", "Passw0rd!")));
            Assert.Equal(DirectoryManagementError.ADFailedToAuthenticateLocked, Refusal(() => forms.Authenticate("llocked@sep.test", "Passw0rd!")));
        }

        private static SEPFormsIdentity SignIn(string name, string password)
        {
            using (var client = new SEPClient<IAuthentication, SEPFormsInspector>(new ClientCredentials(name, password, Tenant)))
            {
                return (SEPFormsIdentity)client.Client.Authenticate().Identity;
            }
        }

        private static DirectoryManagementError Refusal(Action signIn)
        {
            var refused = Assert.Throws<SEPWCFException>(signIn);
            return (DirectoryManagementError)((DirectoryManagementException)refused.InnerException).GetMessageEventLogID();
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
