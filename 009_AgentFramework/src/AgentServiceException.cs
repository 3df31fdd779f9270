namespace AgentFramework
{
    /// <summary>
    /// Failure of an agent service call, with the agent's error code
    /// </summary>
    public class AgentServiceException : DerivedAgentException<AgentErrorCode>
    {
        public AgentServiceException(AgentErrorCode errorCode, int hresult)
            : base(errorCode, hresult) { }
    }
}
