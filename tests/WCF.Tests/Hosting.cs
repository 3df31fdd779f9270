namespace WCF.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Xml.Linq;

    using LANDETRO.Common.WCF.Base;
    using ML.Svc;

    /// <summary>
    /// The plug-in host as the publisher sees it: a settings folder, and the error ids it logs.
    /// </summary>
    internal class RecordingHost : IServiceHost
    {
        public RecordingHost(string configDir)
        {
            ConfigDir = configDir;
        }

        public string ConfigDir { get; }

        public List<int> ErrorIds { get; } = new List<int>();

        public void LogEvent(string message, int eventId)
        {
        }

        public void LogWarning(string message, int eventId)
        {
        }

        public void LogError(string message, int eventId)
        {
            ErrorIds.Add(eventId);
        }

        public void LogException(IServicePlugin plugin, Exception exception)
        {
        }

        public void LogException(string pluginName, Exception exception)
        {
        }

        public string GetConfigDir()
        {
            return ConfigDir;
        }
    }

    /// <summary>
    /// A settings folder with the services and client settings files, each service on a free port of
    /// 127.0.0.1, and the publisher started on it.
    /// </summary>
    internal sealed class PublishedServices : IDisposable
    {
        public PublishedServices(bool authentication, params Type[] services)
            : this(authentication, services, null)
        {
        }

        public PublishedServices(bool authentication, Type[] services, XElement extraService)
        {
            Folder = Path.Combine(Path.GetTempPath(), "wcf-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            var root = new XElement("WCFServices");
            var clients = new XElement("WCFClientSettings");
            if (authentication)
            {
                root.Add(new XElement(
                    "Authentication",
                    new XAttribute("ApplicationName", "Tests"),
                    new XAttribute("Manager", "LANDETRO.SEP.WCF.SEPFormsAuthenticationManager, LANDETRO.SEP.WCF"),
                    new XAttribute("Authorization", "LANDETRO.SEP.WCF.SEPAuthorization, LANDETRO.SEP.WCF")));
            }

            foreach (Type service in services)
            {
                Type contract = service.GetInterfaces()[0];
                string address = string.Format("net.tcp://127.0.0.1:{0}/{1}", FreePort(), service.Name);
                root.Add(new XElement(
                    "Service",
                    new XAttribute("Assembly", service.Assembly.Location),
                    new XAttribute("Type", service.FullName),
                    new XAttribute("Contract", contract.FullName),
                    new XAttribute("Address", address)));
                clients.Add(new XElement("Endpoint", new XAttribute("Contract", contract.FullName), new XAttribute("Address", address)));
            }

            if (extraService != null)
            {
                root.Add(extraService);
            }

            new XDocument(root).Save(Path.Combine(Folder, WCFServicePublisher.SettingsFileName));
            new XDocument(clients).Save(Path.Combine(Folder, WCFEnvironment.ClientSettingsFileName));
            Host = new RecordingHost(Folder);
            Publisher = new WCFServicePublisher();
            InitResult = Publisher.Init(Host);
            StartResult = InitResult && Publisher.Start();
        }

        public string Folder { get; }

        public RecordingHost Host { get; }

        public WCFServicePublisher Publisher { get; }

        public bool InitResult { get; }

        public bool StartResult { get; }

        public void Dispose()
        {
            Publisher.Stop();
            Directory.Delete(Folder, true);
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
