/*
 * Keeps a job queue in order as a service plugin. Init reads timing and retry settings, creates
 * the shared job client and starts a one-time background pass that sets jobs left mid-processing
 * back to New. Start then creates three thread-pool timers. One deletes completed jobs once their
 * retention period has passed, one resubmits or deletes failed jobs using retry limits and an
 * exponential delay, and one resets stalled jobs. ProcessCompleted and ProcessFailed share the
 * client created in Init, while ProcessIdle and ReSubmitUnprocessedJobs open their own client for
 * each pass. Stop disposes the timers and, if it was ever created, the lazily built policy cache.
 */
namespace LANDETRO.SEP.Core.PEU {
    using DL = LANDETRO.Common.Utilities.Logger;
    using LANDETRO.Common.WCF.Base;
    using LANDETRO.SEP.Base;
    using LANDETRO.SEP.Core.ConfigurationService.Base;
    using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
    using LANDETRO.SEP.Core.ControllerManager.Base;
    using LANDETRO.SEP.Core.PEU.API;
    using LANDETRO.SEP.Core.PEU.Base;
    using LANDETRO.SEP.Core.PEU.JobQueue;
    using LANDETRO.SEP.Core.Reporting.Base;
    using LANDETRO.SEP.Provisioning.Base;
    using LANDETRO.SEP.Store.Base;
    using LANDETRO.SEP.WCF.Client;
    using ML.Svc;
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    public class JobMaintenanceScheduler : MarshalByRefObject, IServicePlugin, IDisposable{
        #region Private Members

        // Logging Category
        private static string Category = "PEUJobMaintenanceScheduler";

        /// <summary>
        /// Fires ProcessCompleted every completedScheduleInterval milliseconds. Created in Start
        /// and disposed in both Stop and Dispose.
        /// </summary>
        private Timer completedJobsTimer;
        private Timer failedJobsTimer;
        private Timer idleJobsTimer;

        /// <summary>
        /// All periods and intervals below are in milliseconds. They are filled by Init, because
        /// the Timer constructor and AddMilliseconds take them as milliseconds.
        /// </summary>
        private long completedRetentionPeriod = 0;
        private long idleRetentionPeriod = 0;

        private long completedScheduleInterval = 0;
        private long failedScheduleInterval = 0;
        private long idleScheduleInterval = 0;

        /// <summary>
        /// Global cap on retries for failed jobs. It bounds the exponent in
        /// ResubmitFailedJobWithDelay and decides when failed policy jobs are deleted in
        /// ProcessFailed.
        /// </summary>
        private short jobRetriesAllowed = 0;
        /// <summary>
        /// Shared client used by the timer callbacks ProcessCompleted and ProcessFailed. Those
        /// callbacks depend on Init having run before Start.
        /// </summary>
        private SEPClient<IJob, SEPFormsInspector> jobManager;
        /// <summary>
        /// Defaults to a cache built by CreatePolicyCache on first access of PolicyCache. Only the
        /// retry branch of ProcessFailed uses it, so a scheduler that never meets a repeated
        /// policy-job failure never creates one.
        /// </summary>
        private Lazy<IPolicyCache> policyCache = new Lazy<IPolicyCache>(CreatePolicyCache);

        #endregion Private Members

        #region Public Members

        /// <summary>
        /// Creates a new instance of <see cref="JobMaintenanceScheduler"/> with policy cache injection
        /// </summary>
        /// <param name="policyCache">An instance of <see cref="IPolicyCache"/> containing the cached policies</param>
        public JobMaintenanceScheduler(IPolicyCache policyCache) {
            // Replaces the default lazy factory, so CSPolicyCache.CreateInstance is not called
            // when a cache is injected. The passed instance is returned as is, including null.
            this.policyCache = new Lazy<IPolicyCache>(() => policyCache);
        }

        /// <summary>
        /// Creates a new instance of <see cref="JobMaintenanceScheduler"/>.
        /// </summary>
        public JobMaintenanceScheduler() { }

        /// <summary>
        /// Gets the instance of <see cref="IPolicyCache"/> containing the cached policies
        /// </summary>
        public IPolicyCache PolicyCache {
            // Reading Value creates the default cache on first access. Stop checks IsValueCreated
            // first so that it does not create one.
            get { return policyCache.Value; }
        }

        private static CSPolicyCache CreatePolicyCache() {
            return CSPolicyCache.CreateInstance();
        }

        /// <summary>Gets the plugin name.</summary>
        /// <returns>
        /// The unique name of the plugin
        /// </returns>
        public string GetPluginName() {
            return "MaintenanceScheduler";
        }

        /// <summary>Initialize this instance.</summary>
        /// <param name="host">A reference to the service host.</param>
        public bool Init(IServiceHost host) {

            // Created once per Init with system authentication. It stays open for the life of the
            // plugin and is released only in Dispose.
            this.jobManager = new SEPClient<IJob, SEPFormsInspector>(Authentication.System);

            // A missing or unparsable setting leaves the out value at 0, and the check below then
            // applies the default. For example, an absent CompletedScheduleInterval becomes 300000
            // ms, which is 5 minutes. An explicit 0 is treated the same as absent.
            long.TryParse(ConfigurationManager.AppSettings["CompletedScheduleInterval"], out completedScheduleInterval);
            if (completedScheduleInterval == 0) {
                completedScheduleInterval = 300000;
            }
            
            DL.Info("Init: CompletedScheduleInterval set to [{0}]", Category, completedScheduleInterval.ToString());

            // Same fallback as above, with a default of 60000 ms (1 minute) between failed-job
            // passes.
            long.TryParse(ConfigurationManager.AppSettings["FailedScheduleInterval"], out failedScheduleInterval);
            if (failedScheduleInterval == 0) {
                failedScheduleInterval = 60000;
            }

            DL.Info("Init: FailedScheduleInterval set to [{0}]", Category, failedScheduleInterval.ToString());

            // Same fallback as above, with a default of 7200000 ms (2 hours) between idle-job
            // passes.
            long.TryParse(ConfigurationManager.AppSettings["IdleScheduleInterval"], out idleScheduleInterval);
            if (idleScheduleInterval == 0) {
                idleScheduleInterval = 7200000;
            }

            DL.Info("Init: IdleScheduleInterval set to [{0}]", Category, idleScheduleInterval.ToString());

            // Default of 1800000 ms (30 minutes): how long a completed job is kept after its
            // DateCompleted before ProcessCompleted deletes it.
            long.TryParse(ConfigurationManager.AppSettings["CompletedRetentionPeriod"], out completedRetentionPeriod);
            if(completedRetentionPeriod == 0) {
                completedRetentionPeriod = 1800000;
            }

            DL.Info("Init: CompletedRetentionPeriod set to [{0}]", Category, completedRetentionPeriod.ToString());

            // Default of 3600000 ms (1 hour): how long after its DatePicked a job in an in-between
            // state counts as stalled in ProcessIdle.
            long.TryParse(ConfigurationManager.AppSettings["IdleRetentionPeriod"], out idleRetentionPeriod);
            if(idleRetentionPeriod == 0) {
                idleRetentionPeriod = 3600000;
            }

            DL.Info("Init: IdleRetentionPeriod set to [{0}]", Category, idleRetentionPeriod.ToString());

            // Parsed as a short. A value outside the short range fails to parse, stays 0 and so
            // falls back to the default of 10.
            short.TryParse(ConfigurationManager.AppSettings["JobRetriesAllowed"], out jobRetriesAllowed);
            if (jobRetriesAllowed == 0) {
                jobRetriesAllowed = 10;
            }

            DL.Info("Init: JobRetriesAllowed set to [{0}]", Category, jobRetriesAllowed.ToString());

            // Resubmit unprocessed jobs on service restart if any
            Task.Run(() =>
            {
                this.ReSubmitUnprocessedJobs();
            });
                     
            return true;
        }

        /// <summary>Starts this instance.</summary>
        public bool Start() {
            DL.Info("Start: MaintenanceScheduler >>", Category);

            // Completed Jobs -  Every 5 minutes we'll check to see the state of completed jobs
            this.completedJobsTimer = new Timer(ProcessCompleted, null, completedScheduleInterval, completedScheduleInterval);
            DL.Info("Start: Initiated Completed Jobs timer" , Category);      

            // Failed Jobs - Every 1 minute we'll check to see the state of failed jobs
            this.failedJobsTimer = new Timer(ProcessFailed, null, failedScheduleInterval, failedScheduleInterval);
            DL.Info("Start: Initiated Failed Jobs timer", Category);

            // Idle Jobs - Every 2 hours we'll check to see the state of the jobs
            this.idleJobsTimer = new Timer(ProcessIdle, null, idleScheduleInterval, idleScheduleInterval);
            DL.Info("Start: Initiated Idle Jobs timer", Category);

            DL.Info("Start: MaintenanceScheduler <<", Category);
            return true;
        }

        /// <summary>Performs application-defined tasks associated with freeing, releasing, or
        /// resetting unmanaged resources.</summary>
        public void Stop() {
            DL.Info("Stop: MaintenanceScheduler >>", Category);
            try {

                // The null checks cover a Stop that comes before Start, when no timers exist yet.
                if(this.completedJobsTimer != null) {
                    this.completedJobsTimer.Dispose();
                }

                if(this.failedJobsTimer != null) {
                    this.failedJobsTimer.Dispose();
                }

                if(this.idleJobsTimer != null) {
                    this.idleJobsTimer.Dispose();
                }

                // Only a cache that was used is disposed: making one here would open a channel to the
                // configuration service while the host stops. A disposal failure skips the log and
                // nothing else, since this is the last step.
                if(this.policyCache.IsValueCreated && this.PolicyCache != null) {
                    this.PolicyCache.Dispose();
                }

            } catch(Exception e) {
                DL.Error("Stop: Failed with [{0}]", Category, e.ToString());
            }
            DL.Info("Stop: MaintenanceScheduler <<", Category);
        }

        /// <summary>
        /// Lazy object's lifetime is infinite
        /// </summary>
        public override object InitializeLifetimeService() {
            // A null lease means the remoting lease never expires, so a proxy to this object in
            // another application domain is not disconnected while the host runs.
            return null;
        }

        #endregion Public Members

        #region Private Methods

        /// <summary>
        /// Checks for completed jobs (status == 3 or 31) and delete the jobs that properly elapsed
        /// </summary>
        /// <param name="obj">
        /// Timer state; not used
        /// </param>
        private void ProcessCompleted(object obj) {
            DL.Info("ProcessCompleted: >>", Category);
            try {

                // Tickets of both completed states are merged into one list and go through the
                // same retention rule.
                List<SEPJobTicket> completedJobs = this.jobManager.Client.GetAllJobs(SEPJobStatus.Completed);
                List<SEPJobTicket> failedJobs = this.jobManager.Client.GetAllJobs(SEPJobStatus.Completed_Failed);

                if(failedJobs != null && failedJobs.Count > 0) {
                    completedJobs.AddRange(failedJobs);
                }

                if (completedJobs != null && completedJobs.Count > 0) {
                    foreach (var completedJob in completedJobs) {
                        try {
                            SEPJob job = this.jobManager.Client.GetJob(completedJob);
                            
                            if (job != null) {

                                // Retention is counted from DateCompleted. For example, a job
                                // completed at 10:00 with the default 1800000 ms is held on passes
                                // before 10:30 and deleted on the first pass at or after 10:30.
                                if (job.DateCompleted.AddMilliseconds(this.completedRetentionPeriod) <= DateTime.Now){
                                    
                                    DL.Info("ProcessCompleted: Found elapsed job with id [{0}] and completed on [{1}]..deleting job", Category, completedJob.Id, job.DateCompleted.ToShortTimeString());
                                    this.jobManager.Client.DeleteJob(completedJob);
                                }
                                else {
                                    DL.Info("ProcessCompleted: Found non-elapsed job with id [{0}] and completed on [{1}]..holding job", Category, completedJob.Id, job.DateCompleted.ToShortTimeString());
                                }
                            }
                            else {
                                // A ticket whose job cannot be loaded is kept and retried on every
                                // later pass.
                                DL.Warn("ProcessCompleted: Job with name [{0}] could not be retrieved", Category, completedJob.GetTicketFileName());
                            }
                            
                        }
                        catch (Exception ex) {
                            // The per-job catch logs at Info level and moves on to the next
                            // ticket. The outer catch only handles failures of the list calls.
                            DL.Info("ProcessCompleted: Failed while processing job with [{0}]", Category, ex.ToString());
                        }
                    } // next job
                }
                else {
                    DL.Info("ProcessCompleted: No completed jobs found", Category);
                }
            }
            catch (Exception e) {
                DL.Error("ProcessCompleted: Failed with [{0}]", Category, e.ToString());
            }
            DL.Info("ProcessCompleted: <<", Category);
        }

        /// <summary>
        /// Checks for failed jobs (status == 2) and marks them for resubmission
        /// </summary>
        /// <param name="obj">
        /// Timer state; not used
        /// </param>
        private void ProcessFailed(object obj) {
            DL.Info("ProcessFailed: >>", Category);
            try {

                IList<SEPJobTicket> failedJobs = this.jobManager.Client.GetAllJobs(SEPJobStatus.Failed);

                if (failedJobs != null && failedJobs.Count > 0) {
                    // Each job has its own try, so an exception on one job skips only that job
                    // and the remaining jobs are still processed in this pass.
                    foreach (var failedJob in failedJobs) {
                        try {

                            // The job is used below without a null check. A null here throws and
                            // skips this job through the catch below.
                            var job = this.jobManager.Client.GetJob(failedJob);

                            DL.Info("ProcessFailed: Found failed job with id [{0}]", Category, failedJob.Id);

                            // If this is a first failure, then just resubmit the job
                            if (job.JobFailure == null || job.Retries == 0) {

                                // If there are no retries permitted, just delete the job
                                if (job.MaxRetries == 0) {

                                    DL.Info("ProcessFailed: First failure but no retries permitted, deleting job....", Category, failedJob.Id);
                                    this.jobManager.Client.DeleteJob(failedJob);
                                }
                                else {

                                    DL.Info("ProcessFailed: First failure, resubmitting job immediately", Category, failedJob.Id);
                                    this.jobManager.Client.UpdateJobStatus(job, SEPJobStatus.New);
                                }
                            }
                            else {

                                // Only jobs whose arguments are SEPJobPolicyArgs are limited by
                                // jobRetriesAllowed here. Any other job goes straight to the
                                // delayed resubmit, where only its own MaxRetries can delete it.
                                var policyArgs = job.JobArguments as SEPJobPolicyArgs;
                                PatchManagementPolicy policy = null;

                                if (policyArgs != null) {
                                    // The policy is looked up by guid and tenant. A missing policy
                                    // or one of another type gives null, and then only the retry
                                    // count decides.
                                    policy = this.PolicyCache.GetPolicy(policyArgs.Guid, policyArgs.TenantName) as PatchManagementPolicy;
                                    DL.Info("ProcessFailed: Retry count [{0}], is PatchManagementPolicy null [{1}]", Category, job.Retries.ToString(), (null == policy).ToString());

                                    // A patch-management policy with ImmediateInstallIfMissed
                                    // keeps the job going past jobRetriesAllowed.
                                    // ResubmitFailedJobWithDelay can still delete it once
                                    // job.MaxRetries is reached.
                                    if (job.Retries < this.jobRetriesAllowed || (policy != null && policy.ImmediateInstallIfMissed)) {
                                        ResubmitFailedJobWithDelay(this.jobManager, job);
                                    }
                                    else {
                                        DL.Info("ProcessFailed: Deleting patch management job", Category);
                                        this.jobManager.Client.DeleteJob(failedJob);
                                    }
                                }
                                else {
                                    ResubmitFailedJobWithDelay(this.jobManager, job);
                                }
                            }
                        }
                        catch (Exception ex) {
                            DL.Info("ProcessFailed: Failed during failed job processing with [{0}]", Category, ex.ToString());
                        }
                    } // next job
                }
                else {
                    DL.Info("ProcessFailed: No failed jobs found", Category);
                }
            }
            catch (Exception e) {
                DL.Error("ProcessFailed: Failed with [{0}] ", Category, e.ToString());
            }
            DL.Info("ProcessFailed: <<", Category);
        }

        /// <summary>
        /// Checks for idle jobs (status != {0 (New), 2 (Failed), 3 (Completed)}) and resubmits those jobs that somehow stalled. 
        /// </summary>
        /// <param name="obj">
        /// Timer state; not used
        /// </param>
        private void ProcessIdle(object obj) {
            DL.Info("ProcessIdle: >>", Category);
            try {
                // Opens a new client for each pass and disposes it when the pass ends, separate
                // from the shared jobManager field.
                using (var jobManager = new SEPClient<IJob, SEPFormsInspector>(Authentication.System)) {

                    // Keeps every job whose status is not New, Failed or Completed. The query is
                    // lazy and is evaluated when the foreach below enumerates it.
                    var idleJobs = jobManager.Client.GetAllJobs().Where(item => item.JobStatus != SEPJobStatus.New &&
                                                                                item.JobStatus != SEPJobStatus.Failed &&
                                                                                item.JobStatus != SEPJobStatus.Completed);
                    // Only controls the summary log after the loop. Jobs are reset one by one,
                    // whether or not any others are.
                    bool flag = false;
                    if ((idleJobs != null) ) {

                        foreach(var idleJob in idleJobs) {
                            
                            try {

                                var job = jobManager.Client.GetJob(idleJob);
                                // Strict comparison: a job becomes stalled only once DatePicked
                                // plus idleRetentionPeriod is earlier than the local time now.
                                if(job.DatePicked.AddMilliseconds(this.idleRetentionPeriod) < DateTime.Now) {
                                    // The retry count is logged as 0 when there is no failure
                                    // record, matching how ProcessFailed treats such jobs as first
                                    // failures.
                                    DL.Warn("ProcessIdle: Found idle job with date picked [{0}] and retries [{1}]..restarting job", Category, job.DatePicked.ToShortTimeString(), job.JobFailure == null ? "0" : job.Retries.ToString());
                                    jobManager.Client.UpdateJobStatus(job, SEPJobStatus.New);
                                    flag = true;
                                }
                            }
                            catch(Exception ex) {
                                DL.Error("ProcessIdle: Failed while processing job with [{0}] ", Category, ex.ToString());
                            }
                        } // next job

                        if (flag) {
                            DL.Info("ProcessIdle: Idle jobs found and updated", Category);
                        }
                    }
                    else {
                        DL.Info("ProcessIdle: No jobs found", Category);
                    }
                }
            }
            catch (Exception e) {
                DL.Error("ProcessIdle: Failed with [{0}] ", Category, e.ToString());
            }
            DL.Info("ProcessIdle: <<", Category);
        }

        /// <summary>
        /// Uses an exponential backoff algorithm to determine whether or not to resubmit a failed job. The effect of the formula is
        /// 
        ///     Retry 1 - 4 seconds
        ///     Retry 2 - 11 seconds
        ///     Retry 3 - 30 seconds
        ///     Retry 4 - 82 seconds
        ///     Retry 5 - 222 seconds
        ///     Retry 6 - 603 seconds
        ///     Retry 7 - 1642 seconds
        ///     Retry 8 - 4463 seconds
        ///     Retry 9 - 12130 seconds
        ///     Retry 10 - 32974 seconds
        /// </summary>
        /// <param name="jobService">Reference to the JobManager service</param>
        /// <param name="job">The failed job</param>
        private void ResubmitFailedJobWithDelay(SEPClient<IJob, SEPFormsInspector> jobService, SEPJob job) {

            // A MaxRetries of 0 disables this per-job cap. Only jobs with a positive limit that
            // has been reached are deleted.
            if(job.MaxRetries > 0 && job.Retries >= job.MaxRetries) {
                DL.Info("ResubmitFailedJob: Job has exceeded number of permitted retries; MaxRetries [{0}], Retry Count [{1}]. Deleting....", Category, job.MaxRetries, job.Retries);

                // Rebuilds a Failed ticket for the job so that DeleteJob can find it, using the
                // same hash truncation length as the job queue.
                jobService.Client.DeleteJob(job.GetJobTicket(SEPJobStatus.Failed, LANDETRO.SEP.Core.PEU.JobQueue.JobManager.TruncateHashLength));
            }
            else {

                // The delay is 4·e^n seconds, where n is the retry count capped at
                // jobRetriesAllowed. For example, 3 retries give 4·e³ ≈ 80.3 s, which is about
                // 80342 ms. With the default cap of 10, any count from 10 up gives 4·e¹⁰ ≈ 88106
                // s.
                double timeout = TimeSpan.FromSeconds(2 * 2 * Math.Exp(job.Retries > jobRetriesAllowed ? jobRetriesAllowed : job.Retries)).TotalMilliseconds;
                DL.Info("ResubmitFailedJob: Exponent delay calculated at [{0}] ms", Category, timeout.ToString());

                // The delay is measured from DatePicked. If it has not yet passed, the job stays
                // Failed and is tested again on the next ProcessFailed pass.
                if (DateTime.Now > job.DatePicked.AddMilliseconds(timeout)) {
                    DL.Info("ResubmitFailedJob: Failed [{0}] times, resubmitting job with date picked [{1}]", Category, job.Retries.ToString(), job.DatePicked.ToShortTimeString());
                    jobService.Client.UpdateJobStatus(job, SEPJobStatus.New);
                }
                else
                    DL.Info("ResubmitFailedJob: Failed [{0}] times, waiting before resubmitting job with date picked [{1}]", Category, job.Retries.ToString(), job.DatePicked.ToString());
            }
        }


          /// <summary>
          /// Checks for unprocessed jobs (status != {0 (New), 31 (Completed_Failed), 2 (Failed), 3 (Completed)}) and 
          /// resubmit those jobs that somehow stalled if service has been started,restarted or stopped 
          /// while job is being processed
          /// </summary>
          private void ReSubmitUnprocessedJobs()
          {
            DL.Info("ResubmitJob: >>", Category);
            try
            {
                // Uses its own short-lived client, so it does not depend on the jobManager field
                // and can run alongside Start.
                using (var jobManager = new SEPClient<IJob, SEPFormsInspector>(Authentication.System))
                {
                    // Excludes Completed_Failed as well as New, Failed and Completed. Every other
                    // status is taken as processing that the restart interrupted.
                    var unProcessedJobs = jobManager.Client.GetAllJobs().Where(item => item.JobStatus != SEPJobStatus.New && item.JobStatus != SEPJobStatus.Completed_Failed && item.JobStatus != SEPJobStatus.Failed &&
                                                                                item.JobStatus != SEPJobStatus.Completed);
                    bool flag = false;
                    if ((unProcessedJobs != null) )
                    {

                        foreach (var unProcessedJob in unProcessedJobs)
                        {

                            try
                            {

                                // Unlike ProcessIdle, there is no DatePicked check here. Every job
                                // that matches is set back to New at once.
                                var job = jobManager.Client.GetJob(unProcessedJob);

                                // A GetJob that throws, or a null job here, lands in the catch
                                // below and skips only that job.
                                DL.Warn("ResubmitJob: Found job [{0}]  of type [{1}] are unprocessed are halted and resubmitted, restarting job", Category, unProcessedJob.Id, job.JobType.ToString());
                                jobManager.Client.UpdateJobStatus(job, SEPJobStatus.New);
                                flag = true;                        
                                    
                            }
                            catch (Exception ex)
                            {
                                DL.Error("ResubmitJob after Service Restart: Failed while processing job with [{0}] ", Category, ex.ToString());
                                
                            }
                        } // next job

                        if (flag)
                        {
                            DL.Info("ResubmitJob: UnProcessed jobs found and ReSubmitted", Category);
                        }
                    }
                   
                }
            }
            catch (Exception e)
            {
                DL.Error("ResubmitJob: Failed with [{0}] ", Category, e.ToString());
            }
            DL.Info("ResubmitJob: <<", Category);
          }

        #endregion Private Methods

        #region IDisposable Members 

        /// <summary>
        /// Releases the timers and the shared client. The policy cache is released only in Stop.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if(disposing) {
                // Disposing a timer that Stop already disposed has no further effect, so Stop and
                // Dispose can both run in either order.
                if(this.completedJobsTimer != null)
                    this.completedJobsTimer.Dispose();

                if(this.failedJobsTimer != null)
                    this.failedJobsTimer.Dispose();

                if(this.idleJobsTimer != null)
                    this.idleJobsTimer.Dispose();

                if(this.jobManager != null)
                    this.jobManager.Dispose();
            }
        }

        public void Dispose() {
            Dispose(true);
            // Tells the garbage collector that no finalization is needed, since Dispose(true) has
            // already released everything.
            GC.SuppressFinalize(this);
        }

        #endregion  IDisposable Members 
    }
}
