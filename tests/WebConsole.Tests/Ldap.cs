/*
 * Supplies the LDAP URL of a local test directory and starts that directory with scripts/ldap.sh
 * on first use. Lazy runs Start only once, on the first read of Url, and with the default
 * thread-safe mode concurrent readers share that single run. Start walks up from the base
 * directory to find the script, probes the port with a TCP connect, and runs the script only when
 * nothing answers. It then hooks domain unload and process exit to run the script with "stop", so
 * a directory that was already running is left alone.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;

namespace WebConsole.Tests
{
    /// <summary>
    /// The directory that stands in for the domain (scripts/ldap.sh): started when it does not
    /// answer, on SEP_LDAP_PORT (3890 by default) of 127.0.0.1.
    /// </summary>
    internal static class Ldap
    {
        private static readonly Lazy<string> Started = new Lazy<string>(Start);

        public const string NamingContext = "dc=sep,dc=test";

        /// <summary>
        /// The tenant LDAP URL of the directory, "LDAP://127.0.0.1:port".
        /// </summary>
        public static string Url
        {
            get { return Started.Value; }
        }

        private static string Start()
        {
            string port = Environment.GetEnvironmentVariable("SEP_LDAP_PORT") ?? "3890";
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "scripts", "ldap.sh")))
            {
                // The trailing "/" is removed first, because GetDirectoryName of "a/b/" returns
                // "a/b" instead of the parent. For example, "/x/bin/" becomes "/x/bin" and then
                // "/x".
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            }

            // A directory these tests started is stopped when they end.
            if (!Answers(int.Parse(port)))
            {
                Run(dir, port, string.Empty);
                EventHandler stop = (sender, e) => Run(dir, port, "stop");
                AppDomain.CurrentDomain.DomainUnload += stop;
                AppDomain.CurrentDomain.ProcessExit += stop;
            }

            return "LDAP://127.0.0.1:" + port;
        }

        private static bool Answers(int port)
        {
            try
            {
                // This TcpClient constructor connects at once; a refused connection throws
                // SocketException, which means nothing is listening.
                using (new TcpClient("127.0.0.1", port))
                {
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        private static void Run(string dir, string port, string argument)
        {
            // Trim drops the trailing space when the argument is empty, so the start call runs
            // plain "scripts/ldap.sh".
            var info = new ProcessStartInfo("bash", ("scripts/ldap.sh " + argument).Trim())
            {
                WorkingDirectory = dir,
                UseShellExecute = false,
            };
            // The script gets the port through the same variable the tests read, so both use the
            // same port.
            info.EnvironmentVariables["SEP_LDAP_PORT"] = port;
            using (Process process = Process.Start(info))
            {
                process.WaitForExit();
                // A non-zero exit from either start or stop becomes an exception, so a directory
                // that failed to start never yields a URL.
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException("scripts/ldap.sh failed with " + process.ExitCode);
                }
            }
        }
    }
}
