using System;
using System.Collections.Generic;
using System.Reflection;
using LANDETRO.SEP.Core.Reporting.Dal;
using LANDETRO.SEP.Core.Reporting.Dal.Repository;
using Tests.Shared;

namespace Reporting.Tests
{
    /// <summary>
    /// The reporting store in a database of the tests' own, DatabaseName on the stores' MariaDB on 127.0.0.1 (settings
    /// SEP_DB_HOST, SEP_DB_PORT, SEP_DB_USER, SEP_DB_PASSWORD), made afresh once a run through scripts/mariadb.sh, which
    /// loads the stores' schema and the reporting schema (028's sql/Reporting.sql): what the tests store stays out of
    /// the database the program uses. The tenant's connection string is put where RepoFactory keeps the configuration
    /// service's answer.
    /// </summary>
    public class ReportingDatabase
    {
        public const string Tenant = "ReportingTests";
        public const string DatabaseName = "sep_reporting_tests";
        private static readonly Lazy<string> Database = new Lazy<string>(() => MariaDb.Create(DatabaseName));

        public ReportingDatabase()
        {
            ConnectionString = Database.Value;
            Cache(Tenant);
        }

        /// <summary>
        /// Makes the tenant's reporting store this database, as the configuration service's answer would.
        /// </summary>
        public void Cache(string tenant)
        {
            var cache = (Dictionary<string, string>)typeof(RepoFactory)
                .GetField("connectionStringCache", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            lock (cache)
            {
                cache[tenant] = ConnectionString;
            }
        }

        public string ConnectionString { get; private set; }

        public ReportingLocalDbRepo Repo()
        {
            return RepoFactory.Create(Tenant);
        }
    }
}
