namespace LANDETRO.Common.WCF.Base
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IdentityModel.Policy;
    using System.Reflection;
    using System.Security.Principal;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;
    using System.Threading;

    /// <summary>
    /// Authentication and authorization of a published endpoint: each request goes through the
    /// authentication manager (which reads the identity headers and leaves a "Principal" in the
    /// message properties) and the authorization policy (which checks that principal and may
    /// refuse the call with a fault); the operation then runs with the principal as
    /// Thread.CurrentPrincipal. The manager's Authenticate is called by reflection, since its base
    /// class differs between runtimes.
    /// </summary>
    internal class HeaderAuthenticationBehavior : IEndpointBehavior, IDispatchMessageInspector, ICallContextInitializer
    {
        private const string PrincipalProperty = "Principal";

        private static readonly string[] CopiedProperties = { PrincipalProperty, "CanReauthenticate" };

        private readonly object manager;

        private readonly MethodInfo authenticate;

        private readonly IAuthorizationPolicy policy;

        public HeaderAuthenticationBehavior(object manager, IAuthorizationPolicy policy)
        {
            this.manager = manager;
            this.policy = policy;
            if (manager != null)
            {
                authenticate = manager.GetType().GetMethod(
                    "Authenticate",
                    new[] { typeof(ReadOnlyCollection<IAuthorizationPolicy>), typeof(Uri), typeof(Message).MakeByRefType() });
                if (authenticate == null)
                {
                    throw new WCFException(WCFError.TypeNotSupported, manager.GetType().FullName);
                }
            }
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            endpointDispatcher.DispatchRuntime.MessageInspectors.Add(this);
            foreach (DispatchOperation operation in endpointDispatcher.DispatchRuntime.Operations)
            {
                operation.CallContextInitializers.Add(this);
            }
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            if (authenticate != null)
            {
                var args = new object[] { new ReadOnlyCollection<IAuthorizationPolicy>(new List<IAuthorizationPolicy>()), request.Headers.To, request };
                try
                {
                    authenticate.Invoke(manager, args);
                }
                catch (TargetInvocationException ex)
                {
                    throw ex.InnerException;
                }

                request = (Message)args[2];
            }

            // The policy reads the principal from the operation context's incoming properties.
            var incoming = OperationContext.Current == null ? null : OperationContext.Current.IncomingMessageProperties;
            if (incoming != null && !ReferenceEquals(incoming, request.Properties))
            {
                foreach (string name in CopiedProperties)
                {
                    object value;
                    if (request.Properties.TryGetValue(name, out value))
                    {
                        incoming[name] = value;
                    }
                }
            }

            return null;
        }

        public void BeforeSendReply(ref Message reply, object correlationState)
        {
        }

        /// <summary>
        /// The policy is evaluated here rather than on receipt, so that a refusal reaches the
        /// client as the fault the policy throws.
        /// </summary>
        public object BeforeInvoke(InstanceContext instanceContext, IClientChannel channel, Message message)
        {
            var properties = OperationContext.Current != null ? OperationContext.Current.IncomingMessageProperties : message.Properties;
            if (policy != null)
            {
                var context = new PolicyEvaluationContext();
                object state = null;
                try
                {
                    policy.Evaluate(context, ref state);
                }
                catch (Exception ex) when (MonoRuntime.IsRunning)
                {
                    // Mono's dispatcher turns only a TargetInvocationException into a fault reply
                    // (its wrapping of the operation's own exceptions); any other is dropped and the
                    // client waits until it times out.
                    throw new TargetInvocationException(ex);
                }

                object evaluated;
                if (context.Properties.TryGetValue(PrincipalProperty, out evaluated))
                {
                    properties[PrincipalProperty] = evaluated;
                }
            }

            IPrincipal previous = Thread.CurrentPrincipal;
            object principal;
            if (properties.TryGetValue(PrincipalProperty, out principal) && principal is IPrincipal)
            {
                Thread.CurrentPrincipal = (IPrincipal)principal;
            }

            return previous;
        }

        public void AfterInvoke(object correlationState)
        {
            Thread.CurrentPrincipal = (IPrincipal)correlationState;
        }
    }
}
