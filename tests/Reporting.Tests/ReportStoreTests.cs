/*
 * Exercises the reporting store's repository for saved configurations, schedules and generated
 * reports. Each test works through several repos from database.Repo(), one per using block, so
 * each read goes to a fresh repo after the previous repo has been disposed. Every test deletes
 * what it added and then checks that a later lookup no longer finds it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters.EndPointControl;
using Xunit;

namespace Reporting.Tests
{
    /// <summary>
    /// The report library kept by the reporting store (028's ReportingLocalDbRepo) on MariaDB.
    /// </summary>
    public class ReportStoreTests : IClassFixture<ReportingDatabase>
    {
        /// <summary>
        /// Class fixture shared by the tests here, used only to open repos.
        /// </summary>
        private readonly ReportingDatabase database;

        public ReportStoreTests(ReportingDatabase database)
        {
            this.database = database;
        }

        private static ReportConfigData Config(string name)
        {
            // The filter carries an endpoint-control field, AccessControlType, so the stored copy
            // can be checked as that class with that value.
            var filter = new AllHardwareDevicesByGroupFilter { Groups = new List<string> { "g1" }, AccessControlType = AccessControlType.Deny, FromDate = new DateTime(2024, 1, 1), ToDate = new DateTime(2024, 1, 31), ReportOriginatorGuid = "user" };
            return new ReportConfigData(name, "d", "user", (int)ReportType.AllHardwareDevicesByGroup, ReportDocumentType.Pdf,
                ReportAccessType.Private, new[] { "user" }, new[] { "a@example.com" }, filter, false, false, false);
        }

        [Fact]
        public void Saved_configuration_comes_back_with_its_filter_and_favourite_shared_and_delete_change_it()
        {
            var config = Config("Saved");
            using (var repo = database.Repo())
            {
                // The config is wrapped as a custom configuration before it is stored.
                repo.AddCustomReportConfiguration(new CustomReportConfigData(config));
            }

            using (var repo = database.Repo())
            {
                // The favourite and shared flags are changed in a second repo, after the add has
                // been disposed.
                repo.SetCustomConfigFavouriteStatus(config.Guid, true);
                repo.SetCustomConfigSharedStatus(config.Guid, ReportAccessType.Public);
            }

            using (var repo = database.Repo())
            {
                var stored = repo.GetCustomReportConfiguration(config.Guid).ReportConfiguration;
                Assert.True(stored.IsFavourite);
                Assert.Equal(ReportAccessType.Public, stored.ReportAccessType);
                Assert.Equal(new[] { "user" }, stored.ReportOwners);
                Assert.Equal(new[] { "a@example.com" }, stored.ForwardTo);
                // The filter comes back as its own class with its own field, not only as the base
                // filter type.
                var filter = Assert.IsType<AllHardwareDevicesByGroupFilter>(stored.ReportFilters);
                Assert.Equal(AccessControlType.Deny, filter.AccessControlType);

                repo.DeleteCustomReportConfiguration(config.Guid);
            }

            using (var repo = database.Repo())
            {
                Assert.Null(repo.GetCustomReportConfiguration(config.Guid));
            }
        }

        [Fact]
        public void Schedule_is_listed_for_the_scheduler_and_not_deleted_as_a_plain_configuration()
        {
            // The schedule is weekly, never ends and runs on Mondays. Its first run, 8 January
            // 2024 at 09:00, is the value NextGenerationTime must return.
            var schedule = new ScheduledReportConfigData(Config("Scheduled"), ReportOccurrence.Weekly, new DateTime(2024, 1, 8, 9, 0, 0), ScheduledReportConfigData.NeverDateTime,
                new HashSet<DailyScheduleData> { new DailyScheduleData(DayOfWeek.Monday, new DateTime(2000, 1, 1, 9, 0, 0)) });
            using (var repo = database.Repo())
            {
                repo.AddScheduleReportConfiguration(schedule);
                // Deleting it as a plain configuration must leave the schedule in place, which the
                // listing below checks.
                repo.DeleteCustomReportConfiguration(schedule.ReportConfiguration.Guid);
            }

            using (var repo = database.Repo())
            {
                var stored = repo.GetAllScheduledReportConfigurationData().Single(s => s.ReportConfiguration.Guid == schedule.ReportConfiguration.Guid);
                Assert.Equal(new DateTime(2024, 1, 8, 9, 0, 0), stored.NextGenerationTime);
                Assert.Equal(DayOfWeek.Monday, stored.DailySchedules.Single().DayOfWeek);

                // Only the schedule delete removes it from the scheduler's list.
                repo.DeleteScheduleReportConfiguration(schedule.ReportConfiguration.Guid);
            }

            using (var repo = database.Repo())
            {
                Assert.DoesNotContain(repo.GetAllScheduledReportConfigurationData(), s => s.ReportConfiguration.Guid == schedule.ReportConfiguration.Guid);
            }
        }

        [Fact]
        public void Generated_report_is_listed_by_date_and_deleted()
        {
            // The file is never written here; the store keeps only its path, which FindReport must
            // return unchanged.
            string file = Path.Combine(Path.GetTempPath(), "report.pdf");
            var config = Config("Generated");
            var report = new Report(config, Guid.NewGuid().ToString(), file, new DateTime(2024, 2, 1, 10, 0, 0));
            using (var repo = database.Repo())
            {
                repo.AddReport(report);
            }

            using (var repo = database.Repo())
            {
                // The date range from 1 to 2 February includes the report's 10:00 time on the 1st.
                Assert.Contains(repo.GetAllReportsByDate(new DateTime(2024, 2, 1), new DateTime(2024, 2, 2)), r => r.Guid == report.Guid);
                Assert.Equal(file, repo.FindReport(report.Guid).FilePath);
                repo.DeleteReport(report.Guid);
            }

            using (var repo = database.Repo())
            {
                Assert.Null(repo.FindReport(report.Guid));
            }
        }
    }
}
