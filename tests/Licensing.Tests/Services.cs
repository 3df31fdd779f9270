namespace Licensing.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.ServiceModel;
    using System.Xml.Linq;

    using LANDETRO.Common.WCF.Base;
    using ML.Svc;

    /// <summary>
    /// The services published as the host publishes them: a settings folder with the services and
    /// the client settings files (with the host's authentication), each service (with its contract) on a free
    /// port of 127.0.0.1. Files a service needs
    /// in its settings folder are written by the caller before Start.
    /// </summary>
    internal sealed class Services : IDisposable, IServiceHost
    {
        private readonly WCFServicePublisher publisher = new WCFServicePublisher();

        public Services()
        {
            Folder = Path.Combine(Path.GetTempPath(), "licensing-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
        }

        public string Folder { get; }

        public void Start(params Tuple<Type, Type>[] services)
        {
            var root = new XElement("WCFServices", new XElement(
                "Authentication",
                new XAttribute("ApplicationName", "LicensingTests"),
                new XAttribute("Manager", "LANDETRO.SEP.WCF.SEPFormsAuthenticationManager, LANDETRO.SEP.WCF"),
                new XAttribute("Authorization", "LANDETRO.SEP.WCF.SEPAuthorization, LANDETRO.SEP.WCF")));
            var clients = new XElement("WCFClientSettings");
            foreach (var pair in services)
            {
                Type service = pair.Item1, contract = pair.Item2;
                string address = string.Format("net.tcp://127.0.0.1:{0}/{1}", FreePort(), service.Name);
                root.Add(new XElement(
                    "Service",
                    new XAttribute("Assembly", service.Assembly.Location),
                    new XAttribute("Type", service.FullName),
                    new XAttribute("Contract", contract.FullName),
                    new XAttribute("Address", address)));
                clients.Add(new XElement("Endpoint", new XAttribute("Contract", contract.FullName), new XAttribute("Address", address)));
            }

            new XDocument(root).Save(Path.Combine(Folder, WCFServicePublisher.SettingsFileName));
            new XDocument(clients).Save(Path.Combine(Folder, WCFEnvironment.ClientSettingsFileName));
            WCFEnvironment.ClientSettingsPath = Folder;
            if (!publisher.Init(this) || !publisher.Start())
            {
                throw new InvalidOperationException("The services were not published");
            }
        }

        public void Dispose()
        {
            publisher.Stop();
            Directory.Delete(Folder, true);
        }

        public void LogEvent(string message, int eventId)
        {
        }

        public void LogWarning(string message, int eventId)
        {
        }

        public void LogError(string message, int eventId)
        {
        }

        public void LogException(IServicePlugin plugin, Exception exception)
        {
        }

        public void LogException(string pluginName, Exception exception)
        {
        }

        public string GetConfigDir()
        {
            return Folder;
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
