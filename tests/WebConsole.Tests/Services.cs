/*
 * Publishes the given service types over WCF for a test and writes the matching client settings
 * into a fresh temporary folder. The constructor writes a publisher settings file and a client
 * settings file that share each service's contract and address. It points the process-wide client
 * settings path at that folder, then publishes, with this object acting as the publisher's host.
 * Dispose reverses these steps.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Xml.Linq;
using LANDETRO.Common.WCF.Base;
using ML.Svc;

namespace WebConsole.Tests
{
    /// <summary>
    /// The services the console's gateway calls, published as the host publishes them, each on a
    /// free port of 127.0.0.1, with the client settings file the gateway reads.
    /// </summary>
    internal sealed class Services : IDisposable, IServiceHost
    {
        private readonly WCFServicePublisher publisher = new WCFServicePublisher();
        /// <summary>
        /// Read when the object is built, before the constructor replaces it, so Dispose can
        /// restore whatever path was in use before.
        /// </summary>
        private readonly string previousClientSettings = WCFEnvironment.ClientSettingsPath;

        public Services(params Type[] services)
            : this(false, services)
        {
        }

        /// <summary>
        /// With headerAuthentication the services sit behind the forms authentication manager and
        /// the authorization policy that read each request's identity headers, as in the host.
        /// </summary>
        public Services(bool headerAuthentication, params Type[] services)
        {
            // A new GUID-named folder for each instance keeps the settings files of different
            // instances apart.
            Folder = Path.Combine(Path.GetTempPath(), "webconsole-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            var root = new XElement("WCFServices");
            if (headerAuthentication)
            {
                root.Add(new XElement("Authentication",
                    new XAttribute("ApplicationName", "SEP"),
                    new XAttribute("Manager", "LANDETRO.SEP.WCF.SEPFormsAuthenticationManager, LANDETRO.SEP.WCF"),
                    new XAttribute("Authorization", "LANDETRO.SEP.WCF.SEPAuthorization, LANDETRO.SEP.WCF")));
            }
            var clients = new XElement("WCFClientSettings");
            foreach (Type service in services)
            {
                // Only interfaces that declare ServiceContractAttribute themselves are counted;
                // for a service Foo, IFoo is preferred, otherwise the first contract is used, and
                // First throws if the type has none.
                Type[] contracts = service.GetInterfaces().Where(i => i.IsDefined(typeof(ServiceContractAttribute), false)).ToArray();
                Type contract = contracts.FirstOrDefault(i => i.Name == "I" + service.Name) ?? contracts.First();
                string address = string.Format("net.tcp://127.0.0.1:{0}/{1}", global::Tests.Shared.TestEnvironment.FreePort(), service.Name);
                root.Add(new XElement("Service",
                    new XAttribute("Assembly", service.Assembly.Location),
                    new XAttribute("Type", service.FullName),
                    new XAttribute("Contract", contract.FullName),
                    new XAttribute("Address", address)));
                // The client endpoint repeats the published contract and address, so a client
                // built from these settings reaches this service.
                clients.Add(new XElement("Endpoint", new XAttribute("Contract", contract.FullName), new XAttribute("Address", address)));
            }

            new XDocument(root).Save(Path.Combine(Folder, WCFServicePublisher.SettingsFileName));
            new XDocument(clients).Save(Path.Combine(Folder, WCFEnvironment.ClientSettingsFileName));
            WCFEnvironment.ClientSettingsPath = Folder;
            // Start runs only if Init succeeds; if either returns false, the constructor throws.
            if (!publisher.Init(this) || !publisher.Start())
            {
                throw new InvalidOperationException("The services were not published");
            }
        }

        public string Folder { get; }

        /// <summary>
        /// Runs when the services stop (to remove what the test wrote for them).
        /// </summary>
        public Action Stopped { get; set; }

        public void Dispose()
        {
            // The services are stopped before the Stopped callback runs and before their folder is
            // deleted.
            publisher.Stop();
            Stopped?.Invoke();
            WCFEnvironment.ClientSettingsPath = previousClientSettings;
            Directory.Delete(Folder, true);
        }

        /// <summary>
        /// The publisher's log calls are discarded; GetConfigDir returns the folder holding the
        /// settings files.
        /// </summary>
        public void LogEvent(string message, int eventId) { }
        public void LogWarning(string message, int eventId) { }
        public void LogError(string message, int eventId) { }
        public void LogException(IServicePlugin plugin, Exception exception) { }
        public void LogException(string pluginName, Exception exception) { }
        public string GetConfigDir() { return Folder; }
    }
}
