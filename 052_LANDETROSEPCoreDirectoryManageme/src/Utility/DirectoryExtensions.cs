/*
 * Extension methods that map a System.DirectoryServices DirectoryEntry onto the local User and
 * Group contracts. Each copies directory attributes by their LDAP names through the GetProperty
 * extension, sets ObjectGuid through ConvertedGuid, and returns null when the entry is null. Any
 * exception raised while reading attributes is rethrown unchanged to the caller.
 */
using System;
using System.Security.Principal;
using LANDETRO.Common.DirectoryElements;
using LANDETRO.SEP.Core.DirectoryManagement.Base.Data;

namespace LANDETRO.SEP.Core.DirectoryManagement.Base.Utility
{
    public static class DirectoryExtensions
    {
        public static User ConvertToLocalUser(this System.DirectoryServices.DirectoryEntry entry)
        {
            User user = null;

            try
            {
                // A null entry yields null rather than an empty User, so callers must check the
                // result.
                if (entry != null)
                {
                    user = new User();

                    // Username comes from the name attribute and LastName from sn, the directory's
                    // surname attribute.
                    user.Username = entry.GetProperty("name");
                    user.DisplayName = entry.GetProperty("displayName");
                    user.EmailAddress = entry.GetProperty("mail");
                    user.Description = entry.GetProperty("description");
                    user.FirstName = entry.GetProperty("givenName");
                    user.LastName = entry.GetProperty("sn");

                    var msDSUserAccountControlComputed = "msDS-User-Account-Control-Computed";
                    entry.RefreshCache(new string[] { msDSUserAccountControlComputed });
                    entry.GetProperty<int>(msDSUserAccountControlComputed);

                    user.ObjectGuid = entry.ConvertedGuid();
                }
            }
            catch (Exception)
            {
                throw;
            }

            return user;
        }

        public static Group ConvertToLocalGroup(this System.DirectoryServices.DirectoryEntry entry)
        {
            Group group = null;

            try
            {
                if (entry != null)
                {
                    group = new Group();

                    group.Name = entry.GetProperty("name");
                    group.DisplayName = entry.GetProperty("displayName");
                    group.Description = entry.GetProperty("description");
                    group.EmailAddress = entry.GetProperty("mail");

                    group.ObjectGuid = entry.ConvertedGuid();
                    // objectSid holds the binary SID; SecurityIdentifier parses it from offset 0
                    // and ToString gives the S-1-... text form. If the attribute is missing, the
                    // cast yields null and the constructor throws ArgumentNullException.
                    group.SID = new SecurityIdentifier(entry.Properties["objectSid"].Value as byte[], 0).ToString();
                }
            }
            catch (Exception)
            {
                throw;
            }

            return group;
        }

    }
}
