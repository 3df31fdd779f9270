/*
 * Defines WCF error codes 6101 to 6112 and an exception that carries them to the shared localized
 * exception base. Each constructor passes a message to the base, then sets the localized ID to
 * "ERROR.WCF." plus the error name or given string. It sets the event ID to the enum value, or to
 * 6101 (Unknown) when only a string is given. IDs are built from enum member names, so renaming a
 * member changes its localized ID.
 */
using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.DirectoryManagement.Base.Data
{
    public enum WCFError
    {
        Empty = 0,
        Unknown = 6101,
        InitRetriesFailed = 6102,
        SettingsLoadFailed = 6103,
        AssemblyNotFound = 6104,
        TypeNotFound = 6105,
        TypeNotSupported = 6106,
        InitFailed = 6107,
        PublishFailed = 6108,
        EndPointReferenceNotFound = 6109,
        WCFClientSettingsFileNotFound = 6110,
        PrincipalIdentityNotSet = 6111,
        PrincipalCouldNotBeSet = 6112,
    }

    [Serializable]
    public class WCFException : LANDETRO.Common.LocalizedException
    {
        /// <summary>
        /// Not virtual, so a subclass declaring its own LocalizedPrefix only hides it and these
        /// constructors still use ERROR.WCF.
        /// </summary>
        protected string LocalizedPrefix
        {
            get
            {
                return "ERROR.WCF";
            }
        }

        public WCFException()
            : base(WCFError.Unknown.ToString())
        {
            this.strLocalizedID = this.LocalizedPrefix + "." + WCFError.Unknown;
            this.iEventID = (int)WCFError.Unknown;
        }

        public WCFException(WCFError error)
            : base(error.ToString())
        {
            // For example, InitFailed gives ID ERROR.WCF.InitFailed and event ID 6107.
            this.strLocalizedID = this.LocalizedPrefix + "." + error.ToString();
            this.iEventID = (int)error;
        }

        public WCFException(string error)
            : base(error.ToString())
        {
            this.strLocalizedID = this.LocalizedPrefix + "." + error;
            this.iEventID = (int)WCFError.Unknown;
        }

        public WCFException(string error, Exception inner)
            : base(error.ToString(), inner)
        {
            this.strLocalizedID = this.LocalizedPrefix + "." + error;
            this.iEventID = (int)WCFError.Unknown;
        }

        public WCFException(WCFError error, Exception inner)
            : base(error.ToString(), inner)
        {
            this.strLocalizedID = this.LocalizedPrefix + "." + error.ToString();
            this.iEventID = (int)error;
        }

        public WCFException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
