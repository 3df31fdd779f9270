
/*
 * Typed exception for endpoint security agent calls, adding an optional free-text description,
 * empty by default, to the error code and HResult passed to the base class.
 */
namespace AgentFramework
{
    public class EndPointSecurityAgentException : DerivedAgentException<EndPointSecurityErrorCode>
    {
        protected string errorDescription;

        public string ErrorDescription
        {
            get { return errorDescription; }
        }

        public EndPointSecurityAgentException(EndPointSecurityErrorCode errorCode, int hresult, string errorDescription = "")
            : base(errorCode, hresult)
        {
            this.errorDescription = errorDescription;
        }
    }
}
