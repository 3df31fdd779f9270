namespace LANDETRO.Common.WCF.Base
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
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
                    return subscribers.Select(s => s.Callback).ToList();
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

            var context = OperationContext.Current;
            T callback = context.GetCallbackChannel<T>();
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
                    .Select(s => s.Callback)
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

        private class Subscriber
        {
            public string ClientIdentifier;

            public T Callback;

            public bool AllTenants;

            public string Tenant;
        }
    }
}
