using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using Tests.Shared;
using Xunit;

namespace WebConsole.Tests
{
    /// <summary>
    /// The console served by the IIS stand-in against the built plug-in host, run from a copy of its
    /// folder (its endpoints on free ports of 127.0.0.1), with MariaDB and the directory started when
    /// they don't answer: the console as ./start.sh serves it.
    /// </summary>
    public sealed class ServedConsole : IDisposable
    {
        private readonly Process host;
        private readonly string folder = Path.Combine(Path.GetTempPath(), "served-console-" + Guid.NewGuid().ToString("N"));

        public ServedConsole()
        {
            TestEnvironment.StartIfSilent("SEP_DB_PORT", "3306", "scripts/mariadb.sh");
            Assert.NotNull(Ldap.Url);
            Settings = HostCopy.Make(folder);
            // Its own stores' database, made afresh: the role assignments and groups that an earlier run or a try of
            // ./start.sh left in the one other hosts use don't change what the tenant administrator may do here.
            MariaDb.Create(Database);
            string csConfig = Path.Combine(Settings, "CsConfig.xml");
            File.WriteAllText(csConfig, Regex.Replace(File.ReadAllText(csConfig), "database=[^;<]*", "database=" + Database));
            // The platform-updates engine's folders, which ./start.sh sets for the host: the host copy takes them
            // from this process as it starts.
            Updates = Path.Combine(folder, "updates");
            Directory.CreateDirectory(Updates);
            string updates = Environment.GetEnvironmentVariable("UPDATERAPI_UPDATES_DIR");
            string state = Environment.GetEnvironmentVariable("UPDATERAPI_STATE_DIR");
            Environment.SetEnvironmentVariable("UPDATERAPI_UPDATES_DIR", Updates);
            Environment.SetEnvironmentVariable("UPDATERAPI_STATE_DIR", Path.Combine(folder, "updater-state"));
            try
            {
                host = HostCopy.Start(folder, TimeSpan.FromMinutes(3));
            }
            finally
            {
                Environment.SetEnvironmentVariable("UPDATERAPI_UPDATES_DIR", updates);
                Environment.SetEnvironmentVariable("UPDATERAPI_STATE_DIR", state);
            }
            Site = new Site(Settings);
        }

        /// <summary>
        /// The host copy's stores' database.
        /// </summary>
        public const string Database = "ConsoleTests";

        /// <summary>
        /// The host copy's settings folder (its client settings file names its endpoints).
        /// </summary>
        public string Settings { get; }

        internal Site Site { get; }

        /// <summary>
        /// The folder the host's update engine finds new platform updates in (one "x.update" descriptor beside
        /// its payload each).
        /// </summary>
        public string Updates { get; }

        /// <summary>
        /// Signs a directory user of scripts/ldap/sep.ldif in to the tenant sep.
        /// </summary>
        public void SignIn(string user)
        {
            var response = Site.Send("sep/Account/LoginUser", "UserName=" + user + "&Password=" + Uri.EscapeDataString("Passw0rd!"));
            Assert.Equal(HttpStatusCode.Found, response.StatusCode);
            response.Dispose();
        }

        /// <summary>
        /// Opens the home page the sign-in leads to, as a browser follows it (its first visit sets up the tenant's groups).
        /// </summary>
        public void OpenHomePage()
        {
            Site.Send("sep").Dispose();
        }

        /// <summary>
        /// Posts a JSON action of the tenant sep and reads its answer.
        /// </summary>
        public dynamic Post(string path, string form = "")
        {
            string body = Site.Read(Site.Send("sep/" + path, form, true));
            try
            {
                return new JavaScriptSerializer().DeserializeObject(body);
            }
            catch (ArgumentException)
            {
                throw new Xunit.Sdk.XunitException(path + " answered no JSON: " + body.Substring(0, Math.Min(body.Length, 2000)) + Environment.NewLine + HostErrors());
            }
        }

        /// <summary>
        /// The last errors the host logged, each with the lines after it (the failure it names).
        /// </summary>
        private string HostErrors()
        {
            var errors = new List<string>();
            foreach (string log in Directory.GetFiles(folder, "*.log"))
            {
                using (var reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    string[] lines = reader.ReadToEnd().Split('\n');
                    errors.AddRange(lines.Select((line, i) => new { line, i }).Where(l => l.line.Contains("[Error]"))
                        .Select(l => string.Join("\n", lines.Skip(l.i).Take(4))));
                }
            }

            // Each line reads "Category: yyyy-MM-dd HH:mm:ss.fff [Error] ...".
            var time = new System.Text.RegularExpressions.Regex(@"\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d+");
            errors = errors.OrderBy(error => time.Match(error).Value, StringComparer.Ordinal).ToList();
            return "The host's last errors:\n" + string.Join("\n", errors.Skip(Math.Max(0, errors.Count - 12)));
        }

        public void Dispose()
        {
            Site.Dispose();
            HostCopy.Stop(host, folder);
        }
    }
}
