using LANDETRO.Common;
using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.PostInstall.Base
{
    /// <summary>
    /// Values start at 4000 and each is used directly as the event ID of the exception below, so
    /// new members need distinct numbers.
    /// </summary>
    [Serializable]
    public enum PostInstallError
    {
        Unknown = 4000,
        CheckInternetConnectionFail = 4001,
    }

    /// <summary>
    /// Exception thrown after an unexpected failure in the post installation service
    /// </summary>
    [Serializable]
    public class SEPPostInstallException : LocalizedException
    {
        /// <summary>
        /// Localization prefix
        /// </summary>
        protected string LocalizedPrefix
        {
            // Every localized ID is this prefix, a dot and the error name, for example
            // "ERROR.POSTINSTALL.Unknown".
            get { return "ERROR.POSTINSTALL"; }
        }

        /// <summary>
        /// Initialized a new empty Exception
        /// </summary>
        public SEPPostInstallException()
            : base(PostInstallError.Unknown.ToString())
        {
            // The parameterless form always reports Unknown, with event ID 4000.
            strLocalizedID = LocalizedPrefix + "." + PostInstallError.Unknown.ToString();
            iEventID = (int)PostInstallError.Unknown;
        }

        /// <summary>
        /// Initialized a new Exception
        /// </summary>
        public SEPPostInstallException(PostInstallError error)
            : base(error.ToString())
        {
            // The localization key comes from the enum member's name, so renaming a member changes
            // the key that must exist in the resources.
            strLocalizedID = LocalizedPrefix + "." + error.ToString();
            iEventID = (int)error;
        }

        /// <summary>
        /// Initialized a new Exception
        /// </summary>
        public SEPPostInstallException(string error)
            : base(error.ToString())
        {
            // A free-text error becomes part of the localization key as given, while the event ID
            // stays at Unknown, 4000.
            strLocalizedID = LocalizedPrefix + "." + error;
            iEventID = (int)PostInstallError.Unknown;
        }

        /// <summary>
        /// Initialized a new Exception
        /// </summary>
        public SEPPostInstallException(PostInstallError error, Exception inner)
            : base(error.ToString(), inner)
        {
            // Same key and event ID as the single-argument enum form, keeping the inner exception
            // as the cause.
            strLocalizedID = LocalizedPrefix + "." + error.ToString();
            iEventID = (int)error;
        }

        /// <summary>
        /// Initialized a new Exception
        /// </summary>
        public SEPPostInstallException(string error, Exception inner)
            : base(error.ToString(), inner)
        {
            // Same as the string form, with the inner exception kept as the cause.
            strLocalizedID = LocalizedPrefix + "." + error;
            iEventID = (int)PostInstallError.Unknown;
        }

        /// <summary>
        /// Initialized a new Exception
        /// </summary>
        protected SEPPostInstallException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
