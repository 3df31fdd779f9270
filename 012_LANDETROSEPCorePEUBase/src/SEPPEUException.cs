#region usings

using System;
using LANDETRO.SEP.Core.Reporting.Base;
using System.Runtime.Serialization;

#endregion

namespace LANDETRO.SEP.Core.PEU.Base
{
    /// <summary>
    /// This class defines a SEP PEU specific exception.
    /// </summary>
    [Serializable]
    public class SEPPEUException : LANDETRO.Common.LocalizedException
    {
        /// <summary>
        /// Prefix before every localization id.
        /// </summary>
        protected string LocalizedPrefix { get { return "ERROR.PEU"; } }

        #region Constructors

        /// <summary>
        /// Unknown and string-based errors use event id 1000.
        /// </summary>
        public SEPPEUException()
            : base(SEPPEUErrorType.Unknown.ToString())
        {
            //Create localized id
            strLocalizedID = LocalizedPrefix + "."+ SEPPEUErrorType.Unknown.ToString();
            iEventID = (int)SEPPEUErrorType.Unknown;
        }

        public SEPPEUException(SEPPEUErrorType error)
            : base(error.ToString())
        {
            //Create localized id
            strLocalizedID = LocalizedPrefix + "." + error.ToString();
            // For enum errors, the enum's numeric value becomes the event id.
            iEventID = (int)error;
        }

        public SEPPEUException(string error)
            : base(error.ToString())
        {
            strLocalizedID = LocalizedPrefix + "." + error;
            iEventID = (int)SEPPEUErrorType.Unknown;
        }

        public SEPPEUException(SEPPEUErrorType error, Exception inner)
            : base(error.ToString(), inner)
        {
            //Create localized id
            strLocalizedID = LocalizedPrefix + "." + error.ToString();
            iEventID = (int)error;
        }

        public SEPPEUException(string error, Exception inner)
            : base(error.ToString(), inner)
        {
            strLocalizedID = LocalizedPrefix + "." + error;
            iEventID = (int)SEPPEUErrorType.Unknown;
        }

        /// <summary>
        /// Creates new SEPPEUException instance.
        /// </summary>
        /// <param name="info">Probagation info that will be received when this exception is serialized.</param>
        /// <param name="context">Provides information about the source or destination.</param>
        protected SEPPEUException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion
    }
}
