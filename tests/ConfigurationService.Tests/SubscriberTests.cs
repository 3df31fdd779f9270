/*
 * Checks that a client registered on the service's duplex endpoint gets OnGroupsChanged when
 * groups are saved in-process on the service object. The test hosts the collection fixture's
 * ConfigurationManager instance in a WCF ServiceHost with a single instance and concurrent calls.
 * The Caller endpoint behavior sets the thread principal to SYSTEM before each incoming call and
 * restores it afterwards. Subscriber implements IEventCallback: it records only the group change
 * and signals the event that the test waits on for up to ten seconds.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Security.Principal;
using System.Threading;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ConfigurationService.Base.RBAC;
using Xunit;

namespace ConfigurationService.Tests
{
    /// <summary>
    /// A client registered for events over the service's duplex endpoint (net.tcp on 127.0.0.1,
    /// port from SEP_CS_TEST_PORT) gets the change another caller makes.
    /// </summary>
    [Collection(ConfigurationServiceCollection.Name)]
    public class SubscriberTests
    {
        /// <summary>
        /// This is the tenant that the fixture's post-install set up.
        /// </summary>
        private const string Tenant = ConfigurationServiceFixture.Tenant;

        private readonly ConfigurationServiceFixture fixture;

        public SubscriberTests(ConfigurationServiceFixture fixture)
        {
            this.fixture = fixture;
        }

        private static Uri Address()
        {
            string port = Environment.GetEnvironmentVariable("SEP_CS_TEST_PORT");
            return new Uri("net.tcp://127.0.0.1:" + (string.IsNullOrEmpty(port) ? "18731" : port) + "/ConfigurationManager");
        }

        /// <summary>
        /// Publishes the service as the host's publisher does: one instance, parallel calls.
        /// </summary>
        private ServiceHost Publish(Uri address, NetTcpBinding binding, Action setCaller)
        {
            // Hosting an existing instance rather than a type requires InstanceContextMode.Single,
            // set below; otherwise WCF refuses to open the host.
            var host = new ServiceHost(fixture.Service);
            var behavior = host.Description.Behaviors.Find<ServiceBehaviorAttribute>();
            behavior.InstanceContextMode = InstanceContextMode.Single;
            // Multiple lets calls, including registration and callbacks to subscribers, run in
            // parallel instead of waiting on one lock.
            behavior.ConcurrencyMode = ConcurrencyMode.Multiple;
            // Caller is attached to this endpoint, so every call made through it runs under the
            // principal that setCaller sets.
            host.AddServiceEndpoint(typeof(IConfigurationManager), binding, address).Behaviors.Add(new Caller(setCaller));
            host.Open();
            return host;
        }

        [Fact]
        public void A_registered_subscriber_receives_the_group_change()
        {
            Uri address = Address();
            // With no security there is no transport identity, so the caller's principal comes
            // only from Caller.
            var binding = new NetTcpBinding(SecurityMode.None);
            // AsSystem is run for every call over the channel, so Register runs as SYSTEM.
            ServiceHost host = Publish(address, binding, ConfigurationServiceFixture.AsSystem);
            var subscriber = new Subscriber();
            // The InstanceContext wraps the subscriber, so the service's callbacks on this channel
            // are delivered to it.
            var factory = new DuplexChannelFactory<IConfigurationManager>(new InstanceContext(subscriber), binding, new EndpointAddress(address));
            try
            {
                IConfigurationManager channel = factory.CreateChannel();
                // The same name is passed to Unregister at the end of the test.
                channel.Register(false, "subscriber");

                // The save below is an in-process call and does not go over the channel, so it
                // runs under the test thread's principal, which is set here to a user of the
                // tenant.
                ConfigurationServiceFixture.AsTenantUser(Tenant);
                var group = new Group("Remote office", string.Empty, string.Empty, Guid.NewGuid().ToString(), Group.ROOT_GRP_GUID, 0) { EntityChanged = true };
                // The groups are read, changed and saved back, as in the client tests, so the
                // stored groups stay in the set.
                CSGroups groups = fixture.Service.GetGroupsForTenant(Tenant);
                groups.AddGroup(group);
                fixture.Service.SetGroupsForTenant(Tenant, groups);

                Assert.True(subscriber.GroupsChanged.Wait(TimeSpan.FromSeconds(10)), "no OnGroupsChanged");
                Assert.Equal(Tenant, subscriber.Tenant);
                // The change set's Added list must hold the new group, matched by GUID.
                Assert.Contains(subscriber.Changes.Changes.Added, g => g.Guid == group.Guid);
                channel.Unregister("subscriber");
            }
            finally
            {
                // Abort closes the channel at once, without waiting for a graceful close, even if
                // the channel faulted.
                factory.Abort();
                host.Close();
            }
        }

        /// <summary>
        /// Puts the caller's principal on the thread of every call, as the host's authorization
        /// does.
        /// </summary>
        private class Caller : IEndpointBehavior, ICallContextInitializer
        {
            private readonly Action setCaller;

            public Caller(Action setCaller)
            {
                this.setCaller = setCaller;
            }

            public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
            {
            }

            public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
            {
            }

            public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
            {
                // The initializer is added to each operation of the endpoint, so every call gets
                // the principal.
                foreach (DispatchOperation operation in endpointDispatcher.DispatchRuntime.Operations)
                {
                    operation.CallContextInitializers.Add(this);
                }
            }

            public void Validate(ServiceEndpoint endpoint)
            {
            }

            public object BeforeInvoke(InstanceContext instanceContext, IClientChannel channel, Message message)
            {
                // The previous principal is returned as correlation state, and WCF hands it back
                // to AfterInvoke.
                IPrincipal previous = Thread.CurrentPrincipal;
                setCaller();
                return previous;
            }

            public void AfterInvoke(object correlationState)
            {
                // Restoring the principal ensures that the WCF thread does not keep the caller's
                // principal for later work.
                Thread.CurrentPrincipal = (IPrincipal)correlationState;
            }
        }

        /// <summary>
        /// Callbacks run on WCF's threads and are not posted to the test framework's context;
        /// Multiple keeps one callback from waiting on another.
        /// </summary>
        [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
        private class Subscriber : IEventCallback
        {
            public readonly ManualResetEventSlim GroupsChanged = new ManualResetEventSlim();

            /// <summary>
            /// Changes and Tenant are written on the callback thread before GroupsChanged is set,
            /// and are read only after Wait succeeds.
            /// </summary>
            public ConfigurationServiceEventArgs<Group> Changes;

            public string Tenant;

            public string TenantName()
            {
                return string.Empty;
            }

            public void OnGroupsChanged(ConfigurationServiceEventArgs<Group> changes, string tenantName)
            {
                Changes = changes;
                Tenant = tenantName;
                GroupsChanged.Set();
            }

            public void OnDevicesChanged(ConfigurationServiceEventArgs<Device> changes, string tenantName)
            {
            }

            public void OnRoleBasedAccessChanged(ConfigurationServiceEventArgs<Role> roleChanges, ConfigurationServiceEventArgs<Permission> permissionChanges, ConfigurationServiceEventArgs<RoleAssignment> roleAssignmentChanges, ConfigurationServiceEventArgs<GroupRoleRelation> relationChanges, string tenantName)
            {
            }

            public void OnPoliciesChanged(ConfigurationServiceEventArgs<Policy> policyChanges, ConfigurationServiceEventArgs<GroupPolicyRelation> relationChanges, string tenantName)
            {
            }

            public void OnPoliciesChangedGrouped(ConfigurationServiceEventArgs<KeyValuePair<string, List<Policy>>> policyChanges, string tenantName)
            {
            }

            public void OnSettingsChanged(ConfigurationServiceEventArgs<LANDETRO.SEP.Core.ConfigurationService.Base.Settings.Settings> settingsChanges, string tenantName)
            {
            }

            public void OnPlatformSettingsChanged(CSPlatform newSettings)
            {
            }

            public void OnAntivirusSettingsChanged(ConfigurationServiceEventArgs<LANDETRO.SEP.Core.ConfigurationService.Base.Services.Antivirus> settingsChanges, string tenantName)
            {
            }

            public void OnEndPointControlSettingsChanged(ConfigurationServiceEventArgs<LANDETRO.SEP.Core.ConfigurationService.Base.Services.EndPointControl> settingsChanges, string tenantName)
            {
            }

            public void OnTenantConfigurationInitialized(string tenantName)
            {
            }
        }
    }
}
