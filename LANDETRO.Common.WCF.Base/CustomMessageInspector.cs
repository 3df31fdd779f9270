namespace LANDETRO.Common.WCF.Base
{
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Configuration;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;

    /// <summary>
    /// Base of the client message inspectors that carry the caller's identity to the services. It is
    /// its own endpoint behavior: WCFClient adds an instance to the endpoint of its channel factory,
    /// with AuthenticationMode set from the client's authentication.
    /// </summary>
    public abstract class CustomMessageInspector : BehaviorExtensionElement, IClientMessageInspector, IEndpointBehavior
    {
        /// <summary>
        /// Which identity the inspector sends: Guest, SendUserIdentity, System or Administrator.
        /// </summary>
        public Authentication AuthenticationMode { get; set; }

        /// <summary>
        /// The value of the AuthMethod header.
        /// </summary>
        public abstract int GetAuthenticationMethod();

        public abstract object BeforeSendRequest(ref Message request, IClientChannel channel);

        public abstract void AfterReceiveReply(ref Message reply, object correlationState);

        public abstract void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters);

        public abstract void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime);

        public abstract void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher);

        public abstract void Validate(ServiceEndpoint endpoint);
    }
}
