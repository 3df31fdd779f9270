/*
 * Defines numeric SMTP error codes and an exception that turns each failure into a localized
 * message ID and an event ID. Every public constructor passes the code name or raw string to the
 * base as the message. It sets the ID to "ERROR.SMTP." followed by that text, and sets the event
 * ID to the code's number. The two string constructors always use Unknown's number.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;

namespace LANDETRO.Common.SMTP
{
    [Serializable()]
    public enum SmtpError
    {
        Empty = 0,
        /// <summary>
        /// Unknown is 6701 and each later member counts up by one, so HostNameEmpty is 6702,
        /// ConnectFailed is 6706 and General is 6711. Reordering or inserting members shifts these
        /// event IDs.
        /// </summary>
        Unknown = 6701, HostNameEmpty, HostPortOutOfRange, SmtpUserEmpty, SmtpPasswordEmpty, ConnectFailed,
        TestEmailNobody, NullCallback, MissingTestMailRecipients, NullMessage, General
    }

    [Serializable()]
    public class SMTPException : LANDETRO.Common.LocalizedException
    {
        /// <summary>
        /// Localized error prefix
        /// </summary>
        protected string LocalizedPrefix
        {
            get
            {
                return "ERROR.SMTP";
            }
        }

        /// <summary>
        /// ctor
        /// </summary>
        public SMTPException()
            : base(SmtpError.Unknown.ToString())
        {
            this.strLocalizedID = LocalizedPrefix + "." + SmtpError.Unknown.ToString();
            this.iEventID = (int)SmtpError.Unknown;
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="error">Error code</param>
        public SMTPException(SmtpError error)
            : base(error.ToString())
        {
            this.strLocalizedID = LocalizedPrefix + "." + error.ToString();
            this.iEventID = (int)error;
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="error">Error code</param>
        public SMTPException(SmtpError error, Exception inner)
            : base(error.ToString(), inner)
        {
            this.strLocalizedID = LocalizedPrefix + "." + error.ToString();
            this.iEventID = (int)error;
        }

        public SMTPException(string error)
            : base(error)
        {
            // The string is appended as given, so "Timeout" yields "ERROR.SMTP.Timeout", while the
            // event ID stays 6701 for any string.
            this.strLocalizedID = LocalizedPrefix + "." + error;
            this.iEventID = (int)SmtpError.Unknown;
        }

        public SMTPException(string error, Exception inner)
            : base(error, inner)
        {
            this.strLocalizedID = LocalizedPrefix + "." + error;
            this.iEventID = (int)SmtpError.Unknown;
        }

        /// <summary>
        /// Special Exception constructor used when deserialize object
        /// </summary>
        protected SMTPException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
