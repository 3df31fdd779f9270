/*
 * Checks how a Schedule works out its next run from the local clock, plus one start-and-stop check
 * on PolicyScheduler. Every expected value is computed in the test from DateTime.Today or
 * DateTime.Now, so the assertions hold on any day. Midnight and LastTick give a time of day whose
 * outcome the current clock cannot change.
 */
using System;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.PEU;
using Xunit;

namespace PEU.Tests
{
    /// <summary>
    /// When the policy scheduler next runs a saved policy's schedule.
    /// </summary>
    public class PolicyScheduleTests
    {
        // A time of day that has always passed, and one that never has, whatever the clock says.
        private static readonly TimeSpan Midnight = TimeSpan.Zero;
        /// <summary>
        /// TicksPerDay minus one tick is 23:59:59.9999999, so today plus LastTick is still ahead
        /// for the rest of the day.
        /// </summary>
        private static readonly TimeSpan LastTick = new TimeSpan(TimeSpan.TicksPerDay - 1);

        private static Schedule Make(ScanOccurrence occurrence, TimeSpan time)
        {
            return new Schedule { Occurrence = occurrence, Time = time };
        }

        [Fact]
        public void SchedulerStoppedBeforeItsFirstReadOfPoliciesStopsCleanly()
        {
            var scheduler = new PolicyScheduler();
            // Init with a null argument is expected to succeed, and Stop right after must return
            // before the scheduler's first read of the policies.
            Assert.True(scheduler.Init(null));
            scheduler.Stop();
        }

        [Fact]
        public void NeverScheduledPolicyHasNoDueTime()
        {
            // A Never schedule reports -1 instead of a delay.
            Assert.Equal(-1, Make(ScanOccurrence.Never, Midnight).CalculateDueTime());
        }

        [Fact]
        public void DailyRunsTodayUntilItsTimeHasPassedThenTomorrow()
        {
            Assert.Equal(DateTime.Today + LastTick, Make(ScanOccurrence.Daily, LastTick).GetNextScheduledDate());
            // Midnight has already passed today, so the next daily run is tomorrow at 00:00.
            Assert.Equal(DateTime.Today.AddDays(1), Make(ScanOccurrence.Daily, Midnight).GetNextScheduledDate());

            long due = Make(ScanOccurrence.Daily, Midnight).CalculateDueTime();
            double expected = (DateTime.Today.AddDays(1) - DateTime.Now).TotalMilliseconds;
            // The due time is milliseconds until that run; at 18:00 it is about 21,600,000. The 5
            // s margin covers the time between the two clock readings.
            Assert.InRange(due, expected - 5000, expected + 5000);
        }

        [Fact]
        public void WeeklyTakesTheNearestChosenDay()
        {
            DateTime today = DateTime.Today;
            var schedule = Make(ScanOccurrence.Weekly, new TimeSpan(9, 30, 0));
            // The days are added out of order (+5, then +2), so the check shows the nearest day
            // wins, not the first one in the list.
            schedule.DaysOfWeek.Add(today.AddDays(5).DayOfWeek);
            schedule.DaysOfWeek.Add(today.AddDays(2).DayOfWeek);
            Assert.Equal(today.AddDays(2) + new TimeSpan(9, 30, 0), schedule.GetNextScheduledDate());

            // Today's weekday: today if its time is still ahead, else a week later.
            var late = Make(ScanOccurrence.Weekly, LastTick);
            late.DaysOfWeek.Add(today.DayOfWeek);
            Assert.Equal(today + LastTick, late.GetNextScheduledDate());

            var early = Make(ScanOccurrence.Weekly, Midnight);
            early.DaysOfWeek.Add(today.DayOfWeek);
            // Today's weekday with a time already past moves to the same weekday next week.
            Assert.Equal(today.AddDays(7), early.GetNextScheduledDate());
        }

        [Fact]
        public void WeekDaysRunsOnTheNextMondayToFriday()
        {
            DateTime next = DateTime.Today.AddDays(1);
            while (next.DayOfWeek == DayOfWeek.Saturday || next.DayOfWeek == DayOfWeek.Sunday) next = next.AddDays(1);
            Assert.Equal(next, Make(ScanOccurrence.WeekDays, Midnight).GetNextScheduledDate());
        }

        [Fact]
        public void MonthlyRunsOnTheFirstOrLastChosenWeekdayOfTheMonth()
        {
            DateTime now = DateTime.Now;
            DateTime thisMonth = new DateTime(now.Year, now.Month, 1);
            var time = new TimeSpan(10, 0, 0);

            // Tries every weekday, for both the first and the last one in the month.
            foreach (DayOfWeek day in Enum.GetValues(typeof(DayOfWeek)))
            {
                var first = Make(ScanOccurrence.Monthly, time);
                first.DayOfMonth = DayOfMonth.First;
                first.MonthlyDayOfWeek = day;
                DateTime expectedFirst = FirstOf(thisMonth, day) + time;
                // Once this month's chosen day at 10:00 has passed, the expected run moves to next
                // month's.
                if (now > expectedFirst)
                {
                    expectedFirst = FirstOf(thisMonth.AddMonths(1), day) + time;
                }
                Assert.Equal(expectedFirst, first.GetNextScheduledDate());

                var last = Make(ScanOccurrence.Monthly, time);
                last.DayOfMonth = DayOfMonth.Last;
                last.MonthlyDayOfWeek = day;
                DateTime expectedLast = LastOf(thisMonth, day) + time;
                if (now > expectedLast)
                {
                    expectedLast = LastOf(thisMonth.AddMonths(1), day) + time;
                }
                Assert.Equal(expectedLast, last.GetNextScheduledDate());
            }
        }

        private static DateTime FirstOf(DateTime month, DayOfWeek day)
        {
            // Walks forward from the 1st; for a month starting on a Wednesday, the first Monday is
            // the 6th.
            DateTime d = month;
            while (d.DayOfWeek != day) d = d.AddDays(1);
            return d;
        }

        private static DateTime LastOf(DateTime month, DayOfWeek day)
        {
            // Adding a month and stepping back one day gives the month's last day, and the loop
            // walks back from there to the chosen weekday.
            DateTime d = month.AddMonths(1).AddDays(-1);
            while (d.DayOfWeek != day) d = d.AddDays(-1);
            return d;
        }
    }
}
