// Stands in for the agent's inventory of its computer (WMI and the scanner's audit on Windows): reads the
// machine the stand-in runs on from /etc/os-release, /proc, /sys/class/dmi and the dpkg status file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace StandInAgent
{
    public static class ThisMachine
    {
        /// <summary>
        /// The operating system's name (PRETTY_NAME of /etc/os-release), else the runtime's.
        /// </summary>
        public static string OsName
        {
            get
            {
                string line = ReadLines("/etc/os-release").FirstOrDefault(l => l.StartsWith("PRETTY_NAME="));
                return line != null ? line.Substring(12).Trim('"') : Environment.OSVersion.VersionString;
            }
        }

        /// <summary>
        /// A value of /sys/class/dmi/id (BIOS, board, system), or the fallback where the machine has none.
        /// </summary>
        public static string Dmi(string name, string fallback = "")
        {
            try
            {
                string value = File.ReadAllText("/sys/class/dmi/id/" + name).Trim();
                return value.Length > 0 ? value : fallback;
            }
            catch (Exception)
            {
                return fallback;
            }
        }

        /// <summary>
        /// A first value of /proc/cpuinfo ("model name", "vendor_id", "cpu MHz").
        /// </summary>
        public static string CpuInfo(string key)
        {
            string line = ReadLines("/proc/cpuinfo").FirstOrDefault(l => l.StartsWith(key) && l.Contains(":"));
            return line != null ? line.Substring(line.IndexOf(':') + 1).Trim() : "";
        }

        /// <summary>
        /// A value of /proc/meminfo in kB ("MemTotal", "MemFree", "SwapTotal", "SwapFree"), 0 if missing.
        /// </summary>
        public static ulong MemInfoKb(string key)
        {
            string line = ReadLines("/proc/meminfo").FirstOrDefault(l => l.StartsWith(key + ":"));
            ulong kb;
            return line != null && ulong.TryParse(line.Substring(key.Length + 1).Replace("kB", "").Trim(), out kb) ? kb : 0;
        }

        /// <summary>
        /// Installed packages of the dpkg status file: name, version, maintainer.
        /// </summary>
        public static List<string[]> InstalledPackages(string statusFile = "/var/lib/dpkg/status")
        {
            var packages = new List<string[]>();
            var fields = new Dictionary<string, string>();
            foreach (string line in ReadLines(statusFile).Concat(new[] { "" }))
            {
                if (line.Length == 0)
                {
                    string status;
                    if (fields.ContainsKey("Package") && fields.TryGetValue("Status", out status) && status.EndsWith(" installed"))
                    {
                        string version, maintainer;
                        fields.TryGetValue("Version", out version);
                        fields.TryGetValue("Maintainer", out maintainer);
                        packages.Add(new[] { fields["Package"], version ?? "", maintainer ?? "" });
                    }
                    fields.Clear();
                }
                else if (!char.IsWhiteSpace(line[0]) && line.Contains(":"))
                {
                    int colon = line.IndexOf(':');
                    fields[line.Substring(0, colon)] = line.Substring(colon + 1).Trim();
                }
            }
            return packages;
        }

        private static IEnumerable<string> ReadLines(string path)
        {
            try
            {
                return File.ReadAllLines(path);
            }
            catch (Exception)
            {
                return new string[0];
            }
        }
    }
}
