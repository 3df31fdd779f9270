namespace ConfigurationService.Tests
{
    /// <summary>
    /// The tests' own MariaDB database, made afresh for each run by the repository's
    /// scripts/mariadb.sh (which also starts the server when it is not running). Server, user and
    /// password come from the same settings as the script: SEP_DB_HOST, SEP_DB_PORT, SEP_DB_USER,
    /// SEP_DB_PASSWORD.
    /// </summary>
    public sealed class ConfigurationDatabase
    {
        public const string Name = "sepcs_tests";

        public ConfigurationDatabase(string name = Name)
        {
            ConnectionString = global::Tests.Shared.MariaDb.Create(name);
        }

        public string ConnectionString { get; private set; }
    }
}
