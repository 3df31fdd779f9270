/*
 * Exceptions that carry a localization key and an event-log id alongside the usual message. Both
 * fields survive serialization: GetObjectData stores them under their field names, and the
 * serialization constructor reads them back under the same names.
 */
namespace LANDETRO.Common
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Base of the product's exceptions: carries a localization key ("PREFIX.ErrorName") and the
    /// event-log id of the error.
    /// </summary>
    [Serializable]
    public class LocalizedException : Exception
    {
        /// <summary>
        /// The localization key. The public constructors leave it null, so GetLocalizedMessage
        /// returns Message until a derived class sets it.
        /// </summary>
        protected string strLocalizedID;

        /// <summary>
        /// The event-log id, which stays 0 unless a derived class sets it.
        /// </summary>
        protected int iEventID;

        public LocalizedException(string message)
            : base(message)
        {
        }

        public LocalizedException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected LocalizedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // These names must match the ones written in GetObjectData, or deserialization throws.
            strLocalizedID = info.GetString("strLocalizedID");
            iEventID = info.GetInt32("iEventID");
        }

        protected virtual string LocalizedPrefix
        {
            get { return "ERROR"; }
        }

        public virtual int GetMessageEventLogID()
        {
            return iEventID;
        }

        public virtual string GetLocalizedMessage()
        {
            // With no key set, the plain Message comes back; with a key set, the key itself is
            // returned for the caller to look up.
            return string.IsNullOrEmpty(strLocalizedID) ? Message : strLocalizedID;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("strLocalizedID", strLocalizedID);
            info.AddValue("iEventID", iEventID);
        }
    }
}
