namespace LANDETRO.Common.WCF.Base
{
    using System;
    using System.Runtime.Serialization;

    using LANDETRO.Common;

    /// <summary>
    /// Error of the WCF base, localized as "ERROR.WCF.&lt;error&gt;" with the error's number as event id.
    /// Serializable, so it also travels as the detail of a fault.
    /// </summary>
    [Serializable]
    public class WCFException : LocalizedException
    {
        public WCFException(WCFError error)
            : base(error.ToString())
        {
            strLocalizedID = LocalizedPrefix + "." + error;
            iEventID = (int)error;
        }

        public WCFException(WCFError error, string detail)
            : base(error + ": " + detail)
        {
            strLocalizedID = LocalizedPrefix + "." + error;
            iEventID = (int)error;
        }

        public WCFException(WCFError error, string detail, Exception inner)
            : base(error + ": " + detail, inner)
        {
            strLocalizedID = LocalizedPrefix + "." + error;
            iEventID = (int)error;
        }

        protected WCFException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override string LocalizedPrefix
        {
            get { return "ERROR.WCF"; }
        }
    }
}
