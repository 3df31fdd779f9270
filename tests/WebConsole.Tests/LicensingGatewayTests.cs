/*
 * Hosts a licensing service in process with WCFServicePublisher and calls it through the console's
 * gateway singletons. Each test instance gets a new temp folder, and the class is its own
 * IServiceHost: GetConfigDir gives the publisher that folder, and the logging members discard
 * everything. The constructor puts a forms principal for tenant "Acme" on the thread. Publish
 * writes a server settings file naming the authentication classes, service type, contract and
 * address, and a client settings file that maps the contract to the same address. It then points
 * WCFEnvironment.ClientSettingsPath at the folder and initializes and starts the publisher.
 * Dispose stops the publisher, restores the settings path and principal, and deletes the folder.
 */
using System;
using System.IO;
using System.Security.Principal;
using System.Threading;
using System.Xml.Linq;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Base;
using LANDETRO.SEP.Core.Licensing;
using LANDETRO.SEP.Core.Licensing.Base;
using LANDETRO.SEP.UI.Gateway.Communication;
using ML.Svc;
using Xunit;

namespace WebConsole.Tests
{
    public class LicensingGatewayTests : IDisposable, IServiceHost
    {
        private readonly WCFServicePublisher publisher = new WCFServicePublisher();
        private readonly string folder = Path.Combine(Path.GetTempPath(), "console-licensing-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the principal from
        /// before the test replaced it.
        /// </summary>
        private readonly IPrincipal previous = Thread.CurrentPrincipal;
        /// <summary>
        /// The client settings path is process-wide, so its earlier value is kept here and put back
        /// in Dispose.
        /// </summary>
        private readonly string previousSettings = WCFEnvironment.ClientSettingsPath;

        public LicensingGatewayTests()
        {
            Directory.CreateDirectory(folder);
            Thread.CurrentPrincipal = new GenericPrincipal(new SEPFormsIdentity("operator", string.Empty, "Acme"), new string[0]);
        }

        /// <summary>
        /// The console's licensing client reaches the licensing service through its contract: the
        /// licence query for a tenant nobody registered answers no.
        /// </summary>
        [Fact]
        public void TheConsoleAsksThePublishedLicensingServiceAndFindsNoLicence()
        {
            Publish(typeof(LicensingInfo), typeof(ILicensingInfo));
            var gateway = RemoteLicensingInfo.Singleton(() => false);

            // No licence was ever registered for "Acme", so the query answers false.
            Assert.False(gateway.HasValidLicense(ServiceCode.PatchManagement, "Acme"));
        }

        /// <summary>
        /// First-time setup's sign-in to the vendor's cloud goes to the licensing service's user
        /// check: the licence server stand-in refuses, so the connection does not count.
        /// </summary>
        [Fact]
        public void PostInstallCloudSignInIsRefusedByTheLicensingService()
        {
            Publish(typeof(LicensingInfo), typeof(ILicensingInfo));
            var gateway = RemotePostInstall.Singleton(() => false);

            Assert.False(gateway.ConnectToUnicorn("admin@acme.test", "Passw0rd!", null));
        }

        private void Publish(Type service, Type contract)
        {
            string address = string.Format("net.tcp://127.0.0.1:{0}/{1}", global::Tests.Shared.TestEnvironment.FreePort(), service.Name);
            new XDocument(new XElement("WCFServices",
                new XElement("Authentication",
                    new XAttribute("ApplicationName", "WebConsoleTests"),
                    new XAttribute("Manager", "LANDETRO.SEP.WCF.SEPFormsAuthenticationManager, LANDETRO.SEP.WCF"),
                    new XAttribute("Authorization", "LANDETRO.SEP.WCF.SEPAuthorization, LANDETRO.SEP.WCF")),
                new XElement("Service",
                    new XAttribute("Assembly", service.Assembly.Location),
                    new XAttribute("Type", service.FullName),
                    new XAttribute("Contract", contract.FullName),
                    new XAttribute("Address", address))))
                .Save(Path.Combine(folder, WCFServicePublisher.SettingsFileName));
            // The client file must carry the same address as the server file, or the gateway would
            // look for the service elsewhere.
            new XDocument(new XElement("WCFClientSettings",
                new XElement("Endpoint", new XAttribute("Contract", contract.FullName), new XAttribute("Address", address))))
                .Save(Path.Combine(folder, WCFEnvironment.ClientSettingsFileName));
            // Set before the publisher starts, so any client created afterwards reads this folder.
            WCFEnvironment.ClientSettingsPath = folder;
            // Start runs only when Init succeeds, because && stops at the first false.
            Assert.True(publisher.Init(this) && publisher.Start());
        }

        public void Dispose()
        {
            // The service is stopped before the settings path is restored, so nothing still
            // running reads the restored path.
            publisher.Stop();
            WCFEnvironment.ClientSettingsPath = previousSettings;
            Thread.CurrentPrincipal = previous;
            // Deletes the folder recursively, including both generated settings files.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Log output from the publisher is discarded.
        /// </summary>
        void IServiceHost.LogEvent(string message, int eventId) { }
        void IServiceHost.LogWarning(string message, int eventId) { }
        void IServiceHost.LogError(string message, int eventId) { }
        void IServiceHost.LogException(IServicePlugin plugin, Exception exception) { }
        void IServiceHost.LogException(string pluginName, Exception exception) { }
        /// <summary>
        /// The publisher reads its settings file from the folder this returns.
        /// </summary>
        string IServiceHost.GetConfigDir() { return folder; }
    }
}
