namespace LANDETRO.Common.WCF.Base
{
    using System.ServiceModel;

    /// <summary>
    /// The subscription operations of a duplex service: Register opens the session and enrols the
    /// caller's callback, Unregister removes it and ends the session. The service's own operations
    /// are non-initiating, so a client calls Register first.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required)]
    public interface IPublisher
    {
        [OperationContract(IsInitiating = true, IsTerminating = false)]
        void Register(bool ignoreSubscription, string clientIdentifier);

        [OperationContract(IsInitiating = false, IsTerminating = true)]
        void Unregister(string clientIdentifier);
    }
}
