#region Using Directives

using LANDETRO.Common;
using System;
using System.Globalization;
using System.Runtime.Serialization;

#endregion

namespace LANDETRO.SEP.Core.NotificationServices.Base
{
    /// <summary>
    /// Contains information about an exception that occurred in the SEP Notification Service
    /// </summary>
    [Serializable]
    public class SEPNotificationServiceException : LocalizedException
    {
        /// <summary>
        /// Combined with the error name to form the localization key, e.g. UnknownError gives
        /// "ERROR.GFISEPNOTIFICATIONSERVICE.UnknownError". Changing it changes every key looked up
        /// for this service.
        /// </summary>
        protected string LocalizedPrefix
        {
            get
            {
                return "ERROR.GFISEPNOTIFICATIONSERVICE";
            }
        }

        /// <summary>
        /// Initializes a new instance of the SEP Notification Service class.
        /// </summary>
        public SEPNotificationServiceException()
            : base(NotificationServiceErrorType.UnknownError.ToString())
        {
            // The message passed to the base is the enum name, and the localized ID uses the same
            // name, so message and key stay in step.
            strLocalizedID = String.Format(CultureInfo.InvariantCulture,
                                           "{0}.{1}",
                                           LocalizedPrefix,
                                           NotificationServiceErrorType.UnknownError.ToString());
            iEventID = (int)NotificationServiceErrorType.UnknownError;
        }

        /// <summary>
        /// Initializes a new instance of the SEP Notification Service class with a specified
        /// error type
        /// </summary>
        /// <param name="error">The specific error type</param>
        public SEPNotificationServiceException(NotificationServiceErrorType error) : base(error.ToString())
        {
            strLocalizedID = String.Format(CultureInfo.InvariantCulture,
                                           "{0}.{1}",
                                           LocalizedPrefix,
                                           error.ToString());
            // The event ID is the numeric enum value, e.g. MissingTenantId gives 1, so reordering
            // NotificationServiceErrorType changes the IDs that get reported.
            iEventID = (int)error;
        }

        /// <summary>
        /// Initializes a new instance of the SEP Notification Service class
        /// with a specified error.
        /// </summary>
        /// <param name="error">The error that caused the current exception.</param>
        public SEPNotificationServiceException(string error) : base(error)
        {
            // A free-text error still builds a localization key from the raw string, even when no
            // resource with that key may exist.
            strLocalizedID = String.Format(CultureInfo.InvariantCulture,
                                           "{0}.{1}",
                                           LocalizedPrefix,
                                           error);
            NotificationServiceErrorType errorEnum = NotificationServiceErrorType.UnknownError;
            // A string that matches an enum name such as "StoreError" gets that member's event ID.
            // Any other text falls back to 0, the same as UnknownError.
            iEventID = Enum.TryParse(error, out errorEnum) ? (int)errorEnum : 0;
        }

        /// <summary>
        /// Initializes a new instance of the SEP Notification Service class with a specified error
        /// type and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="error">The specific error type</param>
        /// <param name="inner">The exception that is the cause of the current exception, or a null reference if no inner exception is specified.</param>
        public SEPNotificationServiceException(NotificationServiceErrorType error, Exception inner) : base(error.ToString(), inner)
        {
            strLocalizedID = String.Format(CultureInfo.InvariantCulture,
                                           "{0}.{1}",
                                           LocalizedPrefix,
                                           error.ToString());
            iEventID = (int)error;
        }

        /// <summary>
        /// Initializes a new instance of the SEP Notification Service class
        /// with a specified error and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="error">The error that caused the current exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception, or a null reference if no inner exception is specified.</param>
        public SEPNotificationServiceException(string error, Exception inner)
            : base(error, inner)
        {
            strLocalizedID = String.Format(CultureInfo.InvariantCulture,
                                           "{0}.{1}",
                                           LocalizedPrefix,
                                           error);
            NotificationServiceErrorType errorEnum = NotificationServiceErrorType.UnknownError;
            // Same lookup as the string-only constructor, so the inner exception has no effect on
            // the event ID.
            iEventID = Enum.TryParse(error, out errorEnum) ? (int)errorEnum : 0;
        }

        /// <summary>
        /// Initializes a new instance of the SEP Notification Service class method with serialized data.
        /// </summary>
        /// <param name="info">The System.Runtime.Serialization.SerializationInfo that holds the serialized object data about the exception being thrown</param>
        /// <param name="context">The System.Runtime.Serialization.StreamingContext that contains contextual information about the source or destination.</param>
        protected SEPNotificationServiceException(SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
        }
    }
}
