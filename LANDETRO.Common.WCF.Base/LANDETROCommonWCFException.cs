namespace LANDETRO.Common.WCF.Base
{
    using System;
    using System.Runtime.Serialization;

    using LANDETRO.Common;

    /// <summary>
    /// Fault detail of the common WCF layer, declared by service contracts as a fault they may return.
    /// </summary>
    [Serializable]
    public class LANDETROCommonWCFException : LocalizedException
    {
        public LANDETROCommonWCFException(string message)
            : base(message)
        {
        }

        protected LANDETROCommonWCFException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
