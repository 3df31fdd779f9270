/*
 * Holds the contracts and services that the WCF tests host. IEchoService and EchoService are
 * request/reply: Echo returns its input, CallerRole classifies the server-side
 * Thread.CurrentPrincipal, and Refuse throws a typed fault on every call. ITenantPublisher and
 * TenantPublisher form a sessionful duplex pair with ITenantCallback as the callback. Publish
 * sends a message to each subscriber returned for a tenant, and Echo faults on null or empty text.
 */
namespace WCF.Tests
{
    using System.ServiceModel;
    using System.Threading;

    using LANDETRO.Common.WCF.Base;
    using LANDETRO.SEP.WCF.Base;
    using LANDETRO.SEP.WCF.Base.Elements;

    [ServiceContract]
    public interface IEchoService
    {
        [OperationContract]
        string Echo(string text);

        /// <summary>
        /// The role the call arrived with: System, Guest, or the principal's identity type.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SEPWCFException))]
        string CallerRole();

        /// <summary>
        /// The fault contract lets FaultException&lt;SEPWCFException&gt; reach clients with a typed
        /// detail instead of a generic fault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SEPWCFException))]
        string Refuse(string name);
    }

    public class EchoService : WCFServiceBase, IEchoService
    {
        public string Echo(string text)
        {
            return text;
        }

        public string CallerRole()
        {
            var principal = Thread.CurrentPrincipal;
            // System is tested first, so a principal in both roles reports "System".
            if (principal.IsInRole("System"))
            {
                return "System";
            }

            // Any other principal reports the runtime type name of its identity, e.g.
            // "GenericIdentity" for a GenericIdentity.
            return principal.IsInRole("Guest") ? "Guest" : principal.Identity.GetType().Name;
        }

        public string Refuse(string name)
        {
            // The detail carries TenantNotFound, and the name argument becomes the fault reason.
            throw new FaultException<SEPWCFException>(new SEPWCFException(SEPWCFErrorType.TenantNotFound), name);
        }
    }

    public interface ITenantCallback : ISEPDuplexSubscriber
    {
        [OperationContract(IsOneWay = true)]
        void Notify(string message);
    }

    /// <summary>
    /// A callback contract needs a session. Publish and Echo are marked non-initiating, so neither
    /// can open that session; the client has to start it with an initiating operation first.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required, CallbackContract = typeof(ITenantCallback))]
    public interface ITenantPublisher : IPublisher
    {
        [OperationContract(IsInitiating = false)]
        void Publish(string tenantName, string message);

        [OperationContract(IsInitiating = false)]
        [FaultContract(typeof(SEPWCFException))]
        string Echo(string text);
    }

    public class TenantPublisher : SEPDuplexBase<ITenantCallback>, ITenantPublisher
    {
        public void Publish(string tenantName, string message)
        {
            // Each subscriber's Notify is one-way, so the service does not wait for any client to
            // finish handling the message.
            GetAuthorizedSubscribersForTenant(tenantName).ForEach(s => s.Notify(message));
        }

        public string Echo(string text)
        {
            // Empty text faults with TenantNotFound, the reason "empty" and no inner exception.
            if (string.IsNullOrEmpty(text))
            {
                // null: as the fault of an unexpected failure, no reason and the failure as the detail's inner exception
                throw new FaultException<SEPWCFException>(new SEPWCFException(SEPWCFErrorType.TenantNotFound, text == null ? new System.NullReferenceException() : null), text == null ? "" : "empty");
            }

            return text;
        }
    }
}
