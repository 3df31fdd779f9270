namespace AgentFramework
{
    /// <summary>
    /// Failure of a call to a controller, with the controller's error code.
    /// </summary>
    public class ControllerException : DerivedAgentException<ControllerErrorCode>
    {
        public ControllerException(ControllerErrorCode errorCode, int hresult)
            : base(errorCode, hresult) { }
    }
}
