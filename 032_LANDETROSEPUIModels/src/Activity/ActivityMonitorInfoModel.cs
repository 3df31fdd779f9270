using LANDETRO.SEP.UI.Models.UserSettings;
using System.Collections.Generic;

namespace LANDETRO.SEP.UI.Models.Activity
{
    /// <summary>
    /// Model for Activity monitor Info 
    /// </summary>
    public class ActivityMonitorInfoModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ActivityMonitorInfoModel()
        {
            // Int properties already default to 0, so zeroing the counters here only makes the
            // starting state explicit.
            this.TotalAll = TotalComplete = TotalProgress = TotalPending = TotalFailed = TotalAdded = TotalOlder = 0;
            // Rows start as an empty list so callers can add to it without a null check.
            // ActivityUserSettings is not set here and stays null until assigned.
            this.ActivityRows = new List<ActivityRowModel>();
        }

        /// <summary>
        /// Total jobs for all category
        /// </summary>
        public int TotalAll { get; set; }

        /// <summary>
        /// Total number of jobs having Complete status.
        /// </summary>
        public int TotalComplete { get; set; }

        /// <summary>
        /// Total number of jobs having InProgress status.
        /// </summary>
        public int TotalProgress { get; set; }

        /// <summary>
        /// Total number of jobs having Pending status.
        /// </summary>
        public int TotalPending { get; set; }

        /// <summary>
        /// Total number of jobs having Failed status.
        /// </summary>
        public int TotalFailed { get; set; }

        /// <summary>
        /// Total number of jobs added.
        /// </summary>
        public int TotalAdded { get; set; }

        /// <summary>
        /// Total number of jobs older.
        /// </summary>
        public int TotalOlder { get; set; }

        /// <summary>
        /// User activity setting
        /// </summary>
        public ActivityUserSettingsModel ActivityUserSettings { get; set; }

        /// <summary>
        /// Collection of activity row data
        /// </summary>
        public List<ActivityRowModel> ActivityRows { get; set; }
    }
}
