using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// Model class for Assets (Devices) Tracking policy settings.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class AssetTrackingModel : BaseReturnModel
    {
        /// <summary>
        /// If user is allowed to modify the current policy 
        /// </summary>
        public Boolean UserAllowedToModify { get; set; }

        /// <summary>
        /// If user is allowed to disable the current policy
        /// </summary>
        public Boolean UserAllowedToDisable { get; set; }

        /// <summary>
        /// If the user is allowed to define exceptions on the current policy
        /// </summary>
        public Boolean UserAllowedToDefineExceptions { get; set; }

        /// <summary>
        /// If this policy is enabled or not
        /// </summary>
        public Boolean Enabled { get; set; }

        /// <summary>
        /// If this policy is inheriting its settings from its parent
        /// </summary>
        public Boolean InheritFromParent { get; set; }

        /// <summary>
        /// The name of the parent policy
        /// </summary>
        public String InheritFromParentName { get; set; }

        /// <summary>
        /// The group identifier for the parent policy
        /// </summary>
        public String InheritFromParentGuid { get; set; }

        /// <summary>
        /// The group identifier for the current group
        /// </summary>
        public String GroupGuid { get; set; }

        /// <summary>
        /// The identifier of this policy
        /// </summary>
        public String Guid { get; set; }

        /// <summary>
        /// The name of this policy
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// The service type of this policy
        /// </summary>
        public String ServiceType { get; set; }
        
        /// <summary>
        /// This property sets or returns the asset tracking policy date.
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// This property sets or returns the Schedule policy day of month.
        /// </summary>
        public DayOfMonthEnumModel DayOfMonth { get; set; }

        /// <summary>
        /// This property sets or returns the asset tracking policy monthly day of week.
        /// </summary>
        public DayOfWeekEnumModel MonthlyDayOfWeek { get; set; }

        /// <summary>
        /// This property sets or returns the what days of week the policy must perform the action.
        /// </summary>
        public List<DayOfWeekEnumModel> WeeklyDaysOfWeek { get; set; }

        /// <summary>
        /// This property sets or returns the asset tracking policy occurrence.
        /// </summary>
        public ScanOccurrenceEnumModel Occurrence { get; set; }

        /// <summary>
        /// This property sets or returns the asset tracking policy time.
        /// </summary>
        public String Time { get; set; }
    }
}
