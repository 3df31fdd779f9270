using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.PEU;
using LANDETRO.SEP.Core.PEU.API;
using LANDETRO.SEP.Core.PEU.Base;
using Tests.Shared;
using Xunit;

namespace PEU.Tests
{
    /// <summary>
    /// The Job service published as the host's publisher does (net.tcp on 127.0.0.1, with the
    /// host's authentication manager), over the configured jobs folder, for the maintenance
    /// scheduler of this process to call.
    /// </summary>
    public sealed class JobService : InProcessServices
    {
        public JobService()
            : base("peu-job-service-")
        {
            // The scheduler's timer callbacks wait on the service's replies, which need pool
            // threads of this same process: enough are made ready at once.
            ThreadPool.SetMinThreads(64, 64);
            Publish(ServiceSettings.Authentication("PEUTests"), new[] { Tuple.Create(typeof(Job), typeof(IJob)) }, "NetTcp");
        }
    }

    [CollectionDefinition("JobService")]
    public class JobServiceCollection : ICollectionFixture<JobService>
    {
    }

    /// <summary>
    /// The maintenance scheduler's passes over the queue, with the intervals, retention periods and
    /// retry limit of App.config: jobs left in progress by a restart go back to New; failed jobs
    /// go back to New or are dropped by their retry counts; finished jobs are purged after the
    /// retention period; stalled jobs are restarted after the idle period.
    /// </summary>
    [Collection("JobService")]
    public class JobMaintenanceTests : IDisposable
    {
        private const string Tenant = "tenantA";

        private readonly JobsFolder folder = new JobsFolder();

        private readonly JobMaintenanceScheduler scheduler = new JobMaintenanceScheduler(null);

        private readonly JobService service;

        public JobMaintenanceTests(JobService service)
        {
            this.service = service;
            WCFEnvironment.ClientSettingsPath = service.Folder;
        }

        public void Dispose()
        {
            scheduler.Stop();
            scheduler.Dispose();
            folder.Dispose();
        }

        private static SEPJob Message(string device, int maxRetries, int retries, DateTime picked)
        {
            return new SEPJob(SEPJobType.SendMessage, maxRetries, new SEPJobMessageArgs(device, "hello", Tenant))
            {
                Retries = retries,
                DatePicked = picked,
                JobFailure = retries == 0 ? null : new SEPJobFailure(SEPJobFailureType.GeneralFailure, SEPJobFailureSource.Agent, "agent not connected"),
            };
        }

        /// <summary>
        /// Writes the job into the queue as the job manager keeps it: type_id_status.json under the
        /// tenant's folder.
        /// </summary>
        private string Put(SEPJob job, SEPJobStatus status)
        {
            string dir = Path.Combine(folder.Root, Tenant);
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, string.Format("{0}_{1}_{2}.json", (int)job.JobType, job.GetJobTicket(0).Id, (int)status));
            using (FileStream file = File.Create(path))
            {
                new DataContractJsonSerializer(typeof(SEPJob)).WriteObject(file, job);
            }

            return job.JobArguments.DeviceName;
        }

        /// <summary>
        /// The status each device's job has in the queue, or null once it is gone.
        /// </summary>
        private SEPJobStatus? StatusOf(string device)
        {
            string dir = Path.Combine(folder.Root, Tenant);
            foreach (string file in Directory.GetFiles(dir, "*.json"))
            {
                SEPJob job;
                try
                {
                    using (FileStream stream = File.OpenRead(file))
                    {
                        job = (SEPJob)new DataContractJsonSerializer(typeof(SEPJob)).ReadObject(stream);
                    }
                }
                catch (Exception)
                {
                    // Being rewritten by the scheduler's call: read again on the next look.
                    continue;
                }

                if (job.JobArguments.DeviceName == device)
                {
                    string name = Path.GetFileNameWithoutExtension(file);
                    return (SEPJobStatus)int.Parse(name.Substring(name.LastIndexOf('_') + 1));
                }
            }

            return null;
        }

        private void WaitUntil(Func<bool> done, string what)
        {
            var clock = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(clock.Elapsed < TimeSpan.FromSeconds(20), what);
                Thread.Sleep(100);
            }
        }

        private void Start()
        {
            Assert.True(scheduler.Init(service));
            Assert.True(scheduler.Start());
        }

        [Fact]
        public void JobsLeftInProgressByARestartGoBackToNew()
        {
            string picked = Put(Message("picked", 2, 0, DateTime.Now), SEPJobStatus.Picked);
            string sending = Put(Message("sending", 2, 0, DateTime.Now), SEPJobStatus.QueuedForMessageToDevice);
            string failed = Put(Message("failed", 0, 0, DateTime.Now), SEPJobStatus.Error);

            Assert.True(scheduler.Init(service));
            WaitUntil(() => StatusOf(picked) == SEPJobStatus.New && StatusOf(sending) == SEPJobStatus.New, "in-progress jobs not resubmitted");
            Assert.Equal(SEPJobStatus.Completed_Failed, StatusOf(failed));
        }

        [Fact]
        public void FailedJobsAreRetriedOrDroppedByTheirRetryCounts()
        {
            DateTime longAgo = DateTime.Now.AddHours(-1);
            string noRetries = Put(Message("no-retries", 0, 0, longAgo), SEPJobStatus.Failed);
            string firstFailure = Put(Message("first-failure", 2, 0, DateTime.Now), SEPJobStatus.Failed);
            string spent = Put(Message("spent", 2, 2, longAgo), SEPJobStatus.Failed);
            string due = Put(Message("due", 5, 1, longAgo), SEPJobStatus.Failed);
            // The second try waits 4 * e seconds from the time the job was picked.
            string waiting = Put(Message("waiting", 5, 1, DateTime.Now), SEPJobStatus.Failed);

            Start();
            WaitUntil(() => StatusOf(noRetries) == null && StatusOf(spent) == null, "jobs without retries left not dropped");
            WaitUntil(() => StatusOf(firstFailure) == SEPJobStatus.New && StatusOf(due) == SEPJobStatus.New, "jobs with retries left not resubmitted");
            Assert.Equal(SEPJobStatus.Failed, StatusOf(waiting));
        }

        [Fact]
        public void AFailedJobThatCannotBeReadDoesNotHoldBackTheOthers()
        {
            // Listed first (oldest), a failed job whose file holds no job.
            string dir = Path.Combine(folder.Root, Tenant);
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, string.Format("{0}_{1}_{2}.json", (int)SEPJobType.SendMessage, "unreadable", (int)SEPJobStatus.Failed)), "not a job");
            Thread.Sleep(1100);
            string firstFailure = Put(Message("first-failure", 2, 0, DateTime.Now), SEPJobStatus.Failed);

            Start();
            WaitUntil(() => StatusOf(firstFailure) == SEPJobStatus.New, "failed job behind an unreadable one not resubmitted");
        }

        [Fact]
        public void FinishedJobsArePurgedAfterTheRetentionPeriod()
        {
            long retention = long.Parse(System.Configuration.ConfigurationManager.AppSettings["CompletedRetentionPeriod"]);
            DateTime elapsed = DateTime.Now.AddMilliseconds(-2 * retention);
            SEPJob old = Message("old", 2, 0, elapsed);
            old.DateCompleted = elapsed;
            SEPJob oldFailed = Message("old-failed", 2, 0, elapsed);
            oldFailed.DateCompleted = elapsed;
            SEPJob recent = Message("recent", 2, 0, DateTime.Now);
            recent.DateCompleted = DateTime.Now;
            string oldDevice = Put(old, SEPJobStatus.Completed);
            string oldFailedDevice = Put(oldFailed, SEPJobStatus.Completed_Failed);
            string recentDevice = Put(recent, SEPJobStatus.Completed);

            Start();
            WaitUntil(() => StatusOf(oldDevice) == null && StatusOf(oldFailedDevice) == null, "finished jobs not purged");
            Assert.Equal(SEPJobStatus.Completed, StatusOf(recentDevice));
        }

        [Fact]
        public void StalledJobsAreRestartedAfterTheIdlePeriod()
        {
            // The restart pass of Init resets every job in progress, so the stalled ones are put
            // in once it has run.
            string marker = Put(Message("marker", 2, 0, DateTime.Now), SEPJobStatus.Picked);
            Assert.True(scheduler.Init(service));
            WaitUntil(() => StatusOf(marker) == SEPJobStatus.New, "restart pass did not run");

            long idle = long.Parse(System.Configuration.ConfigurationManager.AppSettings["IdleRetentionPeriod"]);
            string stalled = Put(Message("stalled", 2, 0, DateTime.Now.AddMilliseconds(-2 * idle)), SEPJobStatus.Scanning);
            string busy = Put(Message("busy", 2, 0, DateTime.Now), SEPJobStatus.Scanning);
            Assert.True(scheduler.Start());
            WaitUntil(() => StatusOf(stalled) == SEPJobStatus.New, "stalled job not restarted");
            Assert.Equal(SEPJobStatus.Scanning, StatusOf(busy));
        }

        /// <summary>
        /// Stopping a scheduler that never used its policy cache opens no channel to the configuration
        /// service (one opened while the host stops waited without end for the answer to its preamble).
        /// </summary>
        [Fact]
        public void StopOpensNoChannelToTheConfigurationService()
        {
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                string settings = Path.Combine(service.Folder, WCFEnvironment.ClientSettingsFileName);
                XDocument clients = XDocument.Load(settings);
                clients.Root.Add(new XElement("Endpoint", new XAttribute("Contract", typeof(IConfigurationManager).FullName),
                    new XAttribute("Address", "net.tcp://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/ConfigurationManager")));
                clients.Save(settings);

                var unused = new JobMaintenanceScheduler();
                Assert.True(Task.Run(() => unused.Stop()).Wait(TimeSpan.FromSeconds(60)), "Stop waits on the configuration service");
                Assert.False(silent.Pending());
            }
            finally
            {
                silent.Stop();
            }
        }
    }
}
