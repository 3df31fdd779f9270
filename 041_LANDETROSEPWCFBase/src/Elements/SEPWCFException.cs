/*
 * Builds WCF-layer exceptions whose message is an error name, whose localization ID is
 * "ERROR.WCF." plus that name, and whose event ID is the matching SEPWCFErrorType number. For
 * example, PasswordExpired gives "ERROR.WCF.PasswordExpired" and event ID 1003. The parameterless
 * and string-based constructors use Unknown's number, 1000.
 */
using System;
using LANDETRO.SEP.Base;

namespace LANDETRO.SEP.WCF.Base.Elements
{
    [Serializable]
    public class SEPWCFException : LANDETRO.Common.LocalizedException
    {
        protected string LocalizedPrefix
        {
            get
            {
                return "ERROR.WCF";
            }
        }

        public SEPWCFException()
            : base(Elements.SEPWCFErrorType.Unknown.ToString())
        {
            this.strLocalizedID = LocalizedPrefix + "." + SEPWCFErrorType.Unknown.ToString();
            this.iEventID = (int)SEPWCFErrorType.Unknown;
        }

        public SEPWCFException(Elements.SEPWCFErrorType error)
            : base(error.ToString())
        {
            this.strLocalizedID = LocalizedPrefix + "." + error.ToString();
            this.iEventID = (int)error;
        }

        public SEPWCFException(string error)
            : base(error.ToString())
        {
            // The string is not checked against the enum, so any text becomes a key while the
            // event ID stays 1000. A null string throws NullReferenceException at error.ToString()
            // before the base constructor runs.
            this.strLocalizedID = LocalizedPrefix + "." + error;
            this.iEventID = (int)SEPWCFErrorType.Unknown;
        }

        public SEPWCFException(Elements.SEPWCFErrorType error, Exception inner)
            : base(error.ToString(), inner)
        {
            this.strLocalizedID = LocalizedPrefix + "." + error.ToString();
            this.iEventID = (int)error;
        }

        /// <summary>
        /// Assigns neither strLocalizedID nor iEventID here; only the base constructor handles the
        /// stored data.
        /// </summary>
        protected SEPWCFException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {

        }

        public SEPWCFException(string error, Exception inner)
            : base(error.ToString(), inner)
        {
            this.strLocalizedID = LocalizedPrefix + "." + error;
            this.iEventID = (int)SEPWCFErrorType.Unknown;
        }

    }
}
