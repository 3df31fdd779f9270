/*
 * Exposes Active Directory lookups and password checks as a service, scoped per tenant by mapping
 * each tenant name to an LDAP or global catalog URL. An empty tenant name means the global catalog
 * of the machine's own domain. Most public methods bind to that URL or to an object by GUID, run a
 * DirectorySearcher with escaped filter values, and turn the results into User, Group or Person
 * objects. Membership checks find the target group's GUID by name and compare it with the GUIDs
 * behind the user's tokenGroups SIDs. Settings are read once in the constructor, while tenant
 * URLs, tenant admin group names, the domain admin group name and the OS check are cached on the
 * instance the first time they are needed.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;

using LANDETRO.Common.Utilities;
using LANDETRO.Common.DirectoryElements;
using LANDETRO.SEP.Core.DirectoryManagement.Base;
using LANDETRO.SEP.Core.DirectoryManagement.Base.Data;

using LANDETRO.Common.WCF.Base;
using System.Collections;
using LANDETRO.SEP.Core.DirectoryManagement.Base.Utility;
using LANDETRO.Common.WCF.Base.exceptions;
using System.ComponentModel;
using System.IO;
using System.ServiceModel;
using LANDETRO.SEP.Provisioning.Base;
using LANDETRO.SEP.WCF.Client;
using LANDETRO.SEP.Core.ConfigurationService.Base;

using Group = LANDETRO.SEP.Core.DirectoryManagement.Base.Data.Group;
using DirectoryExtensions = LANDETRO.Common.DirectoryElements.DirectoryExtensions;

namespace LANDETRO.SEP.Core.DirectoryManagement
{
    /// <summary>
    /// DirectoryManagement
    /// This is the main class that handles the DirectoryManagement service.
    /// </summary>
    /// 
    public class DirectoryManagement : WCFServiceBase, IDirectoryManagement, IDisposable
    {
        #region Constants

        /// <summary>
        /// Category tag passed to every Logger call, so all log lines from this service can be
        /// filtered together.
        /// </summary>
        const string Category = "DirectoryManagement";
        /// <summary>
        /// File name joined to the SettingsDir setting, or to the current directory, when
        /// LoadSettings works out the settings path.
        /// </summary>
        const string SettingsFileName = "ADSettings.xml";
        /// <summary>
        /// Attribute requested from crossRef objects in GetDomainBiosName and then read back from
        /// the search result under the same key.
        /// </summary>
        const string SearchResultPropertyNetBiosName = "netbiosname";

        #endregion

        #region Private Members

        /// <summary>
        /// Null until IsWindowsServer2003 is first read; the OS check then runs once and the answer
        /// is kept for the life of the instance.
        /// </summary>
        private bool? isWindowsServer2003 = null;
        /// <summary>
        /// Stays false unless the WCFManagementInfiniteTimeout app setting parses as true in
        /// LoadSettings.
        /// </summary>
        private bool infiniteTimeout = false;
        /// <summary>
        /// Name of the super user group that IsSuperUser and GetAllSuperUsers look up; LoadSettings
        /// sets it from configuration or to "SuperUsers".
        /// </summary>
        private string superUserGroupName;
        /// <summary>
        /// Filled lazily by DomainAdminGroupName, from configuration or a SID lookup, and then
        /// returned on every later read.
        /// </summary>
        private string domainAdminGroupName;
        /// <summary>
        /// Default plugin name; the WCFManagementPluginName app setting replaces it in
        /// LoadSettings.
        /// </summary>
        private string pluginName = "DSManagement";

        /// <summary>
        /// Cache of tenant name to admin group name used by GetAdminGroupName; keys use the default
        /// comparer, so they are case sensitive and not trimmed.
        /// </summary>
        private Dictionary<string, string> adminGroupNames = new Dictionary<string, string>();
        /// <summary>
        /// Cache of tenant name to LDAP URL used by GetLDAPURLFromTenantName, keyed by the
        /// lower-cased, trimmed tenant name; Dispose sets it to null.
        /// </summary>
        private Dictionary<string, string> _ldapURLAssignment = new Dictionary<string, string>();

        #endregion

        #region Constructor

        /// <summary>
        /// DirectoryManagement constructor
        /// </summary>
        public DirectoryManagement()
        {
            // The constructor's only work is LoadSettings, so configuration is read once per
            // instance and later edits to app settings are not seen.
            Logger.Info("Ctor: Dir Management >>", Category);

            LoadSettings();

            Logger.Info("Ctor: Dir Management <<", Category);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Get a tenant's admin group name
        /// </summary>
        /// <returns></returns>
        private string GetAdminGroupName(string tenantName)
        {
            // A cached name wins, so the configuration service is asked at most once per tenant
            // for any non-empty answer.
            if (adminGroupNames.ContainsKey(tenantName))
            {
                return adminGroupNames[tenantName];
            }

            // A non-empty AdminGroupName app setting applies to every tenant and is cached under
            // each tenant that asks, with no remote call.
            var adg = ConfigurationManager.AppSettings["AdminGroupName"];

            if (!string.IsNullOrEmpty(adg))
            {
                adminGroupNames.Add(tenantName, adg);
                return adg;
            }

            // PerCall client built with a CSCallback carrying the tenant name; the using block
            // disposes it once the single GetAdminGroup call returns.
            using (SEPClient<LANDETRO.SEP.Core.ConfigurationService.Base.IConfigurationManager, SEPFormsInspector> client = new SEPClient<LANDETRO.SEP.Core.ConfigurationService.Base.IConfigurationManager, SEPFormsInspector>(
                            new CSCallback(tenantName),
                            Authentication.FormsAuth,
                            ClientLifeTime.PerCall))
            {
                String adminGroup = client.Client.GetAdminGroup(tenantName);

                // Only non-empty answers are cached, so a tenant with no admin group triggers a
                // new remote call every time, and null or empty goes back to the caller.
                if (!string.IsNullOrEmpty(adminGroup))
                {
                    adminGroupNames.Add(tenantName, adminGroup);
                }

                return adminGroup;
            }
        }

        /// <summary>
        /// Gets the name of this machine's Windows domain
        /// </summary>
        /// <returns></returns>
        internal virtual string GetDomainName()
        {
            // Returns the DNS domain this host belongs to, as reported by IPGlobalProperties;
            // GetLDAPURLFromTenantName builds the global catalog URL from it when no tenant is
            // given.
            return IPGlobalProperties.GetIPGlobalProperties().DomainName;
        }

        /// <summary>
        /// Identifies the domain admin group in the format : Administrators, Domain Admins. This is typically a local group
        /// sid only information is returned - since on localized versions the group names are different
        /// </summary>
        internal virtual string DomainAdminGroupName
        {
            get
            {
                // Both branches run only while the field is still null; if the SID search finds
                // nothing, the field stays null and the lookup is repeated on the next read.
                if (domainAdminGroupName == null)
                {
                    // A non-blank DomainAdminsGroupName app setting skips the directory query
                    // entirely.
                    var val = ConfigurationManager.AppSettings["DomainAdminsGroupName"];

                    if (!string.IsNullOrWhiteSpace(val))
                    {
                        domainAdminGroupName = val;
                    }
                    else
                    {
                        // Binds to the root of the machine's domain to read its objectSid, the
                        // domain SID that the group SID below is built from.
                        using (DirectoryEntry de = Domain.GetDomain(new DirectoryContext(DirectoryContextType.Domain, GetDomainName())).GetDirectoryEntry())
                        {
                            var objectSid = de.GetEntryPropertyValue("objectSid");
                            var sid = new SecurityIdentifier((byte[])objectSid, 0);
                            using (DirectorySearcher ds = new DirectorySearcher(de))
                            {
                                // Searches by the domain SID with the relative identifier 512
                                // appended, for example S-1-5-21-a-b-c-512, so the group is found
                                // by SID rather than by a name that differs on localized systems.
                                ds.Filter = string.Format("(&(objectSid={0}))",
                                                          string.Format("{0}-512", sid.ToString()));
                                ds.SearchScope = SearchScope.Subtree;
                                SearchResult result = ds.FindOne();
                                if (result != null)
                                {
                                    // DirectoryEntry.Name returns the relative distinguished name,
                                    // such as "CN=Domain Admins"; Substring(3) drops the "CN="
                                    // prefix to leave the bare group name.
                                    domainAdminGroupName = result.GetDirectoryEntry().Name.Substring(3);
                                }
                            }
                        }
                    }

                    // Logs whatever was settled, including null when the SID search found no
                    // group.
                    Logger.Info("Domain Administrator's group name is: [{0}]", Category, domainAdminGroupName);
                }

                return domainAdminGroupName;
            }
        }

        /// <summary>
        /// Get the LDAP/GC endpoint to be used with a Directory Entry.
        /// </summary>
        /// <param name="server">The IP/FQDN of the server</param>
        /// <param name="sslEnabled">True to enable an SSL connection</param>
        /// <returns>A directory entry or EMPTY directory entry...never null</returns>
        private DirectoryEntry GetDirectoryEntry(string server, bool sslEnabled = false)
        {
            // Passes no credentials, so the bind uses the identity the service runs under; SSL is
            // off unless the caller asks for it.
            return Utility.GetDirectoryEntry(server, null, null, sslEnabled);
        }

        /// <summary>
        /// Escapes a value for use inside an LDAP search filter
        /// </summary>
        /// <param name="value">The raw value</param>
        /// <returns></returns>
        private static string EscapeLdapFilterValue(string value)
        {
            // Null and empty input are returned unchanged, so a null value stays null for callers
            // that format it into a filter.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            // Only backslash, asterisk, both parentheses and NUL are replaced with their hex
            // escapes; every other character, including non-ASCII, is copied unchanged. For
            // example a*(b) becomes a\2a\28b\29, so user input cannot add wildcards or close the
            // filter early.
            StringBuilder escaped = new StringBuilder();

            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\':
                        escaped.Append("\\5c");
                        break;
                    case '*':
                        escaped.Append("\\2a");
                        break;
                    case '(':
                        escaped.Append("\\28");
                        break;
                    case ')':
                        escaped.Append("\\29");
                        break;
                    case '\0':
                        escaped.Append("\\00");
                        break;
                    default:
                        escaped.Append(c);
                        break;
                }
            }

            return escaped.ToString();
        }

        /// <summary>
        /// Load the DirectoryManagemnt settings
        /// </summary>
        private void LoadSettings()
        {
            // Each setting below is optional; if it is missing, the field keeps its default.
            var ep = ConfigurationManager.AppSettings["WCFManagementPluginName"];

            if (!string.IsNullOrEmpty(ep))
            {
                pluginName = ep;
                Logger.Info("LoadSettings: Overriden endpoint to [{0}]", Category, pluginName);
            }

            var infTimeout = false;

            // TryParse leaves infTimeout false when the setting is missing or is not
            // "true"/"false", so only an explicit true turns the flag on.
            bool.TryParse(ConfigurationManager.AppSettings["WCFManagementInfiniteTimeout"], out infTimeout);

            if (infTimeout)
            {
                infiniteTimeout = infTimeout;
                Logger.Info("LoadSettings: Overriden endpoint to [{0}]", Category, infiniteTimeout.ToString());
            }

            // Works out the settings file path from SettingsDir or from the process's current
            // directory; in both cases the file name is SettingsFileName.
            var settingsDir = ConfigurationManager.AppSettings["SettingsDir"];
            var settingsFile = string.Empty;

            if (!string.IsNullOrEmpty(settingsDir))
            {
                settingsFile = Path.Combine(settingsDir, SettingsFileName);
                Logger.Info("LoadSettings: Loading settings from [{0}]", Category, Path.GetFullPath(settingsFile));
            }
            else
            {
                // settingsFile is still empty here, so this branch always uses the current working
                // directory, which depends on how the host process was started.
                settingsFile = string.IsNullOrEmpty(settingsFile) ? Path.Combine(Directory.GetCurrentDirectory(), SettingsFileName) : settingsFile;
            }

            // Without a SuperUserGroup setting the super user group is looked up by the name
            // "SuperUsers".
            var suGroup = ConfigurationManager.AppSettings["SuperUserGroup"];

            if (string.IsNullOrEmpty(suGroup))
            {
                superUserGroupName = "SuperUsers";
            }
            else
            {
                Logger.Info("ADFormsAuthentication: Ctor overriden SU Group name....using [{0}]", Category, suGroup);
                superUserGroupName = suGroup;
            }
        }

        /// <summary>
        /// Get a directory entry from the specified guid
        /// </summary>
        /// <param name="guid">The directory guid to use</param>
        /// <returns></returns>
        private DirectoryEntry BindUsingGuid(string guid, string tenantName)
        {
            // Builds a GUID bind path such as <tenant URL>/<GUID=g>, so the object is found by its
            // objectGUID whatever its current location or name in the tree.
            var endPointName = string.Format("{0}/<GUID={1}>",
                                    GetLDAPURLFromTenantName(tenantName),
                                    guid
                                    );

            return GetDirectoryEntry(endPointName);
        }

        /// <summary>
        /// Identifies the Domain to connect to based on the tenant name supplied. If null/empty supplied <see>DirectoryManagementUtility.GetDomainName</see>
        /// is used
        /// </summary>
        /// <param name="tenantName"></param>
        /// <returns></returns>
        private string GetLDAPURLFromTenantName(string tenantName)
        {
            // A null, empty or whitespace tenant name means the global catalog of this machine's
            // domain, which IsUserDomainAdmin relies on by passing string.Empty.
            if (string.IsNullOrWhiteSpace(tenantName))
            {
                return "GC://" + GetDomainName();
            }
            else
            {
                // The key is lower-cased and trimmed, so "Acme" and " acme " share one cached URL
                // and the provisioning service is asked only once for both.
                if (!_ldapURLAssignment.ContainsKey(tenantName.ToLower().Trim()))
                {
                    using (var prvClient = new SEPClient<IProvisioning, SEPFormsInspector>(Authentication.FormsAuth))
                    {
                        // Asks the provisioning service for the tenant record and caches its
                        // LdapUrl as returned; the using block disposes the client afterwards.
                        var tnt = prvClient.Client.GetTenant(tenantName);
                        Logger.Info("Tenant {0} has LDAP URL {1}", Category, tenantName, tnt.LdapUrl);
                        _ldapURLAssignment.Add(tenantName.ToLower().Trim(), tnt.LdapUrl);
                    }
                }

                return _ldapURLAssignment[tenantName.ToLower().Trim()];
            }
        }

        /// <summary>
        /// Check if this is a Win2003 OS
        /// </summary>
        private bool IsWindowsServer2003
        {
            get
            {
                // Worked out on the first read only; later reads return the stored value.
                if (!isWindowsServer2003.HasValue)
                {
                    // http://msdn.microsoft.com/en-us/library/windows/desktop/ms724832(v=vs.85).aspx
                    // Minor version of the Microsoft Windows based on version tables found at above link
                    isWindowsServer2003 = Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor == 2 ? true : false;
                    // Logs the decision with the major and minor numbers it was based on.
                    Logger.Info("Is2003: [{0}] with version [{1}], [{2}]", Category, isWindowsServer2003.Value.ToString(), Environment.OSVersion.Version.Major.ToString(), Environment.OSVersion.Version.Minor.ToString());
                }

                return isWindowsServer2003.Value;
            }
        }

        /// <summary>
        /// Enumerate all the groups for a user
        /// </summary>
        /// <param name="usrName"></param>
        /// <param name="tenantName"></param>
        /// <returns></returns>
        private List<string> EnumerateAllGroups(User usr, string tenantName)
        {
            // Returns the objectGUID strings of every object whose SID is in the user's
            // tokenGroups; the list is empty when the user is not found.
            List<string> members = new List<string>();

            using (DirectoryEntry directoryObject = new DirectoryEntry(GetLDAPURLFromTenantName(tenantName)))
            {
                // Secure authentication makes the bind use the service's Windows credentials
                // through Negotiate rather than a simple bind.
                directoryObject.AuthenticationType = AuthenticationTypes.Secure;

                // Matches groups or users; {0} is replaced by one attribute test chosen from the
                // form of the user's DisplayName.
                var filterPerson = "(&(|(objectClass=Group)(objectClass=User)){0})";

                using (DirectorySearcher searcher = new DirectorySearcher())
                {
                    searcher.SearchRoot = directoryObject;

                    // Picks the attribute from the shape of DisplayName: a value with '@' is
                    // matched as userPrincipalName, DOMAIN\jdoe as samAccountName=jdoe, other
                    // non-blank text as displayName, and a blank DisplayName falls back to
                    // name=Username.
                    if (usr.DisplayName.Contains('@'))
                    {
                        searcher.Filter = string.Format(filterPerson, "(userPrincipalName=" + EscapeLdapFilterValue(usr.DisplayName) + ")");
                    }
                    else if (usr.DisplayName.Contains('\\'))
                    {
                        searcher.Filter = string.Format(filterPerson, "(samAccountName=" + EscapeLdapFilterValue(usr.DisplayName.Split('\\')[1]) + ")");
                    }
                    else if (!string.IsNullOrWhiteSpace(usr.DisplayName))
                    {
                        searcher.Filter = string.Format(filterPerson, "(displayName=" + EscapeLdapFilterValue(usr.DisplayName) + ")");
                    }
                    else
                    {
                        searcher.Filter = string.Format(filterPerson, "(name=" + EscapeLdapFilterValue(usr.Username) + ")");
                    }

                    Logger.Info("Enumerate All Groups filter: " + searcher.Filter, Category);

                    // Only displayName and objectGuid are loaded on the match; tokenGroups is
                    // fetched separately below.
                    searcher.PropertiesToLoad.Add("displayName");
                    searcher.PropertiesToLoad.Add("objectGuid");

                    // This FindAll only logs how many objects match; the FindOne below is what the
                    // rest of the method uses, so with several matches only the first one is
                    // examined.
                    using (SearchResultCollection results = searcher.FindAll())
                    {
                        Logger.Info("Found: " + results.Count, Category);
                    }

                    SearchResult result = searcher.FindOne();

                    if (result != null)
                    {
                        using (var childDE = result.GetDirectoryEntry())
                        {
                            // tokenGroups is a constructed attribute, so it has to be named in
                            // RefreshCache to be computed. It holds the SIDs of the security
                            // groups the account belongs to, including groups reached through
                            // nesting.
                            childDE.RefreshCache(new string[] { "tokenGroups" });

                            // Turns the SID list into one objectSid filter, so all the groups are
                            // fetched in a single search instead of one bind per SID.
                            string filter = CreateFilter(childDE.GetEntryProperty("tokenGroups"));

                            using (DirectorySearcher userGroupSearcher = new DirectorySearcher())
                            {
                                // Searches from the same tenant root as the user lookup, so only
                                // groups visible under that URL are returned.
                                userGroupSearcher.SearchRoot = directoryObject;
                                userGroupSearcher.Filter = filter;
                                userGroupSearcher.PropertiesToLoad.Add("objectGuid");

                                using (SearchResultCollection userGroupResultCollection = userGroupSearcher.FindAll())
                                {
                                    foreach (SearchResult userGroupResults in userGroupResultCollection)
                                    {
                                        if (userGroupResults != null)
                                        {
                                            Logger.Info("Member of: " + DirectoryExtensions.ConvertedGuid(userGroupResults), Category);
                                            // Adds each group as the string form of its
                                            // objectGUID; IsUserInGroup compares these strings to
                                            // a group GUID without regard to case.
                                            members.Add(DirectoryExtensions.ConvertedGuid(userGroupResults));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return members;
        }

        /// <summary>
        /// Create a filter out of the collection of groups found
        /// </summary>
        /// <param name="groups"></param>
        /// <returns></returns>
        private string CreateFilter(CollectionBase groups)
        {
            // Builds an objectSid filter from binary SIDs. Two SIDs give
            // (|(objectSid=S-1-...)(objectSid=S-1-...)), a single SID gives just
            // (objectSid=S-1-...) with no OR wrapper, and an empty collection gives an empty
            // string.
            StringBuilder filter = new StringBuilder();

            if ((groups != null) && (groups.Count > 1))
            {
                filter.Append("(|");
            }

            foreach (object o in groups)
            {
                // Each element is a binary SID; its Value is the S-1-... text form written
                // straight into the filter.
                SecurityIdentifier sid = new SecurityIdentifier((byte[])o, 0);
                filter.Append("(objectSid=");
                filter.Append(sid.Value);
                filter.Append(")");
            }

            // Closes the OR wrapper that was opened only when there were more than one SID.
            if (groups.Count > 1)
            {
                filter.Append(")");
            }

            return filter.ToString();
        }

        /// <summary>
        /// Authenticate a user via Active Directory
        /// It's interesting to note that at times authenticate will fail but yet a valid directory entry is retuned, and only password check fails
        /// and the reason is ACCOUNT_INFO_NOT_AVAILABLE
        /// </summary>
        /// <param name="user">The user name to authenticate</param>
        /// <param name="password">The corresponding password</param>
        /// <param name="tenantName">The tenant name</param>
        /// <returns></returns>
        private void Authenticate(string user, string password, string tenantName, bool exitRecursiveFlag = false)
        {
            // Returns quietly on success; every failure leaves as a FaultException carrying a
            // DirectoryManagementError, so callers only have to handle one exception type.
            try
            {
                Logger.Info("Authenticate: User [{0}] >>>", Category, user);

                // Binds with the caller's credentials using Secure and Sealing, so the password
                // goes through Negotiate with encryption rather than as a plain LDAP bind.
                using (DirectoryEntry directoryObject = new DirectoryEntry(GetLDAPURLFromTenantName(tenantName), user, password, AuthenticationTypes.Secure | AuthenticationTypes.Sealing))
                {
                    // Performs the authentication
                    directoryObject.RefreshCache();
                }
                
                Logger.Info("Authenticate: User [{0}] <<<", Category, user);
            }
            catch (DirectoryServicesCOMException dsc)
            {
                // The failed bind alone does not say why, so the account is looked up under the
                // service's own identity; GetPerson returns null when the name matches no account
                // or more than one.
                var person = GetPerson(user, tenantName);

                // An unknown name gets the same mismatch error as a wrong password.
                if (person == null)
                {
                    throw new FaultException<DirectoryManagementException>(
                        new DirectoryManagementException(DirectoryManagementError.ADFailedToAuthenticateMismatch));
                }

                if (person.IsLocked)
                {
                    throw new FaultException<DirectoryManagementException>(
                        new DirectoryManagementException(DirectoryManagementError.ADFailedToAuthenticateLocked));
                }

                // Expired or must-change accounts are told apart using the data code in the
                // server's extended error text. Code 532 maps to ADPasswordExpired and 773 to
                // ADMustChangePasswordAtNextLogon; any other code falls through to the generic
                // mismatch fault.
                if (person.IsExpired || person.PasswordMustBeChanged)
                {
                    // Format of the error message  : 80090308: LdapErr: DSID-0C09042C, comment: AcceptSecurityContext error, data <error code>, vece 
                    // Error code tells you whether password is expired or account is disabled - http://technet.microsoft.com/en-us/library/aa996687(v=exchg.65).aspx

                    var errorCode = Utility.RetrieveLDAPErrorCodeFromMessage(dsc.ExtendedErrorMessage);

                    if (errorCode.Equals("532"))
                    {
                        Logger.Error("Authenticate: User [{0}] is expired. Reset password. ", Category, user);
                        throw new FaultException<DirectoryManagementException>(
                            new DirectoryManagementException(DirectoryManagementError.ADPasswordExpired), "Password expired");
                    }
                    else if (errorCode.Equals("773"))
                    {
                        // Reset possible
                        Logger.Error("Authenticate: User [{0}]'s password has been flagged to be changed on next logon. Reset password. ", Category, user);
                        throw new FaultException<DirectoryManagementException>(
                            new DirectoryManagementException(DirectoryManagementError.ADMustChangePasswordAtNextLogon), "Password must be changed");
                    }
                }

                // Reached when the person exists, is not locked, and no specific code matched; the
                // full exception is logged but the client only gets "Incorrect username or
                // password".
                Logger.Error("Authenticate: FailedDSC with {0}", Category, dsc.ToString());
                throw new FaultException<DirectoryManagementException>(
                    new DirectoryManagementException(DirectoryManagementError.ADFailedToAuthenticateMismatch), 
                    String.Format("Incorrect username or password"));
            }
            catch (COMException com)
            {
                // This catch must follow the DirectoryServicesCOMException one, because that type
                // derives from COMException and would otherwise never reach its own handler.
                // Faults thrown inside these catch blocks are not caught again by the catches
                // below.
                var person = GetPerson(user, tenantName);

                if (person == null)
                {
                    throw new FaultException<DirectoryManagementException>(
                        new DirectoryManagementException(DirectoryManagementError.ADFailedToAuthenticateMismatch));
                }

                // The Win2003 path reads the person's flags directly, because that OS leaves the
                // data code out of the extended error message.
                if (person.IsLocked)
                {
                    throw new FaultException<DirectoryManagementException>(new DirectoryManagementException(DirectoryManagementError.ADFailedToAuthenticateLocked), "User is locked out");
                }
                else if (IsWindowsServer2003)
                {
                    Logger.Info("Authenticate: Failed on Win2003....performing further checks", Category);

                    // Win2003 does not populate the data field in the extendederrormessage :-(
                    if (person.PasswordMustBeChanged)
                    {
                        // Reset possible
                        Logger.Error("Authenticate: User [{0}]'s password found flagged to be changed on next logon on Win2003. Reset password. ", Category, user);
                        throw new FaultException<DirectoryManagementException>(
                            new DirectoryManagementException(DirectoryManagementError.ADMustChangePasswordAtNextLogon), 
                            "Password must be changed");
                    }
                    else if (person.IsExpired)
                    {
                        // Reset possible
                        Logger.Error("Authenticate: User [{0}]'s password found to be expired. Reset password. ", Category, user);
                        throw new FaultException<DirectoryManagementException>(
                            new DirectoryManagementException(DirectoryManagementError.ADPasswordExpired), 
                            "Password is expired");
                    }
                }
                else if (exitRecursiveFlag == false)
                {
                    // Retries once with the account's UserName as read from the directory, for
                    // example when a different name form was supplied. exitRecursiveFlag stops the
                    // retry from starting another retry.
                    Logger.Warn("Authenticate: Attempting name based authentication for [{0}] instead of [{1}]. FailedC with {2}", Category, person.UserName, user, com.ToString());
                    Authenticate(person.UserName, password, tenantName, exitRecursiveFlag: true);
                    // The retried call either returns, meaning the credentials were accepted, or
                    // throws its own fault, so nothing more is needed here.
                    return;
                }

                Logger.Error("Authenticate: FailedC with {0}", Category, com.ToString());
                throw new FaultException<DirectoryManagementException>(
                    new DirectoryManagementException(DirectoryManagementError.ADFailedToAuthenticateMismatch), 
                    "Incorrect username or password");
            }
            catch (Exception exc)
            {
                // Any other failure, such as a provisioning lookup error while resolving the
                // tenant URL, is also reported to the client as a credential mismatch.
                Logger.Error("Authenticate: (Exception) Failed with {0}", Category, exc.ToString());
                throw new FaultException<DirectoryManagementException>(new DirectoryManagementException(DirectoryManagementError.ADFailedToAuthenticateMismatch), "Incorrect username or password");
            }
        }

        /// <summary>
        /// This method will return the NetBIOS name of the specified dns domain name.
        /// </summary>
        /// <param name="dnsDomainName">The dns domain name to search.</param>
        /// <returns></returns>
        public string GetDomainBiosName(string dnsDomainName)
        {
            // Stays empty when the domain has no crossRef entry or any step throws; errors are
            // logged and never raised to the caller.
            string domainBiosName = string.Empty;

            try
            {
                Logger.Info("GetDomainBiosName >>", Category);

                string netBiosServicesPath;

                // RootDSE of the named domain gives configurationNamingContext, the configuration
                // partition's DN, which holds the Partitions container.
                using (DirectoryEntry rootDse = new DirectoryEntry(string.Format("LDAP://{0}/RootDSE", dnsDomainName)))
                {
                    netBiosServicesPath = rootDse.Properties["configurationNamingContext"][0].ToString();
                }

                using (DirectoryEntry entry = new DirectoryEntry(string.Format("LDAP://cn=Partitions,{0}",
                                                                               netBiosServicesPath)))
                {
                    using (DirectorySearcher searcher = new DirectorySearcher(entry))
                    {
                        // crossRef objects sit directly under CN=Partitions, so a one-level search
                        // is enough.
                        searcher.SearchScope = SearchScope.OneLevel;
                        searcher.PropertiesToLoad.Add(SearchResultPropertyNetBiosName);
                        searcher.Filter =
                            string.Format("(&(objectcategory=Crossref)(dnsRoot={0})(netBIOSName=*))", EscapeLdapFilterValue(dnsDomainName));

                        SearchResult result = searcher.FindOne();

                        if (result != null)
                        {
                            // Reads the first value of the netBIOSName attribute from the first
                            // matching crossRef.
                            domainBiosName = result.Properties[SearchResultPropertyNetBiosName][0].ToString();
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Error("GetDomainBiosName: Failed with {0}", Category, exc.ToString());
            }

            Logger.Info("GetDomainBiosName: {0} <<", Category, domainBiosName);
            return domainBiosName;
        }

        /// <summary>
        /// This method determines the windows group from a sid. This is typically a local group
        /// sid only information is returned - since on localized versions the group names are different
        /// </summary>
        public string GetDomainAdminGroupName()
        {
            // Any failure while resolving the domain admin group, such as no reachable domain,
            // becomes an ADFailedToInit fault with the original message.
            try
            {
                return DomainAdminGroupName;
            }
            catch (Exception exc)
            {
                Logger.Error("GetDomainAdminGroupName: Failed with {0}", Category, exc.ToString());
                throw new FaultException<DirectoryManagementException>(new DirectoryManagementException(DirectoryManagementError.ADFailedToInit), exc.Message);
            }
        }

        /// <summary>
        /// Returns every user in the super user group, including users reached through nested
        /// groups. A missing group or any directory error is logged and gives an empty list instead
        /// of a fault.
        /// </summary>
        public List<User> GetAllSuperUsers(string tenantName)
        {
            string superUserGroupGuid;
            List<User> superUsers = new List<User>();

            Logger.Info("GetAllSuperUsers >>", Category);

            try
            {
                using (DirectoryEntry directoryObject = new DirectoryEntry(GetLDAPURLFromTenantName(tenantName)))
                {
                    directoryObject.RefreshCache();
                    using (DirectorySearcher searcher = new DirectorySearcher(directoryObject))
                    {
                        // Finds the group by its name attribute anywhere under the tenant root;
                        // FindOne takes the first match if several groups share the name.
                        searcher.Filter = string.Format("(&(objectClass=group)(name={0}))", EscapeLdapFilterValue(superUserGroupName));
                        searcher.SearchScope = SearchScope.Subtree;
                        SearchResult result = searcher.FindOne();

                        if (result == null)
                        {
                            throw new Exception("Group " + superUserGroupName + " not found");
                        }
                        else
                        {
                            superUserGroupGuid = DirectoryExtensions.ConvertedGuid(result);
                        }
                    }
                }

                Logger.Info("Group Guid {0} for group name {1} acquired", Category, superUserGroupGuid, superUserGroupName);

                // Expansion goes by GUID through GetAllUsersInGroup, which removes duplicates and
                // guards against group cycles.
                superUsers = GetAllUsersInGroup(superUserGroupGuid, tenantName);
            }
            catch (Exception exc)
            {
                Logger.Error("GetAllSuperUsers failed with [{0}]", Category, exc.ToString());
            }

            Logger.Info("GetAllSuperUsers <<", Category);
            return superUsers;
        }

        /// <summary>
        /// This method returns the Person object from the directory matching the account name
        /// (user principal name, DOMAIN\name or sam account name) supplied
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public Person GetPerson(string name, string tenantName)
        {
            // Stays null unless exactly one person matches, so both "not found" and "ambiguous"
            // come back as null; Authenticate treats null as a credential mismatch.
            Person user = null;
            string samAccountFilter;
            // An '@' means a user principal name; DOMAIN\name keeps only the part after the
            // backslash as samAccountName, for example CORP\jdoe becomes jdoe; anything else is
            // taken as a samAccountName as given.
            if (name.Contains('@'))
            {
                samAccountFilter = String.Format("(userPrincipalName={0})", EscapeLdapFilterValue(name));
            }
            else if (name.Contains('\\'))
            {
                samAccountFilter = "(samAccountName=" + EscapeLdapFilterValue(name.Split('\\')[1]) + ")";
            }
            else
            {
                samAccountFilter = "(samAccountName=" + EscapeLdapFilterValue(name) + ")";
            }

            using(DirectoryEntry directoryObject = new DirectoryEntry(GetLDAPURLFromTenantName(tenantName)))
            {
                // RefreshCache forces the bind here, so an unreachable directory throws from this
                // method instead of from the search.
                directoryObject.RefreshCache();
                using (DirectorySearcher searcher = new DirectorySearcher(directoryObject))
                {
                    // objectClass=user with objectCategory=person keeps the search to person
                    // accounts.
                    searcher.Filter = String.Format("(&(objectClass=user)(objectCategory=person){0})", samAccountFilter);
                    searcher.SearchScope = SearchScope.Subtree;
                    
                    using (SearchResultCollection result = searcher.FindAll())
                    {
                        if (result.Count == 1)
                        {
                            var child = result[0].GetDirectoryEntry();

                            // The matched entry goes through ConvertToUser; an entry that is not
                            // exactly a DirectoryEntry gives an empty Person.
                            user = (child.GetType() == typeof(DirectoryEntry)) ? child.ConvertToUser() : new Person();
                        }
                    }
                }
            }          

            return user;
        }

        /// <summary>
        /// This method returns the User object corresponding to the guid supplied
        /// </summary>
        /// <param name="name">The Guidof the object.</param>
        /// <returns></returns>
        public User GetUser(string userGuid, string tenantName)
        {
            Logger.Info("GetUser: With userGuid [{0}]>>", Category, userGuid);

            User user = null;

            try
            {
                // Binds by objectGUID under the tenant's URL; the DirectoryEntry is disposed once
                // ConvertToLocalUser has read it.
                using (DirectoryEntry directoryObject = BindUsingGuid(userGuid, tenantName))
                {
                    user = directoryObject.ConvertToLocalUser();
                }
            }
            catch (Exception exc)
            {
                Logger.Error("GetUser: Failed with {0}", Category, exc.ToString());
                // Any bind or conversion error becomes an ADFailedToGetUser fault with the
                // original message.
                throw new FaultException<DirectoryManagementException>(new DirectoryManagementException(DirectoryManagementError.ADFailedToGetUser), exc.Message);
            }

            Logger.Info("GetUser: Success, returned name [{0}]<<", Category, user == null ? string.Empty : user.Username);
            return user;
        }

        /// <summary>
        /// This method returns the Group object corresponding to the guid supplied
        /// </summary>
        /// <param name="name">The Guid of the object.</param>
        /// <returns></returns>
        public Group GetGroup(string groupGuid, string tenantName)
        {
            Logger.Info("GetGroup: With groupGuid [{0}]>>", Category, groupGuid);
            Group group = null;

            try
            {
                // Binds by objectGUID under the tenant's URL and converts the entry to a Group.
                using (DirectoryEntry directoryObject = BindUsingGuid(groupGuid, tenantName))
                {
                    group = directoryObject.ConvertToLocalGroup();
                }
            }
            catch (FaultException)
            {
                throw;
            }
            catch (Exception exc)
            {
                Logger.Error("GetGroup: Failed with {0}", Category, exc.ToString());
                throw new FaultException<DirectoryManagementException>(new DirectoryManagementException(DirectoryManagementError.ADFailedToGetUser), exc.Message);
            }

            Logger.Info("GetGroup: Success, returned name [{0}]<<", Category, group == null ? string.Empty : group.Name);
            return group;
        }

        /// <summary>
        /// This method returns all the users - by name
        /// This method is used to get a list of users with... a search.
        /// </summary>
        /// <param name="name">The Identity filter to be applied.</param>
        /// <returns></returns>
        public List<User> GetAllUsers(string startsWith, string tenantName)
        {
            Logger.Info("GetAllUsers: With filter [{0}]>>", Category, startsWith);

            // Matches person accounts whose displayName or name starts with the escaped prefix; a
            // blank prefix matches every user in the tenant.
            List<User> result = new List<User>();

            try
            {
                using (DirectoryEntry directoryObject = GetDirectoryEntry(GetLDAPURLFromTenantName(tenantName)))
                {
                    directoryObject.RefreshCache();
                    using (DirectorySearcher searcher = new DirectorySearcher(directoryObject))
                    {
                        string startsWithFilter = string.IsNullOrWhiteSpace(startsWith) ? string.Empty : EscapeLdapFilterValue(startsWith);

                        // With startsWith "jo" the filter is
                        // (&(objectClass=user)(objectCategory=person)(|(displayName=jo*)(name=jo*)));
                        // with a blank prefix the tests become displayName=* and name=*.
                        searcher.Filter = string.Format("(&(objectClass=user)(objectCategory=person)(|(displayName={0}*)(name={0}*)))", startsWithFilter, startsWithFilter);
                        // A non-zero PageSize turns on paged searching, so results beyond the
                        // server's per-query size limit are still returned, 1000 at a time.
                        searcher.PageSize = 1000;
                        searcher.SearchScope = SearchScope.Subtree;

                        using (SearchResultCollection allUsers = searcher.FindAll())
                        {
                            if (allUsers.Count > 0)
                            {
                                foreach (SearchResult userObject in allUsers)
                                {
                                    using (var child = userObject.GetDirectoryEntry())
                                    {
                                        // An entry that is not exactly a DirectoryEntry gives a
                                        // placeholder User whose ObjectGuid is the entry's
                                        // ToString text.
                                        User user = (child.GetType() == typeof(DirectoryEntry)) ? child.ConvertToLocalUser() : new User { ObjectGuid = child.ToString() };

                                        result.Add(user);
                                    }
                                }
                            }
                            else
                            {
                                Logger.Info("Results: No groups found.", Category);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Error("GetAllUsers: Failed with {0}", Category, exc.ToString());
                throw new FaultException<DirectoryManagementException>(new DirectoryManagementException(DirectoryManagementError.ADFailedToGetUser), exc.Message);
            }

            Logger.Info("GetAllUsers: Returned [{0}] users <<", Category, result.Count.ToString());
            return result;
        }

        /// <summary>
        /// This method returns all the groups - by name
        /// This method is used to get a list of users with... a search.
        /// </summary>
        /// <param name="name">The Identity filter to be applied.</param>
        /// <returns></returns>
        public List<Group> GetAllGroups(string startsWith, string tenantName)
        {
            Logger.Info("GetAllGroups: With filter [{0}]>>", Category, startsWith);
            List<Group> result = new List<Group>();

            try
            {
                using (DirectoryEntry directoryObject = GetDirectoryEntry(GetLDAPURLFromTenantName(tenantName)))
                {
                    directoryObject.RefreshCache();
                    using (DirectorySearcher searcher = new DirectorySearcher(directoryObject))
                    {
                        // Blank input becomes an empty prefix, so the filter turns into name=* and
                        // lists every group under the tenant root.
                        string startsWithFilter = string.IsNullOrWhiteSpace(startsWith) ? string.Empty : EscapeLdapFilterValue(startsWith);

                        // Groups are matched on name only, unlike GetAllUsers, which also checks
                        // displayName.
                        searcher.Filter = string.Format("(&(objectClass=group)(name={0}*))", startsWithFilter);
                        searcher.PageSize = 1000;
                        searcher.SearchScope = SearchScope.Subtree;

                        using (SearchResultCollection allUsers = searcher.FindAll())
                        {
                            if (allUsers.Count > 0)
                            {
                                foreach (SearchResult userObject in allUsers)
                                {
                                    using (var child = userObject.GetDirectoryEntry())
                                    {
                                        // Entries that are not exactly DirectoryEntry become empty
                                        // Group objects, so the result count still matches the
                                        // number of search hits.
                                        Group group = (child.GetType() == typeof(DirectoryEntry)) ? child.ConvertToLocalGroup() : new Group();

                                        result.Add(group);
                                    }
                                }
                            }
                            else
                            {
                                Logger.Info("GetAllGroups: No results found", Category);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Error("GetAllGroups: Failed with {0}", Category, exc.ToString());
                throw new FaultException<DirectoryManagementException>(new DirectoryManagementException(DirectoryManagementError.ADFailedToGetUser), exc.Message);
            }

            Logger.Info("GetAllGroups: Returned [{0}] users <<", Category, result.Count.ToString());
            return result;
        }

        /// <summary>
        /// This method returns all the groups the user is a member off - by user's guid
        /// </summary>
        /// <param name="userGuid">The user's guid identifier</param>
        /// <returns></returns>
        public List<Group> GetAllGroupsForUser(string userGuid, string tenantName)
        {
            Logger.Info("GetAllGroupsForUser: With userGuid [{0}]>>", Category, userGuid);

            // Lists the groups behind the user's tokenGroups SIDs; a group that cannot be bound is
            // logged and skipped, while the rest are still returned.
            List<Group> groups = new List<Group>();

            try
            {
                using (DirectoryEntry directoryObject = BindUsingGuid(userGuid, tenantName))
                {
                    // tokenGroups is constructed on request, so it must be named in RefreshCache
                    // before GetEntryProperty can read it.
                    directoryObject.RefreshCache(new string[] { "tokenGroups" });

                    foreach (var usrToken in directoryObject.GetEntryProperty("tokenGroups"))
                    {
                        // Converts each binary SID to its S-1-... text form for the SID bind path
                        // and for logging.
                        string sSID = new SecurityIdentifier((byte[])usrToken, 0).ToString();

                        try
                        {
                            Group group;

                            // Binds to the group by SID with a <SID=...> path instead of
                            // searching, one bind per token group.
                            using (DirectoryEntry groupDE = GetDirectoryEntry(string.Format("LDAP://<SID={0}>", sSID)))
                            {
                                // RefreshCache forces the bind, so a SID that cannot be resolved
                                // throws here and is handled by the inner catch.
                                groupDE.RefreshCache();

                                group = (groupDE != null) ? groupDE.ConvertToLocalGroup() : new Group();
                            }

                            groups.Add(group);

                            if (group != null)
                            {
                                Logger.Info("GetAllGroupsForUser: Found Name: {0}, SID: {1}, Guid: {2}>>", Category, group.Name, group.SID, group.ObjectGuid);
                            }
                        }
                        catch (Exception exc)
                        {
                            // Only the exception message is logged, and the loop moves on to the
                            // next SID.
                            Logger.Error("GetAllGroupsForUser: Failed to get group with SID {0}. {1}", Category, sSID, exc.Message);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Error("GetAllGroupsForUser: Failed with {0}", Category, exc.ToString());
                throw new FaultException<DirectoryManagementException>(new DirectoryManagementException(DirectoryManagementError.ADFailedToGetUser), exc.Message);
            }

            return groups;
        }

        /// <summary>
        /// This method returns list of users in the group corresponding to the guid
        /// </summary>
        /// <param name="name">The Guid of the object.</param>
        /// <returns></returns>
        public List<User> GetAllUsersInGroup(string groupGuid, string tenantName)
        {
            // Starts the recursive walk with an empty visited set that ignores case, so GUIDs
            // differing only in letter case count as the same group.
            return GetAllUsersInGroup(groupGuid, tenantName, new HashSet<string>(StringComparer.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Returns the users in the group, skipping groups already visited
        /// </summary>
        private List<User> GetAllUsersInGroup(string groupGuid, string tenantName, HashSet<string> visitedGroups)
        {
            // Logs the GUID and its length, printing "null" and 0 when no GUID is given.
            Logger.Info("GetAllUsersInGroup: With groupGuid [{0}, len: {1}]>>", Category, groupGuid == null ? "null" : groupGuid, groupGuid == null ? 0 : groupGuid.Length);
            List<User> users = new List<User>();

            // HashSet.Add returns false for a GUID already seen, so a group reached again through
            // nesting or a cycle (A contains B contains A) adds nothing and the recursion ends.
            if (!visitedGroups.Add(groupGuid))
            {
                return users;
            }

            try
            {
                using (DirectoryEntry directoryObject = BindUsingGuid(groupGuid, tenantName))
                {
                    directoryObject.RefreshCache();
                    // Walks the group's direct member DNs; nested groups are expanded by the
                    // recursive call below.
                    foreach (var member in directoryObject.GetEntryProperty("member"))
                    {
                        if (member != null)
                        {
                            // Joins each member DN to the tenant URL, for example <tenant
                            // URL>/CN=jdoe,OU=Staff,DC=corp, and binds to it.
                            var path = string.Format("{0}/{1}", GetLDAPURLFromTenantName(tenantName), member.ToString());

                            using (DirectoryEntry de = GetDirectoryEntry(path))
                            {
                                var objectClass = de.GetEntryProperty("objectClass");

                                if (de != null && objectClass != null)
                                {
                                    // objectClass is multi-valued, for example top, person,
                                    // organizationalPerson, user; the first value equal to "user"
                                    // or "group" decides how the member is treated, and members
                                    // with neither are skipped.
                                    foreach (var o in objectClass)
                                    {
                                        if (o != null && o.Equals("user"))
                                        {
                                            // Adds the member as a User; an entry that is not
                                            // exactly a DirectoryEntry gives a placeholder whose
                                            // ObjectGuid is its ToString text.
                                            var child = de.GetType() == typeof(DirectoryEntry) ? de.ConvertToLocalUser() : new User { ObjectGuid = de.ToString() };

                                            users.Add(child);
                                            break;
                                        }
                                        else if (o != null && o.Equals("group"))
                                        {
                                            // Gets the nested group's GUID and recurses with the
                                            // shared visited set, so users from every nesting
                                            // level end up in one list.
                                            var childGroupGuid = de.GetType() == typeof(DirectoryEntry) ? de.ConvertedGuid() : string.Empty;

                                            users.AddRange(GetAllUsersInGroup(childGroupGuid, tenantName, visitedGroups));
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // A fault from a nested call is caught here too and wrapped again with its
                // message, so the caller gets one ADFailedToGetUser fault.
                Logger.Error("GetAllUsersInGroup: Failed with {0}", Category, exc.ToString());
                throw new FaultException<DirectoryManagementException>(new DirectoryManagementException(DirectoryManagementError.ADFailedToGetUser), exc.Message);
            }

            Logger.Info("GetAllUsersInGroup: Returned [{0}] groups <<", Category, users.Count.ToString());

            // A user reached through several groups appears once, keeping the first copy found for
            // each ObjectGuid.
            return users.GroupBy(user => user.ObjectGuid)
                        .Select(duplicate => duplicate.First())
                        .ToList();
        }

        /// <summary>
        /// This method verifies if the user has admin rights - by name
        /// </summary>
        /// <param name="name">The Guid of the object.</param>
        /// <returns></returns>
        public bool IsAdministrator(string userGuid, string tenantName)
        {
            try
            {
                // This check is in case a local administrator or a super user group has been created
                // and added to our local admins or our super users group and then bound to the tenant
                Group usr = GetGroup(userGuid, tenantName);

                if (usr != null)
                {
                    // True when the GUID is itself the tenant's admin group, matched by
                    // DisplayName or Name without regard to case. GetAdminGroupName caches
                    // non-empty names, so the repeated calls normally cost one lookup.
                    if (usr.DisplayName.Equals(GetAdminGroupName(tenantName), StringComparison.InvariantCultureIgnoreCase)
                        || usr.Name.Equals(GetAdminGroupName(tenantName), StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            catch (Exception exc)
            {
                // A GUID that is not a group, or a failed lookup, is only logged; the decision
                // then falls to the membership check below.
                Logger.Error("IsAdministrator for [{0}] in [{1}] failed identifying guid as group guid with [{2}]", Category, userGuid, tenantName, exc.ToString());
            }

            // Otherwise true only if the GUID belongs to an account that is a member of the admin
            // group, directly or through nesting.
            return IsUserInGroup(userGuid, GetAdminGroupName(tenantName), tenantName);
        }

        /// <summary>
        /// This method verifies if the user is marked a SU - by name
        /// </summary>
        /// <param name="name">The Guid of the object.</param>
        /// <returns></returns>
        public bool IsSuperUser(string userGuid, string tenantName)
        {
            try
            {
                // This check is in case a super user group has been created and added to our super users group
                // and then bound to the tenant
                Group usr = GetGroup(userGuid, tenantName);

                if (usr != null)
                {
                    // True when the GUID is itself the configured super user group, compared by
                    // DisplayName or Name without regard to case.
                    if (usr.DisplayName.Equals(superUserGroupName, StringComparison.InvariantCultureIgnoreCase)
                        || usr.Name.Equals(superUserGroupName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Error("IsSuperUser for [{0}] in [{1}] failed identifying guid as group guid with [{2}]", Category, userGuid, tenantName, exc.ToString());
            }

            // Otherwise decided by membership in the super user group, directly or through
            // nesting.
            return IsUserInGroup(userGuid, superUserGroupName, tenantName);
        }

        /// <summary>
        /// This method verifies if the user is in the group specified
        /// </summary>
        /// <param name="name">The Guid of the object.</param>
        /// <returns></returns>
        public bool IsUserInGroup(string userGuid, string groupName, string tenantName)
        {
            string groupGuid;
            // Any failure sets this to false, including an unknown user, a missing group or a
            // directory error, so the method never throws.
            bool returnValue = false;

            Logger.Info("IsUserInGroup: for [{0}] in [{1}] >>", Category, userGuid, groupName);

            try
            {
                // GetUser raises a fault for a bad GUID; it is caught below and gives false.
                User currentUser = GetUser(userGuid, tenantName);
                Logger.Info("DisplayName {0} and Name {1} for guid {2} acquired", Category, currentUser.DisplayName, currentUser.Username, userGuid);

                // Get the group object based on the group name
                using(DirectoryEntry directoryObject = new DirectoryEntry(GetLDAPURLFromTenantName(tenantName)))
                {
                    directoryObject.RefreshCache();

                    using (DirectorySearcher searcher = new DirectorySearcher(directoryObject))
                    {
                        // The group is found by its name attribute; FindOne takes the first match
                        // when several groups share the name.
                        searcher.Filter = string.Format("(&(objectClass=group)(name={0}))", EscapeLdapFilterValue(groupName));
                        searcher.SearchScope = SearchScope.Subtree;
                        SearchResult result = searcher.FindOne();

                        if (result == null)
                        {
                            throw new Exception("Group " + groupName + " not found");
                        }
                        else
                        {
                            groupGuid = DirectoryExtensions.ConvertedGuid(result);
                        }
                    }
                }

                Logger.Info("Group Guid {0} for group name {1} acquired", Category, groupGuid, groupName);

                // Get all the groups the user is a member of
                EnumerateAllGroups(currentUser, tenantName).ForEach(item => { Logger.Info(item, Category); });

                // Check to see if the group name matches
                returnValue = EnumerateAllGroups(currentUser, tenantName).Exists(item => string.Equals(item, groupGuid, StringComparison.OrdinalIgnoreCase));
            }
            catch (Exception exc)
            {
                returnValue = false;
                Logger.Error("IsUserInGroup for [{0}] in [{1}] failed with [{2}]", Category, userGuid, groupName, exc.ToString());
            }
            Logger.Info("IsUserInGroup: [{0}]>>", Category, returnValue.ToString());
            return returnValue;
        }

        /// <summary>
        /// This method verifies if the user has domain admin rights - marked by its Window's group name in the form : Domain Admins, Administrators
        /// </summary>
        /// <param name="name">The Guid of the object.</param>
        /// <returns></returns>
        public bool IsUserDomainAdmin(string userGuid)
        {
            bool returnValue = false;

            Logger.Info("IsUserDomainAdmin: [{0}] >>", Category, userGuid);

            try
            {
                // An empty tenant name resolves to the global catalog of this machine's domain, so
                // the user and the domain admin group are both looked up there.
                returnValue = IsUserInGroup(userGuid, DomainAdminGroupName, string.Empty);
            }
            catch (Exception exc)
            {
                returnValue = false;
                Logger.Error("IsUserDomainAdmin for [{0}] failed with [{1}]", Category, userGuid, exc.ToString());
            }
            Logger.Info("IsUserDomainAdmin: [{0}]>>", Category, returnValue);

            return returnValue;
        }

        /// <summary>
        /// This method returns all the users and grups within a group based on its guid
        /// </summary>
        /// <param name="groupGuid">The group guid</param>
        /// <returns></returns>
        public List<LANDETROEntry> GetAllItemsInGroup(string groupGuid, string tenantName)
        {
            Logger.Info("GetAllItemsInGroup: With groupGuid [{0}]>>", Category, groupGuid);
            // Lists only the direct members of the group, users and groups side by side, without
            // expanding nested groups and without removing duplicates.
            List<LANDETROEntry> entries = new List<LANDETROEntry>();

            try
            {
                using (DirectoryEntry directoryObject = BindUsingGuid(groupGuid, tenantName))
                {
                    directoryObject.RefreshCache();
                    // Each member DN is joined to the tenant URL and bound, as in
                    // GetAllUsersInGroup.
                    foreach (var member in directoryObject.GetEntryProperty("member"))
                    {
                        if (member != null)
                        {
                            using (DirectoryEntry de = GetDirectoryEntry(string.Format("{0}/{1}", 
                                                                                        GetLDAPURLFromTenantName(tenantName), 
                                                                                        member.ToString())))
                            {
                                var objectClass = de.GetEntryProperty("objectClass");

                                if (de != null && objectClass != null)
                                {
                                    // The first objectClass value equal to "user" or "group"
                                    // decides whether the member is added as a User or as a Group;
                                    // members with neither are skipped.
                                    foreach (var o in objectClass)
                                    {
                                        if (o != null && o.Equals("user"))
                                        {
                                            // An entry that is not exactly a DirectoryEntry gives
                                            // an empty placeholder of the matching type.
                                            var child = de.GetType() == typeof(DirectoryEntry) ? de.ConvertToLocalUser() : new User();

                                            entries.Add(child);
                                            break;
                                        }
                                        else if (o != null && o.Equals("group"))
                                        {
                                            var child = de.GetType() == typeof(DirectoryEntry) ? de.ConvertToLocalGroup() : new Group();

                                            entries.Add(child);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Error("GetAllItemsInGroup: Failed with {0}", Category, exc.ToString());
                // Any bind or read error aborts the whole listing with an ADFailedToGetUser fault;
                // no partial list is returned.
                throw new FaultException<DirectoryManagementException>(new DirectoryManagementException(DirectoryManagementError.ADFailedToGetUser), exc.Message);
            }

            Logger.Info("GetAllItemsInGroup: Returned [{0}] items <<", Category, entries.Count.ToString());

            return entries;
        }

        /// <summary>
        /// This method authenticates the user using the guid and the credentials supplies
        /// </summary>
        /// <param name="user">The user name to authenticate</param>
        /// <param name="password">The corresponding password</param>
        /// <returns></returns>
        public void Authenticate(string user, string password, string tenantName)
        {
            // Public entry point that allows the single name-based retry in the private overload.
            Authenticate(user, password, tenantName, false);
        }

        /// <summary>
        /// Dispose of the connection
        /// </summary>
        public void Dispose()
        {
            // Only drops the tenant URL cache; the other caches and settings stay as they are.
            if (_ldapURLAssignment != null)
            {
                _ldapURLAssignment = null;
            }
        }

        #endregion
        #region Product Methods
        /// <summary>
        /// UnInit
        /// This UnInitializes all variables.
        /// </summary>
        public override void UnInit()
        {
            try
            {
                // Any error from Dispose is logged and not raised again, so UnInit never throws.
                Dispose();
            }
            catch (Exception e)
            {
                Logger.Error("UnInit: Unhandled error:  {0}", TraceCategory, e.ToString());
            }
        }


        #endregion
        /// <summary>
        /// DoesUserExistsInGroups
        /// </summary>
        /// <param name="username"></param>
        /// <param name="groups"></param>
        /// <param name="tenantName"></param>
        /// <returns></returns>
        public bool DoesUserExistsInGroups(string username, List<GroupUserModel> groups, string tenantName)
        {
            // A blank username or an empty or null group list gives false without touching the
            // directory.
            if (string.IsNullOrWhiteSpace(username) || groups == null || groups.Count == 0)
            {
                return false;
            }

            // First checks for a direct user entry: not a group, same tenant by exact comparison,
            // and a name equal to the username without regard to case. A match here needs no
            // directory call.
            if (groups.Any(p => !p.IsGroup && p.TenantName == tenantName && string.Equals(p.Name, username, StringComparison.InvariantCultureIgnoreCase)))
            {
                return true;
            }

            // The person is resolved once, and only if at least one group entry exists; a null
            // person makes every group test false.
            if (groups.Any(p => p.IsGroup))
            {

                var person = GetPerson(username, tenantName);

                // Any stops at the first group that contains the person, so later groups are not
                // queried. Each test uses the person's ObjectGuid and the entry's Name as the
                // group name.
                return groups.Any(p => p.IsGroup && person != null && IsUserInGroup(person.ObjectGuid, p.Name, tenantName));
            }

            return false;
        }



    /// <summary>
    /// Callback handed to the configuration-service client in GetAdminGroupName. It only reports
    /// the tenant name it was built with; every change notification handler is empty.
    /// </summary>
    public class CSCallback : IEventCallback, LANDETRO.SEP.WCF.Base.ISEPDuplexSubscriber
    {
        private string tenantName;

        public CSCallback(string tenantName)
        {
            // Stored once and returned unchanged by TenantName.
            this.tenantName = tenantName;
        }

        public string TenantName()
        {
            return tenantName;
        }

        /// <summary>
        /// This and every handler below are empty, so change events sent through this callback have
        /// no effect.
        /// </summary>
        public void OnDevicesChanged(ConfigurationServiceEventArgs<LANDETRO.SEP.Core.ConfigurationService.Base.Device> changes, string pTenantName)
        {
        }

        public void OnGroupsChanged(ConfigurationServiceEventArgs<LANDETRO.SEP.Core.ConfigurationService.Base.Group> changes, string pTenantName)
        {
        }

        public void OnRoleBasedAccessChanged(ConfigurationServiceEventArgs<LANDETRO.SEP.Core.ConfigurationService.Base.RBAC.Role> roleChanges, ConfigurationServiceEventArgs<LANDETRO.SEP.Core.ConfigurationService.Base.RBAC.Permission> permissionChanges, ConfigurationServiceEventArgs<LANDETRO.SEP.Core.ConfigurationService.Base.RBAC.RoleAssignment> roleAssignmentChanges, ConfigurationServiceEventArgs<LANDETRO.SEP.Core.ConfigurationService.Base.RBAC.GroupRoleRelation> relationChanges, string pTenantName)
        {
        }

        public void OnPoliciesChanged(ConfigurationServiceEventArgs<LANDETRO.SEP.Core.ConfigurationService.Base.Policies.Policy> policyChanges, ConfigurationServiceEventArgs<LANDETRO.SEP.Core.ConfigurationService.Base.Policies.GroupPolicyRelation> relationChanges, string curTenantName)
        {
        }

        public void OnPoliciesChangedGrouped(ConfigurationServiceEventArgs<KeyValuePair<string, List<LANDETRO.SEP.Core.ConfigurationService.Base.Policies.Policy>>> policyChanges, string pTenantName)
        {
        }

        public void OnSettingsChanged(ConfigurationServiceEventArgs<LANDETRO.SEP.Core.ConfigurationService.Base.Settings.Settings> settingsChanges, string pTenantName)
        {
        }

        public void OnPlatformSettingsChanged(LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects.CSPlatform newSettings)
        {
        }

        public void OnAntivirusSettingsChanged(ConfigurationServiceEventArgs<LANDETRO.SEP.Core.ConfigurationService.Base.Services.Antivirus> settingsChanges, string pTenantName)
        {
        }

        public void OnTenantConfigurationInitialized(string pTenantName)
        {
        }

        public void OnEndPointControlSettingsChanged(ConfigurationServiceEventArgs<LANDETRO.SEP.Core.ConfigurationService.Base.Services.EndPointControl> settingsChanges, string tenantName)
        {
        }
    }
}
}
