/*
 * Polls a job service on a timer and hands each fetched job to a handler chosen by its job type.
 * Init builds the facades, the job client and the type-to-handler map, and reads the interval and
 * thread count from app settings. Start creates the running-task list and the timer. Each tick,
 * Process fills free slots up to numOfThreads with tasks running ProcessNextJob, which fetches one
 * job under a lock and passes it to ProcessJob. ProcessJob runs the handler, records success or
 * failure on the job in a continuation, and blocks until that continuation ends. Stop and Dispose
 * release the timer and the facades.
 */
using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.PEU.API;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.PEU.Facade;
using LANDETRO.SEP.Core.PEU.Interfaces;
using LANDETRO.SEP.WCF.Client;
using ML.Svc;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Threading;
using System.Threading.Tasks;

namespace LANDETRO.SEP.Core.PEU
{
    public class JobPicker : MarshalByRefObject, IServicePlugin, IDisposable
    {
        /// <summary>
        /// Passed as the log category on every Logger call in this class.
        /// </summary>
        private static String Category = "PEUJobPicker";
        /// <summary>
        /// Default used when the JobPickerInterval setting is missing or not an integer. It serves
        /// as both the timer's first delay and its period.
        /// </summary>
        private int interval = 5000; //miliseconds

        public String GetPluginName() { return "JobPicker"; }

        #region Constructors

        /// <summary>
        /// Leaves every facade, the client and the lock object null; Init assigns them before Start
        /// is called.
        /// </summary>
        public JobPicker()
        {

        }

        //used for testing purposes
        public JobPicker(INotificationFacade notificationFacade,
                         IReportingFacade reportingFacade,
                         IAssetTrackingFacade assetTrackingFacade,
                         IAntivirusFacade antivirusFacade,
                         IAgentFacade agentFacade,
                         IPatchManagementFacade patchManagementFacade)
        {
            this.notificationFacade = notificationFacade;
            this.reportingFacade = reportingFacade;
            this.assetTrackingFacade = assetTrackingFacade;
            this.avFacade = antivirusFacade;
            this.agentFacade = agentFacade;
            this.patchManagementFacade = patchManagementFacade;

            // Only facades passed as non-null get entries, so job types of a null facade end up in
            // ProcessJob's "No facade worker found" failure path.
            InitializeFacadeWorkers();
        }
        #endregion

        /// <summary>
        /// Upper bound on concurrent ProcessNextJob tasks. While it is still zero, Process never
        /// starts a task, because Count &lt; 0 is never true.
        /// </summary>
        private int numOfThreads;

        /// <summary>
        /// Holds the tasks started by Process that have not finished yet. The list itself is the
        /// lock that Process and the removal continuations share.
        /// </summary>
        private List<Task> runningThreads;

        /// <summary>
        /// Serializes GetNextJob calls, so only one task at a time asks the job service for its
        /// next job.
        /// </summary>
        private object lckObject;

        /// <summary>
        /// Fires Process every interval milliseconds; created in Start and disposed in Stop and
        /// Dispose.
        /// </summary>
        Timer jobTimer;

        /// <summary>
        /// API exposed by the microservice.
        /// Can be used when configuring services inside the service host. 
        /// </summary>
        /// <param name="host">the service host for this plugin.</param>
        /// <returns>returns true if successful.</returns>
        public Boolean Init(IServiceHost host)
        {
            // Stays true unless a step throws. On an exception the error is logged, not rethrown,
            // and the host receives false.
            Boolean result = true;
            try
            {
                lckObject = new object();

                agentFacade = new LANDETRO.SEP.Core.PEU.Facade.AgentFacade();

                // The antivirus facade is built on the agent facade, so agentFacade must be
                // assigned before this line.
                avFacade = new AntivirusFacade(agentFacade);

                patchManagementFacade = new LANDETRO.SEP.Core.PEU.Facade.PatchManagementFacade();

                notificationFacade = new LANDETRO.SEP.Core.PEU.Facade.NotificationFacade();

                reportingFacade = new LANDETRO.SEP.Core.PEU.Facade.ReportingFacade();

                assetTrackingFacade = new LANDETRO.SEP.Core.PEU.Facade.AssetTrackingFacade();

                // Its Client is used by ProcessNextJob to fetch jobs and by the failure handler to
                // read a job's current status.
                jobManager = new SEPClient<IJob, SEPFormsInspector>(Authentication.KeyPair);

                // Must follow the facade assignments, since the map only gets entries for facades
                // that are non-null at this point.
                InitializeFacadeWorkers();

                Int32 customInterval;
                // TryParse returns false for a missing or non-numeric setting, which keeps the
                // 5000 ms default.
                if (Int32.TryParse(ConfigurationManager.AppSettings["JobPickerInterval"], out customInterval))
                {
                    interval = customInterval; //millisecs
                    Logger.Info("Init: Using custom interval set at [{0}]", JobPicker.Category, customInterval.ToString());
                }

                Int32 customNumberOfThreads;
                // A parsed value is used as-is. Zero or a negative number means Process never
                // finds a free slot.
                if (Int32.TryParse(ConfigurationManager.AppSettings["JobNumberOfThreads"], out customNumberOfThreads))
                {
                    numOfThreads = customNumberOfThreads;
                    Logger.Info("Init: Using custom number of threads set at [{0}]", JobPicker.Category, customNumberOfThreads.ToString());
                }
                else
                {
                    // Integer division: 8 processors give 4 tasks. A single processor gives 0,
                    // which the next line raises to 1.
                    numOfThreads = Environment.ProcessorCount / 2;
                    if (numOfThreads == 0)
                        numOfThreads = 1; //at least one thread

                    Logger.Info("Init: Using [{0}] maximum threads", JobPicker.Category, numOfThreads.ToString());
                }
            }
            catch (Exception ex)
            {
                result = false;
                Logger.Error("Init: Failed with [{0}]", JobPicker.Category, ex.ToString());
            }

            return result;

        }

        private IAgentFacade agentFacade;
        private IPatchManagementFacade patchManagementFacade;
        private INotificationFacade notificationFacade;
        private IAntivirusFacade avFacade;
        private IReportingFacade reportingFacade;
        private IAssetTrackingFacade assetTrackingFacade;
        private SEPClient<IJob, SEPFormsInspector> jobManager;

        /// <summary>
        /// Maps each job type to an asynchronous handler; ProcessJob looks up the handler by the
        /// job's JobType.
        /// </summary>
        private Dictionary<SEPJobType, Func<SEPJob, Task>> facadeWorkers;

        private void InitializeFacadeWorkers()
        {
            // A new map is built on every call, and indexer assignment adds or overwrites, so a
            // repeated key never throws.
            facadeWorkers = new Dictionary<SEPJobType, Func<SEPJob, Task>>();

            if (patchManagementFacade != null)
            {
                // Each method group is bound to the facade instance held at this moment.
                // Reassigning a facade field later does not change the map until it is rebuilt.
                facadeWorkers[SEPJobType.RunPolicy] = patchManagementFacade.RunPolicyAsync;
                facadeWorkers[SEPJobType.PatchManagementScan] = patchManagementFacade.ScanAsync;
                facadeWorkers[SEPJobType.PatchManagementChangePatch] = patchManagementFacade.ChangePatch;
            }

            if (agentFacade != null)
            {
                facadeWorkers[SEPJobType.AgentChange] = agentFacade.ChangeAgent;
                facadeWorkers[SEPJobType.SubAgentChange] = agentFacade.ChangeSubAgent;
                facadeWorkers[SEPJobType.AgentInstallAndServices] = agentFacade.InstallAgentAndServicesAsync;
                facadeWorkers[SEPJobType.SendMessage] = agentFacade.SendMessage;
                facadeWorkers[SEPJobType.PowerManagementReboot] = agentFacade.RebootDevice;
                facadeWorkers[SEPJobType.PowerManagementShutdown] = agentFacade.Shutdown;
                facadeWorkers[SEPJobType.AgentCheck] = agentFacade.CheckAgent;
            }

            if (notificationFacade != null)
            {
                facadeWorkers[SEPJobType.CreateNotification] = notificationFacade.CreateNotification;
                facadeWorkers[SEPJobType.CreateNotificationForReportGeneration] = notificationFacade.CreateNotificationForReportGeneration;
            }

            if (reportingFacade != null)
            {
                facadeWorkers[SEPJobType.ReportingGenerateReport] = reportingFacade.GenerateReport;
            }

            if (avFacade != null)
            {
                facadeWorkers[SEPJobType.AntivirusFullScan] = avFacade.RunPolicyFullScan;
                facadeWorkers[SEPJobType.AntivirusQuickScan] = avFacade.RunPolicyQuickScan;
                facadeWorkers[SEPJobType.QuickScan] = avFacade.QuickScan;
                facadeWorkers[SEPJobType.FullScan] = avFacade.FullScan;
                facadeWorkers[SEPJobType.UpdateDefinitions] = avFacade.UpdateDefinitions;
                facadeWorkers[SEPJobType.Rescan] = avFacade.Rescan;
                facadeWorkers[SEPJobType.AntiVirusRestore] = avFacade.Restore;
                facadeWorkers[SEPJobType.AntiVirusDelete] = avFacade.Delete;
            }
            if (assetTrackingFacade != null)
            {
                facadeWorkers[SEPJobType.Audit] = assetTrackingFacade.AuditAsync;
            }
        }

        /// <summary>
        /// Timer callback on a pool thread; args is the null state given in Start. A new tick can
        /// start while an earlier one is still inside this method.
        /// </summary>
        private void Process(Object args)
        {
            Logger.Info("Process: >>", JobPicker.Category);

            try
            {
                // The check and the adds happen under one lock, so the free-slot count cannot
                // change while slots are being filled. Example: numOfThreads 4 with 1 running
                // gives 3 new tasks.
                lock (runningThreads)
                if (runningThreads.Count < numOfThreads)
                {
                    int threadsAvailable = numOfThreads - runningThreads.Count;
                    Logger.Info("Process: Threads available [{0}]", JobPicker.Category, threadsAvailable.ToString());

                    for (int index = 0; index < threadsAvailable; index++)
                    {
                        Task nextTask;
                        runningThreads.Add(nextTask = Task.Factory.StartNew(() =>
                        {
                            this.ProcessNextJob();
                        }
                        ));

                        Logger.Info("Process: Task added with current count [{0}]", JobPicker.Category, runningThreads.Count.ToString());

                        // The continuation frees the slot once ProcessNextJob returns. ProcessJob
                        // waits for the job's status continuation, so a slot stays held while the
                        // job it fetched is still running.
                        nextTask.ContinueWith(cTask =>
                        {
                            // Continuations run on pool threads while Process may be adding to the
                            // same List<Task>, so the list is locked here.
                            lock (runningThreads)
                            {
                                runningThreads.Remove(cTask);
                                Logger.Info("Process: Task removed with current count [{0}]", JobPicker.Category, runningThreads.Count.ToString());
                            }
                        }
                        );
                    }
                }
                else
                {
                    Logger.Info("Process: No more available threads for this schedule <<", JobPicker.Category);
                }
            }
            catch (Exception ex)
            {
                // Only logged; the timer keeps firing, so the next tick tries again.
                Logger.Error("Process: Failed with [{0}] <<", JobPicker.Category, ex.ToString());
            }

            Logger.Info("Process: <<", JobPicker.Category);
        }

        /// <summary>
        /// Each call handles at most one job. It returns once that job's status has been written,
        /// or at once when the queue is empty.
        /// </summary>
        private void ProcessNextJob()
        {
            Logger.Info("ProcessNextJob: >>", JobPicker.Category);
            try
            {
                SEPJob userJob = null;

                // GetNextJob runs one call at a time here; handling the fetched job happens
                // outside the lock, in parallel with other tasks.
                lock (lckObject)
                {
                    Logger.Info("ProcessNextJob: Get next job from Job Manager", JobPicker.Category);
                    userJob = jobManager.Client.GetNextJob();
                }

                // A null result means no pending job, so the task ends and its slot is freed by
                // the continuation in Process.
                if (userJob != null)
                {
                    Logger.Info("ProcessNextJob: Retrieved job of type [{0}]....processing", JobPicker.Category, userJob.JobType.ToString());

                    this.ProcessJob(userJob);

                    Logger.Info("ProcessNextJob: Job processed", JobPicker.Category);
                }
                else
                {
                    Logger.Info("ProcessNextJob: No pending jobs found ", JobPicker.Category);
                }
            }
            catch (Exception ex)
            {
                // Errors from fetching or processing are logged and swallowed, so the task always
                // completes normally.
                Logger.Error("ProcessNextJob: Failed with [{0}] <<", JobPicker.Category, ex.ToString());
            }
            Logger.Info("ProcessNextJob: <<", JobPicker.Category);

        }

        private void ProcessJob(SEPJob job)
        {
            // A job without arguments is skipped and gets no status update.
            if (job.JobArguments != null)
            {
                //build exception handler.
                Action<Task> exceptionHandler = (task) =>
                {
                    // Runs after the handler task ends, whatever its outcome. Without an
                    // exception, the job file is marked Succeeded.
                    if (!task.IsFaulted)
                    {
                        job.UpdateFileJobStatus(SEPJobStatus.Succeeded);
                        Logger.Info("ProcessJob: Succeded {0} job. DeviceName: {1} <<", JobPicker.Category, job.JobType.ToString(), job.JobArguments.DeviceName);
                    }
                    else
                    {
                        // Re-reads the status from the job service by the job's ticket, so a
                        // cancellation recorded elsewhere is seen here.
                        SEPJobStatus currentStatus = jobManager.Client.GetJobStatus(job.GetJobTicket(LANDETRO.SEP.Core.PEU.JobQueue.JobManager.TruncateHashLength));
                        // For a faulted task, Exception is an AggregateException, and
                        // InnerException is its first wrapped exception.
                        Logger.Error("ProcessJob: Failed processing job {0} with exception [{1}]. Job status: [{2}]",
                            JobPicker.Category,
                            job.JobType.ToString(),
                            task.Exception.InnerException.ToString(),
                            currentStatus.ToString());

                        // A canceled job keeps its status: neither JobFailure nor the file status
                        // is touched.
                        if (currentStatus != SEPJobStatus.Canceled)
                        {
                            //check if the job status was set by the facade. If not, set it to an unknown error.
                            if (job.JobFailure == null)
                            {
                                //If the service died and WCF communication failed, 
                                //the facade could get stuck and the job would have no status to show the reason of failure.
                                
                                //In this case we use a fail-safe approach.
                                //The job is failed and the the jobstatus is set to an "Unknown Issue".

                                string failureMessage = currentStatus.ToString();

                                // Picks the failure text: the inner message if it is non-empty,
                                // else the inner exception's ToString, else the status name read
                                // above.
                                if (task.Exception != null && task.Exception.InnerException != null)
                                {
                                    if (task.Exception.InnerException.Message != null && task.Exception.InnerException.Message.Length > 0)
                                    {
                                        failureMessage = task.Exception.InnerException.Message;
                                    }
                                    else
                                    {
                                        failureMessage = task.Exception.InnerException.ToString();
                                    }
                                }

                                Logger.Warn("JobStatus not set by facade. Setting to UnknownError", JobPicker.Category);
                                job.JobFailure = new SEPJobFailure(SEPJobFailureType.GeneralFailure, SEPJobFailureSource.Unknown, failureMessage);
                            }
                            //Do not update file version of the job if it's canceled. The Job Canceled status is already set in the file.
                            job.UpdateFileJobStatus(SEPJobStatus.Failed);
                        }
                    }
                };


                Logger.Info("ProcessJob: Starting {0} job. DeviceName: {1} >>", JobPicker.Category, job.JobType.ToString(), job.JobArguments.DeviceName);
                // Stays null when the lookup fails or the handler throws before returning a Task;
                // the catch below then marks the job Failed.
                Task dispatched = null;
                try
                {
                    // An unmapped job type throws into the catch below, which records a general
                    // failure on the job.
                    if (!facadeWorkers.ContainsKey(job.JobType))
                    {
                        throw new Exception("No facade worker found for job type " + job.JobType.ToString());
                    }
                    
                    // The continuation is chained onto the handler's task; a handler that throws
                    // synchronously lands in the catch instead.
                    dispatched = facadeWorkers[job.JobType](job).ContinueWith(exceptionHandler);
                }
                catch (Exception ex)
                {
                    Logger.Error("ProcessJob: Failed {0} job with [{1}]", JobPicker.Category, job.JobType.ToString(), ex.ToString());
                    job.JobFailure = new SEPJobFailure(SEPJobFailureType.GeneralFailure, SEPJobFailureSource.Unknown, ex.ToString());
                    job.UpdateFileJobStatus(SEPJobStatus.Failed);
                }
                if (dispatched != null)
                {
                    // Waits on the status continuation rather than on the handler, so the job's
                    // status is written before the caller's slot is freed. WaitAny does not
                    // rethrow if that continuation faults.
                    Task.WaitAny(dispatched);
                }
            }
            else
            {
                Logger.Warn("ProcessJob: JobArguments == null. Job not processed.", JobPicker.Category);
            }

            // The null check keeps this log line from failing for jobs that were skipped.
            Logger.Info("ProcessJob: Finished dispatching {0} job. DeviceName: {1} <<", JobPicker.Category, job.JobType.ToString(), job.JobArguments != null ? job.JobArguments.DeviceName : null);
        }

        /// <summary>
        /// Called by the service host whenever the microservice need to exit.
        /// </summary>
        public void Stop()
        {
            Logger.Info("Stop: >>", JobPicker.Category);

            // Disposing the timer stops further ticks; tasks already running are not waited on.
            if (jobTimer != null)
            {
                jobTimer.Dispose();
            }

            if (agentFacade != null)
            {
                agentFacade.Dispose();
            }

            Logger.Info("Stop: <<", JobPicker.Category);
        }

        /// <summary>
        ///  Called by the service host whenever the microservice should run. 
        /// </summary>
        /// <returns>Returns true for success.</returns>
        public Boolean Start()
        {
            // Each call replaces the list, and the capacity given here is only the initial size.
            runningThreads = new List<Task>(numOfThreads);

            //
            //the process will be called after "interval" millisecs have passed and will be executed every "interval" millisecs
            //
            Logger.Info("Start: Timer starting in [{0}]", JobPicker.Category, interval.ToString());
            // Both the due time and the period are interval, so the first Process call comes one
            // interval after Start, with null as its state.
            jobTimer = new Timer(Process, null, interval, interval);
            return true;
        }
        #region IDisposable

        /// <summary>
        /// A null lease makes the remoting lifetime of this MarshalByRefObject infinite, so its
        /// proxy is not disconnected while the host holds it.
        /// </summary>
        public override Object InitializeLifetimeService() { return null; }

        /// <summary>
        /// With disposing false, nothing is released.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                if (agentFacade != null)
                {
                    agentFacade.Dispose();
                }
                if (notificationFacade != null)
                {
                    notificationFacade.Dispose();
                }
                if (patchManagementFacade != null)
                {
                    patchManagementFacade.Dispose();
                }
                if (reportingFacade != null)
                {
                    reportingFacade.Dispose();
                }
                if (jobTimer != null)
                {
                    jobTimer.Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);

            // Tells the runtime not to run a finalizer for this object, since Dispose(true) has
            // already released its resources.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
