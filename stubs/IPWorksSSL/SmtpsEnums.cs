// Stands in for the enumerations of the Smtps component of the commercial nsoftware.IPWorksSSL library.
namespace nsoftware.IPWorksSSL
{
    /// <summary>
    /// The SASL mechanism used when a user is set.
    /// </summary>
    public enum SmtpsAuthMechanisms
    {
        amLogin,

        /// <summary>
        /// User and password; no authentication is made while no user is set.
        /// </summary>
        amUserPassword
    }

    public enum SmtpsSSLStartModes
    {
        /// <summary>
        /// Plain connection, no TLS.
        /// </summary>
        sslNone,

        /// <summary>
        /// Plain connection upgraded with STARTTLS; the server must offer it.
        /// </summary>
        sslStartTLS
    }
}
