namespace LANDETRO.Common.Utilities
{
    using System;
    using System.DirectoryServices;
    using System.Text;

    using LANDETRO.Common.WCF.Base;

    /// <summary>
    /// Works on the directory that LdapPath names (LDAP://server[:port]): creates and deletes
    /// organizational units, groups and users, keeps group members, and finds users and changes
    /// their passwords. Paths given without a server (LDAP://OU=...,DC=...) are bound on the server
    /// of LdapPath.
    /// </summary>
    public class ADHelper : IDirectoryHelper
    {
        /// <summary>
        /// Passed to Logger.Error with each failure message.
        /// </summary>
        private const string Category = "ADHelper";
        /// <summary>
        /// Its length, 7, is where the server part begins; Server, WithServer and ChildPath all
        /// skip it.
        /// </summary>
        private const string Scheme = "LDAP://";
        /// <summary>
        /// userAccountControl bits written by AddUser; writing the value without the disabled bit
        /// leaves the new account enabled.
        /// </summary>
        private const int NormalAccount = 0x200;
        private const int DontExpirePassword = 0x10000;

        /// <summary>
        /// The path is not checked here; Server treats a null LdapPath as empty.
        /// </summary>
        public ADHelper(string ldapPath)
        {
            LdapPath = ldapPath;
        }

        public string LdapPath { get; set; }

        /// <summary>
        /// The "LDAP://server[:port]" part of LdapPath.
        /// </summary>
        private string Server
        {
            get
            {
                string path = LdapPath ?? string.Empty;
                int slash = path.IndexOf('/', Math.Min(path.Length, Scheme.Length));
                return slash < 0 ? path.TrimEnd('/') : path.Substring(0, slash);
            }
        }

        /// <summary>
        /// The distinguished name of the domain: defaultNamingContext of the RootDSE, or its first
        /// naming context where the directory does not give one.
        /// </summary>
        public string GetDefaultNamingContext()
        {
            using (DirectoryEntry rootDse = new DirectoryEntry(Server + "/RootDSE"))
            {
                // Binding by name loads the RootDSE attributes.
                string name = rootDse.Name;
                // Where defaultNamingContext is null, the first value of namingContexts is used;
                // if both are missing, the ToString call below throws.
                object context = rootDse.Properties["defaultNamingContext"].Value ?? rootDse.Properties["namingContexts"][0];
                return context.ToString();
            }
        }

        public Guid GetObjectGuid(string ldapPath)
        {
            // Creating the entry does not contact the server; reading Guid binds it, so a bad path
            // throws here rather than returning a value.
            using (DirectoryEntry entry = Bind(ldapPath))
            {
                return entry.Guid;
            }
        }

        public bool AddUser(string userName, string userPrincipalName, string password, string containerPath, ref bool userExisted)
        {
            return AddUser(userName, userPrincipalName, password, containerPath, false, ref userExisted);
        }

        public bool AddUser(string userName, string userPrincipalName, string password, string containerPath, bool passwordNeverExpires, ref bool userExisted)
        {
            string rdn = "CN=" + userName;

            try
            {
                // Only the name is checked, so an existing object of any class at that path counts
                // as the user and is left unchanged.
                if (DirectoryEntry.Exists(ChildPath(containerPath, rdn)))
                {
                    userExisted = true;
                    return true;
                }

                using (DirectoryEntry container = Bind(containerPath))
                using (DirectoryEntry user = container.Children.Add(rdn, "user"))
                {
                    user.Properties["cn"].Value = userName;
                    user.Properties["sAMAccountName"].Value = userName;
                    user.Properties["userPrincipalName"].Value = userPrincipalName;
                    // The first commit creates the object, because SetPassword needs an object
                    // that already exists in the directory.
                    user.CommitChanges();

                    user.Invoke("SetPassword", password);
                    // With passwordNeverExpires, the value is 0x200 | 0x10000 = 0x10200; otherwise
                    // it is 0x200.
                    user.Properties["userAccountControl"].Value = NormalAccount | (passwordNeverExpires ? DontExpirePassword : 0);
                    user.CommitChanges();
                }

                // userExisted is written only when the method succeeds; after a failure the
                // caller's value stays as it was.
                userExisted = false;
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error("AddUser: Could not add user {0} to {1}: {2}", Category, userName, containerPath, ex.ToString());
                return false;
            }
        }

        public bool AddMemberToGroup(string groupPath, string memberPath)
        {
            try
            {
                using (DirectoryEntry group = Bind(groupPath))
                {
                    // memberPath is stored as given, so it should be the member's distinguished
                    // name, which is the form IsGroupMember compares against.
                    group.Properties["member"].Add(memberPath);
                    group.CommitChanges();
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error("AddMemberToGroup: Could not add {0} to {1}: {2}", Category, memberPath, groupPath, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Creates the object under ldapPath (the domain when null); an object that already exists
        /// counts as created.
        /// </summary>
        public bool CreateObject(string name, string description, string ldapPath, string schemaClassName, string displayName)
        {
            // Only "OrganizationalUnit", in any case, is named by "ou"; every other class is named
            // by "cn". A null schemaClassName throws here, before the try.
            string namingAttribute = schemaClassName.Equals("OrganizationalUnit", StringComparison.OrdinalIgnoreCase) ? "ou" : "cn";
            string rdn = namingAttribute.ToUpperInvariant() + "=" + name;
            // A failure while reading the naming context happens outside the try, so it propagates
            // instead of returning false.
            string parentPath = string.IsNullOrEmpty(ldapPath) ? Server + "/" + GetDefaultNamingContext() : ldapPath;

            try
            {
                if (DirectoryEntry.Exists(ChildPath(parentPath, rdn)))
                {
                    return true;
                }

                using (DirectoryEntry parent = Bind(parentPath))
                using (DirectoryEntry child = parent.Children.Add(rdn, schemaClassName))
                {
                    child.Properties[namingAttribute].Value = name;
                    if (!string.IsNullOrEmpty(description))
                    {
                        child.Properties["description"].Value = description;
                    }

                    if (!string.IsNullOrEmpty(displayName))
                    {
                        child.Properties["displayName"].Value = displayName;
                    }

                    child.CommitChanges();
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error("CreateObject: Could not create {0} under {1}: {2}", Category, rdn, parentPath, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Deletes the object with everything under it.
        /// </summary>
        public bool DeleteObject(string ldapPath)
        {
            try
            {
                using (DirectoryEntry entry = Bind(ldapPath))
                {
                    // DeleteTree removes the entry together with all of its descendants in a
                    // single request.
                    DeleteSubtree(entry);
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error("DeleteObject: Could not delete {0}: {1}", Category, ldapPath, ex.ToString());
                return false;
            }
        }

        public bool IsGroupMember(string groupPath, string memberPath)
        {
            try
            {
                using (DirectoryEntry group = Bind(groupPath))
                {
                    foreach (object member in group.Properties["member"])
                    {
                        if (string.Equals(member.ToString(), memberPath, StringComparison.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("IsGroupMember: Could not read the members of {0}: {1}", Category, groupPath, ex.ToString());
            }

            // Reached both when no value matched and when reading failed, so false does not tell
            // the two cases apart.
            return false;
        }

        /// <summary>
        /// The entry of the user with this account name, or null when there is none.
        /// </summary>
        public static IDisposable SearchUser(string userName, string ldapUrl)
        {
            using (DirectoryEntry root = new DirectoryEntry(ldapUrl))
            using (DirectorySearcher searcher = new DirectorySearcher(root, UserFilter(userName)))
            {
                SearchResult result = searcher.FindOne();
                // The searcher and root are disposed here, but the returned entry is new and
                // belongs to the caller, who must dispose it.
                return result == null ? null : result.GetDirectoryEntry();
            }
        }

        /// <summary>
        /// Changes the password as the user, over the given port. A refused new password comes as a
        /// TargetInvocationException around the directory's COMException.
        /// </summary>
        public static void ResetPassword(string userName, string oldPassword, string newPassword, int port, string ldapUrl)
        {
            // Binding with the user's own old password makes the search and the change run as that
            // user.
            using (DirectoryEntry root = new DirectoryEntry(ldapUrl, userName, oldPassword, AuthenticationTypes.Secure))
            using (DirectorySearcher searcher = new DirectorySearcher(root, UserFilter(userName)))
            {
                SearchResult result = searcher.FindOne();
                if (result == null)
                {
                    throw new ArgumentException("No such user", "userName");
                }

                using (DirectoryEntry user = result.GetDirectoryEntry())
                {
                    user.Options.PasswordPort = port;
                    // Sets clear-text password encoding and the given port, which ChangePassword
                    // uses when it sends the new password.
                    user.Options.PasswordEncoding = PasswordEncodingMethod.PasswordEncodingClear;
                    user.Invoke("ChangePassword", oldPassword, newPassword);
                }
            }
        }

        /// <summary>
        /// The port of the LDAP URL; 389 when it names none.
        /// </summary>
        public static int GetPortFromLDAPUrl(string ldapUrl)
        {
            int port = new Uri(ldapUrl).Port;
            return port > 0 ? port : 389;
        }

        private static string UserFilter(string userName)
        {
            // Only the part after the first backslash is kept, so "CORP\jdoe" searches for "jdoe".
            string name = userName.Contains("\\") ? userName.Substring(userName.IndexOf('\\') + 1) : userName;
            string attribute = name.Contains("@") ? "userPrincipalName" : "sAMAccountName";
            // "CORP\j(x)" becomes "(&(objectClass=user)(sAMAccountName=j\28x\29))"; a name
            // containing "@" is matched on userPrincipalName instead.
            return string.Format("(&(objectClass=user)({0}={1}))", attribute, EscapeFilterValue(name));
        }

        private static string EscapeFilterValue(string value)
        {
            StringBuilder escaped = new StringBuilder();
            foreach (char c in value)
            {
                if (c == '\\' || c == '*' || c == '(' || c == ')' || c == '\0')
                {
                    // Each special character becomes a backslash and two hex digits of its code,
                    // for example '*' gives "\2a".
                    escaped.AppendFormat("\\{0:x2}", (int)c);
                }
                else
                {
                    escaped.Append(c);
                }
            }

            return escaped.ToString();
        }

        private static void DeleteSubtree(DirectoryEntry entry)
        {
            entry.DeleteTree();
        }

        /// <summary>
        /// The entry of the path; a path without a server is bound on the server of LdapPath.
        /// </summary>
        private DirectoryEntry Bind(string path)
        {
            return new DirectoryEntry(WithServer(path));
        }

        private string WithServer(string path)
        {
            // The path must begin with the scheme; a string shorter than seven characters makes
            // Substring throw.
            string rest = path.Substring(Scheme.Length);
            int slash = rest.IndexOf('/');
            // && binds before ||. The path has a server when a slash comes before the first "=",
            // or when there is no "=" at all. "dc1/OU=a,DC=b" is kept as it is, while "OU=a,DC=b"
            // becomes Server + "/OU=a,DC=b".
            bool hasServer = slash >= 0 && rest.IndexOf('=') > slash || rest.IndexOf('=') < 0;
            return hasServer ? path : Server + "/" + rest;
        }

        /// <summary>
        /// The path of the child with this relative name under the parent path.
        /// </summary>
        private string ChildPath(string parentPath, string rdn)
        {
            string path = WithServer(parentPath);
            int slash = path.IndexOf('/', Scheme.Length);
            return slash < 0 ? path + "/" + rdn : path.Substring(0, slash + 1) + rdn + "," + path.Substring(slash + 1);
        }
    }
}
