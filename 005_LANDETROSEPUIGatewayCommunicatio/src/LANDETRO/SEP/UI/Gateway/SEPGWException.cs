/*
 * Turns a WCF fault from a backend service into a gateway exception that carries a UI error code
 * and the fault's message. For SEPPEUException faults, the constructor compares the fault detail's
 * Message with five SEPPEUErrorType names in turn and maps the first match to a SEPUIError,
 * falling back to Unknown. Reporting-service faults always get Unknown.
 */
using System;
using System.ServiceModel;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.Reporting.Base;

namespace LANDETRO.SEP.UI.Gateway
{
    public class SEPGWException : Exception
    {
        #region Public members

        public string BackendErrorMsg;
        public SEPUIError ErrorCode;

        #endregion

        #region Constructors
        /// <summary>
        /// The base Exception is built with its parameterless constructor, so the backend text is
        /// kept in BackendErrorMsg, not in Message.
        /// </summary>
        public SEPGWException(FaultException<SEPPEUException> peuExc)
        {
            if (this.IsFuatlTypeOf(peuExc, SEPPEUErrorType.JobAlreadyExists))
            {
                ErrorCode = SEPUIError.JobAlreadyExists;
            }
            else if (this.IsFuatlTypeOf(peuExc, SEPPEUErrorType.JobValidityCheckFailed))
            {
                ErrorCode = SEPUIError.JobValidityCheckFailed;
            }
            else if(this.IsFuatlTypeOf(peuExc, SEPPEUErrorType.DataNotFound))
            {
                ErrorCode = SEPUIError.DataNotFound;
            }
            else if (this.IsFuatlTypeOf(peuExc, SEPPEUErrorType.LicenseRestrictionError))
            {
                // A license restriction reaches the UI as Unauthorized, not under a code of its
                // own.
                ErrorCode = SEPUIError.Unauthorized;
            }
            else if (this.IsFuatlTypeOf(peuExc, SEPPEUErrorType.JobNotFound))
            {
                ErrorCode = SEPUIError.JobNotFound;
            }
            else
            {
                ErrorCode = SEPUIError.Unknown;
            }
            BackendErrorMsg = peuExc.Message;
        }

        public SEPGWException(FaultException<SEPReportingServiceException> peuExc)
        {
            ErrorCode = SEPUIError.Unknown;
            BackendErrorMsg = peuExc.Message;
        }
        #endregion

        #region Private methods

        private bool IsFuatlTypeOf(FaultException<SEPPEUException> peuExc, SEPPEUErrorType sepError)
        {
            // This is an exact, case-sensitive match of Detail.Message against the enum member's
            // name; for example, "JobNotFound" matches SEPPEUErrorType.JobNotFound, but
            // "jobnotfound" does not.
            return peuExc.Detail.Message.Equals(sepError.ToString());
        }

        #endregion
    }
}
