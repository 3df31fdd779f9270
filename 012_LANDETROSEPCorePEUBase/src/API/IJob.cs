/*
 * Offers the job queue over WCF. The other services queue jobs and hand out SEPJobTickets. The
 * picker pulls work with GetNextJob and reports progress with UpdateJobStatus. The console reads
 * tickets and details through the GetAllJobs and GetAllDetailedJobs overloads, filtered by tenant,
 * status or excluded job types, and removes jobs with DeleteJob or DeleteJobs. Any operation may
 * fail with a SEPPEUException fault.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using LANDETRO.SEP.Core.PEU.Base;

namespace LANDETRO.SEP.Core.PEU.API
{
    /// <summary>
    /// Service contract of the PEU job queue: the picker takes jobs from it and records their status, the console lists and deletes them. Overloads carry their own operation names.
    /// </summary>
    [ServiceContract]
    public interface IJob
    {
        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPJobStatus GetJobStatus(SEPJobTicket ticket);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPJobTicket UpdateJobStatus(SEPJob job, SEPJobStatus jobStatus);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPJob GetNextJob();

        /// <summary>
        /// WCF needs operation names that are unique within a contract, so every overload but one
        /// carries its own Name; without it the service would fail to open. Clients see these
        /// operations under the given Name, such as GetAllDetailedJobsExcluding.
        /// </summary>
        [OperationContract(Name = "GetAllDetailedJobsExcluding")]
        [FaultContract(typeof(SEPPEUException))]
        Dictionary<SEPJobTicket, SEPJob> GetAllDetailedJobs(IEnumerable<SEPJobType> exclusions);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        Dictionary<SEPJobTicket, SEPJob> GetAllDetailedJobs();

        [OperationContract(Name = "GetAllJobsOfTenant")]
        [FaultContract(typeof(SEPPEUException))]
        List<SEPJobTicket> GetAllJobs(string tenantName);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        List<SEPJobTicket> GetAllJobs();

        [OperationContract(Name = "GetAllJobsByStatusOfTenant")]
        [FaultContract(typeof(SEPPEUException))]
        List<SEPJobTicket> GetAllJobs(SEPJobStatus status, string tenantName);

        [OperationContract(Name = "GetAllJobsByStatus")]
        [FaultContract(typeof(SEPPEUException))]
        List<SEPJobTicket> GetAllJobs(SEPJobStatus status);

        /// <summary>
        /// Exclusions are SEPJobType values, and aliases share a value, so excluding Audit also
        /// excludes GetAssetInfo.
        /// </summary>
        [OperationContract(Name = "GetAllJobsExcluding")]
        [FaultContract(typeof(SEPPEUException))]
        List<SEPJobTicket> GetAllJobs(IEnumerable<SEPJobType> exclusions);

        [OperationContract(Name = "GetAllJobsOfTenantExcluding")]
        [FaultContract(typeof(SEPPEUException))]
        List<SEPJobTicket> GetAllJobs(string tenantName, IEnumerable<SEPJobType> exclusions);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        void DeleteJob(SEPJobTicket ticket);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        void DeleteJobs(IList<SEPJobTicket> tickets);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPJob GetJob(SEPJobTicket ticket);

    }
}
