using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Client;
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

        /// <summary>
        /// The device with antivirus moves into the group where antivirus is on: the agent
        /// deployment plug-in queues the job that installs antivirus on it (among other jobs it may
        /// queue for the device).
        /// </summary>
        [Fact]
        public void DeviceMovedIntoAnAntivirusGroupQueuesItsAntivirusDeployment()
        {
            // The plug-in hears of moves once it has read the devices (its line in the host log).
            WaitFor(() => Directory.GetFiles(host.Folder, "*.log").Any(f => ReadShared(f).Contains("[Info] Run: Successfully connected to CS")), seen => seen, TimeSpan.FromSeconds(120));
            using (var cs = new CsClient())
            {
                CSDevices devices = cs.GetDevices(PEUHost.Tenant);
                Device moving = devices.FindDeviceByName(host.MovingDeviceName);
                moving.ParentGuid = host.GroupGuid;
                moving.EntityChanged = true;
                cs.SetDevices(PEUHost.Tenant, devices);
            }

            using (var jobs = new SEPClient<IJob, SEPFormsInspector>(Authentication.System))
            {
                SEPJob queued = WaitFor(
                    () => jobs.Client.GetAllJobs(PEUHost.Tenant).Where(t => t.JobType == SEPJobType.InstallSubagent).Select(t => jobs.Client.GetJob(t))
                        .FirstOrDefault(j => j != null && j.JobArguments.DeviceName == host.MovingDeviceName
                            && (j.JobArguments as SEPJobChangeServiceArgs)?.ServicesTypes.Contains(SEPPEUServiceType.Antivirus) == true),
                    j => j != null,
                    TimeSpan.FromSeconds(60));

                var args = Assert.IsType<SEPJobChangeServiceArgs>(queued.JobArguments);
                Assert.Equal(SEPPEUServiceType.Antivirus, Assert.Single(args.ServicesTypes));
            }
        }

        private static string ReadShared(string path)
        {
            using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return reader.ReadToEnd();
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
