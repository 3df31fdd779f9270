using System;
using LANDETRO.SEP.Core.PEU;
using LANDETRO.SEP.Core.PEU.Base;
using Xunit;

namespace PEU.Tests
{
    /// <summary>
    /// A job queued through a PEU service and handed out by the Job service, as JobPicker asks for it.
    /// </summary>
    public class JobServiceTests : IDisposable
    {
        private readonly JobsFolder folder = new JobsFolder();

        public void Dispose() { folder.Dispose(); }

        [Fact]
        public void ShutdownQueuedByAgentServiceIsHandedToThePickerOnce()
        {
            var ticket = new Agent().ShutdownDevice("pc1", true, 5, "Header", "Going down", "tenantA");
            var jobService = new Job();

            Assert.Equal(SEPJobStatus.New, jobService.GetJobStatus(ticket));

            SEPJob picked = jobService.GetNextJob();
            Assert.NotNull(picked);
            Assert.Equal(SEPJobType.ShutdownDevice, picked.JobType);
            Assert.Equal("pc1", picked.JobArguments.DeviceName);
            Assert.Null(jobService.GetNextJob());
        }
    }
}
