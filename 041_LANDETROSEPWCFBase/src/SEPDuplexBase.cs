using System;
using System.Threading;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Base;
using System.ServiceModel;

namespace LANDETRO.SEP.WCF.Base
{
    /// <summary>
    /// Duplex service base that only registers a subscriber for its own tenant's messages, unless
    /// the caller is System or an administrator.
    /// </summary>
    public class SEPDuplexBase<T> : WCFServiceDuplexBase<T>
    {
        public SEPDuplexBase()
            : base()
        {

        }

        /// <summary>
        /// With ignoreSubscription true nothing is registered. A callback that isn't an
        /// ISEPDuplexSubscriber, or a principal that isn't a SEPFormsIdentity, returns without
        /// registering or throwing.
        /// </summary>
        public override void Register(bool ignoreSubscription, string clientIdentifier)
        {
            if (!ignoreSubscription)
            {
                // The System role skips the tenant check, so it must come before the callback
                // lookup.
                if (Thread.CurrentPrincipal.IsInRole("System"))
                {
                    base.Register(false, clientIdentifier);
                    return;
                }

                var callback = OperationContext.Current.GetCallbackChannel<T>();
                // Mono's callback channels carry only the callback contract's own operations, not the
                // inherited TenantName (calling it fails), so there the subscriber is not asked.
                ISEPDuplexSubscriber iTenant = Type.GetType("Mono.Runtime") != null ? null : callback as ISEPDuplexSubscriber;
                // they are registering to follow messages from their tenant,
                // if they are super we let it go through
                // if their CompanyName matches tenant, let it go through
                var currPrin = Thread.CurrentPrincipal.Identity as SEPFormsIdentity;
                if (iTenant != null)
                {
                    if (currPrin != null)
                    {
                        // Company and tenant names are compared ignoring case, so "Acme" matches
                        // "ACME".
                        if (string.Equals(currPrin.CompanyName, iTenant.TenantName(), System.StringComparison.InvariantCultureIgnoreCase) || 
                            currPrin.IsDomainAdministrator || currPrin.IsLocalAdministrator)
                        {
                            base.Register(false, clientIdentifier);
                        }
                        else
                        {
                            // The refused attempt is logged before the fault is thrown, so it
                            // shows up in the log even though the client only gets a fault.
                            DebugVerbose("error: Subscriber attempted illegal subscription: user with access to {0} tried to subscribe to {1}", new object[]{currPrin.CompanyName, iTenant.TenantName()});
                            // they are illegal
                            throw new FaultException<LANDETRO.Common.WCF.Base.WCFException>(
                                new LANDETRO.Common.WCF.Base.WCFException(WCFError.IncorrectUsernameOrPassword));
                        }
                    }
                }
            }
        }


    }
}
