/*
 * Serves the web console from a separate WebHost.exe process run by mono and calls its FavIcon
 * endpoints over HTTP. xUnit builds a new instance for each test, so each test gets its own host.
 * The constructor picks a free port, starts the host with the site folder and that address, and
 * reads its output until a line starting with "Serving" appears, so no request is sent before the
 * host reports ready. Dispose kills a host that is still running and waits for it to end.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Web.Script.Serialization;
using System.Xml.Linq;
using Xunit;

namespace WebConsole.Tests
{
    /// <summary>
    /// Requests sent to the web console served by the IIS stand-in on 127.0.0.1.
    /// </summary>
    public class HostTests : IDisposable
    {
        private readonly Process host;
        private readonly string address;

        public HostTests()
        {
            // Four levels above the test output folder is taken as the root that holds the
            // LANDETRO.SEP.UI.Web site folder.
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".."));
            address = "http://127.0.0.1:" + global::Tests.Shared.TestEnvironment.FreePort() + "/";

            // Both paths are quoted so spaces survive. The address goes last and ends with "/".
            var start = new ProcessStartInfo("mono",
                "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WebHost.exe") + "\" \"" + Path.Combine(root, "LANDETRO.SEP.UI.Web") + "\" " + address)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            host = Process.Start(start);
            string line;
            // The loop stops at a line starting with "Serving" or at the end of the output. A null
            // line means the host exited before reporting ready, which the assertion below
            // catches.
            while ((line = host.StandardOutput.ReadLine()) != null && !line.StartsWith("Serving"))
            {
            }
            Assert.NotNull(line);
        }

        public void Dispose()
        {
            // Process.Kill throws for a process that has already exited, hence the check.
            if (!host.HasExited)
            {
                host.Kill();
            }
            // Waiting for exit makes sure the host has ended before the next test starts its own.
            host.WaitForExit();
            host.Dispose();
        }

        [Fact]
        public void TheFavIconManifestAndBrowserConfigNameIconsTheSiteServes()
        {
            using (var client = new WebClient())
            {
                dynamic manifest = new JavaScriptSerializer().DeserializeObject(client.DownloadString(address + "FavIcon/GetManifest"));
                XDocument config = XDocument.Parse(client.DownloadString(address + "FavIcon/GetBrowserConfig"));

                Assert.Equal("OK", manifest["Result"]);
                // The icon path sits at Records.Data.icons[0].src in the manifest JSON.
                string icon = manifest["Records"]["Data"]["icons"][0]["src"];
                Assert.Equal("/images/favicon/android-icon-36x36.png", icon);
                Assert.NotEmpty(client.DownloadData(address + icon.TrimStart('/')));
                Assert.Equal("/images/favicon/ms-icon-70x70.png", (string)config.Root.Element("msapplication").Element("tile").Element("square70x70logo").Attribute("src"));
            }
        }
    }
}
