namespace Directory.Tests
{
    using global::Tests.Shared;

    /// <summary>
    /// The directory that stands in for the domain (scripts/ldap.sh), as these tests name it.
    /// </summary>
    internal static class Directory
    {
        public const string NamingContext = Ldap.NamingContext;

        /// <summary>
        /// The tenant LDAP URL of the directory, "LDAP://127.0.0.1:port".
        /// </summary>
        public static string LdapUrl
        {
            get { return Ldap.Url; }
        }

        public static string Path(string dn)
        {
            return LdapUrl + "/" + dn;
        }
    }
}
