namespace Tests.Shared
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;

    /// <summary>
    /// What the test fixtures read of their surroundings: settings from the environment, free ports
    /// of 127.0.0.1, and the repository's scripts (scripts/mariadb.sh, scripts/ldap.sh).
    /// </summary>
    public static class TestEnvironment
    {
        /// <summary>
        /// The environment variable name, or fallback where it is not set or empty.
        /// </summary>
        public static string Setting(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        private static readonly Random Ports = new Random();
        private static readonly HashSet<int> Given = new HashSet<int>();

        /// <summary>
        /// A port of 127.0.0.1 that nothing listens on and this process has not handed out, below Linux's
        /// range for the local ports of outgoing connections (32768 on), so no connection takes it before
        /// its server binds it.
        /// </summary>
        public static int FreePort()
        {
            lock (Ports)
            {
                while (true)
                {
                    int port = Ports.Next(20000, 32768);
                    var listener = new TcpListener(IPAddress.Loopback, port);
                    try
                    {
                        listener.Start();
                        listener.Stop();
                        if (Given.Add(port))
                        {
                            return port;
                        }
                    }
                    catch (SocketException)
                    {
                        // Taken: another port.
                    }
                }
            }
        }

        /// <summary>
        /// Whether something listens on the port of 127.0.0.1.
        /// </summary>
        public static bool Answers(string port)
        {
            try
            {
                using (new TcpClient("127.0.0.1", int.Parse(port)))
                {
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// The folder above the tests' output that holds scripts/mariadb.sh.
        /// </summary>
        public static string RepositoryRoot()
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

        /// <summary>
        /// Runs a script of the repository (with its argument and the settings given) and waits for it.
        /// </summary>
        public static void Run(string script, string argument = "", string name = null, string value = null)
        {
            var start = new ProcessStartInfo("bash", (script + " " + argument).Trim()) { WorkingDirectory = RepositoryRoot(), UseShellExecute = false };
            if (name != null)
            {
                start.EnvironmentVariables[name] = value;
            }

            using (Process process = Process.Start(start))
            {
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException(script + " failed with exit code " + process.ExitCode);
                }
            }
        }

        /// <summary>
        /// Runs the script when nothing answers on the port setting (default port where not set);
        /// returns whether it was run.
        /// </summary>
        public static bool StartIfSilent(string portSetting, string port, string script)
        {
            if (Answers(Setting(portSetting, port)))
            {
                return false;
            }

            Run(script);
            return true;
        }
    }
}
