using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using LANDETRO.SEP.Core.Reporting.Dal;
using LANDETRO.SEP.Core.Reporting.Dal.Repository;
using MySql.Data.MySqlClient;
using Tests.Shared;
using static Tests.Shared.TestEnvironment;

namespace Reporting.Tests
{
    /// <summary>
    /// The reporting store on the stores' MariaDB on 127.0.0.1 (settings SEP_DB_HOST, SEP_DB_PORT, SEP_DB_NAME,
    /// SEP_DB_USER, SEP_DB_PASSWORD, as scripts/mariadb.sh takes them; the script is run when no server answers).
    /// The reporting schema (028's sql/Reporting.sql) is loaded once; the tenant's connection string is put where
    /// RepoFactory keeps the configuration service's answer.
    /// </summary>
    public class ReportingDatabase
    {
        public const string Tenant = "ReportingTests";

        public ReportingDatabase()
        {
            ConnectionString = MariaDb.Stores();

            if (Scalar("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = DATABASE() AND table_name = 'ReportConfigurations'") == 0)
            {
                // Through the client, as scripts/mariadb.sh loads the stores' schema: the connector cannot read the
                // server's warnings (utf8mb3) that some statements of the script raise.
                LoadScript(Path.Combine(RepositoryRoot(), "028_LANDETROSEPCoreReportingDal", "sql", "Reporting.sql"));
            }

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

        private long Scalar(string sql)
        {
            using (var connection = new MySqlConnection(ConnectionString))
            using (var command = new MySqlCommand(sql, connection))
            {
                connection.Open();
                return Convert.ToInt64(command.ExecuteScalar());
            }
        }

        private static void LoadScript(string path)
        {
            var start = new ProcessStartInfo("mariadb", string.Format("--protocol=tcp -h{0} -P{1} -u{2} -p{3} {4}",
                Setting("SEP_DB_HOST", "127.0.0.1"), Setting("SEP_DB_PORT", "3306"), Setting("SEP_DB_USER", "sep"),
                Setting("SEP_DB_PASSWORD", "sep"), Setting("SEP_DB_NAME", "dbo")))
            {
                UseShellExecute = false,
                RedirectStandardInput = true
            };
            using (var process = Process.Start(start))
            {
                process.StandardInput.Write(File.ReadAllText(path));
                process.StandardInput.Close();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException("Loading " + path + " failed with exit code " + process.ExitCode);
                }
            }
        }
    }
}
