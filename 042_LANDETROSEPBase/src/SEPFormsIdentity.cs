/*
 * Builds an identity for a user checked against a directory through ISEPAuthentication. The
 * authenticating constructors verify the name and password, then resolve the user's object GUID,
 * mail, proxy addresses and display name, and set the administrator, local administrator, domain
 * administrator and super user flags. Super user status is kept as a list of per-tenant
 * SEPFormsIdentity snapshots, and SetActiveCompany copies one snapshot's attributes over the
 * current ones. The copy constructors carry state forward, and one of them re-authenticates for
 * the current tenant and appends to the shared super user list. IsAuthenticated combines the
 * constructors' result with the expiry state from SEPClaimsIdentity, and claim values are read as
 * group and permission pairs.
 */
namespace LANDETRO.SEP.Base
{
    using System;
    using System.Collections.Generic;
    using System.DirectoryServices.AccountManagement;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Security.Claims;
    using System.Security.Principal;

    using LANDETRO.Common.DirectoryElements;
    using LANDETRO.Common.Utilities;
    using LANDETRO.SEP.Base.Identities;
    using LANDETRO.Common.WCF.Base;

    [Serializable]
    public class SEPFormsIdentity : SEPClaimsIdentity, IIdentity
    {
        /// <summary>Gets a value indicating ehther the identity is Administrator or not</summary>
        public bool IsAdministrator
        {
            get
            {
                return this.isAdministrator;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the identity is Domain Administrator or not.
        /// </summary>
        public bool IsDomainAdministrator
        {
            get
            {
                return this.isDomainAdministrator;
            }
        }

        /// <summary> Gets the names of the companies the identity is super user for. </summary>
        /// <returns> The company names.</returns>
        public List<string> SuperUserFor
        {
            get
            {
                if (superUserIdentities != null)
                {
                    // Maps each super user snapshot to its tenant name. A new list is built on
                    // every read, so changing the returned list does not change the identity.
                    return superUserIdentities.Select(p => p.companyName).ToList();
                }
                else
                {
                    return new List<string>();
                }
            }
        }

        /// <summary>gets a value indicathing whether the identity is Local Administrator or not</summary>
        public bool IsLocalAdministrator
        {
            get
            {
                return this.isLocalAdministrator;
            }
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        [DataMember]
        public string DisplayName
        {
            get
            {
                return this.displayName;
            }
        }


        /// <summary>
        /// Gets the ProxyAddresses attribute.
        /// </summary>
        public string[] ProxyAddresses
        {
            get
            {
                return this.proxyAddresses;
            }
        }

        /// <summary>
        /// Gets the ObjectGuid attribute.
        /// </summary>
        public string ObjectGuid
        {
            get
            {
                return this.objectGuid;
            }
        }

        /// <summary>
        /// Gets the Mail attribute.
        /// </summary>
        public string Mail
        {
            get
            {
                return this.mail;
            }
        }

        /// <summary>
        /// Gets the password.
        /// </summary>
        public string Password
        {
            get
            {
                return this.password;
            }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
        }

        /// <summary>
        /// Gets the name of the company.
        /// </summary>
        public string CompanyName
        {
            get { return this.companyName; }
        }

        /// <summary>
        /// Passed as the category argument on every Logger call in this class.
        /// </summary>
        private string Category = "SEPFormsIdentity";

        /// <summary>
        /// Holds one snapshot for each tenant the user is super user for. The copy constructor
        /// assigns this same list object rather than cloning it, so identities copied from one
        /// another share one list, and any of them can extend it.
        /// </summary>
        private List<SEPFormsIdentity> superUserIdentities = new List<SEPFormsIdentity>();

        private bool isAdministrator;

        private bool isAuthenticated;

        private bool isDomainAdministrator = false;

        private bool isLocalAdministrator;

        private string name;

        private string password;

        private string companyName;

        private string mail;

        private string objectGuid;

        private string[] proxyAddresses;

        private string displayName;

        /// <summary>
        /// Leaves every field at its default. The per-tenant snapshots are created this way and
        /// then set their private fields through object initializers.
        /// </summary>
        public SEPFormsIdentity()
        {
        }

        /// <summary>
        /// Copies the authentication state, the name and the directory attributes. The password,
        /// companyName and the three administrator flags are not copied and keep their defaults,
        /// and the super user list is shared by reference.
        /// </summary>
        public SEPFormsIdentity(SEPFormsIdentity prevIdentity)
        {
            this.isAuthenticated = prevIdentity.isAuthenticated;
            this.superUserIdentities = prevIdentity.superUserIdentities;
            this.name = prevIdentity.name;

            this.objectGuid = prevIdentity.ObjectGuid;
            this.mail = prevIdentity.Mail;
            this.proxyAddresses = prevIdentity.ProxyAddresses;
            this.displayName = prevIdentity.DisplayName;
        }

        /// <summary>
        /// Does the same copy and also keeps the password, which the (prevIdentity, authentication)
        /// constructor reads from its prevIdentity.
        /// </summary>
        public SEPFormsIdentity(SEPFormsIdentity prevIdentity, string password) : this(prevIdentity)
        {
            this.password = password;
        }

        /// <summary>
        /// Stores the values without contacting the directory and hands the error to the base
        /// constructor, so isAuthenticated stays false.
        /// </summary>
        public SEPFormsIdentity(string name, string password, string companyName, IError error) : base(error)
        {
            this.name = name;
            this.password = password;
            this.companyName = companyName;
        }

        /// <summary>
        /// Instantiates a new instance of <see cref="SEPFormsIdentity"/> class.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="password">
        /// The password.
        /// </param>
        /// <param name="companyName">
        /// The company Name.
        /// </param>
        public SEPFormsIdentity(string name, string password, string companyName)
        {
            this.name = name;
            this.password = password;
            this.isAuthenticated = false;
            this.companyName = companyName;
        }
        
        private bool IsLocalAdmin(string name)
        {

            string[] validateUserString = name.Split('\\');
            string domainPart = null;
            string[] segments = new string[] {};
            string userName;

            // A name with no backslash, or with more than one backslash, gets no domain part; the
            // first segment is then used as the user name.
            if (validateUserString.Length == 2)
            {
                domainPart = validateUserString[0];
                userName = validateUserString[1];
            }
            else
            {
                userName = validateUserString[0];
            }

            if (domainPart != null)
            {
                // Each dot-separated label of the domain becomes a segment that is checked below
                // as a DC= component.
                segments = domainPart.Split('.');
            }

            // The Admin user might not be called "Administrator", so we retrieve that account
            SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
            SecurityIdentifier sidAccountUsers =
                new SecurityIdentifier(sid.ToString());
            // The translated account name is then used to find the group in the local machine's
            // account store.
            string localizedAccountName = sidAccountUsers.Translate(typeof(NTAccount)).ToString();

            Logger.Info("IsLocalAdmin(): Localized administrator account name: {0}",Category ,localizedAccountName);
            Logger.Info("IsLocalAdmin(): username: {0}", Category, userName);

            using (PrincipalContext context = new PrincipalContext(ContextType.Machine, Environment.MachineName))
            using (GroupPrincipal pc = GroupPrincipal.FindByIdentity(context, localizedAccountName))
            {
            if (pc != null)
            {
                // GetMembers() with no argument returns direct members only, so a user who is an
                // administrator only through a nested group is not matched.
                using (PrincipalSearchResult<Principal> members = pc.GetMembers())
                foreach (Principal p in members)
                {
                    Logger.Info("IsLocalAdmin(): SamAccountName: {0}", Category, p.SamAccountName);
                    // This comparison is ordinal and case-sensitive.
                    if (p.SamAccountName == userName)
                    {
                        var isUserMember = true;
                        // Every domain segment must appear as a DC= component, compared
                        // case-insensitively. With no domain part the loop body never runs, and a
                        // matching account name is enough.
                        foreach (var part in segments)
                        {
                            Logger.Info("IsLocalAdmin(): trying domain part: {0}",Category, part);

                            // A member whose distinguished name is null fails as soon as any
                            // domain segment has to be checked.
                            if (p.DistinguishedName == null || !p.DistinguishedName.Split(',').Any(c => string.Equals(c.Trim(), "DC=" + part, StringComparison.OrdinalIgnoreCase)))
                            {
                                Logger.Info("IsLocalAdmin(): trying domain part: {0} - does not match", Category, part);
                                isUserMember = false;
                                break;
                            }
                        }

                        if (isUserMember)
                        {
                            Logger.Info("IsLocalAdmin(): return true", Category);
                            return true;
                        }
                    }
                }
            }
            else
            {
                Logger.Info("IsLocalAdmin(): GroupPrincipal not found", Category);
            }
            }

            // Also reached when the group is not found or when no member matches.
            Logger.Info("IsLocalAdmin(): return false", Category);
            return false;
        }

        /// <summary>
        /// Instantiates a new instance of <see cref="SEPFormsIdentity"/> class.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="password">
        /// The password.
        /// </param>
        /// <param name="authentication">
        /// The authentication to use for next operations.
        /// </param>
        /// <exception cref="FormatException">
        /// Throws exceptions when fail to authenticate user.
        /// </exception>
        public SEPFormsIdentity(string name, string password, ISEPAuthentication authentication)
        {
            // Null or empty credentials are rejected with FormatException before any directory
            // call.
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(password))
            {
                throw new FormatException("Invalid name and/or password format. Ensure not empty.");
            }

            this.name = name;
            
            try
            {
                // Only an exception stops the constructor here. The catch block logs it and
                // rethrows it, so a failed login never returns an instance.
                authentication.Authenticate(name, password);

                // Must run before the checks below, because it fills in the objectGuid that
                // IsDomainAdministrator receives.
                this.PopulateIdentityProperties(authentication);

                this.isLocalAdministrator = IsLocalAdmin(name);

                if (authentication.IsDomainAdministrator(this.objectGuid))
                {
                    this.isDomainAdministrator = true;
                }

                // Set last, so an exception in any earlier step leaves the flag false. This
                // overload never sets isAdministrator, companyName or password.
                this.isAuthenticated = true;
                Logger.Info("SEPFormsIdentity: Ctor, autheticated user [{0}]", Category, name);
            }
            catch (Exception ex)
            {
                Logger.Warn("SEPFormsIdentity: DomainAdiminstrator Ctor, authentication failed for user [{0}] with [{1}]", Category, name, ex.ToString());
                throw;
            }
        }
        
        /// <summary>
        /// Re-authenticates a copied identity against the current tenant. If the user is both super
        /// user and administrator there, it appends a snapshot for that tenant.
        /// </summary>
        public SEPFormsIdentity(SEPFormsIdentity prevIdentity, ISEPAuthentication authentication)
            : this(prevIdentity)
        {
            try
            {
                // name was filled in by this(prevIdentity). The password comes from prevIdentity
                // and is null when prevIdentity was built by the plain copy constructor or by the
                // (name, password, authentication) constructor.
                authentication.Authenticate(name, prevIdentity.password);

                // The snapshot is marked administrator from the start; it is kept only if both
                // checks below pass.
                var tempSuperIdentity = new SEPFormsIdentity()
                {
                    name = this.name,
                    companyName = authentication.TenantName,
                    isAdministrator = true
                };

                tempSuperIdentity.PopulateIdentityProperties(authentication);

                if (authentication.IsDomainAdministrator(tempSuperIdentity.ObjectGuid))
                {
                    this.isDomainAdministrator = true;
                }

                Logger.Info("SEPFormsIdentity: Ctor, authenticated user [{0}]", Category, this.name);
                // Both calls receive the object GUID. A successful check for a tenant that is
                // already listed adds a second entry, and SetActiveCompany uses the first one it
                // finds.
                if (authentication.IsSuperUser(tempSuperIdentity.objectGuid) && authentication.IsAdministrator(tempSuperIdentity.objectGuid))
                {
                    Logger.Info("SEPFormsIdentity: Ctor, User is Super User for [{0}]", Category, authentication.TenantName);
                    // Because the list is shared with prevIdentity, prevIdentity gains this entry
                    // as well.
                    this.superUserIdentities.Add(tempSuperIdentity);
                }
                else
                {
                    Logger.Info("SEPFormsIdentity: Ctor, User is Not Super User for [{0}]", Category, authentication.TenantName);
                }

                this.isAuthenticated = true;
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown. The object then keeps the values copied
                // from prevIdentity, including its isAuthenticated value.
                Logger.Warn("SEPFormsIdentity: SuperUser Ctor, authenticated failed for user [{0}] and company [{1}] with [{2}]", Category, name, authentication.TenantName, ex.ToString());
            }
        }

        /// <summary>
        /// Instantiates a new instance of <see cref="SEPFormsIdentity"/> class.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="password">
        /// The password.
        /// </param>
        /// <param name="companyName">
        /// The company Name.
        /// </param>
        /// <param name="authentication">
        /// The authentication to use for next operations.
        /// </param>
        /// <exception cref="FormatException">
        /// Throws exceptions when fail to authenticate user.
        /// </exception>
        public SEPFormsIdentity(string name, string password, string companyName, ISEPAuthentication authentication)
        {
            // Null or empty credentials are rejected with FormatException before any directory
            // call.
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(password))
            {
                throw new FormatException("Invalid name and/or password format. Ensure not empty.");
            }

            this.name = name;
            this.password = password;
            try
            {
                authentication.Authenticate(name, password);

                // The tenant name is read from the authentication object after Authenticate, and
                // the snapshot below takes the same value.
                this.companyName = authentication.TenantName;

                // Fills in objectGuid, which the administrator and super user checks below receive
                // as their argument.
                this.PopulateIdentityProperties(authentication);

                    if (authentication.IsAdministrator(objectGuid))
                    {
                        this.isAdministrator = true;
                    }

                    this.isLocalAdministrator = IsLocalAdmin(name);

                    // A super user's snapshot copies this identity's administrator flag, whereas
                    // the re-authenticating copy constructor always marks its snapshot as
                    // administrator.
                    if (authentication.IsSuperUser(objectGuid))
                    {
                        var tempSuperIdentity = new SEPFormsIdentity()
                        {
                            name = this.name,
                            companyName = authentication.TenantName,
                            isAdministrator = this.isAdministrator
                        }; 
                        
                        tempSuperIdentity.PopulateIdentityProperties(authentication);

                        this.superUserIdentities.Add(tempSuperIdentity);
                    }
                
                this.isAuthenticated = true;
                Logger.Info("SEPFormsIdentity: Ctor, autheticated user [{0}]", Category, name);
            }
            catch (Exception ex)
            {
                Logger.Warn("SEPFormsIdentity: Ctor, authentication failed for user [{0}] with [{1}]", Category, name, ex.ToString());
                // The exception is rethrown after logging, so a failed login produces no instance.
                throw;
            }
        }

        #region SuperUser

        /// <summary>
        /// Gets a value indicating whether the user is a super user.
        /// </summary>
        /// <returns> True | False</returns>
        public bool IsSuperUser
        {
            get
            {

                // True when at least one tenant snapshot exists.
                if (superUserIdentities != null && superUserIdentities.Count > 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The set active company.
        /// </summary>
        /// <param name="pName">
        /// The company Name.
        /// </param>
        /// <returns>
        /// True if must re-authenticate; False if can continue with current credentials.
        /// </returns>
        public bool SetActiveCompany(string pName)
        {
            // For example, with a snapshot for "tenantA", SetActiveCompany("TENANTA") copies that
            // snapshot's GUID, mail, proxy addresses and display name, sets companyName to
            // "TENANTA" and isAdministrator to true, and returns true. A null, empty or unlisted
            // name changes nothing and returns false.
            var returnVal = false;
            
            
            if (!string.IsNullOrEmpty(pName) && superUserIdentities != null && superUserIdentities.Count > 0 && this.SuperUserFor.Contains(pName, StringComparer.OrdinalIgnoreCase))
            {
                returnVal = true;
                // Both the Contains check and Find compare tenant names case-insensitively, so
                // Find returns the first snapshot whose name matched.
                var tempIdentity = this.superUserIdentities.Find(p => string.Equals(p.companyName, pName, StringComparison.OrdinalIgnoreCase));
                if (tempIdentity != null)
                {
                    this.objectGuid = tempIdentity.ObjectGuid;
                    this.mail = tempIdentity.Mail;
                    this.proxyAddresses = tempIdentity.ProxyAddresses;
                    this.displayName = tempIdentity.DisplayName;
                    this.companyName = pName;
                    this.isAdministrator = true;
                }
            }

            return returnVal;
        }

        #endregion

        #region IIdentity Members

        /// <summary>
        /// Gets a value indicating whether the user is authenticated.
        /// </summary>
        public bool IsAuthenticated
        {
            get
            {
                // Once expiry is seen the field is cleared, so every later read returns false.
                if (IsExpired && this.isAuthenticated)
                {
                    isAuthenticated = false;
                }

                return this.isAuthenticated;
            }
        }

        /// <summary>
        /// Gets the authentication type.
        /// </summary>
        public string AuthenticationType
        {
            get
            {
                // Reads the field directly rather than IsAuthenticated, so expiry is not checked
                // here.
                if (this.isAuthenticated)
                {
                    return "GFISEPForms";
                }

                return string.Empty;
            }
        }

        #endregion

        #region Claims

        /// <summary>
        /// Each claim value is read as "group&lt;TAB&gt;permission". For example,
        /// "Sales&lt;TAB&gt;Read" with permission "read" yields "Sales". The query is lazy and runs
        /// again each time it is enumerated.
        /// </summary>
        public IEnumerable<string> GetAvailableGroupsWithPermission(string permission)
        {
            return this.Claims.Where
                (claims =>
                    { 
                    // A value with no tab, or with more than one tab, does not split into exactly
                    // two parts and is skipped.
                    var values = claims.Value.Split(new char[] { '\t' });
                    if (values != null && values.Length == 2 && values[1].Equals(permission, StringComparison.InvariantCultureIgnoreCase))
                        {
                            return true;
                        };
                        return false;
                    })
                    .Select(claim => claim.Value.Split(new char[] { '\t' })[0]);
        }
        #endregion

        private void PopulateIdentityProperties(ISEPAuthentication authentication)
        {
            // Looks the user up by logon name. A null result throws, and the constructor that
            // called this method logs the failure.
            var person = authentication.ResolveUser(name);
            if (person == null)
            {
                Logger.Info("PopulateIdentityProperties: user {0} not resolved.", Category, name);
                throw new Exception("Failed to resolve user " + name);
            }

            this.objectGuid = person.ObjectGuid;
            this.mail = person.Mail;
            // The proxy addresses are copied into a new array, and null stays null.
            this.proxyAddresses = person.ProxyAddresses == null ? null : person.ProxyAddresses.ToArray();
            this.displayName = person.DisplayName;
        }
    }

}
