/*
 * Wraps one SEPWCFErrorType as a serializable data-contract error, and FailureReason returns that
 * member's name, so SEPError(SEPWCFErrorType.NotFound).FailureReason is "NotFound".
 */
using LANDETRO.Common.WCF.Base;
using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.WCF.Base.Elements
{
    [Serializable]
    [DataContract]
    public class SEPError : IError
    {
        private SEPWCFErrorType sepErrorType;
        /// <summary>
        /// EmitDefaultValue false leaves the value 0, which names no member here, out of the
        /// serialized data.
        /// </summary>
        [DataMember(EmitDefaultValue=false)]
        public SEPWCFErrorType SEPErrorType
        {
            get { return sepErrorType; }
            set { sepErrorType = value; }
        }

        public SEPError(SEPWCFErrorType sepErrorType)
        {
            this.sepErrorType = sepErrorType;
        }

        #region IError Members


        public string FailureReason
        {
            get { return sepErrorType.ToString(); }
        }
        #endregion
    }
}
