namespace LANDETRO.Common.WCF.Base
{
    using System;
    using System.Collections.Concurrent;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.Remoting.Messaging;
    using System.Runtime.Remoting.Proxies;
    using System.Security.Principal;
    using System.ServiceModel;
    using System.ServiceModel.Description;
    using System.Threading;

    using LANDETRO.Common.Utilities;

    /// <summary>
    /// Client of a service published by the host: finds the endpoint of TChannel in the client
    /// settings file, attaches a TInspector (a CustomMessageInspector) that sends the identity the
    /// authentication asks for, and hands out the channel as Client. Each call through Client takes a
    /// channel according to the lifetime, puts the credentials' identity on the thread while it runs,
    /// and is tried again up to numRetries times, retryTimeout milliseconds apart, while the service
    /// can't be reached; a connection the service resets (Mono's net.tcp service now and then resets a
    /// new one before it reads the request) is tried again at once, at least once. A client of a publishing
    /// contract (IPublisher) registers when its channel opens, subscribing its callback if it has
    /// one, and unregisters on Dispose.
    /// </summary>
    public class WCFClient<TChannel, TInspector> : IDisposable
        where TChannel : class
        where TInspector : class
    {
        private const string Category = "WCFClient";

        /// <summary>
        /// Channel factories shared by the clients of this type, by endpoint and inspector mode.
        /// </summary>
        private static readonly ConcurrentDictionary<string, ChannelFactory<TChannel>> FactoryCache = new ConcurrentDictionary<string, ChannelFactory<TChannel>>();

        private readonly object callback;

        private readonly ClientLifeTime lifeTime;

        private readonly ClientCredentials credentials;

        private readonly int numRetries;

        private readonly long retryTimeout;

        private readonly Authentication authentication;

        private readonly Authentication inspectorMode;

        private readonly object channelLock = new object();

        /// <summary>
        /// Held by the call in flight on the kept channel: one call at a time on it.
        /// </summary>
        private readonly object callLock = new object();

        /// <summary>
        /// False for the client a callback's call goes through (see Invoke): it opens its session
        /// without subscribing the callback a second time.
        /// </summary>
        private bool subscribes = true;

        private readonly bool useFactoryCache;

        /// <summary>
        /// This client's own factories, by inspector mode, when the cache is disallowed.
        /// </summary>
        private readonly ConcurrentDictionary<Authentication, ChannelFactory<TChannel>> ownFactories = new ConcurrentDictionary<Authentication, ChannelFactory<TChannel>>();

        private string address;

        private string binding;

        private TChannel keptChannel;

        private TChannel client;

        /// <summary>
        /// The name this client registers under with a publishing (duplex) service.
        /// </summary>
        private readonly string clientIdentifier = Guid.NewGuid().ToString("N");

        private bool disposed;

        public WCFClient()
            : this(null, Authentication.Guest, ClientLifeTime.CreateClientForCall, null)
        {
        }

        public WCFClient(Authentication authentication)
            : this(null, authentication, ClientLifeTime.CreateClientForCall, null)
        {
        }

        /// <param name="callback">Instance that receives the callbacks of a duplex service.</param>
        public WCFClient(object callback)
            : this(callback, Authentication.Guest, ClientLifeTime.CreateClientForCall, null)
        {
        }

        public WCFClient(object callback, int numRetries, long retryTimeout)
            : this(callback, Authentication.Guest, ClientLifeTime.CreateClientForCall, null, numRetries, retryTimeout)
        {
        }

        public WCFClient(object callback, Authentication authentication, ClientLifeTime lifeTime, ClientCredentials credentials)
            : this(callback, authentication, lifeTime, credentials, 0, 0)
        {
        }

        public WCFClient(object callback, Authentication authentication, ClientLifeTime lifeTime, ClientCredentials credentials, int numRetries, long retryTimeout)
        {
            this.callback = callback;
            this.lifeTime = lifeTime;
            this.credentials = credentials;
            this.numRetries = Math.Max(0, numRetries);
            this.retryTimeout = Math.Max(0, retryTimeout);
            this.authentication = authentication;
            inspectorMode = GetInspectorMode(authentication);
            // Mono's client channel aborts the factory it was made by when it is aborted, so under
            // Mono a shared factory would be lost to every other client of the type.
            useFactoryCache = !DisallowChannelFactoryCache && !MonoRuntime.IsRunning;
        }

        /// <summary>
        /// When set, the clients of this type made from then on build their own channel factory and
        /// close it on Dispose instead of sharing a cached one.
        /// </summary>
        public static bool DisallowChannelFactoryCache { get; set; }

        /// <summary>
        /// The service's operations. The endpoint is looked up on first use, so a missing settings
        /// file or endpoint throws a WCFException here.
        /// </summary>
        public TChannel Client
        {
            get
            {
                if (disposed)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }

                if (client == null)
                {
                    WCFClientSettings.GetEndpoint(typeof(TChannel), out address, out binding);
                    client = (TChannel)new CallProxy(this).GetTransparentProxy();
                }

                return client;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposeManagedResources)
        {
            if (disposed || !disposeManagedResources)
            {
                return;
            }

            disposed = true;
            lock (channelLock)
            {
                var channel = keptChannel as ICommunicationObject;
                var publisher = keptChannel as IPublisher;
                if (publisher != null && callback != null && subscribes && channel.State == CommunicationState.Opened)
                {
                    try
                    {
                        publisher.Unregister(clientIdentifier);
                    }
                    catch (Exception ex)
                    {
                        Logger.Warn("Unregister from {0} failed: {1}", Category, typeof(TChannel).Name, ex.Message);
                    }
                }

                if (channel != null && MonoRuntime.IsRunning)
                {
                    // Mono's close of a session channel waits out its whole close timeout; the
                    // service sees an aborted session end just the same.
                    channel.Abort();
                }
                else
                {
                    Close(channel);
                }

                keptChannel = null;
            }

            foreach (var factory in ownFactories.Values)
            {
                Close(factory);
            }
        }

        /// <summary>
        /// Maps the authentication onto the inspector's four modes (see Authentication).
        /// </summary>
        private static Authentication GetInspectorMode(Authentication authentication)
        {
            switch (authentication)
            {
                case Authentication.Guest:
                case Authentication.GUEST:
                case Authentication.None:
                case Authentication.No:
                case Authentication.Anonymous:
                case Authentication.Unauthenticated:
                case Authentication.Default:
                    return Authentication.Guest;
                case Authentication.Administrator:
                case Authentication.Admin:
                case Authentication.ADMIN:
                case Authentication.admin:
                    return Authentication.Administrator;
                case Authentication.SendUserIdentity:
                case Authentication.Forms:
                case Authentication.Form:
                case Authentication.FormsAuth:
                case Authentication.SEPForms:
                case Authentication.SEP_FORMS:
                case Authentication.ASFormsAuthentication:
                case Authentication.CurrentUser:
                case Authentication.User:
                case Authentication.Yes:
                case Authentication.Credentials:
                case Authentication.Basic:
                case Authentication.UserPasswordClaimAuthentication:
                    return Authentication.SendUserIdentity;
                default:
                    return Authentication.System;
            }
        }

        private static void Close(ICommunicationObject communicationObject)
        {
            if (communicationObject == null)
            {
                return;
            }

            try
            {
                if (communicationObject.State == CommunicationState.Faulted)
                {
                    communicationObject.Abort();
                }
                else
                {
                    communicationObject.Close();
                }
            }
            catch (Exception)
            {
                communicationObject.Abort();
            }
        }

        /// <summary>
        /// A channel is kept for the client's life when the lifetime asks for it, when the client
        /// has a callback, or when the contract needs a session.
        /// </summary>
        private bool KeepsChannel
        {
            get
            {
                if (callback != null || lifeTime == ClientLifeTime.Permanent || lifeTime == ClientLifeTime.PerWorkflow)
                {
                    return true;
                }

                var contract = typeof(TChannel).GetCustomAttributes(typeof(ServiceContractAttribute), true).OfType<ServiceContractAttribute>().FirstOrDefault();
                return contract != null && contract.SessionMode == SessionMode.Required;
            }
        }

        private ChannelFactory<TChannel> GetFactory(Authentication mode)
        {
            bool duplex = callback != null;
            if (!useFactoryCache)
            {
                return ownFactories.GetOrAdd(mode, m => CreateFactory(m, duplex));
            }

            string key = string.Join("|", address, binding, mode, duplex);
            return FactoryCache.GetOrAdd(key, k => CreateFactory(mode, duplex));
        }

        /// <summary>
        /// Aborts the channel; under Mono that disposes its factory's transport too, so the factory
        /// is dropped and the next channel gets a new one.
        /// </summary>
        private void Abort(ICommunicationObject channel, Authentication mode)
        {
            channel.Abort();
            ChannelFactory<TChannel> dropped;
            if (!useFactoryCache)
            {
                ownFactories.TryRemove(mode, out dropped);
                return;
            }

            FactoryCache.TryRemove(string.Join("|", address, binding, mode, callback != null), out dropped);
        }

        private ChannelFactory<TChannel> CreateFactory(Authentication mode, bool duplex)
        {
            var endpointAddress = new EndpointAddress(address);
            ChannelFactory<TChannel> factory = duplex
                ? new DuplexChannelFactory<TChannel>(callback.GetType(), WCFBindings.Create(binding), endpointAddress)
                : new ChannelFactory<TChannel>(WCFBindings.Create(binding), endpointAddress);
            if (MonoRuntime.IsRunning)
            {
                MonoTaskOperations.Apply(factory.Endpoint);
            }

            var inspector = Activator.CreateInstance<TInspector>() as CustomMessageInspector;
            if (inspector != null)
            {
                inspector.AuthenticationMode = mode;
                factory.Endpoint.Behaviors.Add(inspector);
            }

            return factory;
        }

        private TChannel CreateChannel(Authentication mode)
        {
            TChannel channel;
            for (int attempt = 0; ; attempt++)
            {
                ChannelFactory<TChannel> factory = GetFactory(mode);
                var duplexFactory = factory as DuplexChannelFactory<TChannel>;
                channel = duplexFactory != null ? duplexFactory.CreateChannel(new InstanceContext(callback)) : factory.CreateChannel();
                TimeSpan timeout = factory.Endpoint.Binding.OpenTimeout;
                if (Opened((ICommunicationObject)channel, attempt == 0 && timeout > FirstOpenTimeout ? FirstOpenTimeout : timeout))
                {
                    break;
                }

                Abort((ICommunicationObject)channel, mode);
                if (attempt > 0)
                {
                    throw new TimeoutException("The channel to " + factory.Endpoint.Address + " did not open");
                }
            }

            // The operations of a publishing service don't open its session: Register does, and
            // with a callback it also subscribes the callback.
            var publisher = channel as IPublisher;
            if (publisher != null)
            {
                try
                {
                    publisher.Register(callback == null || !subscribes, clientIdentifier);
                }
                catch (Exception)
                {
                    Abort((ICommunicationObject)channel, mode);
                    throw;
                }
            }

            return channel;
        }

        /// <summary>
        /// How long the first open of a call's channel may take under Mono before a new channel is
        /// tried; the second gets the binding's open timeout.
        /// </summary>
        private static readonly TimeSpan FirstOpenTimeout = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Opens the channel; false when it did not open in time. Under Mono the net.tcp transport
        /// waits without end for the answer to its preamble, which the service now and then never
        /// reads (its listener leaves a connection that came in just before it began to wait until
        /// the next one comes): a new channel is then tried.
        /// </summary>
        private static bool Opened(ICommunicationObject channel, TimeSpan timeout)
        {
            if (!MonoRuntime.IsRunning)
            {
                channel.Open();
                return true;
            }

            // a thread of its own: a busy thread pool would count against the open's time
            var opening = System.Threading.Tasks.Task.Factory.StartNew(channel.Open, System.Threading.Tasks.TaskCreationOptions.LongRunning);
            try
            {
                return opening.Wait(timeout);
            }
            catch (AggregateException ex)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        /// <summary>
        /// The user modes send the user's identity when the thread holds one (a FormsIdentity, or
        /// an identity the services issued); without one the call goes as System in the service host
        /// (its plug-ins act as the host's account), unless the thread serves a guest's call, and as
        /// Guest elsewhere. None, no identity of a user, goes the same way as a user mode without one.
        /// </summary>
        private Authentication GetCallMode()
        {
            if (authentication != Authentication.None && inspectorMode != Authentication.SendUserIdentity && inspectorMode != Authentication.Administrator)
            {
                return inspectorMode;
            }

            IIdentity identity = Thread.CurrentPrincipal == null ? null : Thread.CurrentPrincipal.Identity;
            if (authentication != Authentication.None && (identity is FormsIdentity || identity is IErrorIdentity))
            {
                return inspectorMode;
            }

            bool servesGuest = Thread.CurrentPrincipal != null && Thread.CurrentPrincipal.IsInRole("Guest");
            return WCFServicePublisher.IsRunning && !servesGuest ? Authentication.System : Authentication.Guest;
        }

        /// <summary>
        /// Runs one call of the contract, with the lifetime, identity and retries of this client.
        /// </summary>
        private object Invoke(MethodBase method, object[] args)
        {
            // Calls made at once on one channel take each other's replies under Mono, so a call on
            // the kept channel waits for the one in flight. A callback runs on the thread Mono receives
            // that call's reply on (its operation context has no channel dispatcher): its own call
            // on this client goes through a client of its own instead of waiting.
            var context = OperationContext.Current;
            bool inCallback = context != null && context.EndpointDispatcher != null && context.EndpointDispatcher.ChannelDispatcher == null;
            bool gated = false;
            if (KeepsChannel && inCallback)
            {
                Monitor.TryEnter(callLock, ref gated);
                if (!gated)
                {
                    using (var own = new WCFClient<TChannel, TInspector>(callback, authentication, lifeTime, credentials, numRetries, retryTimeout) { subscribes = false, address = address, binding = binding })
                    {
                        return own.Invoke(method, args);
                    }
                }
            }

            if (KeepsChannel && !gated)
            {
                Monitor.Enter(callLock, ref gated);
            }

            try
            {
                return InvokeOnChannel(method, args);
            }
            finally
            {
                if (gated)
                {
                    Monitor.Exit(callLock);
                }
            }
        }

        private object InvokeOnChannel(MethodBase method, object[] args)
        {
            for (int attempt = 0; ; attempt++)
            {
                TChannel channel = null;
                bool kept = KeepsChannel;
                IPrincipal previous = Thread.CurrentPrincipal;
                Authentication mode = inspectorMode;
                try
                {
                    SetCallerIdentity();
                    mode = GetCallMode();
                    if (kept)
                    {
                        lock (channelLock)
                        {
                            if (keptChannel == null || ((ICommunicationObject)keptChannel).State != CommunicationState.Opened)
                            {
                                Close(keptChannel as ICommunicationObject);
                                keptChannel = CreateChannel(mode);
                            }

                            channel = keptChannel;
                        }
                    }
                    else
                    {
                        channel = CreateChannel(mode);
                    }

                    object result = MonoRuntime.IsRunning && MonoTaskOperations.ResultType(method as MethodInfo) != null
                        ? MonoTaskOperations.Call(channel, (MethodInfo)method, args)
                        : method.Invoke(channel, args);
                    if (!kept)
                    {
                        Close((ICommunicationObject)channel);
                    }

                    return result;
                }
                catch (Exception ex)
                {
                    Exception error = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                    if (channel != null && !kept && error is FaultException)
                    {
                        // A fault leaves the channel usable; under Mono an abort would take its factory along.
                        Close((ICommunicationObject)channel);
                    }
                    else if (channel != null && (!kept || error is TimeoutException || ((ICommunicationObject)channel).State == CommunicationState.Faulted))
                    {
                        // A kept channel whose call timed out is not used again (Mono leaves it open, and a reply the
                        // service could not send may have left its session unreadable).
                        Abort((ICommunicationObject)channel, mode);
                    }

                    bool unreachable = error is EndpointNotFoundException || error is ServerTooBusyException
                        || error is CommunicationObjectFaultedException || error is TimeoutException;
                    bool reset = error is System.IO.IOException && error.InnerException is System.Net.Sockets.SocketException;
                    if (!(unreachable || reset) || attempt >= (reset ? Math.Max(1, numRetries) : numRetries))
                    {
                        throw error;
                    }

                    Logger.Warn("Call {0}.{1} failed, retry {2} of {3}: {4}", Category, typeof(TChannel).Name, method.Name, attempt + 1, numRetries, error.Message);
                    // A reset connection is tried again at once: the service runs, it only dropped the
                    // request unread (the wait between tries is for a service that can't be reached).
                    Thread.Sleep(reset ? TimeSpan.Zero : TimeSpan.FromMilliseconds(retryTimeout));
                }
                finally
                {
                    Thread.CurrentPrincipal = previous;
                }
            }
        }

        /// <summary>
        /// Credentials with a user name go on the thread as a FormsIdentity, which the inspector
        /// sends; credentials with a company only move the thread's forms identity to that company.
        /// </summary>
        private void SetCallerIdentity()
        {
            if (credentials == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(credentials.Username))
            {
                Thread.CurrentPrincipal = new GenericPrincipal(new FormsIdentity(credentials.Username, credentials.Password, credentials.CompanyName), null);
                return;
            }

            var current = Thread.CurrentPrincipal == null ? null : Thread.CurrentPrincipal.Identity as FormsIdentity;
            if (current != null)
            {
                Thread.CurrentPrincipal = new GenericPrincipal(new FormsIdentity(current.Name, current.Password, credentials.CompanyName), null);
            }
        }

        /// <summary>
        /// The object handed out as Client: every call of the contract goes to Invoke.
        /// </summary>
        private class CallProxy : RealProxy
        {
            private readonly WCFClient<TChannel, TInspector> owner;

            public CallProxy(WCFClient<TChannel, TInspector> owner)
                : base(typeof(TChannel))
            {
                this.owner = owner;
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object[] args = call.Args;
                try
                {
                    return new ReturnMessage(owner.Invoke(call.MethodBase, args), args, args.Length, call.LogicalCallContext, call);
                }
                catch (Exception ex)
                {
                    return new ReturnMessage(ex, call);
                }
            }
        }
    }
}
