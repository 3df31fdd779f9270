using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Base;
using LANDETRO.SEP.Base.Identities;
using LANDETRO.SEP.Provisioning.Base;
using LANDETRO.SEP.WCF.Authentication;
using LANDETRO.SEP.WCF.Base.Elements;
using LANDETRO.SEP.WCF.Client;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IdentityModel.Policy;
using System.Linq;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace LANDETRO.SEP.WCF
{
    /// <summary>
    /// Main authentication manager for the WCF services
    /// </summary>
    public class SEPFormsAuthenticationManager : ServiceAuthenticationManager
    {
        #region Fields

        /// <summary>
        /// LANDETRO Namespace
        /// </summary>
        private const string LandetroNamespace = "http://www.vendor.example";

        private const string CanReauthenticateHeader = "CanReauthenticate";

        /// <summary>
        /// Category for logging
        /// </summary>
        private const string Category = "SEPFormsAuthenticationManager";

        /// <summary>
        /// Principal header name
        /// </summary>
        private const string PrincipalHeader = "Principal";

        /// <summary>
        /// Indicates yes option for certain flags
        /// </summary>
        private const string YesOption = "yes";

        /// <summary>
        /// Indicates no option for certain flags
        /// </summary>
        private const string NoOption = "no";

        #endregion

        #region Properties

        /// <summary>
        /// Default guest principal for SEP
        /// </summary>
        public GenericPrincipal GuestPrincipal { get; set; }

        /// <summary>
        /// Default System principal for SEP
        /// </summary>
        public GenericPrincipal SystemPrincipal { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Constructor for the custom service authentication manager
        /// </summary>
        /// <param name="appName">The name of the application we are constructing this object for</param>
        public SEPFormsAuthenticationManager(string appName)
        {
            GuestPrincipal = new GenericPrincipal(WindowsIdentity.GetCurrent(), new string[] { appName, "Guest" });
            SystemPrincipal = new GenericPrincipal(WindowsIdentity.GetCurrent(), new string[] { appName, "System" });
        }

        /// <summary>
        /// Authenticates incoming messages using a custom validation handler
        /// </summary>
        /// <param name="authPolicy"></param>
        /// <param name="listenUri"></param>
        /// <param name="message">The message to process</param>
        /// <returns>The authorization policy collection passed in. The resulting principal is stored in the message properties.</returns>
        public override ReadOnlyCollection<IAuthorizationPolicy> Authenticate(ReadOnlyCollection<IAuthorizationPolicy> authPolicy, Uri listenUri, ref Message message)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            Logger.Info("Authenticate: >>", Category);

            if (!TryAuthBySepIdentity(message) && !TryAuthAsSystem(message) && !TryAuthAsDomainAdministrator(message))
            {
                // This means there is no authentication instructions for the system.  Apply a guest principal that indicates that the call is not authenticated.
                Logger.Info("Authenticate: Using Guest principal", Category);
                message.Properties[PrincipalHeader] = GuestPrincipal;
            }

            Logger.Info("Authenticate: <<", Category);
            return authPolicy;
        }

        /// <summary>
        /// Attempts authentication using the SEPFormsIdentity header of the message.
        /// </summary>
        private bool TryAuthBySepIdentity(Message message)
        {
            var sepIdentityHeaderIndex = message.Headers.FindHeader("SEPFormsIdentity", LandetroNamespace);
            if (sepIdentityHeaderIndex <= -1)
            {
                return false;
            }

            bool canReauthenticate = GetCanReauthenticate(message);

            var sepIdentity = message.Headers.GetHeader<LANDETRO.SEP.Base.SEPFormsIdentity>(sepIdentityHeaderIndex);
            Logger.Info(string.Format("Authenticate: Use Forms Authentication: {0}", sepIdentity.Name), Category);
            SEPFormsIdentity customIdentity = null;
            try
            {
                customIdentity = AuthBySepIdentityHeader(message, sepIdentity);
            }
            catch (Exception ex)
            {
                customIdentity = new SEPFormsIdentity(sepIdentity.Name, sepIdentity.Password, sepIdentity.CompanyName, new SEPError(SEPWCFErrorType.ERROR_USER_AUTHENTICAION_FAILED));
                Logger.Error(string.Format("Authenticate: AM Authentication failed with [{0}]", ex), Category);
            }
            finally
            {
                message.Properties[PrincipalHeader] = new SEPPrincipal(customIdentity);
                message.Properties[CanReauthenticateHeader] = canReauthenticate ? YesOption : NoOption;
                Logger.Info(string.Format("Authenticate: canReauthenticate: {0}", canReauthenticate), Category);
            }

            return true;
        }

        /// <summary>
        /// Attempts authentication using the domain administrator header of the message.
        /// </summary>
        private bool TryAuthAsDomainAdministrator(Message message)
        {
            var domainAdministratorHeaderIndex = message.Headers.FindHeader("DomainAdministrator", LandetroNamespace);
            if (domainAdministratorHeaderIndex == -1)
            {
                return false;
            }

            var domainAdministratorIdentity = message.Headers.GetHeader<SEPFormsIdentity>(domainAdministratorHeaderIndex);
            Logger.Info(string.Format("Authenticate: Domain Administrator: {0}", domainAdministratorIdentity.Name), Category);
            SEPFormsIdentity customIdentity = null;
            try
            {
                customIdentity = new SEPFormsIdentity(domainAdministratorIdentity.Name, domainAdministratorIdentity.Password, new FormsAuthentication(string.Empty));
                message.Properties[PrincipalHeader] = new SEPPrincipal(customIdentity);
            }
            catch (Exception ex)
            {
                customIdentity = new SEPFormsIdentity(null, null, null, new SEPError(SEPWCFErrorType.ERROR_USER_DOMAIN_ADMINISTRATOR_AUTHENTICATION_FAILED));
                Logger.Error(string.Format("Authenticate: Domain Administrator Authentication failed with [{0}]", ex), Category);
            }
            finally
            {
                message.Properties[PrincipalHeader] = new SEPPrincipal(customIdentity);
            }

            return true;
        }

        /// <summary>
        /// Attempts authentication using the System header of the message.
        /// </summary>
        private bool TryAuthAsSystem(Message message)
        {
            var systemHeaderIndex = message.Headers.FindHeader("System", LandetroNamespace);
            if (systemHeaderIndex == -1)
            {
                return false;
            }

            var systemCredentials = message.Headers.GetHeader<string>(systemHeaderIndex);
            Logger.Info(string.Format("Authenticate: System using identity name [{0}]", systemCredentials), Category);

            if (systemCredentials.Equals(SystemPrincipal.Identity.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                Logger.Info("Authenticate: Matched identities....using System principal", Category);
                message.Properties[PrincipalHeader] = SystemPrincipal;
            }
            else
            {
                Logger.Warn(string.Format("Authenticate: Could not match identity [{0}] with system identity [{1}]", systemCredentials, SystemPrincipal.Identity.Name), Category);
                var systemIdentity = new SEPFormsIdentity(null, null, null, new SEPError(SEPWCFErrorType.ERROR_USER_INVALID_SYSTEM_IDENTITY));
                message.Properties[PrincipalHeader] = new SEPPrincipal(systemIdentity);
            }
            return true;
        }

        /// <summary>
        /// Performs actual authentication on the identity header
        /// </summary>
        /// <param name="message">The incoming message</param>
        /// <param name="credentials">The credentials used</param>
        /// <returns></returns>
        private SEPFormsIdentity AuthBySepIdentityHeader(Message message, SEPFormsIdentity credentials)
        {
            SEPFormsIdentity returnCredentials;
            using (WCFClient<IProvisioning, SEPFormsInspector> provisioning = new WCFClient<IProvisioning, SEPFormsInspector>())
            {
                Logger.Info("Authenticate: Retrieving tenant information using guest identity", Category);

                if (string.IsNullOrEmpty(credentials.CompanyName))
                {
                    Logger.Info("Authenticate: Attempting Super User Authentication, no company provided", Category);
                    List<Tenant> tenants = provisioning.Client.GetTenants().ToList();
                    if (tenants.Count != 1)
                    {
                        returnCredentials = PerformSuperUserAuthentication(message, credentials, tenants);
                    }
                    else
                    {
                        // Only one company, attempt authentication on it since we have only one tenant, no point in trying super user authentication on one tenant
                        var requestedTenant = tenants.First();
                        Logger.Info(string.Format("Authenticate: Only one tenant found attempting authentication on [{0}]", requestedTenant.TenantName), Category);

                        var pendingCredentials = new SEPFormsIdentity(credentials.Name, credentials.Password, requestedTenant.TenantName);
                        returnCredentials = PerformNormalUserAuthentication(message, pendingCredentials, provisioning, requestedTenant);
                    }

                }
                else
                {
                    Logger.Info(string.Format("Authenticate: Attempting normal authentication against [{0}]", credentials.CompanyName), Category);

                    var tenant = provisioning.Client.GetTenant(credentials.CompanyName);
                    returnCredentials = PerformNormalUserAuthentication(message, credentials, provisioning, tenant);
                }
            }

            return returnCredentials;
        }

        /// <summary>
        /// Gets the "can reauthenticate" header
        /// </summary>
        /// <param name="message">Message to process</param>
        /// <returns>True if the header is present in the message and set to yes</returns>
        private static bool GetCanReauthenticate(Message message)
        {
            bool canReauthenticate = false;
            int canReauthenticateHeaderIndex = message.Headers.FindHeader(CanReauthenticateHeader, LandetroNamespace);
            if (canReauthenticateHeaderIndex > -1)
            {
                canReauthenticate = message.Headers.GetHeader<string>(canReauthenticateHeaderIndex).Equals(YesOption);
            }

            return canReauthenticate;
        }

        /// <summary>
        /// Performs normal user authentication
        /// </summary>
        /// <param name="message">Message to process</param>
        /// <param name="credentials">The credentials to authenticate with</param>
        /// <param name="provisioningClient">Provisioning client to use for operations</param>
        /// <param name="tenant">The tenant to authenticate against</param>
        /// <returns></returns>
        private SEPFormsIdentity PerformNormalUserAuthentication(Message message, SEPFormsIdentity credentials, WCFClient<IProvisioning, SEPFormsInspector> provisioningClient, Tenant tenant)
        {
            SEPFormsIdentity returnCredentials;
            if (tenant != null && !string.IsNullOrEmpty(tenant.TenantName))
            {
                Logger.Info("Authenticate: LDAP URL for [{0}] retrieved with value [{1}]", Category, credentials.Name, tenant.LdapUrl);
                FormsAuthentication authentication = new FormsAuthentication(tenant.TenantName);
                returnCredentials = Authenticate(credentials, authentication, message.Headers.Action, false);

                // If the user is a super user then perform super user authentication flow
                if (returnCredentials.IsSuperUser)
                {
                    List<Tenant> tenants = provisioningClient.Client.GetTenants().ToList();
                    Logger.Info("Authenticate: User found to be a super user....performing super user authentication against all tenants, count [{0}]", Category, tenants.Count.ToString());
                    tenants.Remove(tenant);
                    Logger.Info("Authenticate: Removed tenant [{0}] from list of tenants since this has already been authenticated, count [{1}]", Category, tenant.TenantName, tenants.Count.ToString());
                    if (tenants.Count != 0)
                    {
                        returnCredentials = PerformSuperUserAuthentication(message, new SEPFormsIdentity(returnCredentials, credentials.Password), tenants);
                        returnCredentials.SetActiveCompany(credentials.CompanyName);
                    }
                }
            }
            else
            {
                Logger.Warn("Authenticate: Tenant [{0}] not found for user [{1}] ", Category, credentials.CompanyName, credentials.Name);

                returnCredentials = new SEPFormsIdentity(credentials.Name, credentials.Password, credentials.CompanyName, new SEPError(SEPWCFErrorType.ERROR_USER_COMPANY_NAME));
            }
            return returnCredentials;
        }

        /// <summary>
        /// Performs super user authentication
        /// </summary>
        /// <param name="message">Message to process</param>
        /// <param name="credentials">Credentials to use in the task</param>
        /// <param name="allTenants">All tenants to perform super user authentication against</param>
        /// <returns></returns>
        private SEPFormsIdentity PerformSuperUserAuthentication(Message message, SEPFormsIdentity credentials, IEnumerable<Tenant> allTenants)
        {
            SEPFormsIdentity currentAuthenticationCreds = credentials;
            foreach (var currentTenant in allTenants)
            {
                Logger.Info("Authenticate: Attempting SU authentication against URL [{0}] for tenant name [{1}]", Category, currentTenant.LdapUrl, currentTenant.TenantName);
                var authentication = new FormsAuthentication(currentTenant.TenantName);

                // Bypass super user check and system check since ReAuthentication on client continues to invoke super user flow.
                currentAuthenticationCreds = new SEPFormsIdentity(currentAuthenticationCreds, credentials.Password);
                currentAuthenticationCreds = Authenticate(currentAuthenticationCreds, authentication, message.Headers.Action, true);
            }

            if (!currentAuthenticationCreds.IsSuperUser)
            {
                currentAuthenticationCreds = new SEPFormsIdentity(credentials.Name, credentials.Password, string.Empty, new SEPError(SEPWCFErrorType.ERROR_USER_AUTHENTICATION_COMPANY_NOT_FOUND));
            }

            return currentAuthenticationCreds;
        }

        /// <summary>
        /// Authenticates via the client
        /// </summary>
        /// <param name="credentials">The credentials to authentice with</param>
        /// <param name="adAuthentication">The AD Authenticaiton to attempt</param>
        /// <param name="actionHeader">Action header for operation being attempted</param>
        /// <param name="attemptSuperUser">Whether or not to attempt super user authentication</param>
        /// <returns></returns>
        private SEPFormsIdentity Authenticate(SEPFormsIdentity credentials, FormsAuthentication adAuthentication, string actionHeader, bool attemptSuperUser = false)
        {
            SEPFormsIdentity returnCredentials;
            try
            {
                if (attemptSuperUser)
                {
                    returnCredentials = new SEPFormsIdentity(credentials, adAuthentication);
                }
                else
                {
                    returnCredentials = new SEPFormsIdentity(credentials.Name, credentials.Password, credentials.CompanyName, adAuthentication);
                }
            }
            catch (SEPWCFException ex)
            {
                // Get the name of the action we are taking so we can allow any uninitialized contexts to be allowed for ResetPassword calls.
                string action = !string.IsNullOrEmpty(actionHeader) ? actionHeader.Substring(actionHeader.LastIndexOf('/') + 1) : string.Empty;
                bool isResetPasswordOperation = !string.IsNullOrEmpty(action) && action.Equals("ResetPassword");

                int messageId = ex.GetMessageEventLogID();
                Logger.Warn("Authenticate: Authentication failed with [{0}]", Category, Enum.Parse(typeof(SEPWCFErrorType), messageId.ToString()).ToString());
                if (messageId == (int)SEPWCFErrorType.ERROR_USER_AUTHENTICATION_USERNAME_PASSWORD_INVALID ||
                    messageId == (int)SEPWCFErrorType.ERROR_USER_AUTHENTICATION_PASSWORD_EXPIRED)
                {
                    if (isResetPasswordOperation)
                    {
                        Logger.Warn("Authenticate: Call allowed as ResetPassword operation encountered", Category);
                        returnCredentials = new SEPFormsIdentity(credentials.Name, credentials.Password, credentials.CompanyName);
                    }
                    else
                    {
                        returnCredentials = new SEPFormsIdentity(credentials.Name, credentials.Password, credentials.CompanyName, new SEPError((SEPWCFErrorType)messageId));
                    }
                }
                else
                {
                    returnCredentials = new SEPFormsIdentity(credentials.Name, credentials.Password, credentials.CompanyName, new SEPError((SEPWCFErrorType)messageId));
                }
            }
            catch (Exception ex)
            {
                returnCredentials = new SEPFormsIdentity(credentials.Name, credentials.Password, credentials.CompanyName, new SEPError(SEPWCFErrorType.ERROR_USER_OBJECT_DIRECTORY_UNAVAILABLE));
                Logger.Error("Authenticate: Authentication failed with [{0}]", Category, ex.ToString());
            }
            return returnCredentials;
        }
        #endregion
    }
}
