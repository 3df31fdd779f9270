/*
 * Looks up users and then groups in the global catalog of the local computer's DNS domain,
 * matching a pattern against name or displayName. SearchForUser runs the user search first and
 * gives any quota left from maxResults to the group search. Each search opens its own root entry
 * as the process identity, escapes the pattern, configures the searcher through
 * SetupDirectorySearcher and converts each hit with the DirectoryEntry extensions, then sets its
 * domain. An error inside a search is logged and ends that search with what it had gathered.
 */
namespace UserSearcher
{
    using System;
    using System.DirectoryServices;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using AgentFramework;
    using System.Net.NetworkInformation;

    public class UserSearcher
    {
        #region  [ Methods and Private Fields ]
        private Log log = new Log("UserSearcher");
        #endregion

        /// <summary>
        /// A positive maxResults caps the combined count. With 10, if 7 users are found, groups are
        /// limited to 3; if 10 users are found, userMax becomes 0 and groups are skipped. Users
        /// always come before groups in the returned list.
        /// </summary>
        public List<UserInfo> SearchForUser(
           string searchPattern,
           int maxResults)
        {
            List<UserInfo> users = new List<UserInfo>();

            int userMax = maxResults;

            users.AddRange(GetAllUsers(searchPattern, userMax));
            // For a limit of zero or less userMax is not reduced, as there is no quota to share.
            if (maxResults > 0)
            {
                userMax = userMax - users.Count;
            }

            // Zero or less means unlimited, so groups are searched even though userMax is not positive.
            if (userMax > 0 || maxResults <= 0)
            {
                users.AddRange(GetAllGroups(searchPattern, userMax));
            }

            return users;
        }

        /// <summary>
        /// Never throws on directory errors. The catch logs the error and returns the users
        /// converted before the failure, which may be none.
        /// </summary>
        private List<UserInfo> GetAllUsers(
            string searchPattern,
            int maxResults)
        {
            log.Info("GetAllUsers: filter {0}, maxResults: {1}>>",
                        searchPattern,
                        maxResults);

            List<UserInfo> users = new List<UserInfo>();

            try
            {
                using (DirectoryEntry ldapRoot = GetDirectoryEntry(LdapUrl))
                {
                    // RefreshCache binds to the server here, so a connection or credential failure
                    // surfaces at this point and goes to the catch.
                    ldapRoot.RefreshCache();

                    using (DirectorySearcher searcher = new DirectorySearcher(ldapRoot))
                    {
                        // objectCategory=person keeps computer accounts out, since they also carry
                        // objectClass user. The pattern is escaped but '*' remains a wildcard, so
                        // "smi*" matches names starting with smi.
                        searcher.Filter = string.Format("(&(objectClass=user)(objectCategory=person)(|(name={0})(displayName={0})))", EscapeFilterValue(searchPattern));
                        SetupDirectorySearcher(searcher, maxResults);
                        using (SearchResultCollection searchResult = searcher.FindAll())
                        {
                            if (searchResult.Count == 0)
                            {
                                log.Info("Results: No groups found.");
                            }
                            else
                            {
                                foreach (SearchResult result in searchResult.Cast<SearchResult>())
                                {
                                    // The converter reads attributes through this per-result entry
                                    // rather than through the result's loaded properties, and the
                                    // using disposes the entry after each hit.
                                    using (DirectoryEntry entry = result.GetDirectoryEntry())
                                    {
                                        UserInfo user = entry.ConvertToLocalUser();
                                        user.Domain = DomainName;
                                        users.Add(user);
                                    }
                                }
                            }
                        }
                   }
                }
            }
            catch (Exception ex)
            {
                log.Error("GetAllUsers: Failed with {0}", ex.ToString());
            }

            log.Info("GetAllUsers: Returned [{0}] users <<", users.Count.ToString());
            return users;
        }

        /// <summary>
        /// Follows the same flow as GetAllUsers, but with an objectClass=group filter and
        /// ConvertToLocalGroup. It also returns a partial list when the search fails.
        /// </summary>
        private List<UserInfo> GetAllGroups(
            string searchPattern,
            int maxResults)
        {
            log.Info("GetAllGroups: filter: {0}, maxResults: {1}>>",
                searchPattern,
                maxResults);
            List<UserInfo> groups = new List<UserInfo>();

            try
            {
                using (DirectoryEntry ldapRoot = GetDirectoryEntry(LdapUrl))
                {
                    ldapRoot.RefreshCache();

                    using (DirectorySearcher searcher = new DirectorySearcher(ldapRoot))
                    {
                        searcher.Filter = string.Format("(&(objectClass=group)(|(name={0})(displayName={0})))", EscapeFilterValue(searchPattern));
                        SetupDirectorySearcher(searcher, maxResults);
                        using (SearchResultCollection searchResult = searcher.FindAll())
                        {
                            if (searchResult.Count == 0)
                            {
                                log.Info("GetAllGroups: No results found");
                            }
                            else
                            {
                                foreach (SearchResult result in searchResult.Cast<SearchResult>())
                                {
                                    using (DirectoryEntry entry = result.GetDirectoryEntry())
                                    {
                                        UserInfo user = entry.ConvertToLocalGroup();
                                        user.Domain = DomainName; 
                                        groups.Add(user);       
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("GetAllGroups: Failed with {0}", ex.ToString());
            }

            log.Info("GetAllGroups: Returned [{0}] users <<", groups.Count.ToString());
            return groups;
        }

        /// <summary>
        /// A non-positive maxResults leaves SizeLimit at its default of 0, so only the server's own
        /// limit applies. A PageSize of 1000 turns on paged results, letting the search return more
        /// hits than fit in one server page.
        /// </summary>
        private void SetupDirectorySearcher(
            DirectorySearcher searcher,
            int maxResults)
        {
            if (maxResults > 0)
            {
                searcher.SizeLimit = maxResults;
            }
            searcher.PageSize = 1000;
            searcher.SearchScope = SearchScope.Subtree;

            // if we dont set the properties we want then .NET framework issues a very heavy query bringing all logon hours
            // and account policies and other things... which causes a delay on the query
            searcher.PropertiesToLoad.Add("name");
            searcher.PropertiesToLoad.Add("displayName");
            searcher.PropertiesToLoad.Add("description");
            searcher.PropertiesToLoad.Add("givenName");
            searcher.PropertiesToLoad.Add("sn");
            searcher.PropertiesToLoad.Add("objectGuid");
            searcher.PropertiesToLoad.Add("objectSid");
        }

        /// <summary>
        /// Escapes backslash, parentheses and NUL as their backslash-hex codes from LDAP filter
        /// syntax, so these characters are matched literally instead of changing the filter
        /// structure. For example, "a(b)" becomes "a\28b\29". Null or empty input is returned
        /// unchanged.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            // wildcards are kept so that patterns still work
            var escaped = new StringBuilder(value.Length);
            // Each input character is written once and the output is never re-scanned, so the
            // backslashes added by earlier escapes are not escaped again.
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\':
                        escaped.Append(@"\5c");
                        break;
                    case '(':
                        escaped.Append(@"\28");
                        break;
                    case ')':
                        escaped.Append(@"\29");
                        break;
                    case '\0':
                        escaped.Append(@"\00");
                        break;
                    default:
                        escaped.Append(c);
                        break;
                }
            }

            return escaped.ToString();
        }

        /// <summary>
        /// A null user name and password bind as the current process identity. Secure negotiates
        /// Kerberos or NTLM, and Signing with Sealing signs and encrypts the traffic.
        /// </summary>
        private DirectoryEntry GetDirectoryEntry(string server)
        {
            return new DirectoryEntry(
                server,
                null,
                null,
                AuthenticationTypes.Secure | AuthenticationTypes.Signing | AuthenticationTypes.Sealing);
        }

        #region  [ Properties ] 
        private string LdapUrl => $"GC://{DomainName}";

        /// <summary>
        /// Read from the local network configuration on every access, so each search and each
        /// converted entry queries it anew.
        /// </summary>
        private string DomainName => IPGlobalProperties.GetIPGlobalProperties().DomainName;  
        #endregion
    }
}
