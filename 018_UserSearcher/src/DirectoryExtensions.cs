/*
 * Reads attribute values from Active Directory entries and turns a user or group entry into a
 * UserInfo. Both conversions read the name, display name and description through GetProperty,
 * format objectGuid as hex through ConvertedGuid and parse the objectSid bytes into SDDL text with
 * SecurityIdentifier. Missing text attributes become empty strings, while a missing GUID or SID
 * throws and the exception reaches the caller.
 */
namespace UserSearcher
{
    using System;
    using System.DirectoryServices;
    using System.Security.Principal;
    using System.Text;

    public static class DirectoryExtensions
    {
        #region [ GetProperty extension method ]
        /// <summary>
        /// Returns the attribute value's ToString(). A null or empty name, or an attribute with no
        /// value, gives an empty string rather than null. The entry itself is not null-checked, so
        /// callers pass a non-null entry.
        /// </summary>
        public static string GetProperty(
            this DirectoryEntry entry,
            string propertyName)
        {
            string propertyValue = string.Empty;

            if (!string.IsNullOrEmpty(propertyName))
            {
                object value = entry.Properties[propertyName].Value;
                propertyValue = value != null ? value.ToString() : string.Empty;
            }

            return propertyValue;
        }
        #endregion

        #region [ GetProperty generic extension method ]
        /// <summary>
        /// Converts the value to T through T's TypeCode, so T should be a type Convert.ChangeType
        /// can target. An empty name or absent value gives default(T), for example 0 for int.
        /// </summary>
        public static T GetProperty<T>(
            this DirectoryEntry entry,
            string propertyName)
        {
            T propertyValue = default(T);

            if (!string.IsNullOrEmpty(propertyName))
            {
                object value = entry.Properties[propertyName].Value;
                propertyValue = value != null ? (T)Convert.ChangeType(value, Type.GetTypeCode(typeof(T))) : default(T);
            }

            return propertyValue;
        }
        #endregion

        #region [ ConvertedGuid extension method ]
        /// <summary>
        /// Writes each byte as two lowercase hex digits in stored order with no dashes, so a
        /// 16-byte objectGuid becomes a 32-character string. Index 0 throws if the attribute is
        /// absent.
        /// </summary>
        public static string ConvertedGuid(this DirectoryEntry entry)
        {
            Array ba = (Array)entry.Properties["objectGuid"][0];
            var converted_guid = new StringBuilder(ba.Length);

            foreach (byte b in ba)
                converted_guid.AppendFormat("{0:x2}", b);

            return converted_guid.ToString();
        }
        #endregion

        #region [ ConvertedGuid search result extension method ]
        /// <summary>
        /// Uses the same encoding as the entry overload but reads the search result's loaded
        /// properties, so objectGuid must be in the searcher's PropertiesToLoad.
        /// </summary>
        public static string ConvertedGuid(this SearchResult searchResult)
        {
            Array ba = (Array)searchResult.Properties["objectGuid"][0];
            var converted_guid = new StringBuilder(ba.Length);

            foreach (byte b in ba)
                converted_guid.AppendFormat("{0:x2}", b);

            return converted_guid.ToString();
        }
        #endregion

        #region  [ To Local User ]
        /// <summary>
        /// Returns null only when entry is null. Otherwise every field is set and IsGroup is false,
        /// and any failure while reading the GUID or SID is rethrown unchanged.
        /// </summary>
        public static UserInfo ConvertToLocalUser(
            this DirectoryEntry entry)
        {
            UserInfo user = null;

            try
            {
                if (entry != null)
                {
                    user = new UserInfo()
                    {
                        Name = entry.GetProperty("name"),
                        DisplayName = entry.GetProperty("displayName"),
                        Description = entry.GetProperty("description"),
                        FirstName = entry.GetProperty("givenName"),
                        LastName = entry.GetProperty("sn"),
                        Guid = entry.ConvertedGuid(),
                        SID = new SecurityIdentifier(entry.Properties["objectSid"].Value as byte[], 0).ToString(),
                        IsGroup = false
                    };
                }

            }
            catch(Exception)
            {
                throw;
            }

            return user;
        }
        #endregion

        #region  [ To Local Group ]
        /// <summary>
        /// Mirrors the user conversion but fills FirstName and LastName with the literal "N/A",
        /// because only the name, display name and description are read for groups, and it sets
        /// IsGroup to true.
        /// </summary>
        public static UserInfo ConvertToLocalGroup(
            this DirectoryEntry entry)
        {
            UserInfo localGroupUser = null;

            try
            {
                if (entry != null)
                {
                    localGroupUser = new UserInfo()
                    {
                        Name = entry.GetProperty("name"),
                        DisplayName = entry.GetProperty("displayName"),
                        Description = entry.GetProperty("description"),
                        FirstName = "N/A",
                        LastName = "N/A",
                        Guid = entry.ConvertedGuid(),
                        SID = new SecurityIdentifier(entry.Properties["objectSid"].Value as byte[], 0).ToString(),
                        IsGroup = true
                    };
                }

            }
            catch (Exception)
            {
                throw;
            }

            return localGroupUser;
        }
        #endregion
    }
}
