using System;
namespace LANDETRO.SEP.UI.Gateway.Communication
{
    /// <summary>
    /// Holds the re-authentication callback for gateway classes that forward it to
    /// SingletonManagement.RemoteFuncCall.
    /// </summary>
    public class RemoteBase
    {
        // Called when invocation of an operation is not authorized (Unauthorized).
        // Authentication/Authorization must be handled from the outside.
        protected Func<bool> AuthenticateCallback;

        public RemoteBase(Func<bool> authenticateCallback)
        {
            AuthenticateCallback = authenticateCallback;
        }
    }
}
