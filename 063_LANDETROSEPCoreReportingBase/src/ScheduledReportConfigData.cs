using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.Reporting.Base
{
    /// <summary>
    /// A saved report configuration together with the schedule it is generated on.
    /// </summary>
    [DataContract]
    public class ScheduledReportConfigData : CustomReportConfigData
    {
        /// <summary>
        /// Next generation time of a schedule that does not run again.
        /// </summary>
        public static readonly DateTime NeverDateTime = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Gets or sets the days, and the time on each day, the report is generated on
        /// </summary>
        [DataMember]
        public HashSet<DailyScheduleData> DailySchedules { get; set; }

        /// <summary>
        /// Gets or sets the next time the report is generated at
        /// </summary>
        [DataMember]
        public DateTime NextGenerationTime { get; set; }

        /// <summary>
        /// Gets or sets the last time the report was generated
        /// </summary>
        [DataMember]
        public DateTime LastGenerationTime { get; set; }

        /// <summary>
        /// Gets or sets how often the report is generated
        /// </summary>
        [DataMember]
        public ReportOccurrence ReportOccurrence { get; set; }

        /// <summary>
        /// Gets or sets the time of the report when no daily schedule gives one
        /// </summary>
        [DataMember]
        public DateTime OnTime { get; set; }

        /// <summary>
        /// Gets or sets the kind of day a monthly report is generated on (first or last of the month);
        /// NotSet uses the daily schedules
        /// </summary>
        [DataMember]
        public DaysCriteria FirstOrLast { get; set; }

        public ScheduledReportConfigData(ReportConfigData reportConfigData, ReportOccurrence reportOccurrence, DateTime nextGenerationTime, DateTime lastGenerationTime)
            : this(reportConfigData, reportOccurrence, nextGenerationTime, lastGenerationTime, new HashSet<DailyScheduleData>())
        {
        }

        public ScheduledReportConfigData(ReportConfigData reportConfigData, ReportOccurrence reportOccurrence, DateTime nextGenerationTime, DateTime lastGenerationTime, HashSet<DailyScheduleData> dailySchedules)
            : base(reportConfigData)
        {
            ReportOccurrence = reportOccurrence;
            NextGenerationTime = nextGenerationTime;
            LastGenerationTime = lastGenerationTime;
            DailySchedules = dailySchedules ?? new HashSet<DailyScheduleData>();
            OnTime = nextGenerationTime;
            FirstOrLast = DaysCriteria.NotSet;
        }

        /// <summary>
        /// Sets NextGenerationTime to the first run of the schedule after the given time;
        /// a schedule that runs once or never gets NeverDateTime.
        /// </summary>
        /// <param name="dateToStart">Generation date start point</param>
        public void CalculateNextGenerationDate(DateTime dateToStart)
        {
            switch (ReportOccurrence)
            {
                case ReportOccurrence.Daily:
                case ReportOccurrence.Weekly:
                    ScheduledReportHelper.UpdateReportNextSheduledDayTimeOfWeekForward(this, dateToStart);
                    break;
                case ReportOccurrence.MonthlyStarting:
                    ScheduledReportHelper.UpdateReportNextSheduledAtMonthStart(this, dateToStart);
                    break;
                case ReportOccurrence.MonthlyEnding:
                    ScheduledReportHelper.UpdateReportNextSheduledAtMonthEnd(this, dateToStart);
                    break;
                default:
                    NextGenerationTime = NeverDateTime;
                    break;
            }
        }

        /// <summary>
        /// Finds the first scheduled day on or after dateToStart whose run time has not passed yet.
        /// With no daily schedules every day is scheduled and no time is found.
        /// </summary>
        /// <param name="dateToStart">Search start</param>
        /// <param name="dayFound">The day found</param>
        /// <param name="lowestTime">The earliest time scheduled on that day; left as it was when no schedule gives one</param>
        /// <returns>True when a day was found within a week</returns>
        public bool GetNextScheduledDayTimeOfWeekForward(DateTime dateToStart, ref DateTime dayFound, ref DateTime lowestTime)
        {
            for (int i = 0; i <= 7; i++)
            {
                DateTime day = dateToStart.Date.AddDays(i);
                DateTime? time;
                if (!IsScheduledDay(day.DayOfWeek, out time))
                    continue;
                if (day + (time ?? OnTime).TimeOfDay <= dateToStart)
                    continue;
                dayFound = day;
                if (time.HasValue)
                    lowestTime = time.Value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Finds the last scheduled day on or before dateToStart, within a week.
        /// </summary>
        /// <param name="dateToStart">Search start</param>
        /// <param name="dayFound">The day found</param>
        /// <param name="lowestTime">The earliest time scheduled on that day; left as it was when no schedule gives one</param>
        /// <returns>True when a day was found</returns>
        public bool GetNextScheduledDayTimeOfWeekBackward(DateTime dateToStart, ref DateTime dayFound, ref DateTime lowestTime)
        {
            for (int i = 0; i < 7; i++)
            {
                DateTime day = dateToStart.Date.AddDays(-i);
                DateTime? time;
                if (!IsScheduledDay(day.DayOfWeek, out time))
                    continue;
                dayFound = day;
                if (time.HasValue)
                    lowestTime = time.Value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets NextGenerationTime to the first day of the month matching FirstOrLast, this month or,
        /// when that time has passed, next month.
        /// </summary>
        /// <param name="dateToStart">Generation date start point</param>
        public void GetNextScheduledAnotherDayForward(DateTime dateToStart)
        {
            DateTime monthStart = new DateTime(dateToStart.Year, dateToStart.Month, 1);
            DateTime next = FirstMatchingDay(monthStart, 1) + RunTime().TimeOfDay;
            if (next <= dateToStart)
                next = FirstMatchingDay(monthStart.AddMonths(1), 1) + RunTime().TimeOfDay;
            NextGenerationTime = next;
        }

        /// <summary>
        /// Sets NextGenerationTime to the last day of the month matching FirstOrLast, this month or,
        /// when that time has passed, next month.
        /// </summary>
        /// <param name="dateToStart">Generation date start point</param>
        public void GetNextScheduledAnotherDayBackward(DateTime dateToStart)
        {
            DateTime monthEnd = new DateTime(dateToStart.Year, dateToStart.Month, DateTime.DaysInMonth(dateToStart.Year, dateToStart.Month));
            DateTime next = FirstMatchingDay(monthEnd, -1) + RunTime().TimeOfDay;
            if (next <= dateToStart)
            {
                DateTime nextMonth = monthEnd.AddDays(1);
                next = FirstMatchingDay(new DateTime(nextMonth.Year, nextMonth.Month, DateTime.DaysInMonth(nextMonth.Year, nextMonth.Month)), -1) + RunTime().TimeOfDay;
            }
            NextGenerationTime = next;
        }

        private bool IsScheduledDay(DayOfWeek dayOfWeek, out DateTime? time)
        {
            time = null;
            if (DailySchedules == null || DailySchedules.Count == 0)
                return true;
            var times = DailySchedules.Where(s => s.DayOfWeek == dayOfWeek).Select(s => s.Time).ToList();
            if (times.Count == 0)
                return false;
            time = times.OrderBy(t => t.TimeOfDay).First();
            return true;
        }

        private DateTime RunTime()
        {
            return DailySchedules != null && DailySchedules.Count > 0 ? DailySchedules.OrderBy(s => s.Time.TimeOfDay).First().Time : OnTime;
        }

        private DateTime FirstMatchingDay(DateTime from, int step)
        {
            DateTime day = from.Date;
            while (!MatchesCriteria(day.DayOfWeek))
                day = day.AddDays(step);
            return day;
        }

        private bool MatchesCriteria(DayOfWeek dayOfWeek)
        {
            bool weekend = dayOfWeek == DayOfWeek.Saturday || dayOfWeek == DayOfWeek.Sunday;
            switch (FirstOrLast)
            {
                case DaysCriteria.WeekDay:
                    return !weekend;
                case DaysCriteria.WeekendDay:
                    return weekend;
                default:
                    return true;
            }
        }
    }
}
