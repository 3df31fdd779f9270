/*
 * Works out the next generation time of a scheduled report from a start date, for schedules
 * anchored at month end, at month start, or on a weekday moving forward. Each method either hands
 * the whole job to the report's own first/last routine, or asks the report for a matching day and
 * time through the ref values dayFound and lowestTime and then writes NextGenerationTime itself.
 * lowestTime still equal to NeverDateTime after a search means no time was found, so the report's
 * OnTime supplies the time of day instead. When the month searched yields a day before the start
 * date, the search is repeated once in the next month.
 */
using System;

using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.Reporting.Base;

namespace LANDETRO.SEP.Core.Reporting
{
    /// <summary>
    /// Encapsulates the logic for calculating report generation times for a scheduled report.
    /// </summary>
    public static class ScheduledReportHelper
    {
        /// <summary>
        /// Same log category as the scheduler, so helper messages appear alongside its entries.
        /// </summary>
        const string CAT = "ReportScheduler";

        /// <summary>
        /// Updates the next generation date to reflect the appropriate day
        /// </summary>
        /// <param name="dateToStart">Starting date for calculating the next generation date</param>
        private static void UpdateReportNextSheduledAtMonthEnd(ScheduledReportConfigData reportConfig, DateTime dateToStart)
        {
            DateTime dayFound = ScheduledReportConfigData.NeverDateTime;
            // Both ref values start at NeverDateTime so that a time the search did not fill in can
            // be detected afterwards.
            DateTime lowestTime = ScheduledReportConfigData.NeverDateTime;
            // Last calendar day of the start month, e.g. any date in February 2024 gives 29
            // February 2024; the backward search begins here.
            DateTime endOfCurrMonth = new DateTime(dateToStart.Year, dateToStart.Month, DateTime.DaysInMonth(dateToStart.Year, dateToStart.Month));

            // use the first/last option only
            if (reportConfig.FirstOrLast != DaysCriteria.All)
            {
                Logger.Info("UpdateReportNextSheduledAtMonthEnd - additional day criteria used", CAT);
                // On this path NextGenerationTime is set by the report itself; this method assigns
                // nothing.
                reportConfig.GetNextScheduledAnotherDayBackward(dateToStart);
            }
            else
            {
                if (reportConfig.GetNextScheduledDayTimeOfWeekBackward(endOfCurrMonth, ref dayFound, ref lowestTime))
                {
                    // Only dates are compared, so a found day equal to the start date is accepted
                    // even when its time is earlier than the start date's time.
                    if (dayFound.Date >= dateToStart.Date) // <- rare case might be this equals to dateToStart.Date
                    {
                        // Assigned first and then overwritten on the next line when no time was
                        // found.
                        reportConfig.NextGenerationTime = dayFound.Date + lowestTime.TimeOfDay;
                        if (lowestTime == ScheduledReportConfigData.NeverDateTime)
                            reportConfig.NextGenerationTime = dayFound.Date + reportConfig.OnTime.TimeOfDay;
                    }
                    else
                    {
                        Logger.Info("UpdateReportNextSheduledAtMonthEnd - searching in next month", CAT);

                        // The last day of any month plus three days always falls on day 1 to 3 of
                        // the next month, e.g. 31 January gives 3 February, and the next line
                        // moves it to that month's last day.
                        DateTime startNextMonth = endOfCurrMonth + new TimeSpan(3, 0, 0, 0);    // just make sure that next month is returned
                        startNextMonth = new DateTime(startNextMonth.Year, startNextMonth.Month, DateTime.DaysInMonth(startNextMonth.Year, startNextMonth.Month));

                        // dayFound and lowestTime enter this second search holding the first
                        // search's results.
                        if (reportConfig.GetNextScheduledDayTimeOfWeekBackward(startNextMonth, ref dayFound, ref lowestTime))
                        {
                            reportConfig.NextGenerationTime = dayFound.Date + lowestTime.TimeOfDay;
                            if (lowestTime == ScheduledReportConfigData.NeverDateTime)
                                reportConfig.NextGenerationTime = dayFound.Date + reportConfig.OnTime.TimeOfDay;
                        }
                    }
                }
                else    // does not expect to happen 
                    Logger.Info("UpdateReportNextSheduledAtMonthEnd - unexpected error for day {0}", CAT, endOfCurrMonth.ToShortDateString());
            }
        }



        /// <summary>
        /// Updates the next generation date to reflect the appropriate day
        /// </summary>
        /// <param name="dateToStart">Starting date for calculating the next generation date</param>
        private static void UpdateReportNextSheduledAtMonthStart(ScheduledReportConfigData reportConfig, DateTime dateToStart)
        {
            DateTime dayFound = ScheduledReportConfigData.NeverDateTime;
            DateTime lowestTime = ScheduledReportConfigData.NeverDateTime;
            // The forward search begins on day 1 of the start month.
            DateTime startOfCurrMonth = new DateTime(dateToStart.Year, dateToStart.Month, 1);

            // use the first/last option only
            if (reportConfig.FirstOrLast != DaysCriteria.All)
            {
                Logger.Info("UpdateReportNextSheduledAtMonthStart - additional day criteria used", CAT);
                // As for month end, the report sets its own next time on this path.
                reportConfig.GetNextScheduledAnotherDayForward(dateToStart);
            }
            else
            {
                if (reportConfig.GetNextScheduledDayTimeOfWeekForward(startOfCurrMonth, ref dayFound, ref lowestTime))
                {
                    if (dayFound.Date >= dateToStart.Date) // <- rare case might be this equals to dateToStart.Date
                    {
                        reportConfig.NextGenerationTime = dayFound.Date + lowestTime.TimeOfDay;
                        if (lowestTime == ScheduledReportConfigData.NeverDateTime)
                            reportConfig.NextGenerationTime = dayFound.Date + reportConfig.OnTime.TimeOfDay;
                    }
                    else
                    {
                        Logger.Info("UpdateReportNextSheduledAtMonthStart - searching in next month", CAT);

                        // Day 1 plus 32 days always passes the longest month but never a second
                        // one, e.g. 1 January gives 2 February and 1 February gives 4 or 5 March,
                        // which the next line resets to day 1.
                        DateTime startNextMonth = startOfCurrMonth + new TimeSpan(32, 0, 0, 0);    // just make sure that next month is returned
                        startNextMonth = new DateTime(startNextMonth.Year, startNextMonth.Month, 1);

                        if (reportConfig.GetNextScheduledDayTimeOfWeekForward(startNextMonth, ref dayFound, ref lowestTime))
                        {
                            reportConfig.NextGenerationTime = dayFound.Date + lowestTime.TimeOfDay;
                            if (lowestTime == ScheduledReportConfigData.NeverDateTime)
                                reportConfig.NextGenerationTime = dayFound.Date + reportConfig.OnTime.TimeOfDay;
                        }
                        else
                        {
                            Logger.Info("UpdateReportNextSheduledAtMonthStart - unexpected error for day {0}", CAT, startNextMonth.ToShortDateString());
                            // NextGenerationTime keeps its previous value when the next month has
                            // no match either.
                            return;
                        }
                    }
                }
                else    // does not expect to happen 
                    Logger.Info("UpdateReportNextSheduledAtMonthStart - unexpected error for day {0}", CAT, startOfCurrMonth.ToShortDateString());
            }
        }


        /// <summary>
        /// Sets the next time to the first matching weekday and time from the start date onward,
        /// with no month bounds.
        /// </summary>
        private static void UpdateReportNextSheduledDayTimeOfWeekForward(ScheduledReportConfigData reportConfig, DateTime dateToStart)
        {
            DateTime dayFound = ScheduledReportConfigData.NeverDateTime;
            DateTime lowestTime = ScheduledReportConfigData.NeverDateTime;

            if (reportConfig.GetNextScheduledDayTimeOfWeekForward(dateToStart, ref dayFound, ref lowestTime)) // <- this shouldn't fail
            {
                reportConfig.NextGenerationTime = dayFound.Date + lowestTime.TimeOfDay;
                // OnTime replaces the time of day only when the search left lowestTime at
                // NeverDateTime.
                if (lowestTime == ScheduledReportConfigData.NeverDateTime)
                    reportConfig.NextGenerationTime = dayFound.Date + reportConfig.OnTime.TimeOfDay;
            }
            else
                Logger.Info("CalculateNextGenerationDate - unexpected error for day {0}", CAT, dateToStart.DayOfWeek.ToString());
        }
    }
}
