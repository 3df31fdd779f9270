namespace LANDETRO.Common.WCF.Base
{
    using System;

    /// <summary>
    /// Writes the directory objects a tenant needs: organizational units, users, groups and
    /// memberships, under the directory that LdapPath names.
    /// </summary>
    public interface IDirectoryHelper
    {
        /// <summary>
        /// LDAP URL of the directory the other members work on.
        /// </summary>
        string LdapPath { get; set; }

        string GetDefaultNamingContext();

        Guid GetObjectGuid(string ldapPath);

        /// <summary>
        /// Creates the user in the container, or leaves an existing one as it is and sets
        /// userExisted. Returns false when the user could not be created.
        /// </summary>
        bool AddUser(string userName, string userPrincipalName, string password, string containerPath, bool passwordNeverExpires, ref bool userExisted);

        bool AddUser(string userName, string userPrincipalName, string password, string containerPath, ref bool userExisted);

        bool AddMemberToGroup(string groupPath, string memberPath);

        bool CreateObject(string name, string description, string ldapPath, string schemaClassName, string displayName);

        bool DeleteObject(string ldapPath);

        bool IsGroupMember(string groupPath, string memberPath);
    }
}
