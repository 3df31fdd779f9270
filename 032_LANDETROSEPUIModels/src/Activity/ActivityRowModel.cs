using System;

namespace LANDETRO.SEP.UI.Models.Activity
{
    /// <summary>
    /// Model which represent a single job record.
    /// </summary>
    public class ActivityRowModel : BaseReturnModel
    {
        /// <summary>
        /// Private variable for job failure reason 
        /// </summary>
        private string _jobFailureTooltip = "";

        /// <summary>
        /// Constructor
        /// </summary>
        public ActivityRowModel()
        {
            // Bools already default to false. Callers set the category flags that apply to this
            // row.
            this.InProgress = false;
            this.Pending = false;
            this.Failed = false;
            this.RecentlyAdded = false;
            this.Older = false;
            this.Completed = false;
        }

        /// <summary>
        /// Job id
        /// </summary>
        public String Id { get; set; }

        /// <summary>
        /// Activity job type of thie job
        /// </summary>
        public ActivityJobTypeModel Type { get; set; }

        /// <summary>
        /// Display text for "Type"
        /// </summary>
        public string TypeStr { get { return GetString("ActivityJobTypeModel_" + Type.ToString()); } }

        /// <summary>
        /// Device friendly names comma separated
        /// </summary>
        public string DeviceseStr { get; set; }

        /// <summary>
        /// Job start time
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// Date when job was created
        /// </summary>
        public DateTime DateCreated { get; set; }

        /// <summary>
        /// Job start time in ticks.
        /// </summary>
        public long StartTime_Ticks
        {
            // Exposes StartTime as a number for numeric comparison; DateTime.MinValue gives 0.
            get { return StartTime.Ticks; }
        }

        /// <summary>
        /// Display text for job start time
        /// </summary>
        public string StartTimeStr
        {
            get
            {
                // Relative "time ago" text built from StartTime.
                return GetDateTimeAgo(StartTime);
            }
        }

        /// <summary>
        /// Current activity job status
        /// </summary>
        public ActivityJobStatusModel Status { get; set; }

        /// <summary>
        /// Display text for Status
        /// </summary>
        public string StatusStr { get { return GetString("ActivityJobStatusModel_" + Status.ToString()); } }

        /// <summary>
        /// ActivityJob failure type of job
        /// </summary>
        public SEPJobFailureTypeModel JobResultType { get; set; }

        /// <summary>
        /// Display text for Result
        /// </summary>
        public string JobResultTypeStr
        {
            get
            {
                // The failure text is a format string whose {0} takes the retry note. Zero or
                // negative counts insert an empty string.
                if (RetryCount > 0)
                {
                    // Counts are capped in the display, so 150 retries show as "99+", while 5
                    // retries show as 5.
                    if (RetryCount > 99)
                    {
                        return string.Format(GetString("SEPJobFailureTypeModel_" + JobResultType.ToString()), string.Format(GetString("ActivityResultFailure_Custom"), "99+"));
                    }
                    else
                    {
                        return string.Format(GetString("SEPJobFailureTypeModel_" + JobResultType.ToString()), string.Format(GetString("ActivityResultFailure_Custom"), RetryCount));
                    }

                }

                return string.Format(GetString("SEPJobFailureTypeModel_" + JobResultType.ToString()),string.Empty);
            }
        }

        /// <summary>
        /// Represent Job failure description or reason
        /// </summary>
        public string JobFailureTooltip 
        {
            get 
            {
                // Only non-blank text is wrapped in the tooltip template. Null, empty or
                // whitespace values are returned unchanged, so the getter can return null.
                if (!string.IsNullOrWhiteSpace(this._jobFailureTooltip))
                {
                    return string.Format(GetString("SEPJobFailureTypeModel_FailErrorTooltip"), this._jobFailureTooltip);
                }
                return this._jobFailureTooltip;
            }
            set { this._jobFailureTooltip = value; }
        }

        /// <summary>
        /// result
        /// </summary>
        public string Result { get; set; }

        /// <summary>
        /// Gets a value indicating whether to show progress message.
        /// </summary>
        public bool ShowProgressMessage
        {
            get
            {
                // True only for Completed, Failed and Invalid. Every other status returns false.
                return Status == ActivityJobStatusModel.Completed
                  || Status == ActivityJobStatusModel.Failed   
                  || Status == ActivityJobStatusModel.Invalid;
            }

        }

        /// <summary>
        /// Job result type of job
        /// </summary>
        public ActivityJobResultTypeModel JobResultStat { get; set; }

        /// <summary>
        /// Gets or sets the retry count.
        /// </summary>
        public int RetryCount { get; set; }

        /// <summary>
        /// Job is delayed for execution
        /// </summary>
        public bool IsDelayed { get; set; }

        /// <summary>
        /// Logged-in user is able to perform job management action on current job?
        /// </summary>
        public bool CanManageJobs { get; set; }

        /// <summary>
        /// Represent job result icon class
        /// </summary>
        public string ResultIcon
        {
            get
            {
                // Unhandled enum values fall through to an empty class.
                switch (this.JobResultStat)
                {
                    case ActivityJobResultTypeModel.Success:
                        return "fa fa-check";
                    case ActivityJobResultTypeModel.Warning:
                        return "icon-pictos-637";
                    case ActivityJobResultTypeModel.Error:
                        return "icon-pictos-364";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Represent job resut css class
        /// </summary>
        public string ResultTypeClass
        {
            get
            {
                // Mirrors ResultIcon; both switches must stay in step when a result type is added.
                switch (this.JobResultStat)
                {
                    case ActivityJobResultTypeModel.Success:
                        return "success";
                    case ActivityJobResultTypeModel.Warning:
                        return "warning";
                    case ActivityJobResultTypeModel.Error:
                        return "error";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Unique row id for each job.
        /// </summary>
        public string UniqueRowID
        {
            // For example Id "42", StartScan, Completed, not delayed gives
            // "42_StartScan_Completed_False". The id changes whenever status or the delayed flag
            // changes.
            get { return String.Format("{0}_{1}_{2}_{3}", Id , Type , Status , IsDelayed); }
        }


        /// <summary>
        /// Category flags, all false until set by the caller.
        /// </summary>
        public bool InProgress { get; set; }
        public bool Pending { get; set; }
        public bool Failed { get; set; }
        public bool RecentlyAdded { get; set; }
        public bool Older { get; set; }
        public bool Completed { get; set; }

    }
}
