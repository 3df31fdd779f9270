/*
 * Runs the plug-in host as a separate Mono process from a temporary folder that holds copies of
 * the test assemblies and generated settings, then calls its services from this process. The
 * host's standard output is watched until the publisher plug-in reports its start. The clients
 * then find the services through the same client settings file the test wrote. At the end the host
 * is sent a line on its standard input and killed if it does not exit, and the folder is removed
 * in every case.
 */
namespace WCF.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Xml.Linq;

    using LANDETRO.Common.WCF.Base;
    using LANDETRO.SEP.WCF.Client;
    using global::Tests.Shared;
    using Xunit;

    /// <summary>
    /// The plug-in host (ML.Svc.exe, in its own process) with the publisher as its plug-in, and this
    /// process as the client.
    /// </summary>
    public class HostProcessTests
    {
        [Fact]
        public void HostPublishesServicesToAnotherProcess()
        {
            string folder = Path.Combine(Path.GetTempPath(), "wcf-host-" + Guid.NewGuid().ToString("N"));
            string settings = Path.Combine(folder, "Settings");
            Directory.CreateDirectory(settings);
            // Only .dll and .exe files are copied, which puts the publisher and the test's service
            // types next to the host.
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory).Where(f => f.EndsWith(".dll") || f.EndsWith(".exe")))
            {
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            }

            WriteHostFiles(folder, settings);
            var host = Process.Start(new ProcessStartInfo("mono", "ML.Svc.exe")
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            });
            try
            {
                // Reading on a task lets the wait below time out, and the task returns false if
                // the output ends first.
                Task<bool> started = Task.Run(() =>
                {
                    string line;
                    while ((line = host.StandardOutput.ReadLine()) != null)
                    {
                        if (line.Contains("Plug-in started: WCF service publisher"))
                        {
                            return true;
                        }
                    }

                    return false;
                });
                Assert.True(started.Wait(TimeSpan.FromSeconds(60)) && started.Result, "the host did not start the publisher");

                // Points the clients at the settings folder written for the host, so they use the
                // addresses it listens on.
                WCFEnvironment.ClientSettingsPath = settings;
                using (var echo = new SEPClient<IEchoService, SEPFormsInspector>(Authentication.System))
                {
                    Assert.Equal("across", echo.Client.Echo("across"));
                    // The service reports the caller's role as System for a client using
                    // Authentication.System.
                    Assert.Equal("System", echo.Client.CallerRole());
                }

                var callback = new RoundTripTests.TenantCallback();
                using (var publisher = new SEPClient<ITenantPublisher, SEPFormsInspector>(callback, Authentication.System))
                {
                    publisher.Client.Publish("tenant", "from the host");
                    Assert.True(callback.Received.Wait(TimeSpan.FromSeconds(10)));
                    Assert.Equal("from the host", callback.Message);
                }
            }
            finally
            {
                // The host gets a blank line on its input and 30 seconds to exit before it is
                // killed, so no host process outlives the test.
                host.StandardInput.WriteLine();
                if (!host.WaitForExit(30000))
                {
                    host.Kill();
                }

                Directory.Delete(folder, true);
            }
        }

        private static void WriteHostFiles(string folder, string settings)
        {
            // SettingsDir names the Settings subfolder, which matches where the plug-in and
            // service files below are saved.
            new XDocument(new XElement(
                "configuration",
                new XElement(
                    "appSettings",
                    Setting("ProductPath", string.Empty),
                    Setting("SettingsDir", "Settings"),
                    Setting("SetCOMSecurity", "false"),
                    Setting("CriticalErrorHandling", "ReloadPlugin"),
                    Setting("NoAppDomains", "false"),
                    Setting("uiCulture", "en-US"),
                    Setting("PluginStartUp", string.Empty)))).Save(Path.Combine(folder, "ML.Svc.exe.config"));

            // ASettings.xml names one enabled plug-in: the publisher class in its assembly.
            new XDocument(new XElement(
                "AttendantSettings",
                new XElement(
                    "PlugIn",
                    new XElement("Path", "LANDETRO.Common.WCF.Base.dll"),
                    new XElement("StartupObject", typeof(WCFServicePublisher).FullName),
                    new XElement("Enabled", "true")))).Save(Path.Combine(settings, "ASettings.xml"));

            var services = new XElement("WCFServices", ServiceSettings.Authentication("Tests"));
            var clients = new XElement("WCFClientSettings");
            foreach (var service in new[] { Tuple.Create(typeof(EchoService), typeof(IEchoService)), Tuple.Create(typeof(TenantPublisher), typeof(ITenantPublisher)) })
            {
                // Each service gets its own free port with its class name as the path. The same
                // address goes to both the service file and the client endpoint.
                string address = string.Format("net.tcp://127.0.0.1:{0}/{1}", TestEnvironment.FreePort(), service.Item1.Name);
                services.Add(new XElement(
                    "Service",
                    new XAttribute("Assembly", Path.GetFileName(service.Item1.Assembly.Location)),
                    new XAttribute("Type", service.Item1.FullName),
                    new XAttribute("Contract", service.Item2.FullName),
                    new XAttribute("Address", address)));
                clients.Add(new XElement("Endpoint", new XAttribute("Contract", service.Item2.FullName), new XAttribute("Address", address)));
            }

            new XDocument(services).Save(Path.Combine(settings, WCFServicePublisher.SettingsFileName));
            new XDocument(clients).Save(Path.Combine(settings, WCFEnvironment.ClientSettingsFileName));
        }

        private static XElement Setting(string key, string value)
        {
            return new XElement("add", new XAttribute("key", key), new XAttribute("value", value));
        }
    }
}
