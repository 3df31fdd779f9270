using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.RBAC;
using LANDETRO.SEP.Core.PEU.API;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.PEU.JobQueue;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;

namespace LANDETRO.SEP.Core.PEU
{
    /// <summary>
    /// Implementation class that supports the <see cref="IJob"/> interface.
    /// </summary>
    public class Job
        : WCFJobService, IJob
    {
        #region Constructors

        /// <summary>
        /// A constructor that does not take any parameters used by WCF to create the initial instance. The jobManager property will load the default job manager.
        /// </summary>
        public Job()
            : base()
        { }

        /// <summary>
        /// A constructor used by the test framework. The jobManager property can be set to test the job manager functionality without the WCF architecture being used.
        /// </summary>
        public Job(IJobManager jobManager)
            : base()
        {
            WCFJobService.JobManager = jobManager;
        }

        #endregion

        #region Member Functions

        /// <summary>
        /// Sets the trace category to use the Job-specific category.
        /// </summary>
        /// <param name="configDir">The directory where the service configuration resides.</param>
        /// <returns>True if initialization was successful, false otherwise.</returns>
        public override bool Init(string configDir)
        {
            // Set the trace category to our job trace category
            this.TraceCategory = Category;

            // Init the base class
            return base.Init(configDir);
        }

        /// <summary>
        /// Frees all resources used throughout this service.
        /// </summary>
        public override void UnInit()
        {
            base.UnInit();
        }

        /// <summary>
        /// Gets the status of a job.
        /// </summary>
        /// <param name="ticket">The ticket of the job that will have its status retrieved.</param>
        /// <returns>The status of the job specified by the ticket.</returns>
        public SEPJobStatus GetJobStatus(SEPJobTicket ticket)
        {
            Logger.Info("GetJobStatus: >>", Category);

            // Will be the final status
            SEPJobStatus status;

            try
            {
                // Return the job status for the provided ticket
                status = JobManager.GetJobStatus(ticket);
            }
            catch (FaultException ex)
            {
                // Re-throw fault exception that was the result of an inner WCF call
                Logger.Error("GetJobStatus: Failed with [{0}]", Category, ex.ToString());
                throw;
            }
            catch (SEPPEUException sepEx)
            {
                // This was a job specific exception, rethrow
                Logger.Error("GetJobStatus: Failed with [{0}]", Category, sepEx.ToString());
                throw new FaultException<SEPPEUException>(sepEx, sepEx.Message);
            }
            catch (Exception ex)
            {
                // Unexpected error, bubble up generic fault
                Logger.Error("GetJobStatus: Failed with [{0}]", Category, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.Unknown));
            }
            Logger.Info("GetJobStatus: Returning JobStatus [{0}] for Ticket [{1}] <<", Category, status.ToString(), ticket.Id);
            return status;
        }

        /// <summary>
        /// Updates the job status for a job. If the job doesn't already exist it will be added.
        /// </summary>
        /// <param name="job">The job.</param>
        /// <param name="jobStatus">The job status for the provided job.</param>
        /// <returns>The ticket for the job.</returns>
        public SEPJobTicket UpdateJobStatus(SEPJob job, SEPJobStatus jobStatus)
        {
            Logger.Info("UpdateJobStatus: >>", Category);

            SEPJobTicket ticket = null;

            try
            {
                // Update the job status for the provided job and return the ticket.
                ticket = JobManager.UpdateJobStatus(job, jobStatus);
            }
            catch (FaultException ex)
            {
                // Re-throw fault exception that was the result of an inner WCF call
                Logger.Error("UpdateJobStatus: Failed with [{0}]", Category, ex.ToString());
                throw;
            }
            catch (SEPPEUException sepEx)
            {
                // This was a job specific exception, rethrow
                Logger.Error("UpdateJobStatus: Failed with [{0}]", Category, sepEx.ToString());
                throw new FaultException<SEPPEUException>(sepEx, sepEx.Message);
            }
            catch (Exception ex)
            {
                // Unexpected error, bubble up generic fault
                Logger.Error("UpdateJobStatus: Failed with [{0}]", Category, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.Unknown));
            }
            Logger.Info("UpdateJobStatus: Updated Job Type [{0}] with Status [{1}] <<", Category, job.JobType.ToString(), jobStatus.ToString());
            return ticket;
        }

        /// <summary>
        /// Returns the next job in the job queue.
        /// </summary>
        /// <returns>The next job in the queue if possible.</returns>
        public SEPJob GetNextJob()
        {
            Logger.Info("GetNextJob: >>", Category);

            // Will be the newly dequeued job.
            SEPJob job = null;

            try
            {
                // Grab the next job in the queue
                job = JobManager.DequeueJob();
            }
            catch (FaultException ex)
            {
                // Re-throw fault exception that was the result of an inner WCF call
                Logger.Error("GetNextJob: Failed with [{0}]", Category, ex.ToString());
                throw;
            }
            catch (SEPPEUException sepEx)
            {
                // This was a job specific exception, rethrow
                Logger.Error("GetNextJob: Failed with [{0}]", Category, sepEx.ToString());
                throw new FaultException<SEPPEUException>(sepEx, sepEx.Message);
            }
            catch (Exception ex)
            {
                // Unexpected error, bubble up generic fault
                Logger.Error("GetNextJob: Failed with [{0}]", Category, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.Unknown));
            }

            // Was there actually a job in the queue?
            if (job == null)
            {
                Logger.Info("GetNextJob: No job found <<", Category);
            }
            else
            {
                Logger.Info("GetNextJob: Retrieved Job with Type [{0}] <<", Category, job.JobType.ToString());
            }

            return job;
        }

        /// <summary>
        /// Returns a dictionary mapping job tickets to jobs for all jobs whose type is not in the exclusion list.
        /// </summary>
        /// <param name="exclusions">An enumerable of jobs that should be excluded from our results.</param>
        /// <returns>All jobs in the system.</returns>
        public Dictionary<SEPJobTicket, SEPJob> GetAllDetailedJobs(IEnumerable<SEPJobType> exclusions)
        {
            Logger.Info("GetAllDetailedJobsE: >>", Category);

            // Local variables used throughout method
            List<SEPJobTicket> tickets = null;
            Dictionary<SEPJobTicket, SEPJob> jobs = null;

            try
            {
                // Before we do any work with jobs or tickets let's finalize our exclusions list so we can prevent
                // unneeded jobs and tickets from being passed around.
                tickets = GetAllJobs(exclusions);

                jobs = JobManager.GetAllDetailedJobs(tickets);
            }
            catch (FaultException ex)
            {
                // Re-throw fault exception that was the result of an inner WCF call
                Logger.Error("GetAllDetailedJobsE: Failed with [{0}]", Category, ex.ToString());
                throw;
            }
            catch (SEPPEUException sepEx)
            {
                // This was a job specific exception, rethrow
                Logger.Error("GetAllDetailedJobsE: Failed with [{0}]", Category, sepEx.ToString());
                throw new FaultException<SEPPEUException>(sepEx, sepEx.Message);
            }
            catch (Exception ex)
            {
                // Unexpected error, bubble up generic fault
                Logger.Error("GetAllDetailedJobsE: Failed with [{0}]", Category, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.Unknown), ex.Message);
            }

            Logger.Info("GetAllDetailedJobsE: <<", Category);

            return jobs;
        }

        /// <summary>
        /// Returns a dictionary mapping job tickets to jobs for all jobs.
        /// </summary>
        /// <returns>All jobs in the system.</returns>
        public Dictionary<SEPJobTicket, SEPJob> GetAllDetailedJobs()
        {
            return GetAllDetailedJobs(null);
        }

        /// <summary>
        /// Returns all job tickets in the system for this tenant.
        /// </summary>
        /// <returns>A list of all job tickets for this tenant.</returns>
        public List<SEPJobTicket> GetAllJobs(string tenantName)
        {
            Logger.Info("GetAllJobsT: >>", Category);

            List<SEPJobTicket> tickets = null;

            try
            {
                // Check for a system call
                if (Thread.CurrentPrincipal.IsInRole("System"))
                {
                    // Internal call
                    Logger.Info("GetAllJobsT: System call", Category);
                    
                    // If no tenant was specified we need to get all. Otherwise use specified
                    if (string.IsNullOrEmpty(tenantName))
                    {
                        tickets = JobManager.GetAllJobs();
                    }
                    else
                    {
                        tickets = JobManager.GetAllJobs(tenantName);
                    }
                }
                else
                {
                    // External call, check user
                    SEPFormsIdentity identity = Thread.CurrentPrincipal.Identity as SEPFormsIdentity;

                    if (identity != null)
                    {
                        // No tenant specified, use what we have already
                        if (string.IsNullOrEmpty(tenantName))
                        {
                            tickets = JobManager.GetAllJobs(identity.CompanyName);
                        }
                        // Tenant specified, ensure same as the authed user
                        else if (identity.CompanyName.Equals(tenantName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            Logger.Info("GetAllJobsT: User call for [{0}]", Category, tenantName);
                            tickets = JobManager.GetAllJobs(tenantName);
                        }
                        // No access to specified tenant
                        else
                        {
                            Logger.Warn("GetAllJobsT: User does not have access to [{0}]. User is logged on [{1}].", Category, tenantName, identity.CompanyName);
                            throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.JobTenantAccessDenied), "User does not have access to provided tenant");
                        }
                    }
                    else
                    {
                        Logger.Warn("GetAllJobsT: Not a valid identity. Please authenticate.", Category);
                        throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.JobTenantAccessDenied), "User does not have access to provided tenant");
                    }
                }
            }
            catch (FaultException ex)
            {
                // Re-throw fault exception that was the result of an inner WCF call
                Logger.Error("GetAllJobsT: Failed with [{0}]", Category, ex.ToString());
                throw;
            }
            catch (SEPPEUException sepEx)
            {
                // This was a job specific exception, rethrow
                Logger.Error("GetAllJobsT: Failed with [{0}]", Category, sepEx.ToString());
                throw new FaultException<SEPPEUException>(sepEx, sepEx.Message);
            }
            catch (Exception ex)
            {
                // Unexpected error, bubble up generic fault
                Logger.Error("GetAllJobsT: Failed with [{0}]", Category, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.Unknown), ex.Message);
            }

            Logger.Info("GetAllJobsT: <<", Category);

            return tickets;
        }

        /// <summary>
        /// Returns all job tickets in the system.
        /// </summary>
        /// <returns>A list of all job tickets.</returns>
        public List<SEPJobTicket> GetAllJobs()
        {
            // We don't provide a tenant name so we'll pick it up from the principal
            return GetAllJobs(String.Empty);
        }

        /// <summary>
        /// Returns all jobs for this tenant that have the specified job status.
        /// </summary>
        /// <param name="status">The status of the jobs to return</param>
        /// <param name="tenantName">The tenant to limit job searches by</param>
        /// <returns>All jobs for this tenant that have the specified status, if none a zero length collection.</returns>
        public List<SEPJobTicket> GetAllJobs(SEPJobStatus status, string tenantName)
        {
            Logger.Info("GetAllJobsST: Status overload >>", Category);

            List<SEPJobTicket> tickets = null;

            try
            {
                // Check for a system call
                if (Thread.CurrentPrincipal.IsInRole("System"))
                {
                    // Internal call
                    Logger.Info("GetAllJobsST: System call", Category);

                    // If no tenant was specified we need to get all. Otherwise use specified
                    if (string.IsNullOrEmpty(tenantName))
                    {
                        tickets = JobManager.GetAllJobs(status);
                    }
                    else
                    {
                        tickets = JobManager.GetAllJobs(status, tenantName);
                    }
                }
                else
                {
                    // External call, check user
                    SEPFormsIdentity identity = Thread.CurrentPrincipal.Identity as SEPFormsIdentity;

                    if (identity != null)
                    {
                        // No tenant specified, use what we have already
                        if (string.IsNullOrEmpty(tenantName))
                        {
                            tickets = JobManager.GetAllJobs(status, identity.CompanyName);
                        }
                        // Tenant specified, ensure same as the authed user
                        else if (identity.CompanyName.Equals(tenantName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            Logger.Info("GetAllJobsST: User call for [{0}]", Category, tenantName);
                            tickets = JobManager.GetAllJobs(status, tenantName);
                        }
                        // No access to specified tenant
                        else
                        {
                            Logger.Warn("GetAllJobsST: User does not have access to [{0}]. User is logged on [{1}].", Category, tenantName, identity.CompanyName);
                            throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.JobTenantAccessDenied), "User does not have access to provided tenant");
                        }
                    }
                    else
                    {
                        Logger.Warn("GetAllJobsST: Not a valid identity. Please authenticate.", Category);
                        throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.JobTenantAccessDenied), "User does not have access to provided tenant");
                    }
                }
            }
            catch (FaultException ex)
            {
                // Re-throw fault exception that was the result of an inner WCF call
                Logger.Error("GetAllJobsST: Failed with [{0}]", Category, ex.ToString());
                throw;
            }
            catch (SEPPEUException sepEx)
            {
                // This was a job specific exception, rethrow
                Logger.Error("GetAllJobsST: Failed with [{0}]", Category, sepEx.ToString());
                throw new FaultException<SEPPEUException>(sepEx, sepEx.Message);
            }
            catch (Exception ex)
            {
                // Unexpected error, bubble up generic fault
                Logger.Error("GetAllJobsST: Failed with [{0}]", Category, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.Unknown));
            }
            Logger.Info("GetAllJobsST: Status overload <<", Category);

            return tickets;
        }

        /// <summary>
        /// Returns all jobs for the calling tenant that have the specified job status.
        /// </summary>
        /// <param name="status">The status of the jobs to return</param>
        /// <returns>All jobs in the system that have the specified status.</returns>
        public List<SEPJobTicket> GetAllJobs(SEPJobStatus status)
        {
            Logger.Info("GetAllJobsS: Status overload >>", Category);

            List<SEPJobTicket> jobs = null;

            // Defer to the dual param version with tenant name of empty string, which results in calling tenant being used
            try
            {
                jobs = GetAllJobs(status, String.Empty);
            }
            catch (FaultException ex)
            {
                // Re-throw fault exception that was the result of an inner WCF call
                Logger.Error("GetAllJobsS: Failed with [{0}]", Category, ex.ToString());
                throw;
            }

            Logger.Info("GetAllJobsS: Status overload <<", Category);

            return jobs;
        }

        /// <summary>
        /// Returns jobs for the calling tenant that do not have any job type present in the 
        /// exclusion list
        /// </summary>
        /// <param name="exclusions">An enumerable of jobs types to not include in our results.</param>
        /// <returns>A new list containing all jobs except those in the exclusion list.</returns>
        public List<SEPJobTicket> GetAllJobs(IEnumerable<SEPJobType> exclusions)
        {
            // Get all jobs for the logged on tenant and pass them along with the exclusions to
            // our generic job exclusion remover. This little gem will return us a clean list
            // back with just the jobs we want to run.
            List<SEPJobTicket> tickets = GetAllJobs(String.Empty);
            return RemoveExclusions(tickets, exclusions);
        }

        /// <summary>
        /// Returns jobs for the specified tenant that do not have any job type present in the 
        /// exclusion list
        /// </summary>
        /// <param name="tenantName">The tenant to limit jobs to</param>
        /// <param name="exclusions">An enumerable of jobs types to not include in our results.</param>
        /// <returns>A new list containing all jobs except those in the exclusion list.</returns>
        public List<SEPJobTicket> GetAllJobs(string tenantName, IEnumerable<SEPJobType> exclusions)
        {
            // Get all jobs for the provided tenant and pass them along with the exclusions to
            // our generic job exclusion remover. This little gem will return us a clean list
            // back with just the jobs we want to run.
            List<SEPJobTicket> tickets = GetAllJobs(tenantName);
            return RemoveExclusions(tickets, exclusions);
        }

        /// <summary>
        /// Deletes the job that corresponds to the provided ticket.
        /// </summary>
        /// <param name="ticket">The ticket of the job to delete.</param>
        public void DeleteJob(SEPJobTicket ticket)
        {
            Logger.Info("DeleteJob: >>", Category);

            try
            {
                // Try and get the job for this ticket
                SEPJob job = JobManager.GetJob(ticket);

                // Did we have a job?
                if (job != null)
                {
                    // Job exists, verify this user has access to device
                    if (HasAccess(OperationsPermissionType.JobDelete, job.JobArguments.DeviceName))
                    {
                        // Delete job
                        JobManager.DeleteJob(ticket);
                    }
                    // No access
                    else
                    {
                        throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.JobTenantAccessDenied), "User does not have access to delete this job");
                    }
                }
                // No job found
                else
                {
                    throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.JobNotFound), "Job not found");
                }
            }
            catch (FaultException ex)
            {
                // Re-throw fault exception that was the result of an inner WCF call
                Logger.Error("DeleteJob: Failed with [{0}]", Category, ex.ToString());
                throw;
            }
            catch (SEPPEUException sepEx)
            {
                // This was a job specific exception, rethrow
                Logger.Error("DeleteJob: Failed with [{0}]", Category, sepEx.ToString());
                throw new FaultException<SEPPEUException>(sepEx, sepEx.Message);
            }
            catch (Exception ex)
            {
                // Unexpected error, bubble up generic fault
                Logger.Error("DeleteJob: Failed with [{0}]", Category, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.Unknown));
            }
            Logger.Info("DeleteJob: <<", Category);
        }

        /// <summary>
        /// Deletes the jobs that correspond to the provided ticket collection.
        /// </summary>
        /// <param name="tickets">The tickets of the jobs to delete.</param>
        public void DeleteJobs(IList<SEPJobTicket> tickets)
        {
            Logger.Info("DeleteJobs: >>", Category);

            try
            {
                foreach (SEPJobTicket ticket in tickets)
                {
                    // Verify this user has access to the device of each existing job
                    SEPJob job = JobManager.GetJob(ticket);

                    if (job != null && !HasAccess(OperationsPermissionType.JobDelete, job.JobArguments.DeviceName))
                    {
                        throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.JobTenantAccessDenied), "User does not have access to delete this job");
                    }

                    JobManager.DeleteJob(ticket);
                }
            }
            catch (FaultException ex)
            {
                // Re-throw fault exception that was the result of an inner WCF call
                Logger.Error("DeleteJobs: Failed with [{0}]", Category, ex.ToString());
                throw;
            }
            catch (SEPPEUException sepEx)
            {
                // This was a job specific exception, rethrow
                Logger.Error("DeleteJobs: Failed with [{0}]", Category, sepEx.ToString());
                throw new FaultException<SEPPEUException>(sepEx, sepEx.Message);
            }
            catch (Exception ex)
            {
                // Unexpected error, bubble up generic fault
                Logger.Error("DeleteJobs: Failed with [{0}]", Category, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.Unknown));
            }
            Logger.Info("DeleteJobs: <<", Category);
        }

        /// <summary>
        /// Returns the SEPJob associated with the specified id, if there is no job with this id it will return null.
        /// </summary>
        /// <param name="ticket">The SEPJobTicket for the job we are trying to retrieve.</param>
        /// <returns>The SEPJob with the specified ticket, if there is no job with this ticket null.</returns>
        public SEPJob GetJob(SEPJobTicket ticket)
        {
            Logger.Info("GetJob: >>", Category);

            // Will be the retrieved job
            SEPJob job = null;

            try
            {
                job = JobManager.GetJob(ticket);

                // A user may only read the jobs of the tenant he is logged on to
                SEPFormsIdentity identity = Thread.CurrentPrincipal.Identity as SEPFormsIdentity;
                if (job != null && identity != null && !Thread.CurrentPrincipal.IsInRole("System") && !identity.CompanyName.Equals(ticket.TenantName, StringComparison.InvariantCultureIgnoreCase))
                {
                    Logger.Warn("GetJob: User does not have access to [{0}]. User is logged on [{1}].", Category, ticket.TenantName, identity.CompanyName);
                    throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.JobTenantAccessDenied), "User does not have access to this job");
                }
            }
            catch (FaultException ex)
            {
                // Re-throw fault exception that was the result of an inner WCF call
                Logger.Error("GetJob: Failed with [{0}]", Category, ex.ToString());
                throw;
            }
            catch (SEPPEUException sepEx)
            {
                // This was a job specific exception, rethrow
                Logger.Error("GetJob: Failed with [{0}]", Category, sepEx.ToString());
                throw new FaultException<SEPPEUException>(sepEx, sepEx.Message);
            }
            catch (Exception ex)
            {
                // Unexpected error, bubble up generic fault
                Logger.Error("GetJob: Failed with [{0}]", Category, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.Unknown));
            }

            Logger.Info("GetJob: <<", Category);

            return job;
        }

        #endregion

        #region Private Helpers

        /// <summary>
        /// Removes the job tickets in the exclusion list from the provided list of job tickets.
        /// </summary>
        /// <param name="tickets">The collection of tickets to remove exclusions from.</param>
        /// <param name="exclusions">An enumerable of SEPJob types to exclude from the given tickets.</param>
        /// <returns>A new list containing only job tickets not found in the exclusion list.</returns>
        private List<SEPJobTicket> RemoveExclusions(List<SEPJobTicket> tickets, IEnumerable<SEPJobType> exclusions)
        {
            if (exclusions != null)
            {
                return tickets.Where(ticket =>
                {
                    // Preserve the lambda return and use as our break condition
                    bool meetsConditions = true;

                    // Loop through the exclusions until we find a match.
                    foreach (SEPJobType e in exclusions)
                    {
                        // Exclude this job since it's type is in our exclusion list.
                        if (ticket.JobType == e)
                        {
                            meetsConditions = false;
                            break;
                        }
                    }

                    return meetsConditions;
                }).ToList();
            }
            else
            {
                // No exclusions, pass tickets back.
                return tickets;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Job category.
        /// </summary>
        private static string Category = "PEUJob";

        #endregion
    }
}
