// Stands in for the settings base class of the maker's accounts and licensing web-service client.
namespace Unicorn.AccountsApi.Client.LicensingService.Model
{
    using Unicorn.AccountsApi.Client.Helpers;

    /// <summary>
    /// The service address, its sign-in endpoint, the request timeout (ms), the client certificate's
    /// subject and the proxy settings.
    /// </summary>
    public class ConfigurationBase : IConfiguration
    {
        public ConfigurationBase(string serviceBaseUrl, string authorizationEndpoint, int requestTimeout)
        {
            ServiceBaseUrl = serviceBaseUrl;
            AuthorizationEndpoint = authorizationEndpoint;
            RequestTimeout = requestTimeout;
        }

        public string ServiceBaseUrl { get; private set; }

        public string AuthorizationEndpoint { get; private set; }

        public int RequestTimeout { get; private set; }

        public string CertificateSubject { get; set; }

        public bool UseProxy { get; set; }

        public bool ProxyRequiresAuth { get; set; }

        public string ProxyServerAddress { get; set; }

        public int ProxyServerPort { get; set; }

        public string ProxyUserName { get; set; }

        public string ProxyPassword { get; set; }
    }
}
