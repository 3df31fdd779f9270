namespace Store.Tests
{
    using System.Collections.Generic;
    using System.Reflection;
    using LANDETRO.SEP.Core.ConfigurationService.Base.Store;
    using LANDETRO.SEP.Store.Base;
    using LANDETRO.SEP.Store.Repo;
    using global::Tests.Shared;
    using MySql.Data.MySqlClient;
    using Xunit;

    /// <summary>
    /// The stores' MariaDB on 127.0.0.1 (settings SEP_DB_HOST, SEP_DB_PORT, SEP_DB_NAME, SEP_DB_USER, SEP_DB_PASSWORD,
    /// as scripts/mariadb.sh takes them). When no server answers, scripts/mariadb.sh is run to install and start it.
    /// The asset-tracking store alone is a database of the tests' own, made afresh: its averages are taken over every
    /// stored report, which would count the reports that a run of the program or another test project left in the
    /// stores' database. The others stay there, where the cleanups' own SQL (dbo.table) deletes.
    /// The tenant's connection strings are put where the configuration service's answer is kept, so RepoFactory
    /// builds the repositories as the store services have it do.
    /// </summary>
    public class StoreDatabase
    {
        public const string Tenant = "StoreTests";

        public StoreDatabase()
        {
            ConnectionString = MariaDb.Stores();
            string assets = MariaDb.Create(Tenant);

            var cache = (Dictionary<string, StoreConfigData>)typeof(RepoFactory)
                .GetField("connectionStringCache", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            lock (cache)
            {
                foreach (DatabaseType type in new[] { DatabaseType.Antivirus, DatabaseType.PatchManagement, DatabaseType.Notifications,
                                                      DatabaseType.AgentSystemInfo, DatabaseType.AssetTracking, DatabaseType.EndPointControl })
                {
                    string store = type == DatabaseType.AssetTracking ? assets : ConnectionString;
                    cache[Tenant + type] = new StoreConfigData { ReadConnectionString = store, WriteConnectionString = store };
                }
            }
        }

        public string ConnectionString { get; private set; }

        public T Repo<T>() where T : class, IBaseRepo
        {
            return RepoFactory.Create<T>(Tenant);
        }

        /// <summary>
        /// Runs a statement with parameters (@p0, @p1, ...).
        /// </summary>
        public int Execute(string sql, params object[] values)
        {
            using (var connection = new MySqlConnection(ConnectionString))
            using (var command = new MySqlCommand(sql, connection))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }
                connection.Open();
                return command.ExecuteNonQuery();
            }
        }
    }

    [CollectionDefinition("MariaDB")]
    public class MariaDbCollection : ICollectionFixture<StoreDatabase>
    {
    }
}
