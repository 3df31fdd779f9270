 /*
  * Wraps the remote authentication service for the UI gateway. Singleton points the WCF client
  * settings at the web app's Settings folder and hands out a new instance. Each operation first
  * returns a test mock result if one is set; otherwise it opens a SEPClient for IAuthentication
  * inside a RemoteInfo scope. Authenticate and RefreshAuthenticateClaims accept only principals
  * whose SEPFormsIdentity is a superuser or administrator. SOAP faults go to
  * TryConvertFaultException, which reads the fault detail XML and, for the two known exception
  * types, throws a RemoteSecurityException with a translated ErrorType; otherwise the original
  * fault is rethrown.
  */
 using System;
using System.IO;
using LANDETRO.Common.WCF.Base;
using System.ServiceModel;
using System.Xml;
using LANDETRO.SEP.Base;
using LANDETRO.SEP.Core.Authentication.Base;
using LANDETRO.SEP.WCF.Base.Elements;
using LANDETRO.SEP.WCF.Client;
using System.Linq;
using System.Web;
using System.Threading;
using LANDETRO.SEP.Core.Licensing.Base;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
    /// <summary>
    /// Class handling the remote authentication operations
    /// it is important to implemenet using syntax like :
    /// using ( RemoteAuthentication rem = RemoteAuthentication.Singleton )
    /// { }
    /// </summary>
    public class RemoteAuthentication : IDisposable
    {
        /// <summary>
        /// Prefix used in error log text to name the failing call, giving for example
        /// "Instance_Security.Authenticate()".
        /// </summary>
        const string Instance = "Instance_Security";
        /// <summary>
        /// Prefix for the RemoteInfo scope labels, giving "SecurityRemote.Authenticate()" and
        /// "SecurityRemote.ResetPassword()".
        /// </summary>
        const string RemoteObj = "SecurityRemote";

        /// <summary>
        /// Static, so one mock set through SetupMocksForUnitTests affects every instance until it
        /// is replaced; while it is null, or when a given delegate on it is null, the real service
        /// call runs.
        /// </summary>
        private static MockRemoteAuthentication _mockObj = null;
        internal static void SetupMocksForUnitTests(MockRemoteAuthentication mockObj)
        {
            _mockObj = mockObj;
        }

        /// <summary>
        /// Instance
        /// </summary>
        public static RemoteAuthentication Singleton
        {
            // Each read builds a fresh instance. The only shared state it touches is the static
            // WCFEnvironment.ClientSettingsPath, which is set only inside a web request with a
            // known physical path and otherwise keeps whatever value it already had.
            get
            {
                if ((HttpContext.Current != null) &&
                    (HttpContext.Current.Request.PhysicalApplicationPath != null))
                {
                    WCFEnvironment.ClientSettingsPath = Path.Combine(
                        HttpContext.Current.Request.PhysicalApplicationPath, "Settings");
                }
                return new RemoteAuthentication();

            }
        }

        /// <summary>
        /// Empty body: the instance owns nothing, since each service client is created and disposed
        /// within the method that uses it.
        /// </summary>
        void IDisposable.Dispose() { }

        /// <summary>
        /// This function authenticates the user provided in input and the password
        /// in case of success authenticated will be returned with the serviceparams and is superuser fields populated
        /// valued which identified the relevant user and mappedtenants.
        /// </summary>
        public SEPPrincipal Authenticate(string username, string password, string company = null, bool authAsDomainAdmin = false)
        {
            try
            {
                // A mock short-circuits only when its MockAuthenticate delegate is set, so tests
                // can stub some operations and let others reach the service.
                if (_mockObj != null && _mockObj.MockAuthenticate != null)
                {
                    return _mockObj.MockAuthenticate();
                }

                // Logs username and company but not the password; a blank company is logged as an
                // empty string.
                Logger.LogSInfo("Authenticate() username {0} company {1}", username, String.IsNullOrWhiteSpace(company) ? "" : company);
                //Remote authentication
                ClientCredentials cred = null;

                // A blank or whitespace company builds two-argument credentials; otherwise the
                // company is passed as a third value. A null password makes ToString throw here,
                // which lands in the generic catch below.
                if (string.IsNullOrWhiteSpace(company))
                {
                    cred = new ClientCredentials(username, password.ToString());
                }
                else
                {
                    cred = new ClientCredentials(username, password.ToString(), company);
                }

                using (new RemoteInfo(RemoteObj + ".Authenticate()"))
                {
                    // authAsDomainAdmin picks the constructor that takes Authentication.Admin;
                    // either client is disposed when the block exits, including on the throws
                    // below.
                    using (var serviceClient = authAsDomainAdmin ?
                               new SEPClient<IAuthentication, SEPReauthFormsInspector>(Authentication.Admin, cred) :
                               new SEPClient<IAuthentication, SEPReauthFormsInspector>(cred))
                    {
                        var identity = serviceClient.Client.Authenticate();

                        SEPFormsIdentity sepIdentity = ((identity as System.Security.Claims.ClaimsPrincipal).Identity as SEPFormsIdentity);
                        // A principal carrying any other identity type is rejected as
                        // SEPIdentityExpected.
                        if (sepIdentity == null)
                            throw new RemoteSecurityException() { ErrorType = SecurityErrorType.SEPIdentityExpected };

                        //Check if the user to authenticate is superuser or administrator                    
                        if (!sepIdentity.IsSuperUser && !sepIdentity.IsAdministrator && !authAsDomainAdmin)
                        {
                            Logger.LogSInfo("Not a super user nor an administrator");
                            throw new RemoteSecurityException() { ErrorType = SecurityErrorType.IncorrectUsernameOrPassword };
                        }

                        // Returns the principal from the service, not the extracted identity.
                        return identity;
                    }
                }
            }
            catch (RemoteSecurityException ex)
            {
                // Caught before the generic handler, so the role and identity rejections raised
                // above are rethrown with only a short log line rather than a full error log.
                SingletonManagement.LogError("Auth caught Sec Ex");
                throw (ex);
            }
            catch (FaultException exception)
            {
                // Either throws a RemoteSecurityException translated from the fault detail, which
                // leaves this method directly because sibling catch blocks do not catch it, or
                // returns so that the original fault is rethrown unchanged.
                TryConvertFaultException(exception);
                throw;
            }
            catch (Exception ex)
            {
                SingletonManagement.LogError("Auth caught Generic Exc");
                SingletonManagement.LogError(ex, string.Format("{0}.Authenticate()", Instance));
                throw;
            }
        }

        /// <summary>
        /// Reauthenticates with no explicit credentials (the signed-in identity) and applies the same
        /// role check as Authenticate. The company argument is only logged.
        /// </summary>
        public SEPPrincipal RefreshAuthenticateClaims(string company = null)
        {
            try
            {
                if (_mockObj != null && _mockObj.MockRefreshAuthenticateClaims != null)
                {
                    return _mockObj.MockRefreshAuthenticateClaims();
                }

                Logger.LogSInfo("RefreshAuthenticateClaims() company {0}", String.IsNullOrWhiteSpace(company) ? "" : company);
                //Remote authentication

                using (new RemoteInfo(RemoteObj + ".Authenticate()"))
                {
                    // No ClientCredentials are built here, unlike Authenticate; the parameterless
                    // client constructor is used.
                    using (var serviceClient = new SEPClient<IAuthentication, SEPReauthFormsInspector>())
                    {
                        var identity = serviceClient.Client.Authenticate();

                        SEPFormsIdentity sepIdentity = ((identity as System.Security.Claims.ClaimsPrincipal).Identity as SEPFormsIdentity);
                        if (sepIdentity == null)
                            throw new RemoteSecurityException() { ErrorType = SecurityErrorType.SEPIdentityExpected };

                        //Check if the user to authenticate is superuser or administrator                    
                        if (!sepIdentity.IsSuperUser && !sepIdentity.IsAdministrator)
                        {
                            Logger.LogSInfo("Not a super user nor an administrator");
                            throw new RemoteSecurityException() { ErrorType = SecurityErrorType.IncorrectUsernameOrPassword };
                        }

                        return identity;
                    }
                }
            }
            catch (RemoteSecurityException ex)
            {
                SingletonManagement.LogError("Auth caught Sec Ex");
                throw (ex);
            }
            catch (FaultException exception)
            {
                TryConvertFaultException(exception);
                throw;
            }
            catch (Exception ex)
            {
                SingletonManagement.LogError("Auth caught Generic Exc");
                SingletonManagement.LogError(ex, string.Format("{0}.RefreshAuthenticateClaims()", Instance));
                throw;
            }
        }

        /// <summary>
        /// Checks locally, without a service call, that the thread's principal is a superuser for
        /// the requested company, then delegates the switch to the identity. Both checks fail with
        /// a RemoteSecurityException, which is rethrown without logging.
        /// </summary>
        public bool SetActiveCompany(string company)
        {
            try
            {
                if (_mockObj != null && _mockObj.MockSetActiveCompany != null)
                {
                    return _mockObj.MockSetActiveCompany();
                }


                // Reads the identity from Thread.CurrentPrincipal, so the caller must have set it
                // on this thread; the as cast gives null for any other identity type.
                SEPFormsIdentity identity = (Thread.CurrentPrincipal.Identity as SEPFormsIdentity);

                if (!identity.IsSuperUser)
                    throw new RemoteSecurityException() { ErrorType = SecurityErrorType.SwitchNotAllowedForNonSuperUser };

                // The match is case-insensitive under the invariant culture: with SuperUserFor
                // holding "north", a request for "NORTH" passes, while a company absent from the
                // list raises CompanyNotFound.
                if (identity.SuperUserFor.Count(c => c.Equals(company, StringComparison.InvariantCultureIgnoreCase)) == 0)
                    throw new RemoteSecurityException() { ErrorType = SecurityErrorType.CompanyNotFound };

                // The boolean result comes straight from SEPFormsIdentity.SetActiveCompany.
                return identity.SetActiveCompany(company);
            }
            catch (RemoteSecurityException ex)
            {
                throw ex;
            }
            catch (FaultException exception)
            {
                TryConvertFaultException(exception);
                throw;
            }
            catch (Exception ex)
            {
                SingletonManagement.LogError(ex, string.Format("{0}.SetActiveCompany()", Instance));
                throw;
            }
        }

        /// <summary>
        /// Changes the password on the service, authenticating the call with the user's old
        /// password; it returns nothing and reports failure only by exception.
        /// </summary>
        public void ResetPassword(string userName, string oldPassword, string newPassword, string company)
        {
            try
            {
                if (_mockObj != null && _mockObj.MockResetPassword != null)
                {
                    _mockObj.MockResetPassword();
                    return;
                }

                Logger.LogSInfo("ResetPassword() username {0} company {1}", userName, String.IsNullOrWhiteSpace(company) ? "" : company);
                //Remote authentication
                ClientCredentials cred = null;

                // Unlike Authenticate, the company is always passed as the third value, even when
                // it is blank.
                cred = new ClientCredentials(userName, oldPassword.ToString(), company);

                using (new RemoteInfo(RemoteObj + ".ResetPassword()"))
                {
                    using (var serviceClient = new SEPClient<IAuthentication, SEPReauthFormsInspector>(cred))
                    {
                        // The old password travels both in the credentials and as a call argument,
                        // alongside the new one.
                        serviceClient.Client.ResetPassword(userName, oldPassword.ToString(), newPassword.ToString());
                    }
                }

                return;
            }
            catch (FaultException exception)
            {
                // A translated RemoteSecurityException, for example PasswordHistConflict from a
                // SEPCoreAuthenticationException detail, propagates from here without logging.
                TryConvertFaultException(exception);
                throw;
            }
            catch (Exception ex)
            {
                SingletonManagement.LogError(ex, string.Format("{0}.ResetMyPassword()", Instance));
                throw;
            }
        }

        /// <summary>
        /// Logs the exception, then throws; ThrowSecurityException throws on every path, so this
        /// never returns normally.
        /// </summary>
        internal void ConvertSEPException(SEPCoreAuthenticationException sepEx)
        {
            SingletonManagement.LogError(sepEx, "Instance_SecurityCaught SEPCoreAuthenticationException");

            //Security Translations
            RemoteSecurityException.ThrowSecurityException(sepEx);
        }

        /// <summary>
        /// Same pattern for WCF-side errors, mapped by the SEPWCFException overload.
        /// </summary>
        internal void ConvertSEPException(SEPWCFException sepEx)
        {
            SingletonManagement.LogError(sepEx, "Instance_SecurityCaught SEPWCFException");

            //Security Translations
            RemoteSecurityException.ThrowSecurityException(sepEx);
        }

        /// <summary>
        /// Returns false only when the fault has no detail or its detail root is neither known
        /// exception name; for a known name the conversion always throws. Example: a
        /// SEPWCFException detail whose Message element holds PasswordExpired becomes a
        /// RemoteSecurityException with ErrorType PasswordExpired.
        /// </summary>
        internal bool TryConvertFaultException(FaultException ex)
        {
            //to Handle specific Error Handling we need to be able to read fault exception 
            //that for obscure reason contain the relevant detail into XmlElement this code has
            //been written to read out this information
            var msgFault = ex.CreateMessageFault();

            if (msgFault.HasDetail)
            {
                var xmlReader = msgFault.GetReaderAtDetailContents();
                // Name is that of the detail's root element, which selects the server-side
                // exception type.
                switch (xmlReader.Name)
                {
                    case "SEPCoreAuthenticationException":
                        {
                            // Advances through the detail until the reader sits on a node named
                            // Message; if there is none, the loop runs to the end of the detail.
                            while (xmlReader.Read())
                            {
                                if (xmlReader.Name == "Message")
                                    break;
                            }
                            // Takes the Message element's content, which the translators compare
                            // against error type names.
                            string message = xmlReader.ReadInnerXml();

                            ConvertSEPException(new SEPCoreAuthenticationException(message));
                        }
                        break;
                    case "SEPWCFException":
                        {
                            while (xmlReader.Read())
                            {
                                if (xmlReader.Name == "Message")
                                    break;
                            }
                            string message = xmlReader.ReadInnerXml();
                            ConvertSEPException(new SEPWCFException(message));
                            break;
                        }
                    default:
                        break;
                }
            }
            return false;
        }
    }
}
