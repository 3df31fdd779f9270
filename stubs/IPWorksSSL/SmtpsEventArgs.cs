// Stands in for the event argument classes of the Smtps component of the commercial
// nsoftware.IPWorksSSL library.
namespace nsoftware.IPWorksSSL
{
    using System;

    public class SmtpsErrorEventArgs : EventArgs
    {
        public SmtpsErrorEventArgs(int errorCode, string description)
        {
            ErrorCode = errorCode;
            Description = description;
        }

        /// <summary>
        /// The SMTP reply code where the server refused a command, else 0.
        /// </summary>
        public int ErrorCode { get; private set; }

        public string Description { get; private set; }
    }

    /// <summary>
    /// Raised when a message has been handed to the server.
    /// </summary>
    public class SmtpsEndTransferEventArgs : EventArgs
    {
    }

    public class SmtpsSSLServerAuthenticationEventArgs : EventArgs
    {
        public SmtpsSSLServerAuthenticationEventArgs(bool accept, string status)
        {
            Accept = accept;
            Status = status;
        }

        /// <summary>
        /// Whether the server certificate is accepted: true when it passed validation; a handler may
        /// change it.
        /// </summary>
        public bool Accept { get; set; }

        /// <summary>
        /// The validation errors of the certificate, "None" when there are none.
        /// </summary>
        public string Status { get; private set; }
    }
}
