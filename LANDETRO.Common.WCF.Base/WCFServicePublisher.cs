namespace LANDETRO.Common.WCF.Base
{
    using System;
    using System.Collections.Generic;
    using System.IdentityModel.Policy;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.ServiceModel;
    using System.ServiceModel.Description;
    using System.Xml.Linq;

    using LANDETRO.Common.Utilities;
    using LANDETRO.Common.WCF.Base.exceptions;
    using ML.Svc;

    /// <summary>
    /// Plug-in of the service host that publishes the services named in the services settings file
    /// (SettingsFileName in the host's settings folder):
    /// <code>
    /// &lt;WCFServices&gt;
    ///   &lt;Authentication ApplicationName="..." Manager="Namespace.Manager, Assembly" Authorization="Namespace.Policy, Assembly" /&gt;
    ///   &lt;Service Assembly="Service.dll" Type="Namespace.Service" Contract="Namespace.IContract"
    ///            Address="net.tcp://127.0.0.1:port/Name" Binding="NetTcp" /&gt;
    /// &lt;/WCFServices&gt;
    /// </code>
    /// Init makes one instance of each service and calls its Init with the settings folder; Start
    /// opens an endpoint for each, with the authentication manager and authorization policy on it;
    /// Stop closes them and calls UnInit. A service that fails is reported to the host under its
    /// WCFError and left out; the others go on.
    /// </summary>
    public class WCFServicePublisher : MarshalByRefObject, IServicePlugin
    {
        public const string SettingsFileName = "WCFServices.xml";

        private const string Category = "WCFServicePublisher";

        private const string HostMark = "LANDETRO_WCF_SERVICE_HOST";

        private readonly List<PublishedService> services = new List<PublishedService>();

        private IServiceHost host;

        private object authenticationManager;

        private IAuthorizationPolicy authorizationPolicy;

        public string GetPluginName()
        {
            return "WCF service publisher";
        }

        /// <summary>
        /// Whether this process publishes the services (it is the service host): its clients then
        /// call as the host's own account when no user is on the thread. The host runs each plug-in
        /// in an application domain of its own, so the mark is kept in the process's environment.
        /// </summary>
        internal static bool IsRunning
        {
            get { return Environment.GetEnvironmentVariable(HostMark) != null; }
            private set { Environment.SetEnvironmentVariable(HostMark, value ? "1" : null); }
        }

        /// <summary>
        /// Returns false when the settings file can't be read.
        /// </summary>
        public bool Init(IServiceHost host)
        {
            this.host = host;
            string configDir = Path.GetFullPath(host.GetConfigDir());
            string file = Path.Combine(configDir, SettingsFileName);
            XElement root;
            try
            {
                if (!File.Exists(file))
                {
                    throw new WCFException(WCFError.SettingsLoadFailed, file + " not found");
                }

                root = XDocument.Load(file).Root;
                LoadAuthentication(root.Element("Authentication"));
            }
            catch (Exception ex)
            {
                Report(ex as WCFException ?? new WCFException(WCFError.SettingsLoadFailed, file, ex));
                return false;
            }

            // Services that call each other find their endpoints in the same folder.
            WCFEnvironment.ClientSettingsPath = configDir;

            foreach (XElement element in root.Elements("Service"))
            {
                try
                {
                    services.Add(CreateService(element, configDir));
                }
                catch (Exception ex)
                {
                    Report(ex);
                }
            }

            return true;
        }

        public bool Start()
        {
            IsRunning = true;
            foreach (PublishedService service in services.ToList())
            {
                try
                {
                    service.Host = Publish(service);
                    Logger.Info("Published {0} at {1}", Category, service.Instance.GetType().FullName, service.Address);
                }
                catch (Exception ex)
                {
                    Report(new WCFException(WCFError.PublishFailed, service.Address, ex));
                    service.Instance.UnInit();
                    services.Remove(service);
                }
            }

            return true;
        }

        public void Stop()
        {
            foreach (PublishedService service in services)
            {
                if (service.Host != null)
                {
                    try
                    {
                        service.Host.Close();
                    }
                    catch (Exception)
                    {
                        service.Host.Abort();
                    }
                }

                try
                {
                    service.Instance.UnInit();
                }
                catch (Exception ex)
                {
                    Report(ex);
                }
            }

            services.Clear();
            Logger.Info("Stop: the published services are closed", Category);
        }

        /// <summary>
        /// The plug-in lives as long as its host keeps it.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        private static Type LoadType(string typeName)
        {
            Type type = Type.GetType(typeName, false);
            if (type == null)
            {
                throw new WCFException(WCFError.TypeNotFound, typeName);
            }

            return type;
        }

        private void LoadAuthentication(XElement element)
        {
            if (element == null)
            {
                return;
            }

            string manager = (string)element.Attribute("Manager");
            if (!string.IsNullOrEmpty(manager))
            {
                authenticationManager = Activator.CreateInstance(LoadType(manager), (string)element.Attribute("ApplicationName") ?? string.Empty);
            }

            string authorization = (string)element.Attribute("Authorization");
            if (!string.IsNullOrEmpty(authorization))
            {
                authorizationPolicy = Activator.CreateInstance(LoadType(authorization)) as IAuthorizationPolicy;
                if (authorizationPolicy == null)
                {
                    throw new WCFException(WCFError.TypeNotSupported, authorization);
                }
            }
        }

        private PublishedService CreateService(XElement element, string configDir)
        {
            string assemblyName = (string)element.Attribute("Assembly");
            string typeName = (string)element.Attribute("Type");
            string contractName = (string)element.Attribute("Contract");
            string address = (string)element.Attribute("Address");

            Assembly assembly;
            try
            {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assemblyName ?? string.Empty);
                assembly = File.Exists(path) ? Assembly.LoadFrom(path) : Assembly.Load(Path.GetFileNameWithoutExtension(assemblyName));
            }
            catch (Exception ex)
            {
                throw new WCFException(WCFError.AssemblyNotFound, assemblyName, ex);
            }

            Type type = assembly.GetType(typeName ?? string.Empty, false);
            if (type == null)
            {
                throw new WCFException(WCFError.TypeNotFound, typeName + ", " + assemblyName);
            }

            Type contract = type.GetInterfaces().FirstOrDefault(i => i.FullName == contractName);
            if (!typeof(WCFServiceBase).IsAssignableFrom(type) || contract == null)
            {
                throw new WCFException(WCFError.TypeNotSupported, typeName + " as " + contractName);
            }

            if (string.IsNullOrEmpty(address))
            {
                throw new WCFException(WCFError.EndPointReferenceNotFound, typeName);
            }

            WCFServiceBase instance;
            bool initialized;
            try
            {
                instance = (WCFServiceBase)Activator.CreateInstance(type);
                initialized = instance.Init(configDir);
            }
            catch (Exception ex)
            {
                throw new WCFException(WCFError.InitFailed, typeName, ex);
            }

            if (!initialized)
            {
                throw new WCFException(WCFError.InitFailed, typeName);
            }

            return new PublishedService
            {
                Instance = instance,
                Contract = contract,
                Address = address,
                Binding = (string)element.Attribute("Binding"),
            };
        }

        private ServiceHost Publish(PublishedService service)
        {
            var serviceHost = new ServiceHost(service.Instance);
            try
            {
                // One instance serves every client, and calls (and callbacks made while a call
                // runs) go in parallel.
                var behavior = serviceHost.Description.Behaviors.Find<ServiceBehaviorAttribute>();
                behavior.InstanceContextMode = InstanceContextMode.Single;
                behavior.ConcurrencyMode = ConcurrencyMode.Multiple;

                // Mono's dispatcher holds no more channels at once than its default throttle (10), and a
                // client's next session then waits without end for the service's answer to its preamble;
                // every kept client channel (each subscriber's) is a session.
                serviceHost.Description.Behaviors.Add(new ServiceThrottlingBehavior { MaxConcurrentCalls = 1000, MaxConcurrentSessions = 1000, MaxConcurrentInstances = 1000 });

                ServiceEndpoint endpoint = serviceHost.AddServiceEndpoint(service.Contract, WCFBindings.Create(service.Binding), service.Address);
                if (MonoRuntime.IsRunning)
                {
                    MonoTaskOperations.Apply(endpoint);
                }

                if (authenticationManager != null || authorizationPolicy != null)
                {
                    endpoint.Behaviors.Add(new HeaderAuthenticationBehavior(authenticationManager, authorizationPolicy));
                }

                serviceHost.Open();
                return serviceHost;
            }
            catch (Exception)
            {
                serviceHost.Abort();
                throw;
            }
        }

        private void Report(Exception exception)
        {
            HostErrorReport.Report(host, Category, exception);
        }

        private class PublishedService
        {
            public WCFServiceBase Instance;

            public Type Contract;

            public string Address;

            public string Binding;

            public ServiceHost Host;
        }
    }
}
