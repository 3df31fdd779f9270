/*
 * Represents a queued job as a data contract, holding its type, arguments, failure record, retry
 * counts and created, picked and completed times. The KnownType entry lets DataContractSerializer
 * accept an SEPDelayedJob wherever an SEPJob is declared. One constructor copies each member from
 * another job. The other two set the type and arguments, stamp DateCreated with local time and
 * reset Retries to 0.
 */
namespace LANDETRO.SEP.Core.PEU.Base
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Summary description for SEPJob.
    /// </summary>
    [DataContract]
    [KnownType(typeof(SEPDelayedJob))]
    public class SEPJob
    {
        [DataMember]
        public LANDETRO.SEP.Core.PEU.Base.SEPJobFailure JobFailure;

        /// <summary>
        /// Gets-Sets the type of the SEP job.
        /// </summary>
        /// <value>The type of the SEP job.</value>
        [DataMember]
        public SEPJobType JobType;

        /// <summary>
        /// Gets the type of the job args.
        /// </summary>
        /// <value>The type of the job args.</value>
        [DataMember]
        public SEPJobArgs JobArguments;

        /// <summary>
        /// A null job throws NullReferenceException at the first member read.
        /// </summary>
        public SEPJob(SEPJob job)
        {
            this.JobType = job.JobType;
            this.JobArguments = job.JobArguments;
            this.Retries = job.Retries;
            this.MaxRetries = job.MaxRetries;
            this.JobFailure = job.JobFailure;
            this.DateCompleted = job.DateCompleted;
            this.DateCreated = job.DateCreated;
            this.DatePicked = job.DatePicked;
        }

       /// <summary>
       /// Uses 11 as the retry limit when the caller gives none.
       /// </summary>
       public SEPJob(SEPJobType jobType, SEPJobArgs jobArguments) : this(jobType, 11, jobArguments) {}

       public SEPJob(SEPJobType jobType, int maxRetries, SEPJobArgs jobArguments)
        {
            this.JobType = jobType;
            this.JobArguments = jobArguments;
            DateCreated = DateTime.Now;
            Retries = 0;
            MaxRetries = maxRetries;
        }

        /// <summary>
        /// With EmitDefaultValue false, a DateTime.MinValue date or a 0 count is left out when
        /// serialized and reads back as that same default; DatePicked and DateCompleted start
        /// there.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DateTime DateCreated { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public DateTime DatePicked { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public DateTime DateCompleted { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public Int32 Retries { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public Int32 MaxRetries { get; set; }

    }
}
