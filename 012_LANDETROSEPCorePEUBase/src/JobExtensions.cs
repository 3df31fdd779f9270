/*
 * Derives job tickets from jobs and builds ticket file names. The status is the last part of each
 * name, so a wildcard pattern can find a ticket's file whatever its current status.
 */
using LANDETRO.SEP.Core.PEU.Base;

namespace LANDETRO.SEP.Core.PEU.Base
{
    public static class JobExtensions
    {
        public static string GetTicketFileName(this SEPJobTicket ticket)
        {
            // Enum values are written as numbers: JobType 3, Id "abc" and JobStatus 1 give
            // "3_abc_1.json".
            return string.Format("{0}_{1}_{2}.json", ((int)ticket.JobType).ToString(), ticket.Id, ((int)ticket.JobStatus).ToString());
        }

        public static string GetTicketFileNameStatusWildcard(this SEPJobTicket ticket)
        {
            // Same prefix without the status and extension: "3_abc_*" matches that ticket's file
            // for any status.
            return string.Format("{0}_{1}_*", ((int)ticket.JobType).ToString(), ticket.Id);
        }

        public static SEPJobTicket GetJobTicket(this SEPJob job, SEPJobStatus status, int truncateHashLength)
        {
            // The first argument is the job's arguments hash, cut to truncateHashLength
            // characters; 0 keeps the whole hash, as GenerateHash shows.
            return new SEPJobTicket(job.JobArguments.GetArgumentsHash(truncateHashLength), job.JobType, status, job.JobArguments.TenantName, job is SEPDelayedJob);
        }

        public static SEPJobTicket GetJobTicket(this SEPJob job, int truncateHashLength)
        {
            return new SEPJobTicket(job.JobArguments.GetArgumentsHash(truncateHashLength), job.JobType, job.JobArguments.TenantName, job is SEPDelayedJob);
        }
    }
}
