namespace Tests.Shared
{
    using MySql.Data.MySqlClient;

    using static TestEnvironment;

    /// <summary>
    /// The tests' MariaDB on 127.0.0.1, with the settings scripts/mariadb.sh takes: SEP_DB_HOST,
    /// SEP_DB_PORT, SEP_DB_USER, SEP_DB_PASSWORD.
    /// </summary>
    public static class MariaDb
    {
        /// <summary>
        /// The connection string of the server, with no database.
        /// </summary>
        public static string Server
        {
            get
            {
                return string.Format("server={0};port={1};uid={2};pwd={3}", Setting("SEP_DB_HOST", "127.0.0.1"),
                    Setting("SEP_DB_PORT", "3306"), Setting("SEP_DB_USER", "sep"), Setting("SEP_DB_PASSWORD", "sep"));
            }
        }

        /// <summary>
        /// The connection string of the stores' database SEP_DB_NAME (dbo by default); scripts/mariadb.sh is
        /// run when it does not answer.
        /// </summary>
        public static string Stores()
        {
            string connectionString = Server + ";database=" + Setting("SEP_DB_NAME", "dbo");
            try
            {
                using (var connection = new MySqlConnection(connectionString))
                {
                    connection.Open();
                }
            }
            catch (MySqlException)
            {
                Run("scripts/mariadb.sh");
            }

            return connectionString;
        }

        /// <summary>
        /// Makes the database afresh through scripts/mariadb.sh (which starts the server where it is not
        /// running and loads the stores' schema) and returns its connection string.
        /// </summary>
        public static string Create(string name)
        {
            try
            {
                using (var connection = new MySqlConnection(Server))
                using (var command = connection.CreateCommand())
                {
                    connection.Open();
                    command.CommandText = "DROP DATABASE IF EXISTS `" + name + "`";
                    command.ExecuteNonQuery();
                }
            }
            catch (MySqlException)
            {
                // No server or no user yet: the script makes both.
            }

            Run("scripts/mariadb.sh", string.Empty, "SEP_DB_NAME", name);
            return Server + ";database=" + name;
        }
    }
}
