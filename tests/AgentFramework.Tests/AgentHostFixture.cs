using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AgentFramework;
using StandInAgent;

namespace AgentFramework.Tests
{
    /// <summary>
    /// A CommServerHost on 127.0.0.1 (free port) with the stand-in agent polling it.
    /// </summary>
    public sealed class AgentHostFixture : IDisposable
    {
        public const string AgentName = "TESTPC";
        public CommServerHost Server { get; private set; }
        public AgentClient Agent { get; private set; }
        public Guid ControllerId { get; private set; }
        private readonly CancellationTokenSource cts = new CancellationTokenSource();
        private readonly Task run;

        public AgentHostFixture()
        {
            int port = global::Tests.Shared.TestEnvironment.FreePort();

            string url = string.Format("http://127.0.0.1:{0}/AlraDexServer/", port);
            ControllerId = Guid.NewGuid();
            var connected = new ManualResetEventSlim();
            Server = new CommServerHost(new List<string> { url });
            // Subscribed before Open, so that a connection made right after the server opens still
            // sets the event; connections under other ids are ignored.
            Server.onClientConnected += id => { if (id == ControllerId) connected.Set(); };
            Server.Open();

            Agent = new AgentClient(url, ControllerId, AgentName, "agent-1", null, null);
            run = Agent.RunAsync(cts.Token);
            if (!connected.Wait(TimeSpan.FromSeconds(20)))
            {
                throw new TimeoutException("stand-in agent did not connect");
            }
        }

        public void Dispose()
        {
            cts.Cancel();
            Server.Dispose();
            // A run task that ended by cancellation or fault throws an AggregateException from
            // Wait; that is expected at teardown and is swallowed.
            try { run.Wait(TimeSpan.FromSeconds(5)); } catch (AggregateException) { }
        }
    }
}
