namespace LANDETRO.SEP.Core.PEU.Base
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Summary description for SEPJobTicket.
    /// </summary>
    [DataContract]
    public class SEPJobTicket
    {
        /// <summary>
        /// Gets or sets the tenant that owns this job.
        /// </summary>
        /// <value></value>
        [DataMember]
        public string TenantName;

        /// <summary>
        /// Gets the job id.
        /// </summary>
        /// <value>The id.</value>
        [DataMember]
        public string Id { get; set; }
        
        /// <summary>
        /// Gets or sets the type of the job.
        /// </summary>
        /// <value>The type of the job.</value>
        [DataMember]
        public SEPJobType JobType;

        /// <summary>
        /// Gets or sets the job status.
        /// </summary>
        /// <value>The job status.</value>
        [DataMember]
        public SEPJobStatus JobStatus;
        
        /// <summary>
        /// Gets or sets a value indicating whether this job is a delayed job.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is delayed job; otherwise, <c>false</c>.
        /// </value>
        [DataMember]
        public bool IsDelayedJob { get; set; }

        /// <summary>
        /// Tickets made without an explicit status start as Submitted.
        /// </summary>
        public SEPJobTicket(string id, SEPJobType type,  string tenantName, bool isDelayed): this(id, type, SEPJobStatus.Submitted, tenantName, isDelayed) {}

        /// <summary>
        /// Has no parameterless constructor; the DataContract serializer does not run constructors
        /// when reading, so fields missing from the payload keep their default values.
        /// </summary>
        public SEPJobTicket(string id, SEPJobType type, SEPJobStatus status, string tenantName, bool isDelayed)
        {
            this.JobType = type;
            this.Id = id;
            this.JobStatus = status;
            this.TenantName = tenantName;
            this.IsDelayedJob = isDelayed;
        }
    }
}
