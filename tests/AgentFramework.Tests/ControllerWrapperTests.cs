using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Core.ControllerManager.Utility;
using LANDETRO.SEP.Core.ControllerWrapper;
using StandInAgent;
using Xunit;

namespace AgentFramework.Tests
{
    /// <summary>
    /// The controller wrapper started on a free port, with the stand-in agent polling it on 127.0.0.1.
    /// </summary>
    public sealed class WrapperFixture : IDisposable
    {
        public const string AgentName = "WRAPPERPC";
        public ControllerWrapper Wrapper { get; private set; }
        public AgentClient Agent { get; private set; }
        public Guid ControllerId { get; private set; }
        public readonly List<string> AntivirusPolicyRequests = new List<string>();
        private readonly CancellationTokenSource cts = new CancellationTokenSource();
        private readonly Task run;

        public WrapperFixture()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            ControllerId = Guid.NewGuid();
            var connected = new ManualResetEventSlim();
            Wrapper = new ControllerWrapper();
            Wrapper.OnGetControllerSettings = (c, p, t) => null;
            Wrapper.OnGetAntivirusSettings = (c, a, k, p, t) =>
            {
                lock (AntivirusPolicyRequests) { AntivirusPolicyRequests.Add(p); }
                return new TimedSettings<AntivirusSettingsPolicy> { settings = DefaultPolicyGenerator.DefaultAntivirusPolicy.ConvertToPolicySettings(), timestamp = DateTime.UtcNow };
            };
            Wrapper.OnItemsAdded = (c, a, k, items) => { };
            Wrapper.OnGetAntivirusLicense = (c, a, k) => null;
            Wrapper.OnAntivirusStatusChange = (c, k, s) => { };
            Wrapper.OnGetEndPointSecuritySettings = (c, a, k, u, d) => null;
            Wrapper.OnEndPointSecurityAgentLogs = (c, l) => { };
            Wrapper.ServerOpened += server => server.onClientConnected += id => { if (id == ControllerId) connected.Set(); };
            Wrapper.Start(false, port.ToString(), null, null);

            Agent = new AgentClient(string.Format("http://127.0.0.1:{0}/AlraDexServer/", port), ControllerId, AgentName, "agent-2", null, null);
            run = Agent.RunAsync(cts.Token);
            if (!connected.Wait(TimeSpan.FromSeconds(20)))
            {
                throw new TimeoutException("stand-in agent did not connect");
            }
        }

        public void Dispose()
        {
            cts.Cancel();
            Wrapper.CancellationTokenSource.Cancel();
            try { run.Wait(TimeSpan.FromSeconds(5)); } catch (AggregateException) { }
        }
    }

    /// <summary>
    /// The jobs of the controller wrapper that the controller manager service passes through.
    /// </summary>
    public class ControllerWrapperTests : IClassFixture<WrapperFixture>
    {
        private readonly WrapperFixture fx;

        public ControllerWrapperTests(WrapperFixture fx)
        {
            this.fx = fx;
        }

        [Fact]
        public async Task Antivirus_policy_change_makes_the_agent_fetch_the_converted_policy()
        {
            string policyGuid = Guid.NewGuid().ToString();
            var result = await fx.Wrapper.DaldarioNotifyPolicyChange(fx.ControllerId, policyGuid, WrapperFixture.AgentName);
            Assert.Contains(policyGuid, result);

            var deadline = DateTime.UtcNow.AddSeconds(15);
            while (!fx.Agent.Operations.FetchedSettings.ContainsKey(StandInAgent.AgentOperations.AntivirusService) && DateTime.UtcNow < deadline)
            {
                await Task.Delay(100);
            }
            lock (fx.AntivirusPolicyRequests) { Assert.Contains(policyGuid, fx.AntivirusPolicyRequests); }
            Assert.NotEmpty(fx.Agent.Operations.FetchedSettings[StandInAgent.AgentOperations.AntivirusService].settings);
        }

        [Fact]
        public async Task Operation_on_a_controller_that_is_not_connected_faults_with_ControllerNotAvailable()
        {
            var ex = await Assert.ThrowsAsync<FaultException<WrapperControllerException>>(
                () => fx.Wrapper.SendMessage(Guid.NewGuid(), WrapperFixture.AgentName, "nobody"));
            Assert.Equal((int)ControllerError.ControllerNotAvailable, ex.Detail.GetMessageEventLogID());
        }    }
}
