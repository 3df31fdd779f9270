using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.Reporting.Base;
using System;

namespace LANDETRO.SEP.Core.Reporting
{
    /// <summary>
    /// Class for calculating date and time for report generation:
    /// </summary>
    public static class ScheduledReportHelper
    {
        private const string CAT = "ReportScheduler";

        /// <summary>
        /// Calculates the next date and time for reporting when monthly reports are generated on a particular day week as: FIRST/SECOND/THIRD/FOURTH/LAST + DAY OF WEEK
        /// </summary>
        /// <param name="reportConfig">Report configuration data</param>
        /// <param name="dateToStart">Generation date start point</param>
        public static void UpdateReportNextSheduledAtMonthEnd(ScheduledReportConfigData reportConfig, DateTime dateToStart)
        {
            // Both stay DateTime.MinValue unless the search fills them. onTime equal to MinValue
            // means no time of day was found, so the configured OnTime is used instead.
            DateTime result = DateTime.MinValue;
            DateTime onTime = DateTime.MinValue;
            // Last day of the month that dateToStart falls in. The backward search starts here, so
            // it finds the latest matching weekday of the month.
            DateTime monthEnd = new DateTime(dateToStart.Year, dateToStart.Month, DateTime.DaysInMonth(dateToStart.Year, dateToStart.Month));
            // A day criteria (any setting other than NotSet) takes the separate backward search, which writes the
            // schedule itself.
            if (reportConfig.FirstOrLast != DaysCriteria.NotSet)
            {
                Logger.Info("UpdateReportNextSheduledAtMonthEnd - additional day criteria used", CAT);

                reportConfig.GetNextScheduledAnotherDayBackward(dateToStart);
                return;
            }
            if (reportConfig.GetNextScheduledDayTimeOfWeekBackward(monthEnd, ref result, ref onTime))
            {
                // If the matching day this month is already before dateToStart, it has passed, and
                // the search moves to the next month.
                if (result.Date >= dateToStart.Date)
                {
                    reportConfig.NextGenerationTime = result.Date + onTime.TimeOfDay;
                    // When the search gave no time, OnTime's time of day replaces the result.
                    // Removing this check would schedule the report at midnight.
                    if (onTime == DateTime.MinValue)
                    {
                        reportConfig.NextGenerationTime = result.Date + reportConfig.OnTime.TimeOfDay;
                    }
                }
                else
                {
                    Logger.Info("UpdateReportNextSheduledAtMonthEnd - searching in next month", CAT);

                    // Adding three days to the last day of a month always lands in the next month.
                    // For example, 31 January plus 3 gives 3 February. Then the date is moved to
                    // the last day of that month.
                    DateTime startDate = monthEnd + new TimeSpan(3, 0, 0, 0); //add 3 days to get into next month
                    startDate = new DateTime(startDate.Year, startDate.Month, DateTime.DaysInMonth(startDate.Year, startDate.Month));
                    if (reportConfig.GetNextScheduledDayTimeOfWeekBackward(startDate, ref result, ref onTime))
                    {
                        reportConfig.NextGenerationTime = result.Date + onTime.TimeOfDay;
                        if (onTime == DateTime.MinValue)
                        {
                            reportConfig.NextGenerationTime = result.Date + reportConfig.OnTime.TimeOfDay;
                        }
                    }
                }
            }
            else
            {
                // Failure is only logged. NextGenerationTime keeps its previous value and nothing
                // is thrown.
                Logger.Info("UpdateReportNextSheduledAtMonthEnd - unexpected error for day {0}", CAT, monthEnd.ToShortDateString());
            }
        }

        /// <summary>
        /// Calculates the next date and time for reporting when monthly reports are generated on a particular day week as: FIRST/SECOND/THIRD/FOURTH/LAST + DAY OF WEEK
        /// </summary>
        /// <param name="reportConfig">Report configuration data</param>
        /// <param name="dateToStart">Generation date start point</param>
        public static void UpdateReportNextSheduledAtMonthStart(ScheduledReportConfigData reportConfig, DateTime dateToStart)
        {
            DateTime result = DateTime.MinValue;
            DateTime onTime = DateTime.MinValue;
            //keep track of month start
            DateTime monthStart = new DateTime(dateToStart.Year, dateToStart.Month, 1);
            if (reportConfig.FirstOrLast != DaysCriteria.NotSet)
            {
                Logger.Info("UpdateReportNextSheduledAtMonthStart - additional day criteria used", CAT);

                reportConfig.GetNextScheduledAnotherDayForward(dateToStart);
                return;
            }
            if (reportConfig.GetNextScheduledDayTimeOfWeekForward(monthStart, ref result, ref onTime))
            {
                if (result.Date >= dateToStart.Date)
                {
                    reportConfig.NextGenerationTime = result.Date + onTime.TimeOfDay;
                    if (onTime == DateTime.MinValue)
                    {
                        reportConfig.NextGenerationTime = result.Date + reportConfig.OnTime.TimeOfDay;
                    }
                }
                else
                {
                    Logger.Info("UpdateReportNextSheduledAtMonthStart - searching in next month", CAT);

                    // Any month has at most 31 days, so day 1 plus 32 days always falls in the
                    // following month. For example, 1 January plus 32 gives 2 February. The date
                    // is then reset to day 1.
                    DateTime startDate = monthStart + new TimeSpan(32, 0, 0, 0);
                    startDate = new DateTime(startDate.Year, startDate.Month, 1);
                    if (reportConfig.GetNextScheduledDayTimeOfWeekForward(startDate, ref result, ref onTime))
                    {
                        reportConfig.NextGenerationTime = result.Date + onTime.TimeOfDay;
                        if (onTime == DateTime.MinValue)
                        {
                            reportConfig.NextGenerationTime = result.Date + reportConfig.OnTime.TimeOfDay;
                        }
                    }
                    else
                    {
                        Logger.Info("UpdateReportNextSheduledAtMonthStart - unexpected error for day {0}", CAT, startDate.ToShortDateString());
                        // On failure NextGenerationTime is left as it was.
                        return;
                    }
                }
            }
            else
            {
                Logger.Info("UpdateReportNextSheduledAtMonthStart - unexpected error for day {0}", CAT, monthStart.ToShortDateString());
            }
        }

        /// <summary>
        /// Calculates the next date and time for reporting when weekly reports are generated on a particular day and time
        /// </summary>
        /// <param name="reportConfig">Report configuration data</param>
        /// <param name="dateToStart">Generation date start point</param>
        public static void UpdateReportNextSheduledDayTimeOfWeekForward(ScheduledReportConfigData reportConfig, DateTime dateToStart)
        {
            DateTime result = DateTime.MinValue;
            DateTime onTime = DateTime.MinValue;
            // The search starts from dateToStart itself, not from a month boundary. Whether
            // dateToStart itself can match depends on GetNextScheduledDayTimeOfWeekForward.
            if (reportConfig.GetNextScheduledDayTimeOfWeekForward(dateToStart, ref result, ref onTime))
            {
                reportConfig.NextGenerationTime = result.Date + onTime.TimeOfDay;
                if (onTime == DateTime.MinValue)
                {
                    reportConfig.NextGenerationTime = result.Date + reportConfig.OnTime.TimeOfDay;
                }
            }
            else
            {
                Logger.Info("CalculateNextGenerationDate - unexpected error for day {0}", CAT, dateToStart.DayOfWeek.ToString());
            }
        }
    }
}
