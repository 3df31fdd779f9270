/*
 * Builds exceptions whose localization key is LocalizedPrefix joined by a dot to an error name,
 * and whose event ID is a numeric error code. Constructors taking the enum use its name and value;
 * those taking a string use the text as the key suffix and UnknownError's number as the event ID.
 * The protected constructor restores state through the base serialization constructor only.
 */
using System;
using System.Runtime.Serialization;
using LANDETRO.Common;

namespace LANDETRO.SEP.Core.ConfigurationService.Base
{
    [Serializable()]
    public class SEPConfigurationException : LocalizedException
    {
        protected string LocalizedPrefix { get { return "ERROR.GFISEPCS"; } }

        /// <summary>
        /// Unknown SEPConfiguration Exception
        /// </summary>
        public SEPConfigurationException()
            : base(SEPConfigurationErrorType.UnknownError.ToString())
        {
            this.strLocalizedID = string.Format("{0}.{1}", LocalizedPrefix,
                  SEPConfigurationErrorType.UnknownError.ToString());
            this.iEventID = (int)SEPConfigurationErrorType.UnknownError;
        }

        /// <summary>
        /// For example, an enum value named X gives strLocalizedID LocalizedPrefix + ".X" and
        /// iEventID equal to (int)X.
        /// </summary>
        public SEPConfigurationException(SEPConfigurationErrorType error)
            : base(error.ToString())
        {
            this.strLocalizedID = string.Format("{0}.{1}", LocalizedPrefix,
                error.ToString());
            this.iEventID = (int)error;
        }

        /// <summary>
        /// Undefined SEPConfiguration Exception
        /// </summary>
        public SEPConfigurationException(string error)
            : base(error.ToString())
        {
            // Calling ToString on a string returns the same text, so message and key suffix are
            // the raw argument.
            this.strLocalizedID = string.Format("{0}.{1}", LocalizedPrefix,
                  error);
            this.iEventID = (int)SEPConfigurationErrorType.UnknownError;
        }

        public SEPConfigurationException(SEPConfigurationErrorType error, Exception inner)
            : base(error.ToString(),inner)
        {
            this.strLocalizedID = string.Format("{0}.{1}", LocalizedPrefix,
                error.ToString());
            this.iEventID = (int)error;
        }

        protected SEPConfigurationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public SEPConfigurationException(string error, Exception inner)
            : base(error.ToString(), inner)
        {
            this.strLocalizedID = string.Format("{0}.{1}", LocalizedPrefix, error);
            this.iEventID = (int)SEPConfigurationErrorType.UnknownError;
        }
    }
}
