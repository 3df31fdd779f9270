namespace Tests.Shared
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;

    using LANDETRO.Common.WCF.Base;

    using static TestEnvironment;

    /// <summary>
    /// The built plug-in host (058_MLSvc/bin/Debug) run from a copy of its folder, each published endpoint
    /// moved to a free port of 127.0.0.1.
    /// </summary>
    public static class HostCopy
    {
        /// <summary>
        /// Copies the host (without its logs and the folders skipped) to folder and moves the endpoints of the
        /// copy's services and client settings files; returns the copy's settings folder.
        /// </summary>
        public static string Make(string folder, params string[] skipped)
        {
            Copy(Path.Combine(RepositoryRoot(), "058_MLSvc", "bin", "Debug"), folder, skipped);
            string settings = Path.Combine(folder, "Settings");
            var ports = new Dictionary<string, string>();
            foreach (string file in new[] { WCFServicePublisher.SettingsFileName, WCFEnvironment.ClientSettingsFileName })
            {
                string path = Path.Combine(settings, file);
                File.WriteAllText(path, Regex.Replace(File.ReadAllText(path), @"127\.0\.0\.1:(\d+)/", m =>
                {
                    string port;
                    if (!ports.TryGetValue(m.Groups[1].Value, out port))
                    {
                        ports[m.Groups[1].Value] = port = FreePort().ToString();
                    }

                    return "127.0.0.1:" + port + "/";
                }));
            }

            return settings;
        }

        /// <summary>
        /// Starts the copy as the README starts the host and waits until it says it runs.
        /// </summary>
        public static Process Start(string folder, TimeSpan wait)
        {
            var info = new ProcessStartInfo("mono", "ML.Svc.exe")
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            Process host = Process.Start(info);
            Task<bool> started = Task.Run(() =>
            {
                string line;
                while ((line = host.StandardOutput.ReadLine()) != null)
                {
                    if (line.Contains("Press Enter to exit"))
                    {
                        return true;
                    }
                }

                return false;
            });
            if (!started.Wait(wait) || !started.Result)
            {
                host.Kill();
                throw new InvalidOperationException("the host did not start");
            }

            Task.Run(() => host.StandardOutput.ReadToEnd());
            return host;
        }

        /// <summary>
        /// Stops the host (where it runs) and deletes the copy (where it was made).
        /// </summary>
        public static void Stop(Process host, string folder)
        {
            if (host != null && !host.HasExited)
            {
                host.StandardInput.WriteLine();
                if (!host.WaitForExit(30000))
                {
                    host.Kill();
                }
            }

            if (folder != null && Directory.Exists(folder))
            {
                try
                {
                    Directory.Delete(folder, true);
                }
                catch (IOException)
                {
                    // A file the host was still writing as it ended: the temporary folder stays.
                }
            }
        }

        private static void Copy(string from, string to, string[] skipped)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from).Where(f => !f.EndsWith(".log")))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }

            // A folder named with backslashes is one the host made by a Windows path under Mono: MONO_IOMAP can't read it.
            foreach (string dir in Directory.GetDirectories(from).Where(d => !skipped.Contains(Path.GetFileName(d)) && !d.Contains('\\')))
            {
                Copy(dir, Path.Combine(to, Path.GetFileName(dir)), skipped);
            }
        }
    }
}
