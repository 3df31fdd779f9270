/*
 * Manages the web user's sign-in state for the UI. Credentials go to the remote authentication
 * service, and the returned principal is placed on the current thread, in the HTTP session under
 * "user", and in an encrypted forms ticket cookie whose user data holds the user name and
 * optionally the password. AutoAuthenticateUser rebuilds that state on a later request by trying
 * the thread principal, then the session principal, then a fresh login with the cookie
 * credentials. The LoggedIn* properties and ActiveTenant read the identity from
 * Thread.CurrentPrincipal, so they work only after one of these paths has set it. Remote calls
 * that need authorization receive AutoAuthUserWithCurrContextActTen as a delegate, and the
 * configuration cache is cleared before authentication and auto-authentication.
 */
using LANDETRO.SEP.Base;
using LANDETRO.SEP.Base.Identities;
using LANDETRO.SEP.Core.ConfigurationService.Base.Store;
using LANDETRO.SEP.UI.Gateway.Communication;
using LANDETRO.SEP.UI.Models;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.DirectoryServices;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Web;
using System.Web.Security;

namespace LANDETRO.SEP.UI.Helpers
{
    public class AuthenticationHelper : HelperBase
    {
        #region Constants

        /// <summary>
        /// Separates user name from password in the ticket user data; when a value splits into more
        /// than two parts, TryGetCredentialsFromCookies keeps the first as user name and reads no
        /// password.
        /// </summary>
        private const string cookieSeparator = @"\|/";
        // have to name it _LANDETROSecurityPlatform instead of LANDETRO.SEP.Platform
        // to avoid encoding automatically done by asp.net
        private const string postfixCookie = "_LANDETROSecurityPlatform";
        const string Category = "AuthenticationHelper";

        #endregion

        #region Properties
        /// <summary>
        /// Returns the current thread's identity as SEPFormsIdentity and throws when it is of
        /// another type; a null Thread.CurrentPrincipal makes the property access throw, which is
        /// logged and rethrown. It is re-read on every access, so the values below follow whatever
        /// principal is on the thread at that moment.
        /// </summary>
        private static SEPFormsIdentity SEPIdentity
        {
            get
            {
                SEPFormsIdentity ret = null;

                try
                {
                    ret = Thread.CurrentPrincipal.Identity as SEPFormsIdentity;
                }
                catch (Exception ex)
                {
                    LogError(ex, Category, "Failed getting SEPFormsIdentity");
                    throw;
                }

                if (ret == null)
                {
                    LogError("Identity contained in Thread is not of type SEPFormsIdentity", Category);
                    throw new Exception("Identity contained in Thread is not of type SEPFormsIdentity");
                }

                return ret;
            }
        }

        /// <summary>
        /// Same check as SEPIdentity but on the principal itself, and a type mismatch throws
        /// without being logged.
        /// </summary>
        private static SEPPrincipal SEPPrincipal
        {
            get
            {
                SEPPrincipal ret = null;

                try
                {
                    ret = Thread.CurrentPrincipal as SEPPrincipal;
                }
                catch (Exception ex)
                {
                    LogError(ex, Category, "Failed getting SEPPrincipal");
                    throw;
                }

                if (ret == null)
                {
                    throw new Exception("Principal contained in Thread is not of type SEPPrincipal");
                }

                return ret;
            }
        }

        /// <summary>
        /// Falls back to the account part of Name when DisplayName is blank: "DOMAIN\jdoe" splits
        /// into two parts and gives "jdoe", "jdoe" gives itself, and "a\b\c" splits into three
        /// parts and gives the first, "a".
        /// </summary>
        public static string LoggedInDisplayName
        {
            get
            {
                if (string.IsNullOrWhiteSpace(SEPIdentity.DisplayName))
                {
                    var splitAcc = SEPIdentity.Name.Split('\\');
                    string ret;

                    if (splitAcc.Length == 2)
                    {
                        ret = splitAcc[1];
                    }
                    else
                    {
                        ret = splitAcc[0];
                    }

                    return ret;
                }

                return SEPIdentity.DisplayName;
            }
        }

        public static string LoggedInEmail
        {
            get
            {
                return SEPIdentity.Mail;
            }
        }

        public static string LoggedInGuid
        {
            get
            {
                return SEPIdentity.ObjectGuid;
            }
        }

        public static bool LoggedInIsSuperUser
        {
            get
            {
                return SEPIdentity.IsSuperUser;
            }
        }

        public static bool LoggedInIsAdministrator
        {
            get
            {
                return SEPIdentity.IsAdministrator;
            }
        }

        /// <summary>
        /// Gets true if the currently selected tenant is the master
        /// </summary>
        public static bool IsActiveTenantMaster
        {
            // A blank master tenant name from provisioning makes every tenant count as master;
            // otherwise the active tenant must match the master name exactly, case included, since
            // string.Equals is ordinal.
            get
            {
                var masterTenantName = RemoteProvisioning.Singleton.GetMasterTenantName();

                if (string.IsNullOrWhiteSpace(masterTenantName))
                {
                    return true;
                }

                return ActiveTenant.Equals(masterTenantName);
            }
        }

        public static string ActiveTenant
        {
            get
            {
                // The active tenant is the identity's CompanyName, which SetActiveTenant changes
                // through SetActiveCompany.
                return SEPIdentity.CompanyName;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Asks the remote directory service about another user within the active tenant; the
        /// delegate passed to Singleton runs AutoAuthenticateUser for the current request when
        /// invoked.
        /// </summary>
        public static bool IsUserAdministrator(string objectGuid)
        {
            return RemoteDirectoryManagement.Singleton(AutoAuthUserWithCurrContextActTen()).IsUserAdministrator(objectGuid, ActiveTenant);
        }

        public static bool IsUserSuperUser(string objectGuid)
        {
            return RemoteDirectoryManagement.Singleton(AutoAuthUserWithCurrContextActTen()).IsUserSuperUser(objectGuid, ActiveTenant);
        }

        public static bool IsLANDETROPrincipalSet()
        {
            try
            {
                return Thread.CurrentPrincipal is SEPPrincipal;
            }
            catch (Exception ex)
            {
                LogError(ex, Category, "Getting IsGFPrincipalSet() failed");
                throw;
            }
        }

        public static bool SetActiveTenant(string tenant)
        {
            try
            {
                // Switching is allowed only to a tenant listed in SuperUserFor, compared
                // case-insensitively, and the caller's spelling rather than the list's is passed
                // on: with list ["TenantA"], input "tenanta" calls SetActiveCompany("tenanta").
                // Blank input, an identity of another type or an empty list give false without
                // changing anything.
                if (!string.IsNullOrWhiteSpace(tenant)
                    && Thread.CurrentPrincipal.Identity is SEPFormsIdentity sepIdentity
                    && sepIdentity.SuperUserFor != null
                    && sepIdentity.SuperUserFor.Count >= 1
                    && !string.IsNullOrWhiteSpace(sepIdentity.SuperUserFor.FirstOrDefault(
                        t => t.Equals(tenant, StringComparison.InvariantCultureIgnoreCase))))
                {
                    return sepIdentity.SetActiveCompany(tenant);
                }

                return false;
            }
            catch (Exception ex)
            {
                LogError(ex, Category, "SetPrincipalForTenant() failed");
                throw;
            }
        }

        /// <summary>
        /// Gets the current user tenants
        /// </summary>
        public static TenantsModel GetSuperUserTenants()
        {
            // Failures here are logged and turned into null instead of being rethrown, so null
            // means either "not a super user" or "error".
            try
            {
                if (LoggedInIsSuperUser)
                {
                    TenantsModel tenants = new TenantsModel();
                    // One TenantModel per name in SuperUserFor, in list order.
                    SEPIdentity.SuperUserFor.ForEach(c => tenants.Tenants.Add(new TenantModel { TenantName = c }));
                    return tenants;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                LogError(ex, Category, "GetSuperUserTenants() failed");
                return null;
            }
        }

        /// <summary>
        /// Authenticate User
        /// </summary>
        /// <param name="uname">
        /// The uname.
        /// </param>
        /// <param name="pwd">
        /// The pwd.
        /// </param>
        /// <param name="savePwdInCookie">
        /// The save Pwd in Cookie.
        /// </param>
        /// <param name="company">
        /// The company.
        /// </param>
        /// <returns>
        /// Returns string result.
        /// </returns>
        public static string AuthenticateUser(string uname, string pwd, bool savePwdInCookie, string company = null, bool authenticateAsDomainAdmin = false)
        {
            try
            {
                LogInfo(string.Format("Authenticating User [{0}]", uname), Category);

                // Starts as Invalid so every path that does not reach the success branch,
                // including a generic exception or a null principal, reports invalid credentials.
                var authResult = AuthResult.Invalid;
                SEPPrincipal principal = null;

                // made possible that the cache is disabled
                // which seems to be fault in authentication
                // otherwise the machine after login cache remote settings
                // are not retrieved from CS
                // and authentication fails with AccExpired
                RemoteConfiguration.ClearCSCache();

                try
                {
                    principal = RemoteAuthentication.Singleton.Authenticate(uname, pwd, company, authenticateAsDomainAdmin);

                    // A principal counts as Authenticated only if its identity says so; when a
                    // domain-admin login was requested, an identity that is neither domain nor
                    // local administrator downgrades the result to NotDomainAdminAccount while the
                    // principal is kept.
                    if (principal != null && principal.Identity.IsAuthenticated)
                    {
                        authResult = AuthResult.Authenticated;
                        SEPFormsIdentity identity = principal.Identity as SEPFormsIdentity;
                        if (authenticateAsDomainAdmin && !identity.IsDomainAdministrator && !identity.IsLocalAdministrator)
                        {
                            authResult = AuthResult.NotDomainAdminAccount;
                        }
                    }
                }
                catch (RemoteSecurityException ex)
                {
                    LogError(ex, Category, "Authentication failure with Security Exception, parsing security exception");
                    // Security failures carry their own AuthResult and return at once, before any
                    // principal is stored in thread, session or cookie.
                    authResult = ex.GetAuthResult();
                    return authResult.ToString();
                }
                catch (Exception ex)
                {
                    LogError(ex, Category, "Authentication failure with generic exception. Assuming invalid credentials as per defined protocol.");
                }

                // The web setup runs for any non-null principal, so thread, session and cookie are
                // set even when the result is NotDomainAdminAccount or the identity was not
                // authenticated; callers must go by the returned string.
                if (principal != null)
                {
                    try
                    {
                        SetUpPrincipalForWeb(principal, uname, pwd, savePwdInCookie);
                    }
                    catch (Exception ex)
                    {
                        LogError(ex, Category, "Setting up principal for web failed");
                        throw;
                    }
                }
                else
                {
                    LogError("Authentication failure LANDETRO Principal returned was null. Assuming invalid credentials as per defined protocol.", Category);
                }

                // The result is the enum member name, e.g. "Authenticated", which
                // TryAuthenticateUser compares against AuthResult.Authenticated.ToString().
                return authResult.ToString();
            }
            catch (Exception ex)
            {
                LogError(ex, Category, "AuthenticateIsUser() failed");
                throw;
            }
        }

        public static void RefreshAuthenticationClaimsForThisTenant()
        {
            // Re-fetches claims for the tenant the current identity already has active and
            // replaces only the thread and session principal; the forms cookie is left as it is.
            try
            {
                LogInfo(string.Format("RefreshAuthenticationClaims [{0}]", ActiveTenant), "");

                SEPPrincipal principal = null;
                RemoteConfiguration.ClearCSCache();
                try
                {
                    // Security and generic failures are only logged, so principal stays null and
                    // the existing thread principal remains in place.
                    principal = RemoteAuthentication.Singleton.RefreshAuthenticateClaims(ActiveTenant);
                }
                catch (RemoteSecurityException ex)
                {
                    LogError(ex, Category, "RefreshAuthenticationClaims failure with Security Exception, parsing security exception");
                    ex.GetAuthResult();
                }
                catch (Exception ex)
                {
                    LogError(ex, Category, "RefreshAuthenticationClaims failure with generic exception. Assuming invalid credentials as per defined protocol.");
                }

                if (principal != null)
                {
                    try
                    {
                        SetPrincipalInThread(principal);
                    }
                    catch (Exception ex)
                    {
                        LogError(ex, Category, "Setting up principal for web failed");
                        throw;
                    }
                }
                else
                {
                    LogError("RefreshAuthenticationClaims failure LANDETRO Principal returned was null. Assuming invalid credentials as per defined protocol.", Category);
                }
            }
            catch (Exception ex)
            {
                LogError(ex, Category, "RefreshAuthenticationClaims() failed");
                throw;
            }
        }

        public static string[] GetTenantNames()
        {
            // Copies the remote tenant name list into an array.
            return RemoteProvisioning.Singleton.GetTenantNames().ToArray();
        }

        /// <summary>
        /// Gets a flag specifying wheter or not the endpoint control database are properly
        /// set up. If some or all ot EC database connection strings are not set, the flag
        /// is set to false, causing all application to redirect to the EndPoint Control
        /// persistence setup page
        /// </summary>
        public static bool EndPointControlDatabaseStatusOK(bool authenticatedUser, HttpRequestBase request, HttpResponseBase response)
        {
            // The upgrade-info cookie short-circuits everything: when present, the database setup
            // is taken as done and no remote call is made.
            var endpointControlDBSetupCookie = request.Cookies[EndPointControlHelper.UpgradeInfoCookie];
            // check the persistence cookie as primary source of truth
            if (endpointControlDBSetupCookie != null)
            {
                // prolong the cookie
                if (endpointControlDBSetupCookie.Expires <= DateTime.Now)
                {
                    // A cookie whose Expires is not later than now is sent back with a three-month
                    // lifetime so it keeps standing in for the remote check.
                    endpointControlDBSetupCookie.Expires = DateTime.Now.AddMonths(3);
                    response.Cookies.Set(endpointControlDBSetupCookie);
                }
                return true;
            }

            // user not authenticated with EC permissions
            if (!authenticatedUser)
            {
                // we cannot determine anything here, so let the rest of the application handle the request
                return true;
            }

            // The remote lookup runs only for authenticated users, under the current request's
            // auto-authentication delegate.
            var ecDatabaseStrings = RemoteConfiguration.Singleton(AutoAuthUserWithCurrContextActTen()).
                GetConnectionStrings(DatabaseType.EndPointControl);

            // Needs at least one connection string and no blank ones: {A:"x", B:""} gives false,
            // an empty set gives false, {A:"x"} gives true. Only a true result writes the cookie,
            // so a failing check is repeated on the next request.
            var ecDBStatusOK = ecDatabaseStrings.Count > 0 && ecDatabaseStrings.Values.All(s => !String.IsNullOrWhiteSpace(s));
            if (ecDBStatusOK)
            {
                EndPointControlHelper.PersistEndPointControlDatabaseSetupInfo(request, response);
            }
            // return false to redirect to the EC setup page
            return ecDBStatusOK;
        }

        public static void AddTenant(string tenantDisplayName, string uname, string pwd)
        {
            // A fresh GUID is the default handshake key; it is replaced by the stored registry
            // value only when provisioning reports no tenants yet, that is, when the first tenant
            // is created.
            string handshakeKey = Guid.NewGuid().ToString();
            RegistryKey registryKey = null;
            IEnumerable<string> tenantNames = RemoteProvisioning.Singleton.GetTenantNames();
            string ldapPath;
            // Reads the default naming context of the domain this process runs in through the
            // RootDSE entry, which is disposed right after.
            using (DirectoryEntry rootDSE = new DirectoryEntry("LDAP://RootDSE"))
            {
                ldapPath = rootDSE.Properties["defaultNamingContext"].Value.ToString();
            }
            string ldap = "LDAP://" + string.Join(".", ldapPath.Split(new string[] { "DC=", ",DC=" }, StringSplitOptions.RemoveEmptyEntries));

            // Only spaces are replaced after trimming: " Sales Team " becomes "Sales_Team", and
            // other characters pass through unchanged.
            string name = tenantDisplayName.Trim().Replace(" ", "_");

            if (tenantNames == null || tenantNames.Count() == 0)
            {
                try
                {
                    registryKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\LANDETRO\\ALRADEX");
                    if (registryKey != null)
                    {
                        // A missing key or value keeps the generated GUID; the cast expects a
                        // string value.
                        handshakeKey = ((string)registryKey.GetValue("HandshakeKey")) ?? handshakeKey;
                    }
                }
                catch
                {
                    //we can not do much here if we do not manage to read the hanshakekey from registry
                    //we will just go with the new generated one
                }
                finally
                {
                    // The key is closed whether or not reading it failed.
                    if (registryKey != null)
                    {
                        registryKey.Close();
                    }
                }
            }

            // The log entry carries the user name but not the password.
            LogInfo(string.Format("Add tenant User LDAP {0} DN {1} N {2} u {3}",
                ldap, tenantDisplayName, name, uname), Category);

            // Both the display name and the derived name are sent; the password goes only to this
            // provisioning call.
            RemoteProvisioning.Singleton.AddTenant(ldap, tenantDisplayName, name, uname, pwd, handshakeKey);
        }
        
        /// <summary>
        /// Authentication Call after Password Change
        /// </summary>
        public static string ChangePasswordAndAuthenticate(string uname, string oldPwd, string newPwd, string confirmPwd,
            bool savePwdInCookie, string company)
        {
            try
            {
                LogInfo(string.Format("Change passowrd and authenticate for User [{0}]", uname), Category);

                // Overwritten on every early return; on the success path the final result comes
                // from AuthenticateUser.
                var authResult = AuthResult.Authenticated;

                // Passwords are compared ordinally with case, and a mismatch returns before any
                // remote call; a null newPwd throws here and is rethrown by the outer catch.
                if (!newPwd.Equals(confirmPwd))
                {
                    authResult = AuthResult.ConfirmPasswordNotMatch;
                    return authResult.ToString();
                }                                

                try
                {
                    // Only a successful reset leads to the login below.
                    RemoteAuthentication.Singleton.ResetPassword(uname,oldPwd, newPwd, company);
                }
                catch (RemoteSecurityException ex)
                {
                    LogError(ex, Category, "Reset Password failure with Security Exception, parsing security exception");
                    authResult = ex.GetAuthResult();
                    return authResult.ToString();
                }
                catch (Exception ex)
                {
                    LogError(ex, Category, "Authentication failure with generic exception. Assuming invalid credentials as per defined protocol.");
                    // Every non-security failure of the reset maps to ChangePwdFailed.
                    authResult = AuthResult.ChangePwdFailed;
                    return authResult.ToString();
                }

                // Logs in with the new password, passing false so no admin check is made; any
                // exception from the login becomes Invalid instead of propagating.
                try
                {
                    // make default selection of Domain Admin
                    return AuthenticateUser(uname, newPwd, savePwdInCookie, company, false);
                }
                catch (Exception ex)
                {
                    LogError(ex, Category, "Failed at authentication with exception");
                    authResult = AuthResult.Invalid;
                    return authResult.ToString();
                }
            }
            catch (Exception ex)
            {
                LogError(ex, Category, "ChangePassword() failed");
                throw;
            }
        }
        #endregion

        #region Auxiliary functions

        // to be called only internally to set up the  principal in thread
        // not if this is called from provisioning or any other scheduled task
        private static void SetPrincipalInThread(SEPPrincipal landetroPrincipal)
        {
            // Some application may access the current users directly from the session context
            if (HttpContext.Current != null && HttpContext.Current.Request.PhysicalApplicationPath != null)
            {
                // The "user" session key is the one AutoAuthenticateUser reads back, letting later
                // requests restore the principal without a remote login.
                HttpContext.Current.Session["user"] = landetroPrincipal;
            }
            
            // Thread.CurrentPrincipal is what SEPIdentity and the LoggedIn* properties read.
            Thread.CurrentPrincipal = landetroPrincipal;
        }

        private static void SetUpPrincipalForWeb(SEPPrincipal landetroPrincipal, string uname, string pwd, bool savePwdInCookie)
        {
            try
            {
                if (landetroPrincipal != null)
                {
                    string userData = string.Empty;
                    string cookieValue = string.Empty;
                    HttpCookie cookie = null;
                    HttpContext context = HttpContext.Current;
                    FormsAuthenticationTicket ticket = null;

                    // Thread and session get the principal before the cookie is built, so they
                    // stay set even if cookie creation throws.
                    SetPrincipalInThread(landetroPrincipal);

                    try
                    {
                        // User data is either "uname" or "uname\|/pwd";
                        // TryGetCredentialsFromCookies splits it back, and only a two-part value
                        // yields a password for auto-login.
                        if (savePwdInCookie)
                        {
                            userData = uname + cookieSeparator + pwd;
                        }
                        else
                        {
                            userData = uname;
                        }

                        // GetAuthCookie supplies a ticket with the configured timeout, path and
                        // version; its name argument is the cookie name string, so the user is
                        // identified only by UserData. The cookie is non-persistent at this point.
                        cookie = FormsAuthentication.GetAuthCookie(FormsAuthentication.FormsCookieName + postfixCookie, false);
                        cookie.Name = FormsAuthentication.FormsCookieName + postfixCookie;
                        // The generated ticket is decrypted so its fields can be copied into a new
                        // one that carries the user data and sets isPersistent to savePwdInCookie.
                        ticket = FormsAuthentication.Decrypt(cookie.Value);
                        cookieValue = FormsAuthentication.Encrypt(new FormsAuthenticationTicket(ticket.Version, ticket.Name,
                            ticket.IssueDate, ticket.Expiration, savePwdInCookie, userData, ticket.CookiePath));
                        cookie.Value = cookieValue;
                        // Expires is copied from the ticket, so the browser keeps the cookie until
                        // then in either case.
                        cookie.Expires = ticket.Expiration;
                        context.Response.Cookies.Add(cookie);
                        // Adding it to the request cookies too lets AutoAuthenticateUser later in
                        // the same request find the new cookie.
                        context.Request.Cookies.Add(cookie);
                    }
                    catch (Exception ex)
                    {
                        LogError(ex, Category, "Saving in cookie failed");
                        throw;
                    }
                }
                else
                {
                    LogError("Cannot SetUpThreadForWeb() as principal passed was null", Category);
                }
            }
            catch (Exception ex)
            {
                LogError(ex, Category, "Failed SetUpThreadForWeb()");
                throw;
            }
        }

        public static void ClearAuthCookie(HttpRequestBase request, HttpResponseBase response)
        {
            // The incoming cookie is reused with an expiry one day in the past; any cookie of that
            // name already queued on the response is removed first, so only the expired one is
            // sent.
            HttpCookie formsCookie = request.Cookies.Get(FormsAuthentication.FormsCookieName + postfixCookie);
            if (formsCookie != null)
            {
                    formsCookie.Expires = DateTime.Now.AddDays(-1d);
                    response.Cookies.Remove(FormsAuthentication.FormsCookieName + postfixCookie);
                    response.Cookies.Add(formsCookie);
                }
            // Also marks the response itself as already expired for caching.
            response.Cache.SetExpires(DateTime.Now.AddDays(-1d));
        }

        public static Func<bool> AutoAuthUserWithCurrContextActTen()
        {
            // Returns a delegate rather than a result: HttpContext.Current and ActiveTenant are
            // read when it is invoked, so it must run on a thread that has the request context and
            // a SEPFormsIdentity principal.
            return () => AutoAuthenticateUser(new HttpContextWrapper(HttpContext.Current), ActiveTenant, false);
        }

        /// <summary>
        /// Auto Authenticate
        /// </summary>
        /// <returns>
        /// Returns true if user was authenticated sucessfuly
        /// </returns>
        public static bool AutoAuthenticateUser(HttpContextBase context, string company, bool requireDomainAdmin=false)
        {
            try
            {
                // Cleared on every call, including when the thread already holds a valid
                // principal.
                RemoteConfiguration.ClearCSCache();

                // A thread principal of another type becomes null here and is handled like no
                // principal.
                SEPPrincipal principal = Thread.CurrentPrincipal as SEPPrincipal;
                // CheckPrincipal nulls an expired principal so the method falls through to the
                // cookie; it returns false only when requireDomainAdmin fails, which also clears
                // the thread principal.
                if (!CheckPrincipal(requireDomainAdmin, "thread", ref principal)) return false; // principalRequires Admin

                // A non-expired thread principal that passed the admin check ends the method
                // without touching cookie or session.
                if (principal != null)
                {
                    return true;
                }

                // The null check comes after the thread check, so a null context is accepted when
                // the thread already has a principal; otherwise the exception is logged and
                // rethrown by the outer catch.
                if (context == null)
                {
                    throw new ArgumentNullException(nameof(context));
                }

                // Only the suffixed cookie written by SetUpPrincipalForWeb is read, not the plain
                // forms cookie.
                HttpCookie cookie = context.Request.Cookies.Get(FormsAuthentication.FormsCookieName + postfixCookie);
                if (cookie == null)
                {
                    LogError(string.Format("Failed auto authenticate. Forms cookie not found"), Category);
                    Thread.CurrentPrincipal = null;
                    return false;
                }

                if (!TryGetCredentialsFromCookies(cookie, out string uname, out string pwd))
                {
                    return false;
                }

                // A cookie holding a blank user name counts as signed out.
                if (string.IsNullOrWhiteSpace(uname))
                {
                    Thread.CurrentPrincipal = null;
                    return false;
                }

                // Without session state, principal is null and the cookie credentials are used
                // instead.
                principal = ((context != null ? context.Session?["user"] : null) as SEPPrincipal);

                if (!CheckPrincipal(requireDomainAdmin, "session", ref principal)) return false; // principalRequires Admin


                // Preference order is the session principal, then a new login with the cookie
                // password; with neither, the thread is cleared and false is returned.
                return TryAuthenticateUser(company, requireDomainAdmin, principal, pwd, uname);
            }
            catch (Exception ex)
            {
                LogError(ex, Category, "AutoAuthenticate failed");
                throw;
            }
        }

        private static bool TryAuthenticateUser(string company, bool requireDomainAdmin, IPrincipal principal, string password, string username)
        {
            // The session principal is put on the thread without any remote call once
            // CheckPrincipal has passed it.
            if (principal != null)
            {
                Thread.CurrentPrincipal = principal;
                return true;
            }
            else if (string.IsNullOrWhiteSpace(password))
            {
                // set principal to null to have clear state about authentication
                Thread.CurrentPrincipal = null;
                return false;
            }
            else
            {
                try
                {
                    // Auto-login re-runs the full AuthenticateUser with savePwdInCookie true, so a
                    // success rewrites the cookie with the password and refreshes the session
                    // principal. Only the exact "Authenticated" result counts;
                    // NotDomainAdminAccount and the others clear the thread principal that
                    // AuthenticateUser may have set.
                    if (AuthenticateUser(username, password, true, company, requireDomainAdmin) == AuthResult.Authenticated.ToString())
                    {
                        return true;
                    }
                    else
                    {
                        LogInfo(string.Format("Auto Autenticate for [{0}] failed with credentials in cookie", username), Category);
                        Thread.CurrentPrincipal = null;
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    LogError(ex, Category, string.Format("Auto Autenticate for [{0}] failed with credentials in cookie", username));
                    throw;
                }
            }

        }

        private static bool CheckPrincipal(bool requireDomainAdmin, string objectToCheck, ref SEPPrincipal principal)
        {
            // Returns true to mean "continue", not "valid": a null, expired or unreadable
            // principal also yields true, with principal set to null so the caller moves on.
            if (principal == null) { return true; }
            try
            {
                // A principal whose identity is not SEPFormsIdentity passes through unchanged and
                // unchecked.
                if (principal.Identity is SEPFormsIdentity identity)
                {
                    // Expiry nulls the caller's variable but does not return, so the admin check
                    // below still applies to the expired identity.
                    if (identity.IsExpired)
                    {
                        LogInfo(string.Format("Identity Expired identity in {0}", objectToCheck), Category);
                        principal = null;
                    }

                    // With requireDomainAdmin, either domain or local administrator rights pass;
                    // otherwise the thread principal is cleared and false stops
                    // auto-authentication.
                    if (requireDomainAdmin && !identity.IsDomainAdministrator &&
                        !identity.IsLocalAdministrator)
                    {
                        LogInfo(string.Format("Identity is not a Domain Admin in {0}", objectToCheck), Category);
                        Thread.CurrentPrincipal = null;
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors while reading the identity go to Trace and discard the principal instead
                // of failing the request.
                Trace.TraceError($"Error while check principal: {ex}");
                principal = null;
            }
            return true;
        }

        private static bool TryGetCredentialsFromCookies(HttpCookie cookie, out string username, out string password)
        {
            // Outputs start empty so callers see empty strings on every false return.
            username = string.Empty;
            password = string.Empty;

            try
            {
                // A cookie value that cannot be decrypted throws and ends in the catch below; a
                // null ticket or blank user data returns false directly.
                FormsAuthenticationTicket ticket = FormsAuthentication.Decrypt(cookie.Value);
                //Added to avoid the invalid cookie error
                if (string.IsNullOrWhiteSpace(ticket?.UserData))
                {
                    Thread.CurrentPrincipal = null;
                    return false;
                }

                // "jdoe\|/secret" gives user "jdoe" and password "secret"; "jdoe" alone gives an
                // empty password, so TryAuthenticateUser fails unless the session still holds a
                // principal.
                string[] decrypt = ticket.UserData.Split(new string[] { cookieSeparator }, StringSplitOptions.None);
                username = decrypt.First();

                if (decrypt.Length == 2)
                {
                    password = decrypt.Last();
                }
            }
            catch (Exception ex)
            {
                LogError(ex, Category, "Failed decrypting the data from the cookie");
                Thread.CurrentPrincipal = null;
                return false;
            }

            return true;
        }
        
        public static void ClearCSCache()
        {
            // Exposes the configuration cache reset to callers outside this class.
            RemoteConfiguration.ClearCSCache();
        }
        #endregion
    }
}
