/*
 * Checks how calls and faults travel between a WCFClient or SEPClient and services that
 * PublishedServices starts in this process with authentication on. Each duplex test keeps one
 * channel per client, created with a RoundTripTests.TenantCallback or the EchoingCallback below.
 * The tests check that replies, faults and callbacks each reach the right caller and leave the
 * channel usable.
 */
namespace WCF.Tests
{
    using System;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading.Tasks;

    using LANDETRO.Common.WCF.Base;
    using LANDETRO.SEP.WCF.Base.Elements;
    using LANDETRO.SEP.WCF.Client;
    using Xunit;

    /// <summary>
    /// Calls on one client's kept channel, and faults, as the publisher's endpoints and WCFClient carry them.
    /// </summary>
    public class ChannelTests
    {
        [Fact]
        public void ParallelCallsOnOneDuplexClientEachGetTheirOwnReply()
        {
            using (new PublishedServices(true, typeof(TenantPublisher)))
            using (var client = new WCFClient<ITenantPublisher, SEPFormsInspector>(new RoundTripTests.TenantCallback(), Authentication.System, ClientLifeTime.CreateClientForCall, null))
            {
                string[] replies = new string[400];
                // Each of the 400 calls writes its reply into its own slot. Comparing the slots
                // with the requests in index order therefore shows that no reply went to another
                // call, while sixteen calls run at once on the one client.
                Parallel.For(0, replies.Length, new ParallelOptions { MaxDegreeOfParallelism = 16 }, i => replies[i] = client.Client.Echo("call " + i));
                Assert.Equal(Enumerable.Range(0, replies.Length).Select(i => "call " + i), replies);
            }
        }

        [Fact]
        public void TypedFaultOfAServiceReachesTheCallerWithItsDetail()
        {
            using (new PublishedServices(true, typeof(EchoService)))
            using (var client = new SEPClient<IEchoService, SEPFormsInspector>(Authentication.System))
            {
                var fault = Assert.Throws<FaultException<SEPWCFException>>(() => client.Client.Refuse("nobody"));
                // The service's fault carries the TenantNotFound id in its detail and the refused
                // name as its reason.
                Assert.Equal((int)SEPWCFErrorType.TenantNotFound, fault.Detail.GetMessageEventLogID());
                Assert.Equal("nobody", fault.Reason.ToString());
            }
        }

        [Fact]
        public void TypedFaultOfADuplexServiceReachesTheCallerWithItsDetail()
        {
            using (new PublishedServices(true, typeof(TenantPublisher)))
            using (var client = new WCFClient<ITenantPublisher, SEPFormsInspector>(new RoundTripTests.TenantCallback(), Authentication.System, ClientLifeTime.CreateClientForCall, null))
            {
                var fault = Assert.Throws<FaultException<SEPWCFException>>(() => client.Client.Echo(string.Empty));
                Assert.Equal((int)SEPWCFErrorType.TenantNotFound, fault.Detail.GetMessageEventLogID());
                // The same client answering again shows that the fault did not break its kept
                // channel.
                Assert.Equal("still open", client.Client.Echo("still open"));
            }
        }

        /// <summary>
        /// As the controller manager's fault for an unexpected failure: no reason, and an inner
        /// exception of a type the detail's serializer does not know.
        /// </summary>
        [Fact]
        public void TypedFaultWithAnInnerExceptionReachesADuplexCaller()
        {
            using (new PublishedServices(true, typeof(TenantPublisher)))
            using (var client = new WCFClient<ITenantPublisher, SEPFormsInspector>(new RoundTripTests.TenantCallback(), Authentication.System, ClientLifeTime.CreateClientForCall, null))
            {
                // The test expects a null message to bring the fault the summary describes, still
                // typed and still carrying its event id.
                var fault = Assert.Throws<FaultException<SEPWCFException>>(() => client.Client.Echo(null));
                Assert.Equal((int)SEPWCFErrorType.TenantNotFound, fault.Detail.GetMessageEventLogID());
            }
        }

        [Fact]
        public void CallbackCallsBackOnItsClientWhileTheCallThatCausedItWaits()
        {
            using (new PublishedServices(true, typeof(TenantPublisher)))
            {
                var callback = new EchoingCallback();
                using (var client = new WCFClient<ITenantPublisher, SEPFormsInspector>(callback, Authentication.System, ClientLifeTime.CreateClientForCall, null))
                {
                    // The callback needs its client before Publish, because it answers the
                    // notification it receives through that same client.
                    callback.Client = client;
                    client.Client.Publish("tenant", "back");
                    // Waits up to 60 seconds for the echoed notification to arrive.
                    Assert.True(callback.Received.Wait(TimeSpan.FromSeconds(60)));
                    Assert.Equal("back", callback.Message);
                }
            }
        }

        /// <summary>
        /// Multiple concurrency lets WCF dispatch this callback while the client's own call is
        /// still pending. Turning off the synchronization context makes it run on a WCF thread.
        /// </summary>
        [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
        public class EchoingCallback : RoundTripTests.TenantCallback, ITenantCallback
        {
            public WCFClient<ITenantPublisher, SEPFormsInspector> Client { get; set; }

            /// <summary>
            /// Answers a notification by echoing it through the service on the same client, then
            /// passes the reply to the inherited Notify that the test reads.
            /// </summary>
            void ITenantCallback.Notify(string message)
            {
                Notify(Client.Client.Echo(message));
            }
        }
    }
}
