// Stands in for the exception type of the Smtps component of the commercial nsoftware.IPWorksSSL library.
namespace nsoftware.IPWorksSSL
{
    using System;

    [Serializable]
    public class IPWorksSSLSmtpsException : Exception
    {
        public IPWorksSSLSmtpsException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
