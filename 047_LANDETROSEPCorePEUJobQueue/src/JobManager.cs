/*
 * Keeps a disk-backed job queue in which each job is one JSON file in a per-tenant folder under a
 * configured root, named from its job type, argument hash and status. A status change is made by
 * rewriting the file under a new name. Enqueue writes a New file after checking other files for
 * the same job, and dequeue takes the oldest due New file and moves it to Picked. The other
 * lookups either build exact names or wildcard patterns, or parse file names back into tickets.
 * One lock object serialises enqueue, dequeue, delete and the rewrite step, and the constructor
 * must run first because it sets the root folder and the static hash truncation length that every
 * name depends on.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.PEU.Base;

namespace LANDETRO.SEP.Core.PEU.JobQueue
{
    /// <summary>
    /// JobManager is used to manage the lifecycle of the job (ticket based)
    /// </summary>
    public class JobManager : IJobManager
    {
        /// <summary>
        /// The Category being used
        /// </summary>
        private static string Category = "PEUJobManager";

        /// <summary>
        /// The root location of the jobs folder
        /// </summary>
        private string rootJobsFilePath;

        /// <summary>
        /// Locking object for when linq queries subsequent files
        /// </summary>
        private object lockObject = new object();

        /// <summary>
        /// File extension of json
        /// </summary>
        private string fileExtension = "json";

        /// <summary>
        /// File extension view file being used to edit.
        /// </summary>
        private string tmpExtension = "TMP";

        /// <summary>
        /// File extension for Delayues job.
        /// </summary>
        private string delayedFileExtension = "delayed.json";

        /// <summary>
        /// Number of hash elements that gets truncated from hash string
        /// </summary>
        public static int TruncateHashLength = 0;

        /// <summary>
        /// Constructor
        /// </summary>
        public JobManager()
        {
            // The root folder is required because every path is built from it, so the constructor
            // throws rather than leave the manager unconfigured.
            var rootJobsFilePath = ConfigurationManager.AppSettings["RootJobsFilePath"];
            if (!string.IsNullOrEmpty(rootJobsFilePath))
            {
                Logger.Info("Ctor: RootJobsFilePath set to [{0}]", Category, rootJobsFilePath);
                this.rootJobsFilePath = rootJobsFilePath;
            }
            else
            {
                Logger.Error("Ctor: RootJobsFilePath value could not be found. Please ensure this value exists in app.config file of hosting process.", Category, rootJobsFilePath);
                throw new ApplicationException("Could not locate RootJobsFilePath value in app.config; this value is required.");
            }

            var truncateHashLength = ConfigurationManager.AppSettings["TruncateHashLength"];

            // TryParse leaves TruncateHashLength at 0 when the setting is missing or not an
            // integer; the field is static, so all instances share the value parsed last.
            int.TryParse(truncateHashLength, out TruncateHashLength);

            Logger.Info("Ctor: Deleting previous temporary files if any", Category);
            // Removes leftover name_TMP backups from an interrupted status rewrite, so later scans
            // do not meet them; ParseFileName would otherwise delete them one at a time and throw.
            this.DeleteTemporaryFiles();

            Logger.Info("Ctor: TruncateHashLength set to [{0}]", Category, TruncateHashLength.ToString());
        }

        /// <summary>
        /// Serializes job object to JSON
        /// Saves file to disk
        /// Creates JobTicket and returns it
        /// </summary>
        /// <param name="job">job object to be serialized</param>
        /// <returns>JobTicket</returns>
        public SEPJobTicket EnqueueJob(SEPJob job)
        {
            Logger.Info("EnqueueJob: >>", Category);

            SEPJobTicket ticket = null;

            if (job == null)
            {
                Logger.Error("EnqueueJob: Empty job provided.", Category);
                throw new SEPPEUException(SEPPEUErrorType.ErrorEmptyJobSent);
            }

            // The tenant name becomes the subfolder of the job file, so it is checked before any
            // path is built.
            if (string.IsNullOrEmpty(job.JobArguments.TenantName))
            {
                Logger.Error("EnqueueJob: Empty tenant name provided.", Category);
                throw new SEPPEUException(SEPPEUErrorType.ErrorEmptyTenantName);
            }

            // The existence checks and the write run under the shared lock, so two callers in this
            // process cannot both pass the checks for the same arguments.
            lock (this.lockObject)
            {
                try
                {
                    // The ticket id comes from the argument hash, so jobs with the same type,
                    // tenant and arguments map to the same file name and count as duplicates.
                    var jobTicket = job.GetJobTicket(TruncateHashLength);
                    string filePath = this.GetFullFilePath(job, SEPJobStatus.New);

                    // If previous local file does not exists, and no other jobs exist with the same Args and are not Failed or Complete ignore
                    if (!File.Exists(filePath))
                    {
                        // Looks in the tenant folder for other files of this ticket, using the
                        // ticket's status-wildcard pattern.
                        var jobFilesSameArgsInProgress = this.SearchJobs(jobTicket.GetTicketFileNameStatusWildcard(), jobTicket.TenantName);

                        // Enqueue goes ahead when nothing matches, when every match is Complete or
                        // is PartialComplete with this id, or when the job is delayed. All is
                        // evaluated first and stops at the first match that fails the test, so
                        // only the finished files before that match are deleted. It still runs,
                        // and deletes, for delayed jobs.
                        if (jobFilesSameArgsInProgress == null || jobFilesSameArgsInProgress.Count == 0 || jobFilesSameArgsInProgress.All(item =>
                        {
                            var pulledJobTicket = ParseFileName(item);
                            var jobStatus = pulledJobTicket.JobStatus;
                            if (jobStatus == SEPJobStatus.Complete || (jobStatus == SEPJobStatus.PartialComplete && jobTicket.Id == pulledJobTicket.Id))
                            {
                                Logger.Info("EnqueueJob: Completed or Invalid Job found....deleting [{0}] job", Category, item.FullName);
                                // Finished copies are deleted as a side effect of the test, so the
                                // new file is the only copy of these arguments.
                                File.Delete(item.FullName);
                                return true;
                            }

                            return false;
                        }) || job is SEPDelayedJob)
                        {
                            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(SEPJob));

                            // CreateNew throws IOException if the file appeared after the
                            // existence check; the catch logs it and rethrows, so an existing job
                            // file is never overwritten here.
                            using (FileStream fs = new FileStream(filePath, FileMode.CreateNew))
                            {
                                Logger.Info("EnqueueJob: Writing file ticket to disk", Category);

                                ser.WriteObject(fs, job);
                            }

                            ticket = jobTicket;

                            Logger.Info("EnqueueJob: Job enqueued with id [{0}] <<", Category, ticket.Id);
                        }
                        else
                        {
                            Logger.Info("EnqueueJob: File already exists and is already in process [{0}] <<", Category, jobTicket.GetTicketFileNameStatusWildcard());
                            // A matching copy in any other status, Failed and Picked included,
                            // blocks a non-delayed enqueue.
                            throw new SEPPEUException(SEPPEUErrorType.ErrorJobTicketAlreadyExists);
                        }
                    }
                    else
                    {
                        // Handle Delayed Job Case Scenario, when lastwritetime is same of the file which is used to determine interval
                        var pulledJob = this.LoadJob(filePath);

                        // An existing New file that holds a delayed job is replaced: it is deleted
                        // and this method recurses. The recursion re-enters lockObject, which
                        // works because Monitor locks are reentrant, and then takes the no-file
                        // branch. LoadJob returns null for an unreadable file, and that case falls
                        // to the already-exists error.
                        if (pulledJob is SEPDelayedJob)
                        {
                            Logger.Info("EnqueueJob: Delayed Job Found....removing existing job and adding new one", Category, filePath);
                            // DeleteJob takes lockObject as well; the nested acquisition by the
                            // same thread succeeds.
                            this.DeleteJob(job.GetJobTicket(TruncateHashLength));
                            this.EnqueueJob(job);
                            // The recursive call's ticket is discarded and the ticket computed
                            // above is returned.
                            ticket = jobTicket;
                        }
                        else
                        {
                            Logger.Info("EnqueueJob: File already exists [{0}] <<", Category, filePath);
                            throw new SEPPEUException(SEPPEUErrorType.ErrorJobTicketAlreadyExists);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Warn("EnqueueJob: Failed with [{0}] <<", Category, ex.ToString());
                    // Null-job and empty-tenant errors are thrown before the lock and skip this
                    // log; everything inside the lock is logged as a warning and rethrown
                    // unchanged.
                    throw;
                }
            }

            Logger.Info("EnqueueJob: <<", Category);

            return ticket;
        }

        /// <summary>
        /// Returns the first job that is queued into this folder
        /// </summary>
        /// <returns>SEPJob</returns>
        public SEPJob DequeueJob()
        {
            SEPJob job = null;

            lock (this.lockObject)
            {
                Logger.Info("DequeueJob: >>", Category);
                try
                {
                    // Searches every tenant folder under the root for New files; the .*json* part
                    // of the pattern matches both plain .json and .delayed.json names.
                    var files = this.SearchJobs(string.Format("*_{0}.*{1}*", (int)SEPJobStatus.New, this.fileExtension), string.Empty);

                    if (files != null && files.Count > 0)
                    {
                        // Orders by oldest write time across all tenants, which replaces the
                        // creation-time order SearchJobs returned.
                        files = files.OrderBy(item => item.LastWriteTime).ToList();

                        foreach (var jobFile in files)
                        {
                            if (jobFile != null)
                            {
                                // An empty file cannot hold a job, so it is deleted rather than
                                // tried again on every dequeue.
                                if (jobFile.Length == 0)
                                {
                                    Logger.Warn("DequeueJob: Job [{0}] has size 0 bytes. Invalid file. Deleted. <<", Category, jobFile.Name);
                                    File.Delete(jobFile.FullName);
                                    job = null;
                                    continue;
                                }

                                // LoadJob returns null for an unreadable file. Such a file is not
                                // treated as delayed, and UpdateJobStatus then deletes it if it
                                // fails to deserialize.
                                job = this.LoadJob(jobFile.FullName);

                                var delayedJob = job as SEPDelayedJob;

                                if (delayedJob != null)
                                {
                                    // A delayed job whose execution time is still ahead stays on
                                    // disk as New, and the next file is tried.
                                    if (delayedJob.ExecutionTime > DateTime.Now)
                                    {
                                        job = null;
                                        continue;
                                    }
                                    else
                                    {
                                        // Any other file for the same ticket, such as a copy
                                        // already Picked, makes the due delayed copy wait for a
                                        // later dequeue.
                                        var jobfiles = this.SearchJobs(delayedJob.GetJobTicket(TruncateHashLength).GetTicketFileNameStatusWildcard(), job.JobArguments.TenantName);
                                        var matchingFile = jobfiles.Find(delegate(FileInfo file) { return file.FullName == jobFile.FullName; });
                                        // Removes this file itself, matched by full path, so only
                                        // the other copies are counted.
                                        jobfiles.Remove(matchingFile);
                                        if (jobfiles.Count > 0)
                                        {
                                            job = null;
                                            continue;
                                        }
                                    }
                                }

                                // This moves the file from New to Picked and returns the rewritten
                                // job. It returns null if the file turns out to be corrupt, which
                                // it deletes, and the next file is tried.
                                job = this.UpdateJobStatus(jobFile.FullName, SEPJobStatus.Picked);
                                if (job == null)
                                {
                                    continue;
                                }
                                Logger.Info("DequeueJob: Job dequeued [{0}] <<", Category, job.JobArguments.GetArgumentsHash(TruncateHashLength));
                                // Only one job is dequeued per call. If every file was skipped,
                                // job ends as null, because each skip path sets it to null.
                                break;
                            }
                        }
                    }
                    else
                    {
                        Logger.Info("DequeueJob: No jobs found on disk <<", Category);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("DequeueJob: Failed with [{0}] <<", Category, ex.ToString());
                    throw;
                }
            }

            Logger.Info("DequeueJob: <<", Category);
            return job;
        }

        /// <summary>
        /// Searches the filesystme for the file and returns the current status of the job; JobNotFound if it does not exist
        /// </summary>
        /// <param name="ticket">ticket of the job</param>
        /// <returns>SEPJobStatus</returns>
        public SEPJobStatus GetJobStatus(SEPJobTicket ticket)
        {
            try
            {
                Logger.Info("GetJobStatus: >>", Category);
                // A wildcard status gives a name such as 2_abc_*.json, so the search finds the job
                // in whatever status it has. Building the path also creates the tenant folder if
                // it is missing.
                var filePath = this.GetFullFilePath(ticket, true);
                var filePaths = this.SearchJobs(filePath, ticket.TenantName);

                if (filePaths.Count() > 1)
                {
                    Logger.Warn("UpdateJobStatus: Expected 1 result but more found", Category);
                }

                // When no file matches, First throws InvalidOperationException, which is logged
                // and rethrown, so a missing job reaches the caller as an exception. With several
                // matches, the oldest by creation time is used.
                var path = filePaths.First();
                var returnTicket = ParseFileName(path);
                
                Logger.Info("GetJobStatus: <<", Category);
                return returnTicket.JobStatus;
            }
            catch (Exception ex)
            {
                Logger.Error("GetJobStatus: Failed with [{0}] <<", Category, ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Gets full jobs for given tickets.
        /// </summary>
        /// <param name="tickets">tickets for which full jobs to be fetched.</param>
        /// <returns>Dictionary of ticket and jobs.</returns>
        public Dictionary<SEPJobTicket, SEPJob> GetAllDetailedJobs(IEnumerable<SEPJobTicket> tickets)
        {
            SEPJob job = null;
            var jobs = new Dictionary<SEPJobTicket, SEPJob>();
            try
            {
                // A null ticket list yields an empty dictionary.
                if ((tickets != null))
                {
                    foreach (SEPJobTicket ticket in tickets)
                    {
                        string filePath = string.Empty;
                        try
                        {
                            // The exact name uses the ticket's own status, so a ticket whose job
                            // has since moved to another status finds no file and is left out.
                            filePath = this.GetFullFilePath(ticket.TenantName, ticket.JobType, ticket.JobStatus, ticket.Id, ticket.IsDelayedJob);

                            if (System.IO.File.Exists(filePath))
                            {
                                DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(SEPJob));

                                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                                {
                                    job = ser.ReadObject(fs) as SEPJob;
                                }

                                if (job != null)
                                {
                                    // Add throws when an equal ticket is already a key, and the
                                    // general catch below then skips that entry.
                                    jobs.Add(ticket, job);
                                }
                            }
                        }
                        catch (System.Runtime.Serialization.SerializationException)
                        {
                            Logger.Warn("GetJob: Could not deserialize job file. Invalid file. Deleted.", Category);
                            // A file that fails to deserialize is treated as corrupt and removed
                            // from disk; other errors only skip the ticket.
                            System.IO.File.Delete(filePath);
                        }
                        catch (Exception)
                        {
                            Logger.Warn("GetJob: Could not retrieve job skipping", Category);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Nothing is rethrown, so the caller receives whatever jobs were collected before
                // a failure.
                Logger.Error("GetJob: Failed with [{0}] <<", Category, ex.ToString());
            }

            return jobs;
        }

        /// <summary>
        /// Retreives a job from the disk given a ticket
        /// </summary>
        /// <param name="ticket">ticket of the job</param>
        /// <returns>SEPJob if found</returns>
        public SEPJob GetJob(SEPJobTicket ticket)
        {
            SEPJob job = null;

            try
            {
                // Generate full path of the job
                string filePath = this.GetFullFilePath(ticket.TenantName, ticket.JobType, ticket.JobStatus, ticket.Id, ticket.IsDelayedJob);

                // A missing file, or any read or deserialization error, gives null; the error is
                // logged and the file is kept.
                if (System.IO.File.Exists(filePath))
                {
                    DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(SEPJob));

                    using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                    {
                        job = ser.ReadObject(fs) as SEPJob;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("GetJob: Failed with [{0}] <<", Category, ex.ToString());
            }

            return job;
        }

        /// <summary>
        /// Retrieves all jobs from disk with the specified status
        /// </summary>
        /// <param name="status">status to filter by</param>
        /// <returns>List of job tickets</returns>
        public List<SEPJobTicket> GetAllJobs(SEPJobStatus status, string tenantName)
        {
            try
            {
                List<SEPJobTicket> tickets = new List<SEPJobTicket>();
                // The pattern *_{status}.json matches only plain .json names, so delayed jobs
                // ending in .delayed.json are not listed. An empty tenant searches every tenant
                // folder.
                var filepaths = this.SearchJobs(string.Format("*_{0}.{1}", (int)status, this.fileExtension), tenantName);
                filepaths.ForEach(item =>
                {
                    // A malformed name makes ParseFileName throw FormatException, which ends the
                    // whole listing.
                    tickets.Add(ParseFileName(item));
                });


                return tickets;
            }
            catch (Exception ex)
            {
                Logger.Error("GetAllJobs: Failed with [{0}] <<", Category, ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Lists the jobs in the given status across all tenants.
        /// </summary>
        public List<SEPJobTicket> GetAllJobs(SEPJobStatus status)
        {
            return this.GetAllJobs(status, string.Empty);
        }

        /// <summary>
        /// Retrieves all jobs for a tenant current status is ignored
        /// </summary>
        /// <param name="tenantName">tenant name to pull all jobs for</param>
        /// <returns>List of job tickets</returns>
        public List<SEPJobTicket> GetAllJobs(string tenantName)
        {
            try
            {
                List<SEPJobTicket> tickets = new List<SEPJobTicket>();
                // The * pattern lists every file, including delayed jobs and _TMP backups.
                var filepaths = this.SearchJobs("*", tenantName);

                filepaths.ForEach(item =>
                {
                    try
                    {
                        // ParseFileName deletes a _TMP backup and throws
                        // InvalidOperationException, which is caught so the listing continues. A
                        // FormatException for any other odd name is not caught and ends the call.
                        tickets.Add(ParseFileName(item));
                    }
                    catch (System.InvalidOperationException)
                    {
                        Logger.Warn("GetAllJobs: File [{0}] was a temp file and deleted.", Category, item.Name);
                    }
                });

                return tickets;
            }
            catch (Exception ex)
            {
                Logger.Error("GetAllJobs: Failed with [{0}] <<", Category, ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Retrieves all current jobs for the current instance
        /// </summary>
        /// <returns>List of all current jobs</returns>
        public List<SEPJobTicket> GetAllJobs()
        {
            // An empty tenant makes SearchJobs scan the root and every tenant folder below it.
            return this.GetAllJobs(string.Empty);
        }

        /// <summary>
        /// Updates the status of a SEPJob and returns the ticket of the updated status job
        /// </summary>
        /// <param name="job">The job to be updated</param>
        /// <param name="jobStatus">new status of the job</param>
        public SEPJobTicket UpdateJobStatus(SEPJob job, SEPJobStatus jobStatus)
        {
            SEPJobTicket ticket;
            try
            {
                // A null status builds a wildcard name, so the job's file is found in whatever
                // status it currently has.
                string fullPath = this.GetFullFilePath(job, null);
                var filePaths = this.SearchJobs(fullPath, job.JobArguments.TenantName);

                if (filePaths.Count() > 1)
                {
                    Logger.Warn("UpdateJobStatus: Expected 1 result but more found", Category);
                    foreach (var file in filePaths)
                    {
                        Logger.Warn("FileName: {0}", Category, file.Name);
                    }
                }

                // With no match, First throws and the error is logged and rethrown; with several
                // matches, the oldest by creation time is rewritten.
                var path = filePaths.First();
                // The caller's JobFailure is passed on so that the rewritten file records it.
                var updatedJob = this.UpdateJobStatus(path.FullName, jobStatus, job.JobFailure);
                Logger.Info("UpdateJobStatus: jobStatus={0}, jobFailureType is {1}", Category, jobStatus, job.JobFailure == null ? string.Empty : job.JobFailure.JobFailureType.ToString());
                // The id, type and delayed flag come from the rewritten job, while the status is
                // the requested one. A delayed job moved to Picked therefore comes back as a
                // non-delayed ticket.
                ticket = new SEPJobTicket(updatedJob.JobArguments.GetArgumentsHash(TruncateHashLength), updatedJob.JobType, jobStatus, job.JobArguments.TenantName, updatedJob is SEPDelayedJob);
            }
            catch (Exception ex)
            {
                Logger.Error("UpdateJobStatus: Failed with [{0}] <<", Category, ex.ToString());
                throw;
            }

            return ticket;
        }

        /// <summary>
        /// Permantently deletes a job from the filesystem
        /// </summary>
        /// <param name="ticket">ticket of the job to be deleted</param>
        public void DeleteJob(SEPJobTicket ticket)
        {
            lock (this.lockObject)
            {
                // The path is built, and the tenant folder created if absent, before the status is
                // checked.
                var filePath = this.GetFullFilePath(ticket.TenantName, ticket.JobType, ticket.JobStatus, ticket.Id, ticket.IsDelayedJob);
                Logger.Info("DeleteJob: >>", Category);
                // Only these statuses can be deleted. Picked and any other status are refused with
                // a warning, not an exception.
                if (ticket.JobStatus == SEPJobStatus.Complete || ticket.JobStatus == SEPJobStatus.Failed || ticket.JobStatus == SEPJobStatus.New || ticket.JobStatus == SEPJobStatus.PartialComplete || ticket.JobStatus == SEPJobStatus.Completed_Failed)
                {
                    // A missing file is only logged, so deleting a job twice does not throw.
                    if (File.Exists(filePath))
                    {
                        Logger.Info("DeleteJob: Deleting file from [{0}]", Category, filePath);
                        File.Delete(filePath);
                    }
                    else
                    {
                        Logger.Warn("DeleteJob: Job not found at [{0}]", Category, filePath);
                    }
                }
                else
                {
                    Logger.Warn("DeleteJob: Attempted to delete job with invalid status [{0}]", Category, ticket.JobStatus);
                }
            }

            Logger.Info("DeleteJob: <<", Category);
        }

        /// <summary>
        /// Parses the filename and returns a jobticket
        /// </summary>
        /// <param name="fileInfo">requesting file</param>
        /// <returns>SEPJobTicket</returns>
        private SEPJobTicket ParseFileName(FileInfo fileInfo)
        {
            int jobType;
            int jobStatus;
            string id;
            bool isDelayed = false;

            // Names have the form type_id_status.ext. For example, 2_abc_1.json gives type 2, id
            // abc and status 1, and the tenant comes from the containing folder. An id that holds
            // an underscore adds segments and fails the three-part check.
            var arr = fileInfo.Name.Split('_');
            // A backup name such as 2_abc_1.json_TMP splits into four parts ending in TMP. The
            // file is deleted and reported with InvalidOperationException, which
            // GetAllJobs(string) catches.
            if (arr.Length == 4 && arr[3].Equals(this.tmpExtension))
            {
              File.Delete(fileInfo.FullName);
              Logger.Warn("ParseFileName: File [{0}] is a temp file and is deleted.", Category, fileInfo.Name);
              throw new InvalidOperationException(string.Format("File [{0}] is a temp file and is deleted.", fileInfo.Name));    
            }

            if (arr.Length != 3)
            {
                Logger.Warn("ParseFileName: Filename [{0}] could not be parsed, failed at split", Category, fileInfo.Name);
                throw new FormatException(string.Format("Filename [{0}] could not be parsed, failed at split", fileInfo.Name));
            }

            if (!int.TryParse(arr[0].ToString(), out jobType))
            {
                Logger.Warn("ParseFileName: Filename [{0}] could not be parsed, failed at job type", Category, fileInfo.Name);
                throw new FormatException(string.Format("Filename [{0}] could not be parsed, failed at job type", fileInfo.Name));
            }

            id = arr[1];

            // The status is the text before the first dot of the last segment, 1 in 1.json. A
            // segment with no dot makes Substring throw ArgumentOutOfRangeException instead of
            // FormatException.
            if (!int.TryParse(arr[2].Substring(0, arr[2].IndexOf('.')).ToString(), out jobStatus))
            {
                Logger.Warn("ParseFileName: Filename [{0}] could not be parsed, failed at job status", Category, fileInfo.Name);
                throw new FormatException(string.Format("Filename [{0}] could not be parsed, failed at job status", fileInfo.Name));
            }

            //Check if file is a Delayed Job with Multi Segment File Extention
            if (arr[2].Substring(arr[2].IndexOf('.') + 1).Equals(delayedFileExtension))
            {
                // The extension is everything after the first dot, so 1.delayed.json gives
                // delayed.json and marks a delayed job, while 1.json does not.
                isDelayed = true;
            }

            // The integers are cast to the enums without a range check, and the tenant is taken
            // from the name of the immediate parent folder.
            return new SEPJobTicket(id, (SEPJobType)jobType, (SEPJobStatus)jobStatus, fileInfo.Directory.Name, isDelayed);
        }

        /// <summary>
        /// Deletes remnant temporary files
        /// </summary>
        private void DeleteTemporaryFiles()
        {
            try
            {
                DirectoryInfo di = new DirectoryInfo(this.rootJobsFilePath);
                // Matches, in every tenant folder, the name_TMP backups that UpdateJobStatus
                // makes.
                var oFiles = from c in di.GetFiles(string.Format("*_{0}", this.tmpExtension), SearchOption.AllDirectories)
                             orderby c.CreationTimeUtc ascending
                             select c;

                // Count runs the query once and foreach runs it again, so GetFiles scans the tree
                // twice.
                if (oFiles.Count() > 0)
                {
                    Logger.Info("DeleteTemporaryFiles: Found remnant temporary files....deleting", Category);

                    foreach (FileInfo oFile in oFiles)
                    {
                        Logger.Info("DeleteTemporaryFiles: Deleting [{0}]", Category, oFile.Name);
                        oFile.Delete();
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure stops the remaining deletions and is only logged, never rethrown, so
                // construction continues.
                Logger.Error("DeleteTemporaryFiles: Failed to delete temporary files with [{0}]", Category, ex.ToString());
            }
        }

        /// <summary>
        /// Search and return files that match received criteria
        /// </summary>
        /// <param name="searchCriteria">File search criteria.</param>
        /// <returns>List of matched files.</returns>
        private List<FileInfo> SearchJobs(string searchCriteria, string tenantName)
        {
            List<FileInfo> listFiles = new List<FileInfo>();

            // Callers may pass a full path from GetFullFilePath. Only its last segment is kept as
            // the pattern, and the folder is chosen from tenantName instead.
            if (searchCriteria.Contains(Path.DirectorySeparatorChar))
            {
                var pathArr = searchCriteria.Split(Path.DirectorySeparatorChar);
                searchCriteria = pathArr[pathArr.Length - 1];
            }

            // An empty tenant name searches from the root, and with AllDirectories that covers
            // every tenant folder.
            string sourceDir = string.IsNullOrEmpty(tenantName) ? this.rootJobsFilePath : Path.Combine(this.rootJobsFilePath, tenantName);
            // A folder that does not exist yields an empty list rather than an exception.
            if (Directory.Exists(sourceDir))
            {
                DirectoryInfo oDirectoryInfo = new DirectoryInfo(sourceDir);

                // Results come oldest-created first, which is the order that First relies on in
                // the callers.
                listFiles = (from c in oDirectoryInfo.GetFiles(string.Format(searchCriteria), SearchOption.AllDirectories)
                             orderby c.CreationTimeUtc ascending
                             select c).ToList();
            }

            return listFiles;
        }

        /// <summary>
        /// Loads a job from disk
        /// </summary>
        /// <param name="fullFilePath">The ful file path</param>
        /// <returns>A SEPJob object</returns>
        private SEPJob LoadJob(string fullFilePath)
        {
            SEPJob job = null;
            try
            {
                DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(SEPJob));
                using (FileStream fs = new FileStream(fullFilePath, FileMode.Open, FileAccess.Read))
                {
                    job = ser.ReadObject(fs) as SEPJob;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a missing file or invalid JSON, is logged and gives null;
                // the file is left in place.
                Logger.Error("LoadJob: Failed with [{0}]", Category, ex.ToString());
            }

            return job;
        }

        /// <summary>
        /// Updates the status local job from disk copy
        /// </summary>
        /// <param name="fullFilePath">The file full name</param>
        /// <param name="jobStatus">The new status</param>
        /// <param name="jobFailure">failure of the job, if any</param>
        /// <returns>A SEPJob object</returns>
        private SEPJob UpdateJobStatus(string fullFilePath, SEPJobStatus jobStatus, SEPJobFailure jobFailure = null)
        {
            Logger.Info("UpdateJobStatus >> fullFilePath [{0}], job status [{1}]", Category, fullFilePath == null ? string.Empty : fullFilePath, jobStatus);
            SEPJob job;

            // Holding lockObject keeps the other methods that take it from running between the
            // deletion of the original and the write of the new file.
            lock (this.lockObject)
            {
                Logger.Info("UpdateJobStatus >> [lockObject] fullFilePath [{0}], job status [{1}]", Category, fullFilePath == null ? string.Empty : fullFilePath, jobStatus);
                // The backup sits beside the original, for example 2_abc_0.json_TMP, a name that
                // ParseFileName and DeleteTemporaryFiles both recognise.
                string tempFileFullPath = string.Format("{0}_{1}", fullFilePath, this.tmpExtension);
                DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(SEPJob));
                string outputFilePath;

                try
                {
                    using (FileStream fsInput = new FileStream(fullFilePath, FileMode.Open, FileAccess.Read))
                    {
                        job = ser.ReadObject(fsInput) as SEPJob;
                        Logger.Info("UpdateJobStatus >> [lockObject] fullFilePath [{0}], job status [{1}]", Category, fullFilePath == null ? string.Empty : fullFilePath, jobStatus);
                        using (FileStream fsOutput = new FileStream(tempFileFullPath, FileMode.Create, FileAccess.ReadWrite))
                        {
                            // ReadObject has already consumed the stream, so it is rewound and
                            // the temp copy holds the whole original content.
                            fsInput.Position = 0;
                            fsInput.CopyTo(fsOutput);
                            Logger.Info("UpdateJobStatus >> [lockObject] tempFileFullPath [{0}], job status [{1}]", Category, tempFileFullPath, jobStatus);
                        }
                    }
                }
                catch (System.Runtime.Serialization.SerializationException)
                {
                    // Delete Corrupt File
                    File.Delete(fullFilePath);
                    // A file that will not deserialize is deleted and null is returned so the
                    // caller can move on. No backup exists yet, because it is opened only after
                    // the read.
                    return null;
                }
                catch (IOException)
                {
                    // Delete Corrupt File
                    File.Delete(tempFileFullPath);
                    // On an I/O error the backup is removed and the exception rethrown; the
                    // original has not been deleted yet and stays in place.
                    throw;
                }

                // The original is deleted only after its bytes were copied to the backup, and
                // before the file under the new name is written.
                File.Delete(fullFilePath);
                Logger.Info("UpdateJobStatus >> [lockObject] DeleteFile [{0}], job status [{1}]", Category, fullFilePath == null ? string.Empty : fullFilePath, jobStatus);

                outputFilePath = this.GetFullFilePath(job, jobStatus);

                // If a file already exists at the target name, nothing is written, and the method
                // returns the job just read without the failure or date changes below.
                if (!File.Exists(outputFilePath))
                {
                    if (jobFailure != null)
                    {
                        job.JobFailure = jobFailure;
                    }

                    switch (jobStatus)
                    {
                        case SEPJobStatus.New:
                            // Moving back to New counts a retry, and an empty SEPJobFailure is
                            // created when none exists, so JobFailure is never null afterwards.
                            if (job.JobFailure != null)
                            {
                                job.Retries++;
                            }
                            else
                            {
                                job.JobFailure = new SEPJobFailure();
                                job.Retries++;
                            }
                            break;
                        case SEPJobStatus.Picked:
                            job.DatePicked = DateTime.Now;
                            // A delayed job becomes a plain SEPJob when picked, so its new name
                            // uses .json instead of .delayed.json. The existence check above was
                            // made for the delayed name, and FileMode.Create overwrites any plain
                            // file already there.
                            if (job is SEPDelayedJob)
                            {
                                job = new SEPJob(job);
                                outputFilePath = this.GetFullFilePath(job, jobStatus);
                            }

                            break;
                        case SEPJobStatus.Complete:
                        case SEPJobStatus.PartialComplete:
                            // Both completion statuses record the completion time; Failed and any
                            // other status change only the name and the failure.
                            job.DateCompleted = DateTime.Now;
                            break;
                        case SEPJobStatus.Failed:
                            break;
                        default:
                            break;
                    }

                    using (FileStream fsOutput = new FileStream(outputFilePath, FileMode.Create))
                    {
                        Logger.Info("UpdateJobStatus: Writing updated file to disk", Category);
                        ser.WriteObject(fsOutput, job);
                        Logger.Info("UpdateJobStatus: Wrote updated file to disk", Category);
                    }
                }

                // The backup is discarded only after the rewrite succeeds; if the write throws, it
                // stays on disk for the constructor's cleanup.
                File.Delete(tempFileFullPath);
                Logger.Info("UpdateJobStatus >> [lockObject] DeleteFile [{0}], job status [{1}]", Category, tempFileFullPath, jobStatus);
            }

            return job;
        }

        /// <summary>
        /// Generates the full file path
        /// </summary>
        /// <param name="tenantName">tenant name of the job</param>
        /// <param name="jobType">type of job</param>
        /// <param name="id">id of the job</param>
        /// <param name="jobStatus">status of the job</param>
        /// <returns>Full disk location of the job</returns>
        private string GetFullFilePath(string tenantName, SEPJobType jobType, SEPJobStatus? jobStatus, string id, bool isDelayed)
        {
            Logger.Info("GetFullFilePath: Tenant Name [{0}], JobType [{1}], id [{2}], job status [{3}]>>", Category, tenantName, jobType.ToString(), id, jobStatus == null ? "*" : jobStatus.Value.ToString());
            var dirFilepath = Path.Combine(rootJobsFilePath, tenantName);
            Logger.Info("GetFullFilePath: Folder [{0}]", Category, dirFilepath);
            var fileExtension = isDelayed ? this.delayedFileExtension : this.fileExtension;
            // For tenant t1, type 2, id abc and status 1, this gives root/t1/2_abc_1.json, or
            // 2_abc_1.delayed.json for a delayed job. A null status puts * in place of the number,
            // which gives a pattern for SearchJobs.
            var fileName = string.Format("{0}_{1}_{2}.{3}", (int)jobType, id, jobStatus == null ? "*" : ((int)jobStatus.Value).ToString(), fileExtension);
            Logger.Info("GetFullFilePath: FileName [{0}]", Category, fileName);
            var outputFilepath = Path.Combine(dirFilepath, fileName);

            // Building a path creates the tenant folder as a side effect, even for lookups that
            // then find nothing.
            if (!Directory.Exists(dirFilepath))
            {
                Logger.Info("GetFullFilePath: Folder Path does not exist, creating [{0}]", Category, dirFilepath);
                Directory.CreateDirectory(dirFilepath);
            }

            Logger.Info("GetFullFilePath: <<", Category);
            return outputFilepath;
        }

        private string GetFullFilePath(SEPJobTicket ticket, bool wildCardStatus){
            string tenantName = ticket.TenantName;
            SEPJobType jobType = ticket.JobType;
            // A wildcard request passes a null status, which the main overload turns into *.
            SEPJobStatus? jobStatus = wildCardStatus ? new SEPJobStatus?() : ticket.JobStatus;
           
            return GetFullFilePath(tenantName, jobType, jobStatus, ticket.Id, ticket.IsDelayedJob);
        }

        /// <summary>
        /// Generates the full file path
        /// </summary>
        /// <param name="job">job object of the job</param>
        /// <param name="jobStatus">status to currently site the job in</param>
        /// <returns>Full disk location of the job</returns>
        private string GetFullFilePath(SEPJob job, SEPJobStatus? jobStatus)
        {
            // The id is the argument hash cut by TruncateHashLength, so the same length must be in
            // force when a file is written and when it is looked up.
            return this.GetFullFilePath(job.JobArguments.TenantName, job.JobType, jobStatus, job.JobArguments.GetArgumentsHash(TruncateHashLength), job is SEPDelayedJob);
        }
    }
}
