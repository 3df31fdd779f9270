/*
 * Holds plain, unvalidated settings for the queue sender: server, port, SSL and login, the pickup,
 * queue and retry folder paths, and two polling intervals in seconds. The host, the port range 0
 * to 65535 and, when UseAuthentication is set, the user and password are checked only when the
 * settings are applied.
 */
using System.Runtime.CompilerServices;

namespace LANDETRO.Common.SMTP
{
    public class SMTPSettings
    {
        public bool IsSmtpTransmissionEnabled { get; set; }

        public string SmtpHostName { get; set; }

        public int SmtpPort { get; set; }

        public bool IsSslEnabled { get; set; }

        public string SmtpUserName { get; set; }

        public string SmtpPassword { get; set; }

        public bool UseAuthentication { get; set; }

        public string OriginatorEmail { get; set; }

        public string ReplyToEmail { get; set; }

        public string EmailTransmissionPickupPath { get; set; }

        public string EmailTransmissionQueuePath { get; set; }

        public string EmailRetryPickUpPath { get; set; }

        public int EmailTransmissionFrequencyInSeconds { get; set; }

        public int EmailRetransmissionFrequencyInSeconds { get; set; }

    }
}
