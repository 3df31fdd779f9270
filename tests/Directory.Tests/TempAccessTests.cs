namespace Directory.Tests
{
    using System;
    using System.Security.Principal;
    using System.Threading;

    using LANDETRO.SEP.Base;
    using LANDETRO.SEP.Core.TempAccess;
    using LANDETRO.SEP.Core.TempAccess.Base;
    using Xunit;

    /// <summary>
    /// Temporary access as a user of a tenant asks for it: the service reads the request code's
    /// agent and looks it up among the tenant's devices in the configuration service.
    /// </summary>
    [Collection(ConfigurationService.Collection)]
    public class TempAccessTests
    {
        private static readonly KeyStructure Access = new KeyStructure { StartTime = 1200, EndTime = 1800, Duration = 60, DeviceClasses = 3 };

        private readonly ConfigurationService configuration;

        public TempAccessTests(ConfigurationService configuration)
        {
            this.configuration = configuration;
        }

        /// <summary>
        /// The request key carries the agent id it was made for: a service that did not make it
        /// reads the same id back, which the access code's checks then look up.
        /// </summary>
        [Fact]
        public void RequestKeyCarriesTheAgentId()
        {
            string agentId = Guid.NewGuid().ToString("N");
            string requestKey = new TempAccess().GenerateRequestKey(agentId);

            Assert.Equal(27, requestKey.Length);
            Assert.Equal(agentId, new TempAccess().GetDeviceIdentfier(requestKey));
        }

        /// <summary>
        /// A request code made for an installed agent of the tenant validates and gets an access
        /// code; the same code with one checksum character changed is refused and gets none.
        /// </summary>
        [Fact]
        public void RequestCodeOfAnInstalledAgentGetsAnAccessCode()
        {
            string agentId = configuration.InstalledAgent;
            IPrincipal principal = Thread.CurrentPrincipal;
            Thread.CurrentPrincipal = new GenericPrincipal(new SEPFormsIdentity("operator", string.Empty, ConfigurationService.Tenant), new string[0]);
            try
            {
                string requestKey = new TempAccess().GenerateRequestKey(agentId);
                string changed = requestKey.Substring(0, 22) + (requestKey[22] == 'A' ? 'B' : 'A') + requestKey.Substring(23);

                Assert.Equal(RequestKeyCode.ValidKey, new TempAccess().IsRequestKeyValid(requestKey));
                Assert.Equal(30, new TempAccess().GetTempAccessCode(requestKey, Access).Length);
                Assert.Equal(RequestKeyCode.InvalidRequesstKey, new TempAccess().IsRequestKeyValid(changed));
                Assert.Equal(string.Empty, new TempAccess().GetTempAccessCode(changed, Access));
            }
            finally
            {
                Thread.CurrentPrincipal = principal;
            }
        }

        /// <summary>
        /// A well-formed request code is refused when its agent is not among the tenant's devices,
        /// or when the device's agent is not installed yet.
        /// </summary>
        [Fact]
        public void RequestCodeIsRefusedForAnUnknownDeviceAndAnAgentNotInstalled()
        {
            string pending = configuration.PendingAgent;
            IPrincipal principal = Thread.CurrentPrincipal;
            Thread.CurrentPrincipal = new GenericPrincipal(new SEPFormsIdentity("operator", string.Empty, ConfigurationService.Tenant), new string[0]);
            try
            {
                var service = new TempAccess();

                Assert.Equal(RequestKeyCode.NoDevice, service.IsRequestKeyValid(service.GenerateRequestKey(Guid.NewGuid().ToString("N"))));
                Assert.Equal(RequestKeyCode.AgentNotInstalled, service.IsRequestKeyValid(service.GenerateRequestKey(pending)));
            }
            finally
            {
                Thread.CurrentPrincipal = principal;
            }
        }
    }
}
