using System;
using LANDETRO.Common;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base
{
    /// <summary>
    /// Provides SEP Store Exceptions
    /// </summary>
    [Serializable()]
    public class SEPStoreException : LocalizedException
    {
        /// <summary>
        /// SEP Store Localized Prefix
        /// </summary>
        protected string LocalizedPrefix { get { return "ERROR.GFISEPSTORE"; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="SEPStoreException"/> class.
        /// </summary>
        public SEPStoreException()
            : base(SEPStoreErrorType.Unknown.ToString())
        {
            // The localized id has the form prefix.name, for example ERROR.GFISEPSTORE.Unknown.
            strLocalizedID = LocalizedPrefix + "." + SEPStoreErrorType.Unknown.ToString();
            iEventID = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SEPStoreException"/> class.
        /// </summary>
        public SEPStoreException(SEPStoreErrorType error)
            : base(error.ToString())
        {
            strLocalizedID = LocalizedPrefix + "." + error.ToString();
            // The event id is the enum's numeric value, so renumbering SEPStoreErrorType changes
            // the logged event ids.
            iEventID = (int)error;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SEPStoreException"/> class.
        /// </summary>
        /// <param name="error">The error.</param>
        public SEPStoreException(string error)
            : base(error.ToString())
        {
            // A free-text error becomes part of the localized id as is, and the event id is always
            // zero.
            strLocalizedID = LocalizedPrefix + "." + error;
            iEventID = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SEPStoreException"/> class.
        /// </summary>
        /// <param name="error">The error type.</param>
        /// <param name="inner">The inner.</param>
        public SEPStoreException(SEPStoreErrorType error, Exception inner)
            : base(error.ToString(), inner)
        {
            // Same mapping as the enum constructor, with the inner exception kept for the cause.
            strLocalizedID = LocalizedPrefix + "." + error.ToString();
            iEventID = (int)error;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SEPStoreException"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected SEPStoreException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SEPStoreException"/> class.
        /// </summary>
        /// <param name="error">The error.</param>
        /// <param name="inner">The inner.</param>
        public SEPStoreException(string error, Exception inner)
            : base(error.ToString(), inner)
        {
            // Calling ToString on a string returns the same text, so the message and the id suffix
            // both match the error passed in.
            strLocalizedID = LocalizedPrefix + "." + error;
            iEventID = 0;
        }
    }
}
