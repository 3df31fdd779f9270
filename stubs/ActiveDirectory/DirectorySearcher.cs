// Stands in for System.DirectoryServices.DirectorySearcher and its results: an LDAP search under
// the search root, with values typed as the domain types them.
namespace System.DirectoryServices
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;

    using Novell.Directory.Ldap;

    public enum SearchScope
    {
        Base = 0,
        OneLevel = 1,
        Subtree = 2,
    }

    public class DirectorySearcher : IDisposable
    {
        public DirectorySearcher()
            : this(null, null)
        {
        }

        public DirectorySearcher(DirectoryEntry searchRoot)
            : this(searchRoot, null)
        {
        }

        public DirectorySearcher(string filter)
            : this(null, filter)
        {
        }

        public DirectorySearcher(DirectoryEntry searchRoot, string filter)
        {
            SearchRoot = searchRoot;
            Filter = filter ?? "(objectClass=*)";
            SearchScope = SearchScope.Subtree;
            PropertiesToLoad = new StringCollection();
        }

        public DirectoryEntry SearchRoot { get; set; }

        public string Filter { get; set; }

        public SearchScope SearchScope { get; set; }

        public StringCollection PropertiesToLoad { get; private set; }

        /// <summary>
        /// PageSize is never read. A search always fetches its results in one request, not in pages
        /// as the real searcher does when PageSize is set.
        /// </summary>
        public int PageSize { get; set; }

        public int SizeLimit { get; set; }

        public SearchResult FindOne()
        {
            return Find(1).Cast<SearchResult>().FirstOrDefault();
        }

        public SearchResultCollection FindAll()
        {
            return Find(SizeLimit);
        }

        public void Dispose()
        {
        }

        private SearchResultCollection Find(int limit)
        {
            // Without a root the search covers the domain of the settings.
            DirectoryEntry root = SearchRoot ?? new DirectoryEntry("LDAP://");
            // A tokenGroups name in PropertiesToLoad is dropped and never filled in, and
            // objectClass is always added to the names asked for. An empty list loads all
            // attributes plus memberOf.
            string[] names = PropertiesToLoad.Count == 0 ? new[] { "*", "memberOf" } : PropertiesToLoad.Cast<string>().Where(n => !n.Equals("tokenGroups", StringComparison.OrdinalIgnoreCase)).Concat(new[] { "objectClass" }).ToArray();
            return root.Run(connection =>
            {
                string searchBase = root.Target.IsRootDse ? string.Empty : root.Dn;
                var results = LdapPath.Search(connection, searchBase, (int)SearchScope, Filter, names, limit)
                    .Select(e => new SearchResult(root, e.DN, LdapPath.Values(connection, e, null)));
                return new SearchResultCollection(results.ToList());
            });
        }
    }

    public class SearchResult
    {
        private readonly DirectoryEntry root;
        private readonly string dn;

        internal SearchResult(DirectoryEntry root, string dn, Dictionary<string, List<object>> values)
        {
            this.root = root;
            this.dn = dn;
            values["adspath"] = new List<object> { Path };
            Properties = new ResultPropertyCollection(values);
        }

        public string Path
        {
            get { return root.Target.Server + "/" + dn; }
        }

        public ResultPropertyCollection Properties { get; private set; }

        public DirectoryEntry GetDirectoryEntry()
        {
            return new DirectoryEntry(Path, root.Username, root.Password, root.AuthenticationType);
        }
    }

    public class SearchResultCollection : IEnumerable, IDisposable
    {
        private readonly List<SearchResult> results;

        internal SearchResultCollection(List<SearchResult> results)
        {
            this.results = results;
        }

        public int Count
        {
            get { return results.Count; }
        }

        public SearchResult this[int index]
        {
            get { return results[index]; }
        }

        public IEnumerator GetEnumerator()
        {
            return results.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class ResultPropertyCollection : IEnumerable
    {
        private readonly Dictionary<string, List<object>> values;

        internal ResultPropertyCollection(Dictionary<string, List<object>> values)
        {
            this.values = values;
        }

        public ResultPropertyValueCollection this[string name]
        {
            get { return new ResultPropertyValueCollection(values.TryGetValue(name, out List<object> v) ? v : new List<object>()); }
        }

        public ICollection PropertyNames
        {
            get { return values.Keys.ToList(); }
        }

        public bool Contains(string propertyName)
        {
            return values.ContainsKey(propertyName);
        }

        public IEnumerator GetEnumerator()
        {
            return values.Values.Select(v => new ResultPropertyValueCollection(v)).GetEnumerator();
        }
    }

    public class ResultPropertyValueCollection : ReadOnlyCollectionBase
    {
        internal ResultPropertyValueCollection(List<object> values)
        {
            InnerList.AddRange(values);
        }

        public object this[int index]
        {
            get { return InnerList[index]; }
        }

        public bool Contains(object value)
        {
            return InnerList.Contains(value);
        }
    }
}
