namespace Directory.Tests
{
    using System;

    using LANDETRO.SEP.Core.TempAccess;
    using Xunit;

    public class TempAccessTests
    {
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
    }
}
