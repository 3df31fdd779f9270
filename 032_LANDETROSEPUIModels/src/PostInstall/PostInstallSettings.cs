using System.Collections.Generic;

namespace LANDETRO.SEP.UI.Models.PostInstall
{
    /// <summary>
    /// What the first-time setup pages post: the company, the administrators' group, the vendor
    /// account, the proxy and, when the databases are not embedded, one connection string per
    /// database.
    /// </summary>
    public class PostInstallSettings
    {
        public bool IsEmbedded { get; set; }
        public string LandetroAccountUsername { get; set; }
        public string LandetroAccountPassword { get; set; }
        public ProxySettings PostInstallProxySettings { get; set; }
        public DatabaseSettings PostInstallDatabaseSettings { get; set; }
        public string AdminGroupName { get; set; }
        public string AdminGroupGuid { get; set; }
        public string CompanyName { get; set; }

        /// <summary>
        /// The proxy the server goes through to reach the internet.
        /// </summary>
        public class ProxySettings
        {
            public string ProxyUsername { get; set; }
            public string ProxyPassword { get; set; }
            public string ProxyServerAddress { get; set; }
            public int ProxyPort { get; set; }
            public bool ProxyAuthenticate { get; set; }
        }

        /// <summary>
        /// The connection strings of the databases.
        /// </summary>
        public class DatabaseSettings
        {
            public List<PostInstallDb> Dbs { get; set; }

            /// <summary>
            /// One database and its connection string.
            /// </summary>
            public class PostInstallDb
            {
                public PostInstallDbType DbType { get; set; }
                public string ConnectionString { get; set; }
            }
        }
    }
}
