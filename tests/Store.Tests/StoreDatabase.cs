namespace Store.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using LANDETRO.SEP.Core.ConfigurationService.Base.Store;
    using LANDETRO.SEP.Store.Base;
    using LANDETRO.SEP.Store.Repo;
    using MySql.Data.MySqlClient;
    using Xunit;

    /// <summary>
    /// The stores' MariaDB on 127.0.0.1 (settings SEP_DB_HOST, SEP_DB_PORT, SEP_DB_NAME, SEP_DB_USER, SEP_DB_PASSWORD,
    /// as scripts/mariadb.sh takes them). When no server answers, scripts/mariadb.sh is run to install and start it.
    /// The tenant's connection strings are put where the configuration service's answer is kept, so RepoFactory
    /// builds the repositories as the store services have it do.
    /// </summary>
    public class StoreDatabase
    {
        public const string Tenant = "StoreTests";

        public StoreDatabase()
        {
            ConnectionString = string.Format("server={0};port={1};database={2};uid={3};pwd={4}",
                Setting("SEP_DB_HOST", "127.0.0.1"), Setting("SEP_DB_PORT", "3306"), Setting("SEP_DB_NAME", "dbo"),
                Setting("SEP_DB_USER", "sep"), Setting("SEP_DB_PASSWORD", "sep"));

            if (!CanConnect())
            {
                RunMariaDbScript();
            }

            var cache = (Dictionary<string, StoreConfigData>)typeof(RepoFactory)
                .GetField("connectionStringCache", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            lock (cache)
            {
                foreach (DatabaseType type in new[] { DatabaseType.Antivirus, DatabaseType.PatchManagement, DatabaseType.Notifications,
                                                      DatabaseType.AgentSystemInfo, DatabaseType.AssetTracking, DatabaseType.EndPointControl })
                {
                    cache[Tenant + type] = new StoreConfigData { ReadConnectionString = ConnectionString, WriteConnectionString = ConnectionString };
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

        private bool CanConnect()
        {
            try
            {
                using (var connection = new MySqlConnection(ConnectionString))
                {
                    connection.Open();
                    return true;
                }
            }
            catch (MySqlException)
            {
                return false;
            }
        }

        private static void RunMariaDbScript()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (dir != null && !File.Exists(Path.Combine(dir, "scripts", "mariadb.sh")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            Assert.True(dir != null, "scripts/mariadb.sh not found above the test folder");

            using (var process = Process.Start(new ProcessStartInfo("bash", Path.Combine(dir, "scripts", "mariadb.sh")) { UseShellExecute = false }))
            {
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, "scripts/mariadb.sh failed");
            }
        }

        private static string Setting(string name, string defaultValue)
        {
            return Environment.GetEnvironmentVariable(name) ?? defaultValue;
        }
    }

    [CollectionDefinition("MariaDB")]
    public class MariaDbCollection : ICollectionFixture<StoreDatabase>
    {
    }
}
