/*
 * An exception for directory management failures, built on the shared localized exception base the
 * same way as WCFException. Each constructor passes a message to the base and sets the localized
 * ID to "ERROR.DIRECTORYMGMT." followed by the error name or given string. The event ID is set to
 * the enum value, or to 1000 (Unknown) for string-only constructors.
 */
using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.DirectoryManagement.Base
{
    [Serializable]
    public class DirectoryManagementException : LANDETRO.Common.LocalizedException
    {
        protected string LocalizedPrefix
        {
            get
            {
                return "ERROR.DIRECTORYMGMT";
            }
        }

        public DirectoryManagementException()
            : base(DirectoryManagementError.Unknown.ToString())
        {
            this.strLocalizedID = this.LocalizedPrefix + "." + DirectoryManagementError.Unknown;
            this.iEventID = (int)DirectoryManagementError.Unknown;
        }

        /// <summary>
        /// For example, PasswordExpired gives ID ERROR.DIRECTORYMGMT.PasswordExpired and event ID
        /// 1003.
        /// </summary>
        public DirectoryManagementException(DirectoryManagementError error)
            : base(error.ToString())
        {
            this.strLocalizedID = this.LocalizedPrefix + "." + error.ToString();
            this.iEventID = (int)error;
        }

        public DirectoryManagementException(string error)
            : base(error.ToString())
        {
            this.strLocalizedID = this.LocalizedPrefix + "." + error;
            this.iEventID = (int)DirectoryManagementError.Unknown;
        }

        public DirectoryManagementException(DirectoryManagementError error, Exception inner)
            : base(error.ToString(), inner)
        {
            this.strLocalizedID = this.LocalizedPrefix + "." + error.ToString();
            this.iEventID = (int)error;
        }

        /// <summary>
        /// Protected, unlike WCFException's serialization constructor, so only subclasses or
        /// serialization through reflection can call it.
        /// </summary>
        protected DirectoryManagementException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public DirectoryManagementException(string error, Exception inner)
            : base(error.ToString(), inner)
        {
            this.strLocalizedID = this.LocalizedPrefix + "." + error;
            this.iEventID = (int)DirectoryManagementError.Unknown;
        }
    }
}
