namespace Licensing.Tests
{
    using global::Tests.Shared;

    /// <summary>
    /// The tests' own MariaDB database, made afresh for each run by the repository's scripts/mariadb.sh.
    /// </summary>
    public sealed class ConfigurationDatabase
    {
        public const string Name = "seplic_tests";

        public string ConnectionString { get; } = MariaDb.Create(Name);
    }
}
