// Stands in for System.DirectoryServices.ActiveDirectory's Domain: the domain of the settings (the
// directory scripts/ldap.sh starts), named from its naming context.
namespace System.DirectoryServices.ActiveDirectory
{
    using System.Linq;

    public enum DirectoryContextType
    {
        Domain = 0,
        Forest = 1,
        DirectoryServer = 2,
        ConfigurationSet = 3,
        ApplicationPartition = 4,
    }

    public class DirectoryContext
    {
        public DirectoryContext(DirectoryContextType contextType)
            : this(contextType, null)
        {
        }

        public DirectoryContext(DirectoryContextType contextType, string name)
        {
            ContextType = contextType;
            Name = name;
        }

        public DirectoryContextType ContextType { get; private set; }

        public string Name { get; private set; }
    }

    public class Domain : IDisposable
    {
        private readonly string namingContext;

        private Domain()
        {
            using (var root = new DirectoryEntry("LDAP://RootDSE"))
            {
                namingContext = root.Properties["defaultNamingContext"].Value.ToString();
            }
        }

        /// <summary>The DNS name, as "sep.test".</summary>
        public string Name
        {
            get { return string.Join(".", namingContext.Split(',').Select(part => part.Substring(part.IndexOf('=') + 1))); }
        }

        public static Domain GetDomain(DirectoryContext context)
        {
            // The context is ignored and the default directory's domain is returned, unlike the
            // real GetDomain, which finds the domain the context names.
            return new Domain();
        }

        public static Domain GetCurrentDomain()
        {
            return new Domain();
        }

        public static Domain GetComputerDomain()
        {
            return new Domain();
        }

        public DirectoryEntry GetDirectoryEntry()
        {
            return new DirectoryEntry("LDAP://" + LdapPath.DefaultServer + "/" + namingContext);
        }

        public void Dispose()
        {
        }
    }
}
