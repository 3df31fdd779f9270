/*
 * Exception for the email creator that builds its localized id from a fixed prefix and an error
 * name. Enum constructors also set the event id to the enum's numeric value. String constructors
 * use the string as the name and set the event id to 0.
 */
using System;
using LANDETRO.Common.Utilities;

namespace LANDETRO.Common.EmailCreator
{
    [Serializable]
    public class EmailCreatorException : LocalizedException
    {
        /// <summary>
        /// Prefix shared by every localized id this exception builds.
        /// </summary>
        protected string LocalizedPrefix
        {
            get { return "ERROR.NOTIFICATIONSERVICES"; }
        }

        public EmailCreatorException()
            : base(EmailError.Unknown.ToString())
        {
            // For example, EmailError.EmptyTenantId gives the id
            // "ERROR.NOTIFICATIONSERVICES.EmptyTenantId".
            this.strLocalizedID = this.LocalizedPrefix + "." + EmailError.Unknown.ToString();
            this.iEventID = (int)EmailError.Unknown;
        }

        public EmailCreatorException(EmailError error)
            : base(error.ToString())
        {
            this.strLocalizedID = this.LocalizedPrefix + "." + error.ToString();
            this.iEventID = (int)error;
        }

        public EmailCreatorException(EmailError error, Exception inner)
            : base(error.ToString(), inner)
        {
            this.strLocalizedID = this.LocalizedPrefix + "." + error.ToString();
            this.iEventID = (int)error;
        }

        /// <summary>
        /// A free-form name goes into the localized id unchanged, with event id 0.
        /// </summary>
        public EmailCreatorException(String error)
            : base(error.ToString())
        {
            this.strLocalizedID = this.LocalizedPrefix + "." + error;
            this.iEventID = 0;
        }

        public EmailCreatorException(string error, Exception inner)
            : base(error.ToString(), inner)
        {
            this.strLocalizedID = this.LocalizedPrefix + "." + error;
            this.iEventID = 0;
        }

        /// <summary>
        /// Serialization constructor. The localized id and event id come back through the base
        /// class.
        /// </summary>
        protected EmailCreatorException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
