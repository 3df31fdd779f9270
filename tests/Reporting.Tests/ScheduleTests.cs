/*
 * Checks how ScheduledReportConfigData works out its next run from a given moment for weekly,
 * daily, once and monthly occurrences. It also checks that a schedule keeps its data through a
 * DataContractSerializer round trip inside ReportingEventArgs and through a
 * ReportScheduleConfiguration round trip. Config builds one private PDF report configuration with
 * an encryption-alerts filter, and Schedule wraps a fresh copy of it with an occurrence and its
 * day slots. Each test builds its own schedule, so no state passes between tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters.EndPointControl;
using LANDETRO.SEP.Core.Reporting.Dal;
using Xunit;

namespace Reporting.Tests
{
    /// <summary>
    /// The next run of a saved schedule, which the report scheduler computes after each run
    /// (ScheduledReportConfigData.CalculateNextGenerationDate), and the schedule's way to the store.
    /// </summary>
    public class ScheduleTests
    {
        /// <summary>
        /// The filter has hosts, a date range and an originator so that the serialization test has
        /// a filter with content to carry back. The configuration's Guid is what the stored round
        /// trip compares.
        /// </summary>
        private static ReportConfigData Config()
        {
            var filter = new EncryptionAlertsByDeviceFilter { DeviceHostNames = new HashSet<string> { "pc1" }, FromDate = new DateTime(2024, 1, 1), ToDate = new DateTime(2024, 1, 31), ReportOriginatorGuid = "user" };
            return new ReportConfigData("Weekly", "d", "user", (int)ReportType.EncryptionAlertsByDevice, ReportDocumentType.Pdf,
                ReportAccessType.Private, new[] { "user" }, new[] { "a@example.com" }, filter, false, false, false) { TenantName = "tenant" };
        }

        /// <summary>
        /// Both date arguments are NeverDateTime, so only the occurrence, the day slots and any
        /// OnTime or FirstOrLast set later decide the next run. Each slot's date part is a
        /// 2000-01-01 carrier, and the asserts show that only its time of day counts.
        /// </summary>
        private static ScheduledReportConfigData Schedule(ReportOccurrence occurrence, params DailyScheduleData[] days)
        {
            return new ScheduledReportConfigData(Config(), occurrence, ScheduledReportConfigData.NeverDateTime, ScheduledReportConfigData.NeverDateTime, new HashSet<DailyScheduleData>(days));
        }

        [Fact]
        public void Weekly_schedule_runs_next_on_the_following_scheduled_day_at_its_time()
        {
            // Tuesday 2024-01-02 10:00; schedules Monday 09:00 and Thursday 08:30.
            var schedule = Schedule(ReportOccurrence.Weekly,
                new DailyScheduleData(DayOfWeek.Monday, new DateTime(2000, 1, 1, 9, 0, 0)),
                new DailyScheduleData(DayOfWeek.Thursday, new DateTime(2000, 1, 1, 8, 30, 0)));

            // From Tuesday 10:00, Monday's 09:00 slot has already passed this week, so the next
            // slot is Thursday 08:30, two days on.
            schedule.CalculateNextGenerationDate(new DateTime(2024, 1, 2, 10, 0, 0));
            Assert.Equal(new DateTime(2024, 1, 4, 8, 30, 0), schedule.NextGenerationTime);

            // Run on Thursday at 08:30: the next is Monday 09:00, not Thursday again.
            schedule.CalculateNextGenerationDate(new DateTime(2024, 1, 4, 8, 30, 0));
            // A run at exactly the slot's moment counts as passed, so the same Thursday is skipped
            // and the next slot is Monday 09:00.
            Assert.Equal(new DateTime(2024, 1, 8, 9, 0, 0), schedule.NextGenerationTime);
        }

        [Fact]
        public void Daily_schedule_without_days_uses_its_time_today_or_tomorrow()
        {
            var schedule = Schedule(ReportOccurrence.Daily);
            // With no day slots, only OnTime's time of day (18:00) is used. Its 2000 date does not
            // carry into the result.
            schedule.OnTime = new DateTime(2000, 1, 1, 18, 0, 0);

            schedule.CalculateNextGenerationDate(new DateTime(2024, 3, 5, 7, 0, 0));
            Assert.Equal(new DateTime(2024, 3, 5, 18, 0, 0), schedule.NextGenerationTime);

            // At exactly 18:00 today's time counts as passed, so the run moves to the same time
            // tomorrow.
            schedule.CalculateNextGenerationDate(new DateTime(2024, 3, 5, 18, 0, 0));
            Assert.Equal(new DateTime(2024, 3, 6, 18, 0, 0), schedule.NextGenerationTime);
        }

        [Fact]
        public void Once_and_never_schedules_do_not_run_again()
        {
            var once = Schedule(ReportOccurrence.Once);
            // Setting a NextGenerationTime first shows that the computation resets it rather than
            // leaving it in place.
            once.NextGenerationTime = new DateTime(2024, 1, 1);

            once.CalculateNextGenerationDate(new DateTime(2024, 1, 1, 0, 1, 0));

            // After its run, a Once schedule gets NeverDateTime whatever it held before.
            Assert.Equal(ScheduledReportConfigData.NeverDateTime, once.NextGenerationTime);
        }

        [Fact]
        public void Monthly_on_a_weekday_takes_the_first_or_last_one_of_the_month()
        {
            // First Wednesday of the month at 06:00: from 2024-01-10 that of January has passed.
            var starting = Schedule(ReportOccurrence.MonthlyStarting, new DailyScheduleData(DayOfWeek.Wednesday, new DateTime(2000, 1, 1, 6, 0, 0)));
            // January's first Wednesday (the 3rd) comes before the 10th, so the next match is
            // February's first Wednesday, the 7th, at the slot's 06:00.
            starting.CalculateNextGenerationDate(new DateTime(2024, 1, 10, 12, 0, 0));
            Assert.Equal(new DateTime(2024, 2, 7, 6, 0, 0), starting.NextGenerationTime);

            // Last Friday of the month at 17:00.
            var ending = Schedule(ReportOccurrence.MonthlyEnding, new DailyScheduleData(DayOfWeek.Friday, new DateTime(2000, 1, 1, 17, 0, 0)));
            // In February 2024 the Fridays fall on the 2nd, 9th, 16th and 23rd, and the 29th is a
            // Thursday, so the last Friday is the 23rd.
            ending.CalculateNextGenerationDate(new DateTime(2024, 2, 1, 12, 0, 0));
            Assert.Equal(new DateTime(2024, 2, 23, 17, 0, 0), ending.NextGenerationTime);
        }

        [Fact]
        public void Monthly_with_a_day_criteria_takes_the_first_or_last_matching_day()
        {
            // First week day of the month (June 2024 starts on a Saturday).
            var firstWeekDay = Schedule(ReportOccurrence.MonthlyStarting);
            // FirstOrLast with no day slots picks the kind of day. Here it is the first
            // Monday-to-Friday day of the month.
            firstWeekDay.FirstOrLast = DaysCriteria.WeekDay;
            firstWeekDay.OnTime = new DateTime(2000, 1, 1, 7, 0, 0);
            // From midnight on May 20, May's first weekday has passed. June 1 and 2 are a weekend,
            // so the result is Monday June 3 at OnTime's 07:00.
            firstWeekDay.CalculateNextGenerationDate(new DateTime(2024, 5, 20));
            Assert.Equal(new DateTime(2024, 6, 3, 7, 0, 0), firstWeekDay.NextGenerationTime);

            // Last weekend day of the month (March 2024 ends on a Sunday).
            var lastWeekendDay = Schedule(ReportOccurrence.MonthlyEnding);
            // From March 1, March's last weekend day is still ahead. That is Sunday the 31st,
            // taken at 07:00.
            lastWeekendDay.FirstOrLast = DaysCriteria.WeekendDay;
            lastWeekendDay.OnTime = new DateTime(2000, 1, 1, 7, 0, 0);
            lastWeekendDay.CalculateNextGenerationDate(new DateTime(2024, 3, 1));
            Assert.Equal(new DateTime(2024, 3, 31, 7, 0, 0), lastWeekendDay.NextGenerationTime);
        }

        [Fact]
        public void A_schedule_travels_as_custom_report_data_with_its_filter()
        {
            // The service's schedule callbacks carry it as CustomReportConfigData (ReportingEventArgs.ReportData).
            var schedule = Schedule(ReportOccurrence.Weekly, new DailyScheduleData(DayOfWeek.Monday, new DateTime(2000, 1, 1, 9, 0, 0)));
            // A non-default next run gives the deserialized copy a value that can only come back
            // if the field is serialized.
            schedule.NextGenerationTime = new DateTime(2024, 1, 8, 9, 0, 0);
            var args = new ReportingEventArgs(schedule.ReportConfiguration.Guid, "tenant", schedule);

            var serializer = new DataContractSerializer(typeof(ReportingEventArgs));
            var stream = new MemoryStream();
            serializer.WriteObject(stream, args);
            // The stream must be rewound after writing, or ReadObject starts at the end and finds
            // nothing to read.
            stream.Position = 0;
            var back = (ReportingEventArgs)serializer.ReadObject(stream);

            // Assert.IsType needs the exact derived type, so ReportData must come back as
            // ScheduledReportConfigData and not as a base type.
            var data = Assert.IsType<ScheduledReportConfigData>(back.ReportData);
            Assert.Equal(new DateTime(2024, 1, 8, 9, 0, 0), data.NextGenerationTime);
            Assert.Equal(DayOfWeek.Monday, data.DailySchedules.Single().DayOfWeek);
            // The filter is checked by its concrete type too, because it travels nested two levels
            // down in the schedule's configuration.
            Assert.IsType<EncryptionAlertsByDeviceFilter>(data.ReportConfiguration.ReportFilters);
        }

        [Fact]
        public void Stored_schedule_gives_back_the_schedule_it_was_made_from()
        {
            var schedule = Schedule(ReportOccurrence.Weekly, new DailyScheduleData(DayOfWeek.Friday, new DateTime(2000, 1, 1, 17, 0, 0)));
            schedule.NextGenerationTime = new DateTime(2024, 1, 5, 17, 0, 0);
            schedule.OnTime = new DateTime(2024, 1, 5, 17, 0, 0);

            // Converts to the stored form and back without a database, so only the mapping is
            // under test.
            var back = new ReportScheduleConfiguration(schedule).AsScheduledReportConfigData();

            Assert.Equal(schedule.ReportConfiguration.Guid, back.ReportConfiguration.Guid);
            Assert.Equal(ReportOccurrence.Weekly, back.ReportOccurrence);
            Assert.Equal(schedule.NextGenerationTime, back.NextGenerationTime);
            Assert.Equal(DayOfWeek.Friday, back.DailySchedules.Single().DayOfWeek);
        }

        [Fact]
        public void Stored_monthly_schedule_keeps_its_day_criteria()
        {
            var schedule = Schedule(ReportOccurrence.MonthlyEnding);
            schedule.FirstOrLast = DaysCriteria.WeekendDay;
            schedule.OnTime = new DateTime(2000, 1, 1, 7, 0, 0);

            var back = new ReportScheduleConfiguration(schedule).AsScheduledReportConfigData();
            // The next run is computed on the copy, so a lost or changed day criterion would give
            // a date other than March 31.
            back.CalculateNextGenerationDate(new DateTime(2024, 3, 1));

            Assert.Equal(DaysCriteria.WeekendDay, back.FirstOrLast);
            Assert.Equal(new DateTime(2024, 3, 31, 7, 0, 0), back.NextGenerationTime);
        }
    }
}
