namespace LANDETRO.Common.WCF.Base
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.Remoting.Messaging;
    using System.Runtime.Remoting.Proxies;
    using System.ServiceModel;
    using System.Threading;

    using LANDETRO.Common.Utilities;

    /// <summary>
    /// Base of the duplex services: clients Register their callback channel (T) and the service
    /// calls them back through ActiveSubscribers or GetAuthorizedSubscribersForTenant. A subscriber
    /// leaves when it unregisters or when its channel closes or faults.
    /// </summary>
    public class WCFServiceDuplexBase<T> : WCFServiceBase
    {
        /// <summary>
        /// Roles whose subscribers follow every tenant.
        /// </summary>
        private static readonly string[] AllTenantsRoles = { "System", "DomainAdministrator" };

        private readonly object subscribersLock = new object();

        private readonly List<Subscriber> subscribers = new List<Subscriber>();

        public WCFServiceDuplexBase()
        {
        }

        /// <summary>
        /// The callbacks of all current subscribers, as a copy.
        /// </summary>
        protected List<T> ActiveSubscribers
        {
            get
            {
                lock (subscribersLock)
                {
                    return subscribers.Select(s => s.Handed).ToList();
                }
            }
        }

        /// <summary>
        /// Registers the caller's callback channel under clientIdentifier, replacing an earlier
        /// registration of the same identifier. With ignoreSubscription true the session is opened
        /// and nothing is registered.
        /// </summary>
        public virtual void Register(bool ignoreSubscription, string clientIdentifier)
        {
            if (ignoreSubscription)
            {
                return;
            }

            T callback = OperationContext.Current.GetCallbackChannel<T>();
            var principal = Thread.CurrentPrincipal;
            var subscriber = new Subscriber
            {
                ClientIdentifier = clientIdentifier,
                Callback = callback,
                AllTenants = principal != null && AllTenantsRoles.Any(principal.IsInRole),
            };
            if (!subscriber.AllTenants)
            {
                subscriber.Tenant = GetSubscriberTenant(callback);
            }

            subscriber.Handed = MonoRuntime.IsRunning && InheritsTenantName ? (T)new KnownTenantCallback(callback, subscriber.Tenant).GetTransparentProxy() : callback;

            lock (subscribersLock)
            {
                subscribers.RemoveAll(s => s.ClientIdentifier == clientIdentifier);
                subscribers.Add(subscriber);
            }

            var channel = callback as ICommunicationObject;
            if (channel != null)
            {
                EventHandler gone = (sender, e) => Remove(subscriber);
                channel.Closed += gone;
                channel.Faulted += gone;
            }

            DebugVerbose("Register: subscriber [{0}] of tenant [{1}], all tenants [{2}]", clientIdentifier, subscriber.Tenant, subscriber.AllTenants);
        }

        public virtual void Unregister(string clientIdentifier)
        {
            lock (subscribersLock)
            {
                subscribers.RemoveAll(s => s.ClientIdentifier == clientIdentifier);
            }

            DebugVerbose("Unregister: subscriber [{0}]", clientIdentifier);
        }

        /// <summary>
        /// The callbacks of the subscribers that follow the tenant (the name compared ignoring case),
        /// and of those registered by System or a domain administrator.
        /// </summary>
        protected List<T> GetAuthorizedSubscribersForTenant(string tenantName)
        {
            lock (subscribersLock)
            {
                return subscribers
                    .Where(s => s.AllTenants || string.Equals(s.Tenant, tenantName, StringComparison.InvariantCultureIgnoreCase))
                    .Select(s => s.Handed)
                    .ToList();
            }
        }

        protected void DebugVerbose(string format, params object[] args)
        {
            Logger.Info(format, TraceCategory, args);
        }

        private void Remove(Subscriber subscriber)
        {
            lock (subscribersLock)
            {
                subscribers.Remove(subscriber);
            }
        }

        /// <summary>
        /// The tenant a subscriber follows: callback contracts of tenant-scoped services offer a
        /// TenantName operation, which is asked once at registration.
        /// </summary>
        private static string GetSubscriberTenant(T callback)
        {
            MethodInfo tenantName = new[] { typeof(T) }.Concat(typeof(T).GetInterfaces())
                .Select(i => i.GetMethod("TenantName", Type.EmptyTypes))
                .FirstOrDefault(m => m != null && m.ReturnType == typeof(string));
            return tenantName == null ? null : (string)tenantName.Invoke(callback, null);
        }

        /// <summary>
        /// Whether T takes its TenantName operation from a base interface. Mono builds a service's
        /// callback channel from the operations T declares itself, so a TenantName call through the
        /// base interface fails there ("Object does not match target type"); and a Mono service
        /// waits for a callback's reply on the same channel its dispatcher reads, which can take the
        /// reply first and leave the call hanging.
        /// </summary>
        private static readonly bool InheritsTenantName = typeof(T).GetMethod("TenantName", Type.EmptyTypes) == null
            && typeof(T).GetInterfaces().Any(i => i.GetMethod("TenantName", Type.EmptyTypes) != null);

        /// <summary>
        /// Under Mono, what the service gets for such a subscriber: TenantName answers the tenant
        /// known at registration (none for a subscriber of all tenants), every other call goes to
        /// the callback channel.
        /// </summary>
        private class KnownTenantCallback : RealProxy
        {
            private readonly T callback;

            private readonly string tenant;

            public KnownTenantCallback(T callback, string tenant)
                : base(typeof(T))
            {
                this.callback = callback;
                this.tenant = tenant;
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                if (call.MethodName == "TenantName" && call.ArgCount == 0)
                {
                    return new ReturnMessage(tenant, null, 0, call.LogicalCallContext, call);
                }

                try
                {
                    return new ReturnMessage(call.MethodBase.Invoke(callback, call.Args), null, 0, call.LogicalCallContext, call);
                }
                catch (TargetInvocationException ex)
                {
                    return new ReturnMessage(ex.InnerException, call);
                }
            }
        }

        private class Subscriber
        {
            public string ClientIdentifier;

            public T Callback;

            /// <summary>
            /// The callback as ActiveSubscribers and GetAuthorizedSubscribersForTenant hand it out.
            /// </summary>
            public T Handed;

            public bool AllTenants;

            public string Tenant;
        }
    }
}
