using System;
using System.Linq;

namespace AgentFramework
{
    #region Common return codes for GeneralError and GeneralSuccessCodes

    /// <summary>
    /// Component enums repeat these values (1, 2, 3, 5), so a shared meaning keeps the same number
    /// across components.
    /// </summary>
    public enum GeneralErrorCode
    {
        UnknownError = 0x00000001,
        AlreadyStarted = 0x00000002,
        Aborted = 0x00000003,
        AccessDenied = 0x00000005
    }

    /// <summary>
    /// Zero is success here, matching HResult.S_OK.
    /// </summary>
    public enum GeneralSuccessCode
    {
         Success = 0x00000000
    }

    #endregion common return codes


    #region Exception base class. All other AgentException types derive from this one

    /// <summary>
    /// <para> This is the <c>AgentException</c>, which is the base class for all of our other exception classes. The sole reason to
    /// have an AgentException exception is so that we can write cleaner code while handling the "catch" statements in code.
    /// </para>
    /// </summary>
    /// <remarks> You may create instances of this class, but you never have to, and it's probably best if you don't.</remarks>
    public class AgentException : Exception
    {
        /// <summary>
        /// <c>ErrorCode</c> Represents the exception type. The actual meaning of ErrorCode is context specific.
        /// For instance, in <c>AgentException</c> ErrorCode represents error codes supported by the ControllerService.
        /// </summary>
        protected int errorCode;

        /// <summary>
        /// <c>ErrorCode</c> Represents the exception type. The actual meaning of ErrorCode is context specific.
        /// For instance, in <c>AgentException</c> ErrorCode represents error codes supported by the ControllerService.
        /// </summary>
        public virtual int ErrorCode
        {
            get
            {
                return this.errorCode;
            }
            protected set
            {
                this.errorCode = value;
            }
        }

        /// <summary>
        /// <c>AgentException</c> is an exception thrown from Source*.cs code
        /// </summary>
        /// <param name="errorCode"><c>AgentErrorCode</c> enumeration values</param>
        /// <param name="hresult">windows HRESULT "value"</param>
        public AgentException(int errorCode, int hresult)
        {
            // The protected setter lets derived types change the code after construction; Message
            // reads the field, not this property.
            this.ErrorCode = errorCode;

            // In C#, this sets the value of the protected Exception.HResult property.
            this.HResult = hresult;
        }

        /// <summary>
        /// <c>SystemErrorMessage</c> Translates <c>HResult</c> to a localized description of the error that has occurred.
        /// </summary>
        public string SystemErrorMessage
        {
            get
            {
                // Win32Exception looks up the system description for the HResult value, for
                // example "Access is denied." for code 5.
                return new System.ComponentModel.Win32Exception(this.HResult).Message;
            }
        }

        /// <summary>
        /// <c>Message</c> returned when a <c>AgentException</c> is thrown. We display consumable
        /// messages (for example when throwing from powershell) that we derive from the <c>ErrorCode</c> and from
        /// the translation of <c>HResult</c> into an actual message such as "Access denied".
        /// </summary>
        public override string Message
        {
            get
            {
                // Uses the raw field, so the code prints as a number, for example "5: Access is
                // denied.".
                return string.Format("{0}: {1}", this.errorCode, this.SystemErrorMessage);
            }
        }

        /// <summary>
        /// Used to ensure that internal error handling code does not continue on based on success if we have an exception.
        /// </summary>
        /// <param name="e"></param>
        /// <returns><c>Convert.ToInt32(HResult.E_FAIL)</c> if exception was success</returns>
        public static int HResultFromException(Exception e)
        {
            // An exception reporting S_OK would read as success to callers testing the result, so
            // it is mapped to E_FAIL; any other HResult passes through unchanged.
            if (e.HResult == Convert.ToInt32(AgentFramework.HResult.S_OK))
                return Convert.ToInt32(AgentFramework.HResult.E_FAIL);

            return (e.HResult);
        }
    }
    #endregion exception base

} // AgentFramework
