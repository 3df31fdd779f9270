// ReSharper disable CheckNamespace
namespace LANDETRO.SEP.Core.Licensing
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// The texts the service keeps hidden: the files whose signature it checks, the signer's
    /// certificate details and a log line. Their hidden values are not part of this source, so each
    /// is unset, and reading one through <see cref="Crypto.DecryptStringAES"/> fails.
    /// </summary>
    internal static class SecureStrings
    {
        internal static readonly string FileLicensing;
        internal static readonly string FileLicensingBase;
        internal static readonly string FilePEU;
        internal static readonly string FileConfigurationService;
        internal static readonly string FileConfigurationServiceBase;
        internal static readonly string FileConfigurationServiceClient;
        internal static readonly string FileUnicornAccountsApiClient;
        internal static readonly string LogShutdownService;
        internal static readonly string CertSerialNumber;
        internal static readonly string CertIssuer;
        internal static readonly string CertSubject;
    }
}
