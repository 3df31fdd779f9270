using System;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using LANDETRO.Common.WCF.Base;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Base;
using System.Threading;

namespace LANDETRO.SEP.WCF.Client
{
    /// <summary>
    /// Client-side message inspector that acts as its own endpoint behavior: it adds an AuthMethod
    /// header to every request, plus an identity header chosen by AuthenticationMode.
    /// </summary>
    public class SEPFormsInspector : CustomMessageInspector
    {
        private const string Category = "SEPFormsInspector";
        public SEPFormsInspector()
        {
            // Guest is the default, so a new inspector sends only the AuthMethod header until a
            // caller picks another mode.
            AuthenticationMode = Authentication.Guest;
        }

        public override Type BehaviorType
        {
            get { return this.GetType(); }
        }

        /// <summary>
        /// The inspector is its own behavior, so any state set on it, such as AuthenticationMode,
        /// is shared by every endpoint it is attached to.
        /// </summary>
        protected override object CreateBehavior()
        {
            return this;
        }
        
        public override object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            IPrincipal currentPrincipal = Thread.CurrentPrincipal;
            // Logs before any null check, so a thread with no principal fails here with a
            // NullReferenceException rather than falling back to Guest.
            Logger.Info("BeforeSendRequest: Original Principal [{0}] >>", Category, currentPrincipal.Identity.Name);

            // If using a Forms authentication then re-wrap the FormsIdentity into a SEPIdentity
            // Technically we could just replace the principal object but this allows for propagation of
            //    GenericPrincipal fields such as Roles. If the development team ever defines and roles for
            //    use, then it will be useful to convert our Forms identity into a Generic principal
            FormsIdentity curPrincipalIdentity = currentPrincipal.Identity as FormsIdentity;
            // Only a FormsIdentity is re-wrapped; any other identity stays on the thread as it is
            // and is dealt with by the mode checks below.
            if (curPrincipalIdentity != null)
            {
                Logger.Info("BeforeSendRequest: Using credentials for user [{0}] with company name [{1}]", Category, curPrincipalIdentity.Name, curPrincipalIdentity.TenantName);
                // This replaces the principal for the rest of the calling thread, not just this
                // request. The roles are null, so IsInRole on the new principal finds no roles.
                Thread.CurrentPrincipal = new GenericPrincipal(new SEPFormsIdentity(curPrincipalIdentity.Name, curPrincipalIdentity.Password, curPrincipalIdentity.TenantName), null);
            }

            // Always decorate the headers with the authentication method
            request.Headers.Add(MessageHeader.CreateHeader("AuthMethod", "http://www.vendor.example", GetAuthenticationMethod()));

            // Decorate the headers with the different authentication information depending on
            //    the inspector's setting. Type checking is performed to avoid a client asking the server
            //    to give the SYSTEM or DomainAdministrator identity when the thread principal doesn't
            //    hold the right kind of identity or has not been authenticated.
            if (AuthenticationMode == Authentication.SendUserIdentity)
            {
                Logger.Info("BeforeSendRequest: SendUserIdentity selected", Category);
                // Read again after the re-wrap above, so a FormsIdentity on the thread has already
                // become a SEPFormsIdentity and passes this check.
                var curIdentity = Thread.CurrentPrincipal.Identity;
                if (curIdentity is SEPFormsIdentity)
                {
                    request.Headers.Add(MessageHeader.CreateHeader("SEPFormsIdentity", "http://www.vendor.example", curIdentity as SEPFormsIdentity));
                }
                else
                {
                    Logger.Error("BeforeSendRequest: Principal in current thread does not contain a valid SEPFormsIdentity, type found [{0}]", Category, curIdentity.GetType().ToString());
                    // Throwing here stops the send, so the request never goes out without the
                    // identity the mode asked for.
                    throw new WCFException(WCFError.Client_InvalidParameters);
                }
            }
            else if (AuthenticationMode == Authentication.System)
            {
                // Uses the process or impersonated Windows account, not Thread.CurrentPrincipal,
                // so the forms re-wrap above has no effect in this mode.
                using (var windowsIdentity = WindowsIdentity.GetCurrent())
                {
                    Logger.Info("BeforeSendRequest: System selected", Category);
                    if (windowsIdentity.IsAuthenticated)
                    {
                        request.Headers.Add(MessageHeader.CreateHeader("System", "http://www.vendor.example", windowsIdentity.Name));
                    }
                    else
                    {
                        // Nothing is thrown here: the request goes out with only the AuthMethod
                        // header, the same as Guest mode.
                        Logger.Warn("BeforeSendRequest: Attempted System authentication but user is not a valid WindowsIdentity or not authenticated. Using GuestIdentity", Category);
                    }
                }
            }
            else if (AuthenticationMode == Authentication.Administrator)
            {
                Logger.Info("BeforeSendRequest: Administrator selected", Category);
                var curIdentity = Thread.CurrentPrincipal.Identity;
                if (curIdentity is SEPFormsIdentity)
                {
                    // Sends the same SEPFormsIdentity object as SendUserIdentity mode; only the
                    // header name differs.
                    request.Headers.Add(MessageHeader.CreateHeader("DomainAdministrator", "http://www.vendor.example", curIdentity as SEPFormsIdentity));
                }
                else
                {
                    Logger.Error("BeforeSendRequest: Principal in current thread does not contain a valid SEPFormsIdentity, type found [{0}]", Category, curIdentity.GetType().ToString());
                    throw new WCFException(WCFError.Client_InvalidParameters);
                }
            }
            else
            {
                Logger.Info("BeforeSendRequest: Guest selected", Category);
            }

            Logger.Info("BeforeSendRequest: <<", Category);
            // No correlation state is needed because AfterReceiveReply does nothing with the
            // reply.
            return null;
        }

        public override void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }

        public override int GetAuthenticationMethod()
        {
            // This value is sent in the AuthMethod header whatever the mode, so the mode is
            // carried by which other header is present.
            return (int) AuthenticationHeader.SEP_FORMS;
        }

        public override void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public override void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // Using a MessageInspector instead of the ClientCredentials for authentication
            // because ClientCredentials behaviors are applied based on the bindings being used, 
            // only a predefined set of bindings will actually call the behaviors. The WebHttpBinding is not
            // one of those bindings.
            clientRuntime.MessageInspectors.Add(this);
        }

        public override void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public override void Validate(ServiceEndpoint endpoint)
        {
        }
    }
    
    
    /// <summary>
    /// Same as the base inspector, but in SendUserIdentity mode it also flags the request as
    /// allowed to reauthenticate.
    /// </summary>
    public class SEPReauthFormsInspector : SEPFormsInspector
    {
        public override object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            // The base must run first: it may throw, and it fills in the identity header that this
            // flag goes with.
            var retValue = base.BeforeSendRequest(ref request, channel);

            // Checked after the base call; the base never changes AuthenticationMode, so this
            // matches the branch the base took.
            if (AuthenticationMode == Authentication.SendUserIdentity)
            {
                request.Headers.Add(MessageHeader.CreateHeader("CanReauthenticate", "http://www.vendor.example", "yes"));
            }

            return retValue;
        }
    }
}
