/*
 * Works out when a scan Schedule next fires, both as a local DateTime and as the milliseconds
 * until then. GetNextScheduledDate picks a rule by Occurrence: daily and weekday schedules use
 * CalculateDueDateForTime, weekly takes the earliest listed day, and monthly finds the first or
 * last chosen weekday with the two helpers, moving to next month when this month's slot has
 * passed. CalculateDueTime builds on it, and each step reads DateTime.Now afresh.
 */
using System;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;

namespace LANDETRO.SEP.Core.PEU
{
    public static class PolicyExtensions
    {
        /// <summary>
        /// Returns -1 for Never. Otherwise it returns the rounded gap from now to the next date,
        /// which is about zero for occurrences that GetNextScheduledDate leaves at the current
        /// time.
        /// </summary>
        public static long CalculateDueTime(this Schedule policySchedule)
        {
            if (policySchedule.Occurrence == ScanOccurrence.Never)
                return -1;

            return Convert.ToInt64((policySchedule.GetNextScheduledDate() - DateTime.Now).TotalMilliseconds);
        }

        public static DateTime GetNextScheduledDate(this Schedule policySchedule)
        {
            // Any Occurrence without a case below, and a monthly schedule whose DayOfMonth is
            // neither First nor Last, returns this current time.
            var dueDate = DateTime.Now;

            switch (policySchedule.Occurrence)
            {
                case ScanOccurrence.Daily:
                    dueDate = CalculateDueDateForTime(policySchedule.Time);
                    break;
                case ScanOccurrence.WeekDays:
                    // the next Monday to Friday at Time
                    dueDate = CalculateDueDateForTime(policySchedule.Time);
                    // Example: on Friday at 20:00 with Time 08:00, the first step gives Saturday
                    // 08:00 and the loop moves it to Monday 08:00.
                    while (dueDate.DayOfWeek == DayOfWeek.Saturday || dueDate.DayOfWeek == DayOfWeek.Sunday)
                        dueDate = dueDate.AddDays(1);
                    break;
                case ScanOccurrence.Weekly:
                    var enumDays = policySchedule.DaysOfWeek;

                    var nextDateForDay = DateTime.MinValue;
                    // Starts at MaxValue so the first candidate always wins; an empty DaysOfWeek
                    // returns MaxValue.
                    dueDate = DateTime.MaxValue;
                    foreach (var day in enumDays)
                    {
                        // Assumes each day casts to the same number as System.DayOfWeek, with
                        // Sunday as 0. Example: on Wednesday (3), a Monday (1) gives -2, so the
                        // last branch adds 5 days.
                        var daysToAdd = (int)day - (int)DateTime.Now.DayOfWeek;
                        if (daysToAdd == 0)
                        {
                            // Keeps today's slot if Time has not passed yet; otherwise it uses the
                            // same weekday next week.
                            nextDateForDay = CalculateDueDateForTime(policySchedule.Time, 7);
                        }
                        else if (daysToAdd > 0)
                        {
                            nextDateForDay = DateTime.Now.Date.Date.AddDays(daysToAdd) + policySchedule.Time;
                        }
                        else
                        {
                            nextDateForDay = DateTime.Now.Date.Date.AddDays(daysToAdd + 7) + policySchedule.Time;
                        }

                        if (nextDateForDay < dueDate)
                        {
                            dueDate = nextDateForDay;
                        }
                    }
                    break;
                case ScanOccurrence.Monthly:
                    var today = DateTime.Now;
                    var firstDayOfMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                    switch (policySchedule.DayOfMonth)
                    {
                        case DayOfMonth.First:
                            dueDate = GetFirstDayOfWeekForMonth(firstDayOfMonth, policySchedule.DayOfWeek);
                            today = dueDate.Date + policySchedule.Time;

                            if ((DateTime.Now > today))
                            {
                                // This month's slot has passed, so the same weekday of next month
                                // is used.
                                dueDate = GetFirstDayOfWeekForMonth(firstDayOfMonth.AddMonths(1), policySchedule.DayOfWeek);
                                today = dueDate.Date + policySchedule.Time;
                            }


                            break;

                        case DayOfMonth.Last:
                            // firstDayOfMonth.AddMonths(1).AddDays(-1) is the last day of this
                            // month, and AddMonths(2) below gives the last day of next month.
                            dueDate = GetLastDayOfWeekForMonth(firstDayOfMonth.AddMonths(1).AddDays(-1), policySchedule.DayOfWeek);
                            today = dueDate.Date + policySchedule.Time;

                            if ((DateTime.Now > today))
                            {
                                dueDate = GetLastDayOfWeekForMonth(firstDayOfMonth.AddMonths(2).AddDays(-1), policySchedule.DayOfWeek);
                                today = dueDate.Date + policySchedule.Time;
                            }

                            break;
                    }
                    dueDate = today;
                    break;
            }

            return dueDate;
        }

        static DateTime GetFirstDayOfWeekForMonth(DateTime firstDayOfMonth, DayOfWeek dayOfWeek)
        {
            DateTime nextDay = DateTime.Now;
            // Seven consecutive days hold each weekday once, so a match is always found and the
            // DateTime.Now fallback is never returned. Example: in a month starting on a Thursday,
            // asking for Tuesday matches at i = 5, the 6th.
            for (int i = 0; i < 7; i++)
            {
                if (firstDayOfMonth.AddDays(i).DayOfWeek == dayOfWeek)
                {
                    nextDay = firstDayOfMonth.AddDays(i).Date;
                    break;
                }
            }

            return nextDay;
        }

        static DateTime GetLastDayOfWeekForMonth(DateTime lastDayOfMonth, DayOfWeek dayOfWeek)
        {
            DateTime nextDay = DateTime.Now;
            // Walks back from the last day. If the 31st is a Wednesday, asking for Monday matches
            // at i = 2, the 29th.
            for (int i = 0; i < 7; i++)
            {
                if (lastDayOfMonth.AddDays((0 - i)).DayOfWeek == dayOfWeek)
                {
                    nextDay = lastDayOfMonth.AddDays(0 - i).Date;
                    break;
                }
            }

            return nextDay;
        }

        static DateTime CalculateDueDateForTime(TimeSpan time, int daysToAddIfElapsed = 1)
        {
            // A Time equal to the current time of day counts as not elapsed and gives today.
            // Example: at 14:00, a Time of 09:00 gives tomorrow at 09:00, or seven days on with
            // daysToAddIfElapsed 7, while a Time of 16:00 gives today.
            return time < DateTime.Now.TimeOfDay ? DateTime.Now.AddDays(daysToAddIfElapsed).Date + time : DateTime.Now.Date + time;
        }
    }
}
