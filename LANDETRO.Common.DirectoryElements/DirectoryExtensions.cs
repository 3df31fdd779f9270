namespace LANDETRO.Common.DirectoryElements
{
    using System.DirectoryServices;
    using System.Linq;

    using LANDETRO.Common.DirectoryElements.ActiveDirectory;

    /// <summary>
    /// Reads directory entries: single attributes, the object GUID, and a user as a Person. The
    /// attribute and GUID readers are the user searcher's (UserSearcher.DirectoryExtensions); this
    /// class offers them under the common namespace and adds ConvertToUser.
    /// </summary>
    public static class DirectoryExtensions
    {
        /// <summary>
        /// The first value of the attribute as a string; empty when it is missing.
        /// </summary>
        public static string GetProperty(this DirectoryEntry entry, string propertyName)
        {
            return UserSearcher.DirectoryExtensions.GetProperty(entry, propertyName);
        }

        /// <summary>
        /// The first value of the attribute converted to T; default(T) when it is missing.
        /// </summary>
        public static T GetProperty<T>(this DirectoryEntry entry, string propertyName)
        {
            return UserSearcher.DirectoryExtensions.GetProperty<T>(entry, propertyName);
        }

        /// <summary>
        /// The objectGuid as lowercase hex digits in stored byte order.
        /// </summary>
        public static string ConvertedGuid(this DirectoryEntry entry)
        {
            return UserSearcher.DirectoryExtensions.ConvertedGuid(entry);
        }

        /// <summary>
        /// The objectGuid of the search result, as the DirectoryEntry overload gives it.
        /// </summary>
        public static string ConvertedGuid(this SearchResult searchResult)
        {
            return UserSearcher.DirectoryExtensions.ConvertedGuid(searchResult);
        }

        /// <summary>
        /// The user of the entry with its account state: locked out, password expired, or to be
        /// changed at next logon.
        /// </summary>
        public static Person ConvertToUser(this DirectoryEntry entry)
        {
            var proxyAddresses = entry.Properties["proxyAddresses"];
            var person = new Person
            {
                UserName = entry.GetProperty("sAMAccountName"),
                DisplayName = entry.GetProperty("displayName"),
                Mail = entry.GetProperty("mail"),
                ObjectGuid = entry.ConvertedGuid(),
                ProxyAddresses = proxyAddresses == null ? null : proxyAddresses.Cast<object>().Select(p => p.ToString()).ToList(),
            };

            int computed = AccountState.GetComputedAccountControl(entry);
            person.IsLocked = (computed & AccountState.LockedOut) != 0;
            person.PasswordMustBeChanged = AccountState.MustChangePassword(entry);
            person.IsExpired = !person.PasswordMustBeChanged && (computed & AccountState.PasswordExpired) != 0;
            return person;
        }
    }
}
