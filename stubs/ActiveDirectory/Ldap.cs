// Stands in for the directory side of ADSI (Active Directory Service Interfaces): how Active
// Directory binds names and paths, types attribute values and assigns objectGUID, objectSid and
// tokenGroups, over LDAP (Novell.Directory.Ldap) to the directory that scripts/ldap.sh starts.
namespace System.DirectoryServices
{
    using System.Collections.Generic;
    using System.Configuration;
    using System.Linq;
    using System.Net.Sockets;
    using System.Reflection;
    using System.Security.Principal;
    using System.Threading;
    using System.Text;

    using Novell.Directory.Ldap;

    /// <summary>
    /// One path as ADSI reads it: LDAP://[server[:port]/]object or GC://..., where the object is a
    /// DN, &lt;GUID=…&gt;, &lt;SID=…&gt;, RootDSE or nothing (the domain).
    /// </summary>
    internal sealed class LdapPath
    {
        private static readonly string[] BinaryNames = { "objectguid", "objectsid", "tokengroups" };
        private static readonly string[] IntNames = { "useraccountcontrol", "msds-user-account-control-computed", "grouptype", "samaccounttype", "primarygroupid", "badpwdcount", "logoncount", "admincount", "instancetype" };
        private static readonly string[] LongNames = { "pwdlastset", "lastlogon", "lastlogontimestamp", "accountexpires", "badpasswordtime", "lockouttime" };

        public string Scheme;
        public string Host;
        public int Port;
        public string Object;

        public static LdapPath Parse(string path)
        {
            var p = new LdapPath();
            string rest = path ?? string.Empty;
            int scheme = rest.IndexOf("://", StringComparison.Ordinal);
            p.Scheme = scheme < 0 ? "LDAP" : rest.Substring(0, scheme);
            rest = scheme < 0 ? rest : rest.Substring(scheme + 3);
            int slash = rest.IndexOf('/');
            string server = string.Empty;
            if (slash >= 0 && (rest.IndexOf('=') < 0 || rest.IndexOf('=') > slash) && !rest.StartsWith("<", StringComparison.Ordinal))
            {
                server = rest.Substring(0, slash);
                p.Object = rest.Substring(slash + 1);
            }
            else if (rest.IndexOf('=') < 0 && !rest.Equals("RootDSE", StringComparison.OrdinalIgnoreCase))
            {
                server = rest;
                p.Object = string.Empty;
            }
            else
            {
                p.Object = rest;
            }

            // A server named by the domain's name (or none) is the directory of the settings.
            string host = server.Split(':')[0];
            // A host is kept only when it is localhost or a dotted number. Every other name, such
            // as a domain or server name, is replaced by DefaultServer rather than resolved as
            // ADSI would.
            bool named = host.Length > 0 && (host == "localhost" || host.All(c => char.IsDigit(c) || c == '.') && host.Contains('.'));
            if (!named)
            {
                server = DefaultServer;
                host = server.Split(':')[0];
            }

            p.Host = host;
            p.Port = server.Contains(':') ? int.Parse(server.Substring(server.IndexOf(':') + 1)) : 389;
            return p;
        }

        /// <summary>
        /// The directory of the settings: appSettings ActiveDirectoryServer (host:port), else
        /// 127.0.0.1 on SEP_LDAP_PORT (3890).
        /// </summary>
        public static string DefaultServer
        {
            get
            {
                string server = ConfigurationManager.AppSettings["ActiveDirectoryServer"];
                return string.IsNullOrEmpty(server) ? "127.0.0.1:" + (Environment.GetEnvironmentVariable("SEP_LDAP_PORT") ?? "3890") : server;
            }
        }

        public string Server
        {
            get { return Scheme + "://" + Host + ":" + Port; }
        }

        public bool IsRootDse
        {
            get { return Object.Equals("RootDSE", StringComparison.OrdinalIgnoreCase); }
        }

        /// <summary>
        /// Connects, binds as the user (anonymously without one: the services' process account),
        /// runs the operation and disconnects, so no reader thread of the LDAP client outlives it.
        /// </summary>
        public T Run<T>(string user, string password, Func<LdapConnection, T> operation)
        {
            var connection = new LdapConnection();
            try
            {
                try
                {
                    connection.Connect(Host, Port);
                }
                catch (LdapException ex)
                {
                    throw Error(ex);
                }

                if (!string.IsNullOrEmpty(user))
                {
                    BindUser(connection, user, password);
                }

                return operation(connection);
            }
            catch (LdapException ex)
            {
                throw Error(ex);
            }
            finally
            {
                Close(connection);
            }
        }

        /// <summary>
        /// Shuts the socket down first, so that the client's reader thread reads the end of the
        /// stream and ends (closing the stream under it kills the process), then disconnects.
        /// </summary>
        private static void Close(LdapConnection connection)
        {
            const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
            object inner = typeof(LdapConnection).GetField("conn", Private).GetValue(connection);
            var client = inner == null ? null : (TcpClient)inner.GetType().GetField("socket", Private).GetValue(inner);
            var reader = inner == null ? null : (Thread)inner.GetType().GetField("reader", Private).GetValue(inner);
            try
            {
                client?.Client?.Shutdown(SocketShutdown.Both);
                reader?.Join(5000);
                connection.Disconnect();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Binds a DN, name@upn, DOMAIN\name or a bare sAMAccountName, as the domain does; a locked
        /// account is refused as the domain refuses it.
        /// </summary>
        public string BindUser(LdapConnection connection, string user, string password)
        {
            string dn = user;
            if (!user.Contains("="))
            {
                string name = user.Contains("\\") ? user.Substring(user.IndexOf('\\') + 1) : user;
                string filter = "(" + (name.Contains("@") ? "userPrincipalName" : "sAMAccountName") + "=" + Escape(name) + ")";
                dn = Search(connection, NamingContext(connection), LdapConnection.SCOPE_SUB, filter, new[] { "1.1" }).Select(e => e.DN).FirstOrDefault();
            }

            if (dn == null || string.IsNullOrEmpty(password))
            {
                throw BadCredentials();
            }

            try
            {
                connection.Bind(LdapConnection.Ldap_V3, dn, password);
            }
            catch (LdapException ex) when (ex.ResultCode == LdapException.INVALID_CREDENTIALS)
            {
                throw BadCredentials();
            }

            LdapAttribute computed = connection.Read(dn, new[] { "msDS-User-Account-Control-Computed" }).getAttribute("msDS-User-Account-Control-Computed");
            if (computed != null && (int.Parse(computed.StringValue) & 0x10) != 0)
            {
                // The lockout is checked only after the bind has succeeded, from the computed
                // account-control value, whereas Active Directory refuses the bind itself.
                throw new DirectoryServicesCOMException(unchecked((int)0x80070775), "The referenced account is currently locked out and may not be logged on to.",
                    "80090308: LdapErr: DSID-0C09042F, comment: AcceptSecurityContext error, data 775, v4563");
            }

            return dn;
        }

        /// <summary>
        /// The DN of the path's object; throws "no such object" when there is none.
        /// </summary>
        public string Resolve(LdapConnection connection)
        {
            string obj = Object;
            if (obj.Length == 0)
            {
                return NamingContext(connection);
            }

            if (!obj.StartsWith("<", StringComparison.Ordinal))
            {
                // Reading it tells whether it is there.
                connection.Read(obj, new[] { "1.1" });
                return obj;
            }

            string kind = obj.Substring(1, obj.IndexOf('=') - 1);
            string value = obj.Substring(obj.IndexOf('=') + 1).TrimEnd('>');
            byte[] bytes = kind.Equals("SID", StringComparison.OrdinalIgnoreCase) ? SidBytes(value) : GuidBytes(value);
            string attribute = kind.Equals("SID", StringComparison.OrdinalIgnoreCase) ? "objectSid" : "objectGUID";
            string dn = Search(connection, NamingContext(connection), LdapConnection.SCOPE_SUB, "(" + attribute + "=" + EscapeBytes(bytes) + ")", new[] { "1.1" })
                .Select(e => e.DN).FirstOrDefault();
            if (dn == null)
            {
                throw NoSuchObject();
            }

            return dn;
        }

        public static string NamingContext(LdapConnection connection)
        {
            return connection.Read(string.Empty, new[] { "namingContexts" }).getAttribute("namingContexts").StringValueArray[0];
        }

        public static List<LdapEntry> Search(LdapConnection connection, string searchBase, int scope, string filter, string[] attributes, int sizeLimit = 0)
        {
            var constraints = new LdapSearchConstraints { MaxResults = sizeLimit, BatchSize = 0 };
            LdapSearchResults results = connection.Search(searchBase, scope, SidFilter(filter), attributes, false, constraints);
            var entries = new List<LdapEntry>();
            while (results.hasMore())
            {
                try
                {
                    entries.Add(results.next());
                }
                catch (LdapException ex) when (ex.ResultCode == LdapException.SIZE_LIMIT_EXCEEDED || ex.ResultCode == LdapException.REFERRAL)
                {
                    break;
                }
            }

            return entries;
        }

        /// <summary>
        /// The attributes of the entry as ADSI types them; tokenGroups, when asked for, constructed
        /// from the groups the entry is in, directly or through nested groups; the domain head's
        /// objectSid is the domain's SID.
        /// </summary>
        public static Dictionary<string, List<object>> Values(LdapConnection connection, LdapEntry entry, IEnumerable<string> asked)
        {
            var values = new Dictionary<string, List<object>>(StringComparer.OrdinalIgnoreCase);
            foreach (LdapAttribute attribute in entry.getAttributeSet())
            {
                values[attribute.Name] = Typed(attribute);
            }

            if (!values.ContainsKey("objectSid") && entry.DN.Equals(NamingContext(connection), StringComparison.OrdinalIgnoreCase))
            {
                values["objectSid"] = new List<object> { DomainSid(connection, out _).GetBinaryForm() };
            }

            if (asked != null && asked.Contains("tokenGroups", StringComparer.OrdinalIgnoreCase))
            {
                values["tokenGroups"] = TokenGroups(connection, entry.DN).Cast<object>().ToList();
            }

            return values;
        }

        public static List<object> Typed(LdapAttribute attribute)
        {
            string name = attribute.Name.ToLowerInvariant();
            if (BinaryNames.Contains(name))
            {
                return attribute.ByteValueArray.Select(v => (object)Bytes(v)).ToList();
            }

            if (IntNames.Contains(name))
            {
                return attribute.StringValueArray.Select(v => (object)int.Parse(v)).ToList();
            }

            // These come back as long, as from DirectorySearcher, where a real DirectoryEntry
            // gives an IADsLargeInteger COM object. Attributes in none of the three lists stay
            // strings whatever their syntax.
            if (LongNames.Contains(name))
            {
                return attribute.StringValueArray.Select(v => (object)long.Parse(v)).ToList();
            }

            return attribute.StringValueArray.Cast<object>().ToList();
        }

        public static LdapAttribute Attribute(string name, IEnumerable<object> values)
        {
            var attribute = new LdapAttribute(name);
            foreach (object value in values)
            {
                if (value is byte[] bytes)
                {
                    attribute.addValue(Array.ConvertAll(bytes, b => unchecked((sbyte)b)));
                }
                else
                {
                    attribute.addValue(Convert.ToString(value, Globalization.CultureInfo.InvariantCulture));
                }
            }

            return attribute;
        }

        /// <summary>
        /// The SIDs of every group the object is in, directly or through nested groups.
        /// </summary>
        public static List<byte[]> TokenGroups(LdapConnection connection, string dn)
        {
            string context = NamingContext(connection);
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var sids = new List<byte[]>();
            var pending = new Queue<string>();
            pending.Enqueue(dn);
            while (pending.Count > 0)
            {
                // Only member values are followed, so a primary group is left out. Active
                // Directory counts it in tokenGroups without listing the object in that group's
                // member attribute.
                foreach (LdapEntry group in Search(connection, context, LdapConnection.SCOPE_SUB, "(&(objectClass=group)(member=" + Escape(pending.Dequeue()) + "))", new[] { "objectSid" }))
                {
                    if (seen.Add(group.DN))
                    {
                        LdapAttribute sid = group.getAttribute("objectSid");
                        if (sid != null)
                        {
                            sids.Add(Bytes(sid.ByteValue));
                        }

                        pending.Enqueue(group.DN);
                    }
                }
            }

            return sids;
        }

        /// <summary>
        /// The domain's SID (the objects' SIDs without their RID) and the highest RID given so far.
        /// </summary>
        public static SecurityIdentifier DomainSid(LdapConnection connection, out int highestRid)
        {
            SecurityIdentifier domain = null;
            // The next RID handed out is the highest found, never less than 1000, plus one. With
            // no SIDs in the directory, a fixed domain SID is used.
            highestRid = 1000;
            foreach (LdapEntry entry in Search(connection, NamingContext(connection), LdapConnection.SCOPE_SUB, "(objectSid=*)", new[] { "objectSid" }))
            {
                var sid = new SecurityIdentifier(Bytes(entry.getAttribute("objectSid").ByteValue), 0);
                string text = sid.Value;
                domain = domain ?? new SecurityIdentifier(text.Substring(0, text.LastIndexOf('-')));
                highestRid = Math.Max(highestRid, int.Parse(text.Substring(text.LastIndexOf('-') + 1)));
            }

            return domain ?? new SecurityIdentifier("S-1-5-21-1000-2000-3000");
        }

        public static byte[] Bytes(sbyte[] value)
        {
            return Array.ConvertAll(value, b => unchecked((byte)b));
        }

        public static string Escape(string value)
        {
            var escaped = new StringBuilder();
            foreach (char c in value)
            {
                if (c == '\\' || c == '*' || c == '(' || c == ')' || c == '\0')
                {
                    escaped.AppendFormat("\\{0:x2}", (int)c);
                }
                else
                {
                    escaped.Append(c);
                }
            }

            return escaped.ToString();
        }

        public static string EscapeBytes(byte[] bytes)
        {
            return string.Concat(bytes.Select(b => "\\" + b.ToString("x2")));
        }

        public static string Hex(byte[] bytes)
        {
            return string.Concat(bytes.Select(b => b.ToString("x2")));
        }

        public static Exception NoSuchObject()
        {
            return new DirectoryServicesCOMException(unchecked((int)0x80072030), "There is no such object on the server.", "0000208D: NameErr: DSID-0310020A, problem 2001 (NO_OBJECT)");
        }

        private static Exception BadCredentials()
        {
            return new DirectoryServicesCOMException(unchecked((int)0x8007052E), "The user name or password is incorrect.",
                "80090308: LdapErr: DSID-0C09042F, comment: AcceptSecurityContext error, data 52e, v4563");
        }

        private static Exception Error(LdapException ex)
        {
            if (ex.ResultCode == LdapException.NO_SUCH_OBJECT)
            {
                return NoSuchObject();
            }

            return new DirectoryServicesCOMException(unchecked((int)0x80072000) + ex.ResultCode, ex.Message, ex.LdapErrorMessage ?? ex.Message);
        }

        /// <summary>
        /// A SID in its text form in a filter, as the domain takes it, in the bytes LDAP compares.
        /// </summary>
        private static string SidFilter(string filter)
        {
            return Text.RegularExpressions.Regex.Replace(filter, @"\((objectSid)=(S-1-[0-9-]+)\)", m => "(" + m.Groups[1].Value + "=" + EscapeBytes(SidBytes(m.Groups[2].Value)) + ")", Text.RegularExpressions.RegexOptions.IgnoreCase);
        }

        private static byte[] SidBytes(string value)
        {
            if (!value.StartsWith("S-", StringComparison.OrdinalIgnoreCase))
            {
                return HexBytes(value);
            }

            var sid = new SecurityIdentifier(value);
            var bytes = new byte[sid.BinaryLength];
            sid.GetBinaryForm(bytes, 0);
            return bytes;
        }

        private static byte[] GuidBytes(string value)
        {
            return value.Length == 32 ? HexBytes(value) : new Guid(value).ToByteArray();
        }

        private static byte[] HexBytes(string hex)
        {
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
        }
    }

    internal static class SidExtensions
    {
        public static byte[] GetBinaryForm(this SecurityIdentifier sid)
        {
            var bytes = new byte[sid.BinaryLength];
            sid.GetBinaryForm(bytes, 0);
            return bytes;
        }
    }
}
