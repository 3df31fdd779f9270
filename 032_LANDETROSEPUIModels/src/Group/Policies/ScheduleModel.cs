using System;
using System.Collections.Generic;

namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// Model class for a scan schedule.
    /// </summary>
    public class ScheduleModel : BaseReturnModel
    {
        /// <summary>
        /// This property returns the ScheduleModel in human read text.
        /// </summary>
        public string OccuranceString
        {
            get
            {
                // Any occurrence not listed, like Never, renders the localized "never" text.
                switch (Occurrence)
                {
                    case ScanOccurrenceEnumModel.Daily:
                        return String.Format(GetString("ScheduleModel_Daily"), Time.ToString());
                    case ScanOccurrenceEnumModel.Weekly:
                        // Days are joined with ", " and no separator after the last one, e.g.
                        // Monday and Friday give "mon-text, fri-text"; an empty list yields an
                        // empty string.
                        string days = "";
                        for (int i = 0; i < DaysOfWeek.Count; i++)
                        {
                            if (i == DaysOfWeek.Count - 1)
                            {
                                // Resource keys are built from the lower-cased enum name, e.g.
                                // "ScheduleModel_monday", so enum names and resource keys must
                                // stay in step.
                                days += GetString("ScheduleModel_" + DaysOfWeek[i].ToString().ToLower());
                            }
                            else
                            {
                                days += GetString("ScheduleModel_" + DaysOfWeek[i].ToString().ToLower()) + ", ";
                            }
                        }
                        return String.Format(GetString("ScheduleModel_Weekly"), days, Time.ToString());
                    case ScanOccurrenceEnumModel.Monthly:
                        // Only First picks the "first" text; every other DayOfMonth value renders
                        // as the "last" form.
                        if (DayOfMonth == DayOfMonthEnumModel.First)
                        {
                            return String.Format(GetString("ScheduleModel_Monthly_First"), GetString("ScheduleModel_" + MonthlyDayOfWeek.ToString().ToLower()), Time.ToString());
                        }
                        else
                        {
                            return String.Format(GetString("ScheduleModel_Monthly_Last"), GetString("ScheduleModel_" + MonthlyDayOfWeek.ToString().ToLower()), Time.ToString());
                        }
                    case ScanOccurrenceEnumModel.Never:
                        return GetString("ScheduleModel_Never");
                    default:
                        return GetString("ScheduleModel_Never");
                }
            }
        }

        /// <summary>
        /// The scheduled date of the policy
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// The day of month that this policy applies
        /// </summary>
        public DayOfMonthEnumModel DayOfMonth { get; set; }

        /// <summary>
        /// The day of week that this policy applies
        /// </summary>
        public DayOfWeekEnumModel DayOfWeek { get; set; }

        /// <summary>
        /// The days of week this policy should trigger
        /// </summary>
        public List<DayOfWeekEnumModel> DaysOfWeek { get; set; }

        /// <summary>
        /// The day of week and which weekly timestamps the policy This policy applies
        /// </summary>
        public String DaysOfWeekString { get; set; }

        /// <summary>
        /// The day of week that this policy applies in a monthly basis
        /// </summary>
        public DayOfWeekEnumModel MonthlyDayOfWeek { get; set; }

        /// <summary>
        /// How often this policy gets triggered
        /// </summary>
        public ScanOccurrenceEnumModel Occurrence { get; set; }

        /// <summary>
        /// The time at which this policy gets triggered
        /// </summary>
        public String Time { get; set; }

        /// <summary>
        /// The empty constructor for the ScheduleModel
        /// </summary>
        public ScheduleModel()
        {
            // Time starts empty rather than null, so the formatted strings get an empty slot
            // instead of failing on a null string.
            Time = String.Empty;
            // Starts empty so the weekly loop can read Count without a null check; a setter
            // assigning null would make the weekly text throw.
            DaysOfWeek = new List<DayOfWeekEnumModel>();
        }
    }
}
