/*
 * Declares a job queue contract in which enqueueing a job returns a ticket, and that ticket is the
 * key for reading status, fetching, updating and deleting the job; listings can be filtered by
 * status, by tenant name, or both.
 */
using LANDETRO.SEP.Core.PEU.Base;
using System.Collections.Generic;

namespace LANDETRO.SEP.Core.PEU.JobQueue
{
    /// <summary>
    /// Manages the queue of jobs & their statuses 
    /// </summary>
    public interface IJobManager
    {
        SEPJobTicket EnqueueJob(SEPJob job);
        SEPJob DequeueJob();

        SEPJobStatus GetJobStatus(SEPJobTicket ticket);

        Dictionary<SEPJobTicket, SEPJob> GetAllDetailedJobs(IEnumerable<SEPJobTicket> tickets);

        SEPJob GetJob(SEPJobTicket ticket);
        
        List<SEPJobTicket> GetAllJobs();

        List<SEPJobTicket> GetAllJobs(SEPJobStatus status);

        List<SEPJobTicket> GetAllJobs(string tenantName);

        List<SEPJobTicket> GetAllJobs(SEPJobStatus status, string tenantName);
        
        /// <summary>
        /// Takes the job itself rather than its ticket, but returns a ticket.
        /// </summary>
        SEPJobTicket UpdateJobStatus(SEPJob job, SEPJobStatus jobStatus);

        void DeleteJob(SEPJobTicket ticket);
    }
}
