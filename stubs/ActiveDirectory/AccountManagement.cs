// Stands in for System.DirectoryServices.AccountManagement's group lookup: a group of the directory
// of the settings, found by its name, and its direct members.
namespace System.DirectoryServices.AccountManagement
{
    using System.Collections.Generic;
    using System.Linq;

    public enum ContextType
    {
        Machine = 0,
        Domain = 1,
        ApplicationDirectory = 2,
    }

    public class PrincipalContext : IDisposable
    {
        public PrincipalContext(ContextType contextType, string name)
        {
            ContextType = contextType;
            Name = name;
        }

        public ContextType ContextType { get; private set; }

        public string Name { get; private set; }

        public void Dispose()
        {
        }
    }

    public class Principal : IDisposable
    {
        public string SamAccountName { get; internal set; }

        public string DistinguishedName { get; internal set; }

        public string Name { get; internal set; }

        public void Dispose()
        {
        }

        internal static T From<T>(SearchResult result) where T : Principal, new()
        {
            return new T
            {
                SamAccountName = result.Properties["sAMAccountName"].Count == 0 ? null : result.Properties["sAMAccountName"][0].ToString(),
                DistinguishedName = result.Path.Substring(result.Path.IndexOf('/', "LDAP://".Length) + 1),
                Name = result.Properties["cn"].Count == 0 ? null : result.Properties["cn"][0].ToString(),
            };
        }
    }

    public class GroupPrincipal : Principal
    {
        /// <summary>The group with this sAMAccountName or name; null when there is none.</summary>
        public static GroupPrincipal FindByIdentity(PrincipalContext context, string identityValue)
        {
            // The context is ignored and the default server is always searched. The real
            // FindByIdentity searches the store the context names and throws
            // MultipleMatchesException when several groups match, but here the first match is
            // returned.
            string name = identityValue.Contains("\\") ? identityValue.Substring(identityValue.IndexOf('\\') + 1) : identityValue;
            using (var searcher = new DirectorySearcher("(&(objectClass=group)(|(sAMAccountName=" + LdapPath.Escape(name) + ")(cn=" + LdapPath.Escape(name) + ")))"))
            {
                SearchResult result = searcher.FindOne();
                return result == null ? null : From<GroupPrincipal>(result);
            }
        }

        public PrincipalSearchResult<Principal> GetMembers()
        {
            using (var group = new DirectoryEntry("LDAP://" + LdapPath.DefaultServer + "/" + DistinguishedName))
            {
                return new PrincipalSearchResult<Principal>(group.Properties["member"].Cast<object>().Select(member =>
                {
                    using (var searcher = new DirectorySearcher(new DirectoryEntry("LDAP://" + LdapPath.DefaultServer + "/" + member), null) { SearchScope = SearchScope.Base })
                    {
                        // Members come back as plain Principal objects, where the real GetMembers
                        // returns UserPrincipal, GroupPrincipal or other derived types.
                        return From<Principal>(searcher.FindOne());
                    }
                }).ToList());
            }
        }
    }

    /// <summary>The principals a search found; disposing it releases nothing here.</summary>
    public class PrincipalSearchResult<T> : IEnumerable<T>, IDisposable
    {
        private readonly List<T> items;

        internal PrincipalSearchResult(List<T> items)
        {
            this.items = items;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        Collections.IEnumerator Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
        }
    }
}
