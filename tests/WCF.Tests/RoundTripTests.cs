/*
 * Runs WCF calls end to end against an EchoService hosted by PublishedServices and reached through
 * SEPClient with SEPFormsInspector. Each test opens the host and then the client in nested using
 * blocks, so the client is disposed before the host. The tests cover a plain echo, the role the
 * server reports for each Authentication value, and a forms identity whose call comes back as a
 * typed fault. TenantCallback is a duplex callback that stores the last notification and signals a
 * waiting thread.
 */
namespace WCF.Tests
{
    using System;
    using System.ServiceModel;
    using System.Threading;

    using LANDETRO.Common.WCF.Base;
    using LANDETRO.SEP.WCF.Base.Elements;
    using LANDETRO.SEP.WCF.Client;
    using Xunit;

    public class RoundTripTests
    {
        [Fact]
        public void RequestReplyThroughSEPClient()
        {
            using (var published = new PublishedServices(true, typeof(EchoService)))
            using (var client = new SEPClient<IEchoService, SEPFormsInspector>())
            {
                // The host must have started before the client calls it, or the Echo call would
                // fail with a transport error instead of a clear assertion.
                Assert.True(published.StartResult);
                Assert.Equal("hello", client.Client.Echo("hello"));
            }
        }

        /// <summary>
        /// The inspector's headers reach the authentication manager, whose principal the call runs
        /// with: the process account as System, no identity as Guest.
        /// </summary>
        [Theory]
        [InlineData(Authentication.System, "System")]
        [InlineData(Authentication.Guest, "Guest")]
        public void InspectorHeadersGiveTheCallItsPrincipal(Authentication authentication, string role)
        {
            using (new PublishedServices(true, typeof(EchoService)))
            using (var client = new SEPClient<IEchoService, SEPFormsInspector>(authentication))
            {
                // CallerRole checks System before Guest, so each InlineData row expects exactly
                // one of those two strings.
                Assert.Equal(role, client.Client.CallerRole());
            }
        }

        /// <summary>
        /// A user's forms identity arrives and is authenticated; with no tenant directory to check it
        /// against, the authorization refuses the call.
        /// </summary>
        [Fact]
        public void FormsIdentityHeaderIsAuthenticatedOnTheServer()
        {
            using (new PublishedServices(true, typeof(EchoService)))
            using (var client = new SEPClient<IEchoService, SEPFormsInspector>(new ClientCredentials("user", "secret", "tenant")))
            {
                // The refusal arrives as a FaultException whose detail is an SEPWCFException; its
                // event log ID is compared with the error enum's integer value.
                var fault = Assert.Throws<FaultException<SEPWCFException>>(() => client.Client.CallerRole());
                Assert.Equal((int)SEPWCFErrorType.ERROR_USER_AUTHENTICAION_FAILED, fault.Detail.GetMessageEventLogID());
            }
        }

        /// <summary>
        /// UseSynchronizationContext = false lets incoming callbacks run on pool threads instead of
        /// being posted to a captured context, so a test thread blocked on Received cannot stop
        /// Notify from running.
        /// </summary>
        [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
        public class TenantCallback : ITenantCallback
        {
            /// <summary>
            /// Set by Notify, so a test can wait on it until a callback has arrived.
            /// </summary>
            public ManualResetEventSlim Received { get; } = new ManualResetEventSlim();

            public string Message { get; private set; }

            public string TenantName()
            {
                return "tenant";
            }

            public void Notify(string message)
            {
                // Message is stored before the event is set, so a thread released by Received
                // already sees the new value.
                Message = message;
                Received.Set();
            }
        }
    }
}
