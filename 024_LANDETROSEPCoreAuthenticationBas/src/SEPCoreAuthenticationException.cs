using System;

namespace LANDETRO.SEP.Core.Authentication.Base
{
    /// <summary>
    /// Represents a Core Authentication localized exception.
    /// </summary>
    [Serializable()]
    public class SEPCoreAuthenticationException : LANDETRO.Common.LocalizedException
    {
        /// <summary>
        /// Gets the localized ID prefix.
        /// </summary>
        /// <value>The localized ID prefix.</value>
        protected string LocalizedPrefix
        {
            // Every localized ID built by the constructors starts with this prefix followed by a
            // dot.
            get { return "ERROR.COREAUTHENTICATION"; }
        }

        /// <summary>
        /// Initializes a new instance of the SEPCoreAuthenticationException class.
        /// </summary>
        public SEPCoreAuthenticationException()
            : base(SEPCoreErrorType.Unknown.ToString())
        {
            // The localized ID is the prefix plus the enum name, e.g.
            // "ERROR.COREAUTHENTICATION.PasswordHistConflict", so renaming an enum member changes
            // the lookup key.
            strLocalizedID = LocalizedPrefix + "." + SEPCoreErrorType.Unknown.ToString();
            // The event ID is the enum's numeric value, here 1000.
            iEventID = (int)SEPCoreErrorType.Unknown;
        }

        /// <summary>
        /// Initializes a new instance of the SEPCoreAuthenticationException class.
        /// </summary>
        /// <param name="error">The error.</param>
        public SEPCoreAuthenticationException(SEPCoreErrorType error)
            : base(error.ToString())
        {
            strLocalizedID = LocalizedPrefix + "." + error.ToString();
            iEventID = (int)error;
        }

        /// <summary>
        /// Initializes a new instance of the SEPCoreAuthenticationException class.
        /// </summary>
        /// <param name="error">The error.</param>
        public SEPCoreAuthenticationException(string error)
            : base(error.ToString())
        {
            // The raw string becomes the key suffix as given; a null error throws on
            // error.ToString() in the base call before this line runs.
            strLocalizedID = LocalizedPrefix + "." + error;
            // A free-text error has no numeric code, so the event ID falls back to Unknown (1000).
            iEventID = (int)SEPCoreErrorType.Unknown;
        }

        /// <summary>
        /// Initializes a new instance of the SEPCoreAuthenticationException class.
        /// </summary>
        /// <param name="error">The error.</param>
        /// <param name="inner">The inner.</param>
        public SEPCoreAuthenticationException(SEPCoreErrorType error, Exception inner)
            : base(error.ToString(), inner)
        {
            strLocalizedID = LocalizedPrefix + "." + error.ToString();
            iEventID = (int)error;
        }

        /// <summary>
        /// Initializes a new instance of the SEPCoreAuthenticationException class.
        /// </summary>
        /// <param name="error">The error.</param>
        /// <param name="inner">The inner.</param>
        public SEPCoreAuthenticationException(string error, Exception inner)
            : base(error.ToString(), inner)
        {
            // Same as the string-only constructor: the key uses the text, the event ID is always
            // 1000.
            strLocalizedID = LocalizedPrefix + "." + error;
            iEventID = (int)SEPCoreErrorType.Unknown;
        }
    }
}
