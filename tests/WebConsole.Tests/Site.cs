/*
 * Starts a web host process under mono that serves a temporary copy of the web project on a free
 * local port, and lets tests send raw HTTP requests to it with shared cookies. The constructor
 * copies the project tree, overwrites its client settings file, starts the host and blocks until
 * the host prints a line starting with "Serving". Send talks to Address and hands back error
 * responses instead of throwing. Dispose stops the host and deletes the copy.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;

namespace WebConsole.Tests
{
    /// <summary>
    /// The web console served by the IIS stand-in on a free port of 127.0.0.1, from a copy of the
    /// site whose client settings point the gateway at the services the test published.
    /// </summary>
    internal sealed class Site : IDisposable
    {
        private readonly Process host;
        private readonly string folder;

        public Site(Services services)
            : this(services.Folder)
        {
        }

        /// <summary>
        /// The site with the client settings file of the given folder.
        /// </summary>
        public Site(string clientSettingsFolder)
        {
            // Walks four directory levels up from the test assembly folder to reach the folder
            // that holds the web project.
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".."));
            // A fresh GUID-named folder per instance keeps concurrent sites from sharing or
            // overwriting files.
            folder = Path.Combine(Path.GetTempPath(), "webconsole-site-" + Guid.NewGuid().ToString("N"));
            Copy(Path.Combine(root, "LANDETRO.SEP.UI.Web"), folder);
            File.Copy(Path.Combine(clientSettingsFolder, "WCFClientSettings.xml"), Path.Combine(folder, "Settings", "WCFClientSettings.xml"), true);
            Address = "http://127.0.0.1:" + global::Tests.Shared.TestEnvironment.FreePort() + "/";

            var start = new ProcessStartInfo("mono",
                "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WebHost.exe") + "\" \"" + folder + "\" " + Address)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            host = Process.Start(start);
            string line;
            // An empty loop body drains startup output, and null means the output ended before the
            // ready line appeared.
            while ((line = host.StandardOutput.ReadLine()) != null && !line.StartsWith("Serving"))
            {
            }
            if (line == null)
            {
                throw new InvalidOperationException("The web host did not start");
            }
        }

        public string Address { get; }

        public CookieContainer Cookies { get; } = new CookieContainer();

        /// <summary>
        /// Sends one request without following a redirect; form is the POST body (null for GET).
        /// </summary>
        public HttpWebResponse Send(string path, string form = null, bool ajax = false)
        {
            var request = (HttpWebRequest)WebRequest.Create(Address + path.TrimStart('/'));
            request.AllowAutoRedirect = false;
            // One container for all calls carries session and login cookies from one request to
            // the next.
            request.CookieContainer = Cookies;
            // 180000 ms is three minutes.
            request.Timeout = 180000;
            if (ajax)
            {
                request.Headers["X-Requested-With"] = "XMLHttpRequest";
            }
            if (form != null)
            {
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                byte[] body = Encoding.UTF8.GetBytes(form);
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
            }
            // Error statuses such as 404 or 500 come back as a normal response for the test to
            // inspect, while failures with no response, like timeouts, still throw.
            try
            {
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response != null)
            {
                return (HttpWebResponse)ex.Response;
            }
        }

        public static string Read(HttpWebResponse response)
        {
            // The response is disposed after its body is read, so it cannot be read twice.
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }

        public void Dispose()
        {
            if (!host.HasExited)
            {
                host.Kill();
            }
            // Waiting for exit ensures the host has released the copied files before the folder is
            // deleted.
            host.WaitForExit();
            host.Dispose();
            // Cleanup errors are ignored so a locked file leaves the folder behind instead of
            // failing the test.
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
            foreach (string dir in Directory.GetDirectories(from))
            {
                // Build output folders named obj are skipped at every level of the copy.
                if (Path.GetFileName(dir) != "obj")
                {
                    Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
                }
            }
        }
    }
}
