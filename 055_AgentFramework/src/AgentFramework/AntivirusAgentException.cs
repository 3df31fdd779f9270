/*
 * Exception for antivirus agent failures: the base class holds the AntivirusErrorCode and HRESULT,
 * and an optional description (empty when not given) is exposed read-only.
 */
namespace AgentFramework
{
    public class AntivirusAgentException : DerivedAgentException<AntivirusErrorCode> 
    {
        protected string errorDescription;
        public string ErrorDescription
        {
            get
            {
                return errorDescription;
            }
        }

        public AntivirusAgentException(AntivirusErrorCode errorCode, int hresult, string errorDescription = "") 
                                : base(errorCode, hresult)
        {
            this.errorDescription = errorDescription;
        }
    }
}
