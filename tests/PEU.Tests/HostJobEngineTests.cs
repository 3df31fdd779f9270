using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.PEU.API;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.WCF.Client;
using Xunit;

namespace PEU.Tests
{
    /// <summary>
    /// The job engine in the host: a job queued through the PEU services as the web console's
    /// gateway queues it, picked by JobPicker and run by its facade; and the policy scheduler's
    /// jobs for a saved policy.
    /// </summary>
    [Collection("PEUHost")]
    public class HostJobEngineTests
    {
        private readonly PEUHost host;

        public HostJobEngineTests(PEUHost host)
        {
            this.host = host;
        }

        /// <summary>
        /// A message for a managed device is queued, picked and run by the agent facade, which
        /// checks the product licence before it calls the controller: with no licence the job ends
        /// Failed with the licence failure recorded on it.
        /// </summary>
        [Fact]
        public void MessageIsPickedAndFailsOnTheLicenceCheck()
        {
            SEPJobTicket ticket;
            using (var agent = new SEPClient<IAgent, SEPReauthFormsInspector>(Authentication.Forms))
            {
                ticket = agent.Client.SendMessage(host.DeviceName, "Please save your work", PEUHost.Tenant);
            }

            Assert.Equal(SEPJobType.SendMessage, ticket.JobType);
            using (var jobs = new SEPClient<IJob, SEPFormsInspector>(Authentication.Forms))
            {
                SEPJobStatus status = WaitFor(() => jobs.Client.GetJobStatus(ticket), s => s == SEPJobStatus.Failed || s == SEPJobStatus.Complete, TimeSpan.FromSeconds(60));
                SEPJob job = jobs.Client.GetJob(new SEPJobTicket(ticket.Id, ticket.JobType, status, PEUHost.Tenant, false));
                Assert.Equal(SEPJobStatus.Failed, status);
                Assert.NotEqual(default(DateTime), job.DatePicked);
                Assert.Equal(SEPJobFailureType.FailedLicenseCheck, job.JobFailure.JobFailureType);
            }
        }

        /// <summary>
        /// The policy saved on the device's group comes due: the scheduler queues a RunPolicy job
        /// for the device with the policy's id.
        /// </summary>
        [Fact]
        public void SavedPolicyQueuesARunPolicyJobForItsDevice()
        {
            // Listing every tenant's jobs is for the host's own callers.
            using (var jobs = new SEPClient<IJob, SEPFormsInspector>(Authentication.System))
            {
                SEPJob queued = WaitFor(
                    () => jobs.Client.GetAllJobs(PEUHost.Tenant).Where(t => t.JobType == SEPJobType.RunPolicy).Select(t => jobs.Client.GetJob(t))
                        .FirstOrDefault(j => j != null && j.JobArguments.DeviceName == host.DeviceName),
                    j => j != null,
                    PEUHost.PolicyDelay + TimeSpan.FromSeconds(60));

                var args = Assert.IsType<SEPJobPolicyArgs>(queued.JobArguments);
                Assert.Equal(host.PolicyGuid, args.Guid);
                Assert.Equal(PEUHost.Tenant, args.TenantName);
            }
        }

        private static T WaitFor<T>(Func<T> read, Func<T, bool> done, TimeSpan timeout)
        {
            var clock = Stopwatch.StartNew();
            T value = read();
            while (!done(value))
            {
                Assert.True(clock.Elapsed < timeout, "still " + value + " after " + timeout);
                Thread.Sleep(500);
                value = read();
            }

            return value;
        }
    }
}
