/*
 * Builds an accounts API client configuration by handing the service URL, authorization endpoint
 * and request timeout to the base constructor, then recording a certificate subject.
 */
using System.Security.Cryptography.X509Certificates;
using Unicorn.AccountsApi.Client;
using Unicorn.AccountsApi.Client.Helpers;
using Unicorn.AccountsApi.Client.LicensingService.Model;

// ReSharper disable CheckNamespace
namespace LANDETRO.SEP.Core.Licensing
// ReSharper restore CheckNamespace
{
    internal class UnicornConfig : ConfigurationBase
    {
        internal UnicornConfig(string serviceBaseUrl, string authorizationEndpoint,
            string certificateSubject, int requestTimeout)
            : base(serviceBaseUrl, authorizationEndpoint, requestTimeout)
        {
            // The certificate subject is the only setting this class adds to what the base
            // constructor receives.
            CertificateSubject = certificateSubject;
        }
    }
}
