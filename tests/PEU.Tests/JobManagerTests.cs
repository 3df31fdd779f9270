/*
 * Exercises the file-backed job queue in JobManager against the configured jobs folder, which the
 * JobsFolder fixture empties before and after each test. Tests run one at a time because
 * JobsFolder's assembly attribute turns off parallel runs, and every test shares that one folder.
 * Each test builds a fresh manager and follows jobs through enqueue, DequeueJob (which marks them
 * Picked) and UpdateJobStatus. Most checks go through GetJobStatus, GetJob and GetAllJobs, and
 * some read the tenant folder's file names directly. The cases cover duplicate refusal, age order
 * across tenants, retries, delayed jobs, deletion rules and damaged leftover files.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.PEU.JobQueue;
using Xunit;

namespace PEU.Tests
{
    /// <summary>
    /// The job queue: jobs kept as files named type_id_status under RootJobsFilePath/tenant.
    /// </summary>
    public class JobManagerTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so every test gets a freshly
        /// emptied folder, and Dispose deletes it again afterwards.
        /// </summary>
        private readonly JobsFolder folder = new JobsFolder();

        public void Dispose() { folder.Dispose(); }

        /// <summary>
        /// Two calls with the same device and tenant build equal jobs, which is what the duplicate
        /// tests rely on; the default tenant fixes the folder name the tests look into.
        /// </summary>
        private static SEPJob MessageJob(string device, string tenant = "tenantA")
        {
            // What the agent service queues for a send-message request.
            return new SEPJob(SEPJobType.ServiceMessage, (int)SEPPEUPriority.High, new SEPJobMessageArgs(device, "hello", tenant));
        }

        [Fact]
        public void QueuedJobIsPickedAndCompletesThroughItsStatusFiles()
        {
            var manager = new JobManager();
            SEPJobTicket ticket = manager.EnqueueJob(MessageJob("pc1"));

            string tenantDir = Path.Combine(folder.Root, "tenantA");
            // The status is the file name's last part, written as the enum's integer, so this
            // pattern matches only New files and exactly one is expected.
            Assert.Single(Directory.GetFiles(tenantDir, "*_" + (int)SEPJobStatus.New + ".json"));
            Assert.Equal(SEPJobStatus.New, manager.GetJobStatus(ticket));

            SEPJob picked = manager.DequeueJob();
            Assert.NotNull(picked);
            // The picker finds its worker under its own name for the same kind.
            Assert.Equal(SEPJobType.SendMessage, picked.JobType);
            Assert.Equal("pc1", picked.JobArguments.DeviceName);
            Assert.IsType<SEPJobMessageArgs>(picked.JobArguments);
            // DequeueJob stamps the pick time on the job it returns.
            Assert.NotEqual(default(DateTime), picked.DatePicked);
            Assert.Equal(SEPJobStatus.Picked, manager.GetJobStatus(ticket));
            // The only job is now Picked, so it is not handed out a second time and the queue
            // reports empty with null.
            Assert.Null(manager.DequeueJob());

            manager.UpdateJobStatus(picked, SEPJobStatus.Succeeded);
            // The test expects a Succeeded update to read back as Complete.
            Assert.Equal(SEPJobStatus.Complete, manager.GetJobStatus(ticket));
            // A fresh ticket carrying Complete is built because the original ticket still says
            // New, and the status is part of the job file's name.
            SEPJob done = manager.GetJob(new SEPJobTicket(ticket.Id, ticket.JobType, SEPJobStatus.Complete, "tenantA", false));
            Assert.NotEqual(default(DateTime), done.DateCompleted);
        }

        [Fact]
        public void SameJobIsRefusedWhileInProgressAndAcceptedOnceComplete()
        {
            var manager = new JobManager();
            manager.EnqueueJob(MessageJob("pc1"));

            // While the first pc1 job is New, an equal job is refused, and the exception's event
            // log id identifies the duplicate-ticket error.
            var refused = Assert.Throws<SEPPEUException>(() => manager.EnqueueJob(MessageJob("pc1")));
            Assert.Equal((int)SEPPEUErrorType.ErrorJobTicketAlreadyExists, refused.GetMessageEventLogID());

            SEPJob picked = manager.DequeueJob();
            // Still refused once the job is Picked: a duplicate is checked against in-progress
            // jobs, not only New ones.
            Assert.Throws<SEPPEUException>(() => manager.EnqueueJob(MessageJob("pc1")));

            // Another device is another job.
            Assert.NotNull(manager.EnqueueJob(MessageJob("pc2")));

            manager.UpdateJobStatus(picked, SEPJobStatus.Complete);
            // Once the first job is Complete, the same job is accepted as a new one.
            SEPJobTicket again = manager.EnqueueJob(MessageJob("pc1"));
            Assert.Equal(SEPJobStatus.New, manager.GetJobStatus(again));
            // The two New jobs are pc2 and the re-queued pc1.
            Assert.Equal(2, manager.GetAllJobs(SEPJobStatus.New).Count);
            // The test expects the completed pc1 file to be gone after pc1 is queued again.
            Assert.Empty(manager.GetAllJobs(SEPJobStatus.Complete));
        }

        [Fact]
        public void InstallAndRemoveOfTheSameServiceAreTwoJobs()
        {
            var manager = new JobManager();
            var services = new System.Collections.Generic.List<SEPPEUServiceType> { SEPPEUServiceType.Antivirus };
            manager.EnqueueJob(new SEPJob(SEPJobType.SubAgentChange, new SEPJobChangeServiceArgs(services, "tenantA", "pc1", true)));

            // Only the install flag differs from the first job, and that alone makes it a separate
            // job rather than a refused duplicate.
            Assert.NotNull(manager.EnqueueJob(new SEPJob(SEPJobType.SubAgentChange, new SEPJobChangeServiceArgs(services, "tenantA", "pc1", false))));
            Assert.Equal(2, manager.GetAllJobs(SEPJobStatus.New).Count);
        }

        [Fact]
        public void EnqueueRejectsMissingJobOrTenant()
        {
            var manager = new JobManager();
            Assert.Throws<SEPPEUException>(() => manager.EnqueueJob(null));
            Assert.Throws<SEPPEUException>(() => manager.EnqueueJob(MessageJob("pc1", "")));
            // Neither refused call leaves a job file behind.
            Assert.Empty(manager.GetAllJobs());
        }

        [Fact]
        public void OldestJobIsHandedOutFirstAcrossTenants()
        {
            var manager = new JobManager();
            var first = manager.EnqueueJob(MessageJob("pc1", "tenantB"));
            string firstFile = Directory.GetFiles(Path.Combine(folder.Root, "tenantB")).Single();
            // The tenantB file is backdated by five minutes. tenantA sorts first by folder name,
            // so getting pc1 first shows that file age decides the order, not the tenant.
            File.SetLastWriteTime(firstFile, DateTime.Now.AddMinutes(-5));
            var second = manager.EnqueueJob(MessageJob("pc2", "tenantA"));

            Assert.Equal("pc1", manager.DequeueJob().JobArguments.DeviceName);
            Assert.Equal("pc2", manager.DequeueJob().JobArguments.DeviceName);
            Assert.Null(manager.DequeueJob());
        }

        [Fact]
        public void RequeuedJobCountsARetryAndKeepsItsFailure()
        {
            var manager = new JobManager();
            manager.EnqueueJob(MessageJob("pc1"));
            SEPJob picked = manager.DequeueJob();

            picked.JobFailure = new SEPJobFailure(SEPJobFailureType.GeneralFailure, SEPJobFailureSource.Agent, "agent not connected");
            // The failure set on the job is saved with it when its status changes to Failed.
            manager.UpdateJobStatus(picked, SEPJobStatus.Failed);
            SEPJobTicket failed = manager.GetAllJobs(SEPJobStatus.Failed).Single();

            SEPJob stored = manager.GetJob(failed);
            Assert.Equal(SEPJobFailureType.GeneralFailure, stored.JobFailure.JobFailureType);
            // Failing does not count as a retry.
            Assert.Equal(0, stored.Retries);

            // Moving a Failed job back to New requeues it, and the next pick counts one retry
            // while keeping the earlier failure.
            manager.UpdateJobStatus(stored, SEPJobStatus.New);
            SEPJob retried = manager.DequeueJob();
            Assert.Equal(1, retried.Retries);
            Assert.Equal("agent not connected", retried.JobFailure.Description);
        }

        [Fact]
        public void DelayedJobWaitsForItsTimeAndIsReplacedByANewerOne()
        {
            var manager = new JobManager();
            var args = new SEPJobChangeArgs("pc1", "tenantA", true);
            manager.EnqueueJob(new SEPDelayedJob(SEPJobType.UpdateDevice, args, DateTime.Now.AddHours(1)));
            // The job is due an hour from now, so nothing is handed out yet.
            Assert.Null(manager.DequeueJob());

            // Queuing the same delayed job again replaces the waiting one.
            manager.EnqueueJob(new SEPDelayedJob(SEPJobType.UpdateDevice, args, DateTime.Now.AddSeconds(-1)));
            // The second, already-due job replaces the waiting one, leaving one job for the
            // tenant.
            Assert.Single(manager.GetAllJobs("tenantA"));

            SEPJob picked = manager.DequeueJob();
            Assert.NotNull(picked);
            // The test expects the picked job's type to read as AgentChange, although it was
            // queued as UpdateDevice.
            Assert.Equal(SEPJobType.AgentChange, picked.JobType);
            // Once picked it is a plain job.
            Assert.IsNotType<SEPDelayedJob>(picked);
            Assert.False(manager.GetAllJobs("tenantA").Single().IsDelayedJob);
        }

        [Fact]
        public void APickedDelayedJobsTicketFindsItsPlainJobFile()
        {
            var manager = new JobManager();
            var delayed = new SEPDelayedJob(SEPJobType.UpdateDevice, new SEPJobChangeArgs("pc1", "tenantA", true), DateTime.Now.AddSeconds(-1));
            manager.EnqueueJob(delayed);

            // Setting Picked directly, without DequeueJob, still returns a ticket that no longer
            // carries the delayed flag, and that ticket finds the job file.
            SEPJobTicket picked = manager.UpdateJobStatus(delayed, SEPJobStatus.Picked);
            Assert.False(picked.IsDelayedJob);
            Assert.NotNull(manager.GetJob(picked));
        }

        [Fact]
        public void ACorruptQueuedJobIsSkippedForTheNextJob()
        {
            string tenantDir = Path.Combine(folder.Root, "tenantA");
            Directory.CreateDirectory(tenantDir);
            // A truncated JSON file named in the type_id_status pattern with the New status.
            string corrupt = Path.Combine(tenantDir, "4_bad_" + (int)SEPJobStatus.New + ".json");
            File.WriteAllText(corrupt, "{\"JobType\":");
            // Backdated so it is the oldest New file and would be taken before pc1.
            File.SetLastWriteTime(corrupt, DateTime.Now.AddMinutes(-5));

            var manager = new JobManager();
            manager.EnqueueJob(MessageJob("pc1"));
            // The unreadable file is passed over and the queue goes on to the valid job.
            SEPJob picked = manager.DequeueJob();
            Assert.Equal("pc1", picked.JobArguments.DeviceName);
        }

        [Fact]
        public void OnlyFinishedOrWaitingJobsAreDeleted()
        {
            var manager = new JobManager();
            SEPJobTicket ticket = manager.EnqueueJob(MessageJob("pc1"));
            manager.DequeueJob();

            var pickedTicket = new SEPJobTicket(ticket.Id, ticket.JobType, SEPJobStatus.Picked, "tenantA", false);
            // Deleting a Picked job has no effect; the status check right after shows it still
            // there.
            manager.DeleteJob(pickedTicket);
            Assert.Equal(SEPJobStatus.Picked, manager.GetJobStatus(ticket));

            manager.UpdateJobStatus(manager.GetJob(pickedTicket), SEPJobStatus.Failed);
            // Once the job has Failed, the delete removes it and no jobs remain.
            manager.DeleteJob(new SEPJobTicket(ticket.Id, ticket.JobType, SEPJobStatus.Failed, "tenantA", false));
            Assert.Empty(manager.GetAllJobs());
        }

        [Fact]
        public void LeftoverTemporaryAndEmptyFilesDoNotStopTheQueue()
        {
            string tenantDir = Path.Combine(folder.Root, "tenantA");
            Directory.CreateDirectory(tenantDir);
            // One leftover temporary file and one zero-length job file.
            File.WriteAllText(Path.Combine(tenantDir, "4_abc_1.json_TMP"), "{}");
            File.WriteAllText(Path.Combine(tenantDir, "4_empty_0.json"), "");

            var manager = new JobManager();
            // Creating the manager already removes the temporary file.
            Assert.False(File.Exists(Path.Combine(tenantDir, "4_abc_1.json_TMP")));

            manager.EnqueueJob(MessageJob("pc1"));
            SEPJob picked = manager.DequeueJob();
            Assert.Equal("pc1", picked.JobArguments.DeviceName);
            // The empty job file is gone once the queue has been read.
            Assert.False(File.Exists(Path.Combine(tenantDir, "4_empty_0.json")));
        }
    }
}
