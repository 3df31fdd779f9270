namespace Tests.Shared
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml.Linq;

    using LANDETRO.Common.WCF.Base;

    using static TestEnvironment;

    /// <summary>
    /// The host's WCF publisher settings in a folder: the services file and the client settings file,
    /// each service with its contract on a free port of 127.0.0.1.
    /// </summary>
    public static class ServiceSettings
    {
        /// <summary>
        /// The services' authentication as the host has it: the forms authentication manager and the
        /// authorization policy that read each request's identity headers.
        /// </summary>
        public static XElement Authentication(string applicationName)
        {
            return new XElement(
                "Authentication",
                new XAttribute("ApplicationName", applicationName),
                new XAttribute("Manager", "LANDETRO.SEP.WCF.SEPFormsAuthenticationManager, LANDETRO.SEP.WCF"),
                new XAttribute("Authorization", "LANDETRO.SEP.WCF.SEPAuthorization, LANDETRO.SEP.WCF"));
        }

        /// <summary>
        /// Writes both files: services are (service, contract) pairs; authentication, binding,
        /// extraService (a further Service element) and extraEndpoint (a further client Endpoint) are left out where null.
        /// </summary>
        public static void Write(string folder, XElement authentication, IEnumerable<Tuple<Type, Type>> services, string binding = null, XElement extraService = null, XElement extraEndpoint = null)
        {
            var root = new XElement("WCFServices", authentication);
            var clients = new XElement("WCFClientSettings");
            foreach (var pair in services)
            {
                Type service = pair.Item1, contract = pair.Item2;
                string address = string.Format("net.tcp://127.0.0.1:{0}/{1}", FreePort(), service.Name);
                XAttribute bindingAttribute = binding == null ? null : new XAttribute("Binding", binding);
                root.Add(new XElement(
                    "Service",
                    new XAttribute("Assembly", service.Assembly.Location),
                    new XAttribute("Type", service.FullName),
                    new XAttribute("Contract", contract.FullName),
                    new XAttribute("Address", address),
                    bindingAttribute));
                clients.Add(new XElement("Endpoint", new XAttribute("Contract", contract.FullName), new XAttribute("Address", address), bindingAttribute));
            }

            root.Add(extraService);
            clients.Add(extraEndpoint);
            new XDocument(root).Save(Path.Combine(folder, WCFServicePublisher.SettingsFileName));
            new XDocument(clients).Save(Path.Combine(folder, WCFEnvironment.ClientSettingsFileName));
        }
    }

    /// <summary>
    /// Services published in this process as the host publishes them, from a settings folder of their own.
    /// Files a service needs in its settings folder are written by the caller before Publish.
    /// </summary>
    public class InProcessServices : QuietHost, IDisposable
    {
        private readonly WCFServicePublisher publisher = new WCFServicePublisher();

        public InProcessServices(string prefix)
            : base(Path.Combine(Path.GetTempPath(), prefix + Guid.NewGuid().ToString("N")))
        {
            Directory.CreateDirectory(Folder);
        }

        public void Publish(XElement authentication, IEnumerable<Tuple<Type, Type>> services, string binding = null, XElement extraEndpoint = null)
        {
            ServiceSettings.Write(Folder, authentication, services, binding, null, extraEndpoint);
            WCFEnvironment.ClientSettingsPath = Folder;
            if (!publisher.Init(this) || !publisher.Start())
            {
                throw new InvalidOperationException("The services were not published");
            }
        }

        public virtual void Dispose()
        {
            publisher.Stop();
            Directory.Delete(Folder, true);
        }
    }
}
