using System;
using System.Diagnostics;
using System.IO;
using MySql.Data.MySqlClient;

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
            string host = Setting("SEP_DB_HOST", "127.0.0.1");
            string port = Setting("SEP_DB_PORT", "3306");
            string user = Setting("SEP_DB_USER", "sep");
            string password = Setting("SEP_DB_PASSWORD", "sep");
            string server = string.Format("server={0};port={1};uid={2};pwd={3}", host, port, user, password);
            ConnectionString = server + ";database=" + name;

            try
            {
                using (var connection = new MySqlConnection(server))
                using (var command = connection.CreateCommand())
                {
                    connection.Open();
                    command.CommandText = "DROP DATABASE IF EXISTS `" + name + "`";
                    command.ExecuteNonQuery();
                }
            }
            catch (MySqlException)
            {
                // No server or no user yet: the script below makes both.
            }

            var start = new ProcessStartInfo("bash", "\"" + Path.Combine(RepositoryRoot(), "scripts", "mariadb.sh") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardError = true,
            };
            start.EnvironmentVariables["SEP_DB_NAME"] = name;
            using (var script = Process.Start(start))
            {
                string errors = script.StandardError.ReadToEnd();
                script.WaitForExit();
                if (script.ExitCode != 0)
                {
                    throw new InvalidOperationException("scripts/mariadb.sh failed: " + errors);
                }
            }
        }

        public string ConnectionString { get; private set; }

        private static string Setting(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        private static string RepositoryRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "scripts", "mariadb.sh")))
            {
                dir = dir.Parent;
            }

            if (dir == null)
            {
                throw new InvalidOperationException("scripts/mariadb.sh not found above " + AppDomain.CurrentDomain.BaseDirectory);
            }

            return dir.FullName;
        }
    }
}
