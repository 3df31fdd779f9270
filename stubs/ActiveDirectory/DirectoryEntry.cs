// Stands in for System.DirectoryServices.DirectoryEntry (ADSI's object of Active Directory) and its
// collections: an entry binds on first use, reads its attributes as the domain types them, and
// writes back on CommitChanges.
namespace System.DirectoryServices
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using Novell.Directory.Ldap;

    [Flags]
    public enum AuthenticationTypes
    {
        None = 0,
        Secure = 1,
        Encryption = 2,
        SecureSocketsLayer = 2,
        ReadonlyServer = 4,
        Anonymous = 16,
        FastBind = 32,
        Signing = 64,
        Sealing = 128,
        Delegation = 256,
        ServerBind = 512,
    }

    public enum PasswordEncodingMethod
    {
        PasswordEncodingSsl = 0,
        PasswordEncodingClear = 1,
    }

    public class DirectoryEntryConfiguration
    {
        public int PasswordPort { get; set; } = 636;

        public PasswordEncodingMethod PasswordEncoding { get; set; }
    }

    public class DirectoryServicesCOMException : Runtime.InteropServices.COMException
    {
        public DirectoryServicesCOMException(int errorCode, string message, string extendedErrorMessage)
            : base(message, errorCode)
        {
            ExtendedErrorMessage = extendedErrorMessage;
        }

        public int ExtendedError { get { return ErrorCode; } }

        public string ExtendedErrorMessage { get; private set; }
    }

    public class DirectoryEntry : IDisposable
    {
        private PropertyCollection properties;
        private bool isNew;
        private string dn;

        public DirectoryEntry()
        {
        }

        public DirectoryEntry(string path)
            : this(path, null, null, AuthenticationTypes.Secure)
        {
        }

        public DirectoryEntry(string path, string username, string password)
            : this(path, username, password, AuthenticationTypes.Secure)
        {
        }

        public DirectoryEntry(string path, string username, string password, AuthenticationTypes authenticationType)
        {
            Path = path;
            Username = username;
            Password = password;
            AuthenticationType = authenticationType;
            Options = new DirectoryEntryConfiguration();
        }

        internal DirectoryEntry(DirectoryEntry parent, string dn, LdapConnection connection, LdapEntry entry, bool isNew)
            : this(parent.Target.Server + "/" + dn, parent.Username, parent.Password, parent.AuthenticationType)
        {
            this.dn = dn;
            this.isNew = isNew;
            if (entry != null)
            {
                properties = new PropertyCollection(LdapPath.Values(connection, entry, null));
            }
            else if (isNew)
            {
                properties = new PropertyCollection(new Dictionary<string, List<object>>(StringComparer.OrdinalIgnoreCase));
            }
        }

        public string Path { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public AuthenticationTypes AuthenticationType { get; set; }

        public DirectoryEntryConfiguration Options { get; private set; }

        internal LdapPath Target
        {
            get { return LdapPath.Parse(Path); }
        }

        /// <summary>The relative name, as "CN=John Doe".</summary>
        public string Name
        {
            get
            {
                string name = Dn;
                int comma = name.IndexOf(',');
                return comma < 0 ? name : name.Substring(0, comma);
            }
        }

        public Guid Guid
        {
            get { return new Guid((byte[])Properties["objectGUID"].Value); }
        }

        public string NativeGuid
        {
            get { return LdapPath.Hex((byte[])Properties["objectGUID"].Value); }
        }

        public string SchemaClassName
        {
            get { return Properties["objectClass"].Count == 0 ? null : Properties["objectClass"][Properties["objectClass"].Count - 1].ToString(); }
        }

        public PropertyCollection Properties
        {
            get
            {
                if (properties == null)
                {
                    RefreshCache();
                }

                return properties;
            }
        }

        public DirectoryEntries Children
        {
            get { return new DirectoryEntries(this); }
        }

        /// <summary>The DN the entry is bound to.</summary>
        internal string Dn
        {
            get
            {
                if (dn == null)
                {
                    RefreshCache();
                }

                return dn;
            }
        }

        public static bool Exists(string path)
        {
            try
            {
                new DirectoryEntry(path).RefreshCache(new string[0]);
                return true;
            }
            catch (DirectoryServicesCOMException ex) when (ex.ErrorCode == unchecked((int)0x80072030))
            {
                return false;
            }
        }

        /// <summary>Binds (with the entry's credentials) and loads the attributes.</summary>
        public void RefreshCache()
        {
            RefreshCache(null);
        }

        public void RefreshCache(string[] propertyNames)
        {
            LdapPath target = Target;
            properties = Run(connection =>
            {
                if (target.IsRootDse)
                {
                    dn = string.Empty;
                    var root = LdapPath.Values(connection, connection.Read(string.Empty, new[] { "*", "+" }), null);
                    // The root DSE read from this directory lacks Active Directory's
                    // naming-context attributes, so they are built from the first namingContexts
                    // value. The configuration one is only that value with CN=Configuration in
                    // front.
                    string context = LdapPath.NamingContext(connection);
                    root["defaultNamingContext"] = new List<object> { context };
                    root["rootDomainNamingContext"] = new List<object> { context };
                    root["configurationNamingContext"] = new List<object> { "CN=Configuration," + context };
                    return new PropertyCollection(root);
                }

                dn = dn ?? target.Resolve(connection);
                string[] names = new[] { "*", "memberOf" }.Concat(propertyNames ?? new string[0]).ToArray();
                // tokenGroups is never requested from the server, which does not construct it, and
                // Values builds it from group membership instead. Unlike the real RefreshCache
                // with names, this reads all attributes and memberOf besides the names asked for.
                var values = LdapPath.Values(connection, connection.Read(dn, names.Where(n => !n.Equals("tokenGroups", StringComparison.OrdinalIgnoreCase)).ToArray()), propertyNames);
                if (properties != null && propertyNames != null)
                {
                    // Values asked for by name join the ones already read.
                    foreach (var pair in properties.Values)
                    {
                        if (!values.ContainsKey(pair.Key))
                        {
                            values[pair.Key] = pair.Value.ToList();
                        }
                    }
                }

                return new PropertyCollection(values);
            });
        }

        /// <summary>Adds a new entry, or writes the changed attributes of an existing one.</summary>
        public void CommitChanges()
        {
            Run(connection =>
            {
                if (isNew)
                {
                    var set = new LdapAttributeSet();
                    foreach (var pair in properties.Values.Where(p => p.Value.Count > 0))
                    {
                        set.Add(LdapPath.Attribute(pair.Key, pair.Value));
                    }

                    // The domain gives users and groups their objectGUID, objectSid, name (the value
                    // of the relative name) and objectCategory.
                    string kind = properties["objectClass"].Cast<object>().Select(c => c.ToString().ToLowerInvariant()).FirstOrDefault(c => c == "user" || c == "group");
                    if (kind != null)
                    {
                        if (!properties.Contains("name"))
                        {
                            set.Add(new LdapAttribute("name", Name.Substring(Name.IndexOf('=') + 1)));
                        }

                        if (!properties.Contains("objectCategory"))
                        {
                            // Active Directory stores objectCategory as the DN of a schema class,
                            // but here it gets the bare word.
                            set.Add(new LdapAttribute("objectCategory", kind == "user" ? "person" : "group"));
                        }

                        set.Add(LdapPath.Attribute("objectGUID", new object[] { Guid.NewGuid().ToByteArray() }));
                        // The new RID is one above the highest RID found in the directory, where
                        // Active Directory hands RIDs out from RID pools.
                        var domain = LdapPath.DomainSid(connection, out int rid);
                        set.Add(LdapPath.Attribute("objectSid", new object[] { new Security.Principal.SecurityIdentifier(domain.Value + "-" + (rid + 1)).GetBinaryForm() }));
                    }

                    connection.Add(new LdapEntry(dn, set));
                    isNew = false;
                }
                else if (properties != null && properties.Changed.Count > 0)
                {
                    connection.Modify(dn, properties.Changed.Select(name => properties[name].Count == 0
                        ? new LdapModification(LdapModification.REPLACE, new LdapAttribute(name))
                        : new LdapModification(LdapModification.REPLACE, LdapPath.Attribute(name, properties[name].Cast<object>()))).ToArray());
                }

                properties.Changed.Clear();
                return true;
            });
            RefreshCache();
        }

        /// <summary>
        /// SetPassword(new) and ChangePassword(old, new); failures come wrapped in a
        /// TargetInvocationException, as from ADSI.
        /// </summary>
        public object Invoke(string methodName, params object[] args)
        {
            try
            {
                string target = Dn;
                if (methodName.Equals("SetPassword", StringComparison.OrdinalIgnoreCase))
                {
                    // Only SetPassword and ChangePassword are handled, and both replace
                    // userPassword. Any other method name throws NotSupportedException inside a
                    // TargetInvocationException, where the real Invoke passes any method on to the
                    // ADSI object.
                    return SetPassword(null, null, target, (string)args[0]);
                }

                if (methodName.Equals("ChangePassword", StringComparison.OrdinalIgnoreCase))
                {
                    return SetPassword(target, (string)args[0], target, (string)args[1]);
                }

                throw new NotSupportedException(methodName);
            }
            catch (Exception ex)
            {
                throw new TargetInvocationException(ex);
            }
        }

        public void DeleteTree()
        {
            Run(connection =>
            {
                Delete(connection, Dn);
                return true;
            });
        }

        /// <summary>
        /// Close and Dispose release nothing, since each operation opens and closes its own
        /// connection in LdapPath.Run. The real ones release the bound ADSI object.
        /// </summary>
        public void Close()
        {
        }

        public void Dispose()
        {
        }

        internal T Run<T>(Func<LdapConnection, T> operation)
        {
            return Target.Run(Username, Password, operation);
        }

        private object SetPassword(string user, string oldPassword, string target, string password)
        {
            return Target.Run<object>(user, oldPassword, connection =>
            {
                connection.Modify(target, new LdapModification(LdapModification.REPLACE, new LdapAttribute("userPassword", password)));
                return null;
            });
        }

        private static void Delete(LdapConnection connection, string dn)
        {
            foreach (LdapEntry child in LdapPath.Search(connection, dn, LdapConnection.SCOPE_ONE, "(objectClass=*)", new[] { "1.1" }))
            {
                Delete(connection, child.DN);
            }

            connection.Delete(dn);
        }
    }

    public class DirectoryEntries : IEnumerable
    {
        private readonly DirectoryEntry parent;

        internal DirectoryEntries(DirectoryEntry parent)
        {
            this.parent = parent;
        }

        /// <summary>A new child (added to the directory on its CommitChanges).</summary>
        public DirectoryEntry Add(string name, string schemaClassName)
        {
            var child = new DirectoryEntry(parent, name + "," + parent.Dn, null, null, true);
            child.Properties["objectClass"].Value = schemaClassName;
            return child;
        }

        public IEnumerator GetEnumerator()
        {
            return parent.Run(connection => LdapPath.Search(connection, parent.Dn, LdapConnection.SCOPE_ONE, "(objectClass=*)", new[] { "*" })
                .Select(e => new DirectoryEntry(parent, e.DN, connection, e, false)).ToList()).GetEnumerator();
        }
    }

    public class PropertyCollection : IEnumerable
    {
        internal readonly Dictionary<string, List<object>> Values;
        internal readonly HashSet<string> Changed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        internal PropertyCollection(Dictionary<string, List<object>> values)
        {
            Values = values;
        }

        public PropertyValueCollection this[string propertyName]
        {
            get { return new PropertyValueCollection(this, propertyName); }
        }

        public ICollection PropertyNames
        {
            get { return Values.Keys.ToList(); }
        }

        public int Count
        {
            get { return Values.Count; }
        }

        public bool Contains(string propertyName)
        {
            return Values.ContainsKey(propertyName);
        }

        public IEnumerator GetEnumerator()
        {
            return Values.Keys.Select(k => this[k]).GetEnumerator();
        }
    }

    public class PropertyValueCollection : CollectionBase
    {
        private readonly PropertyCollection owner;

        internal PropertyValueCollection(PropertyCollection owner, string name)
        {
            this.owner = owner;
            PropertyName = name;
            if (owner.Values.TryGetValue(name, out List<object> values))
            {
                foreach (object value in values)
                {
                    InnerList.Add(value);
                }
            }
        }

        public string PropertyName { get; private set; }

        /// <summary>The one value; an array when there are several; null when there is none.</summary>
        public object Value
        {
            get { return Count == 0 ? null : Count == 1 ? InnerList[0] : InnerList.ToArray(); }
            set
            {
                InnerList.Clear();
                if (value is object[] many)
                {
                    InnerList.AddRange(many);
                }
                else if (value != null)
                {
                    InnerList.Add(value);
                }

                Save();
            }
        }

        public object this[int index]
        {
            get { return InnerList[index]; }
            set { InnerList[index] = value; Save(); }
        }

        public int Add(object value)
        {
            int index = InnerList.Add(value);
            Save();
            return index;
        }

        public void Remove(object value)
        {
            InnerList.Remove(value);
            Save();
        }

        public bool Contains(object value)
        {
            return InnerList.Contains(value);
        }

        private void Save()
        {
            owner.Values[PropertyName] = InnerList.Cast<object>().ToList();
            owner.Changed.Add(PropertyName);
        }
    }
}
