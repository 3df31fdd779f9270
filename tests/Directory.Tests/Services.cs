namespace Directory.Tests
{
    using System;
    using System.ServiceModel;
    using System.Linq;

    using global::Tests.Shared;

    /// <summary>
    /// The services published as the host publishes them: a settings folder with the services and
    /// the client settings files, each service on a free port of 127.0.0.1.
    /// </summary>
    internal sealed class Services : InProcessServices
    {
        public Services(params Type[] services)
            : this(false, services)
        {
        }

        /// <summary>
        /// With headerAuthentication the services are published as the host publishes them, behind
        /// the forms authentication manager and the authorization policy that read each request's
        /// identity headers.
        /// </summary>
        public Services(bool headerAuthentication, params Type[] services)
            : this(headerAuthentication, null, services)
        {
        }

        /// <summary>
        /// prepare writes what the services read from their settings folder at start.
        /// </summary>
        public Services(bool headerAuthentication, Action<string> prepare, params Type[] services)
            : base("directory-tests-")
        {
            prepare?.Invoke(Folder);
            Publish(headerAuthentication ? ServiceSettings.Authentication("SEP") : null, services.Select(service =>
            {
                // The service's own contract ("I" and its name) where it has several.
                Type[] contracts = service.GetInterfaces().Where(i => i.IsDefined(typeof(ServiceContractAttribute), false)).ToArray();
                return Tuple.Create(service, contracts.FirstOrDefault(i => i.Name == "I" + service.Name) ?? contracts.First());
            }));
        }
    }
}
