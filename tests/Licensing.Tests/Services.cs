namespace Licensing.Tests
{
    using System;

    using global::Tests.Shared;

    /// <summary>
    /// The services published as the host publishes them: a settings folder with the services and
    /// the client settings files (with the host's authentication), each service (with its contract) on a free
    /// port of 127.0.0.1. Files a service needs
    /// in its settings folder are written by the caller before Start.
    /// </summary>
    internal sealed class Services : InProcessServices
    {
        public Services()
            : base("licensing-tests-")
        {
        }

        public void Start(params Tuple<Type, Type>[] services)
        {
            Publish(ServiceSettings.Authentication("LicensingTests"), services);
        }
    }
}
