/*
 * Drives the reporting scheduler plug-in against services published over WCF in this process from
 * a temporary settings folder. Each test empties the services' static lists with Reset and fills
 * Schedules with weekly schedules of one tenant. It then publishes the services, starts the
 * scheduler, polls until updates are written back, and stops both in a finally. Afterwards it
 * checks which configurations reached the job engine, in what order, and what next run was written
 * back. The static lists are shared with the services' calls, so every read and write here takes
 * the list's own lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.Reporting;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters.EndPointControl;
using Tests.Shared;
using Xunit;

namespace Reporting.Tests
{
    /// <summary>
    /// The report scheduler plug-in (004) on its run: it reads the saved schedules from the reporting
    /// service, asks the job engine for the reports that are due, and writes the next run back. The
    /// services stand on 127.0.0.1, published by the host's WCF publisher.
    /// </summary>
    public class SchedulerTests
    {
        /// <summary>
        /// Tenant name put on every schedule these tests make and expected as the tenant of each
        /// job-engine request.
        /// </summary>
        public const string Tenant = "SchedulerTenant";

        [Fact]
        public void A_due_schedule_is_asked_of_the_job_engine_and_moved_to_its_next_run()
        {
            // The services keep static state across tests in the process, so it is emptied before
            // any schedule is added.
            Reset();
            var filter = new EncryptionAlertsByDeviceFilter { DeviceHostNames = new HashSet<string> { "pc1" }, FromDate = new DateTime(2024, 1, 1), ToDate = new DateTime(2024, 1, 31), ReportOriginatorGuid = "user" };
            var config = new ReportConfigData("Weekly", "d", "user", (int)ReportType.EncryptionAlertsByDevice, ReportDocumentType.Pdf,
                ReportAccessType.Private, new[] { "user" }, new string[0], filter, false, false, false) { TenantName = Tenant };
            // Five minutes in the past, so the scheduler's first pass finds it due; the daily
            // entry below repeats that weekday and time.
            DateTime due = DateTime.Now.AddMinutes(-5);
            var schedule = new ScheduledReportConfigData(config, ReportOccurrence.Weekly, due, ScheduledReportConfigData.NeverDateTime,
                new HashSet<DailyScheduleData> { new DailyScheduleData(due.DayOfWeek, due) });
            // A second schedule, a day ahead and with no daily entries, which the first pass must
            // leave alone; the Single calls below fail if it is asked too.
            var notDue = new ScheduledReportConfigData(new ReportConfigData(config), ReportOccurrence.Weekly, DateTime.Now.AddDays(1), ScheduledReportConfigData.NeverDateTime);
            // The tenant is set on the copied configuration as well, so both schedules belong to
            // the test tenant.
            notDue.ReportConfiguration.TenantName = Tenant;
            lock (SchedulerReportingService.Schedules)
            {
                SchedulerReportingService.Schedules.Add(schedule);
                SchedulerReportingService.Schedules.Add(notDue);
            }

            // A fresh folder per run, named by a GUID in N format, so settings files of other runs
            // never mix in.
            string folder = Path.Combine(Path.GetTempPath(), "reporting-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var publisher = new WCFServicePublisher();
            var scheduler = new ReportingScheduler();
            try
            {
                // The settings must be in the folder before the publisher is initialised with a
                // host pointing at it.
                Publish(folder, typeof(SchedulerReportingService), typeof(SchedulerJobEngine), typeof(SchedulerProvisioning));
                var host = new QuietHost(folder);
                // The services are up before the scheduler starts, so its first pass can reach
                // them.
                Assert.True(publisher.Init(host) && publisher.Start());

                Assert.True(scheduler.Init(host));
                Assert.True(scheduler.Start());
                var watch = Stopwatch.StartNew();
                // Polls every 100 ms for up to 30 seconds; a timeout does not fail here, the
                // Single calls below do.
                while (watch.Elapsed < TimeSpan.FromSeconds(30) && Count(SchedulerReportingService.Updates) == 0)
                {
                    Thread.Sleep(100);
                }
            }
            finally
            {
                // The scheduler is stopped before the services it calls, and the folder is removed
                // even when a step above threw.
                scheduler.Stop();
                publisher.Stop();
                Directory.Delete(folder, true);
            }

            var request = SchedulerJobEngine.Requests.Single();
            Assert.Equal(Tenant, request.Item1);
            Assert.Equal(config.Guid, request.Item2.Guid);
            var update = SchedulerReportingService.Updates.Single();
            Assert.Equal(config.Guid, update.ReportConfiguration.Guid);
            // The written-back last run is the scheduled time, not the moment the pass ran.
            Assert.Equal(due, update.LastGenerationTime);
            // A weekly step from the scheduled time: a due of 09:55 on a Monday expects 09:55 the
            // following Monday, with the date moved 7 days and the time of day kept.
            Assert.Equal(due.Date.AddDays(7) + due.TimeOfDay, update.NextGenerationTime);
        }

        [Fact]
        public void Schedules_that_fail_to_load_at_start_are_loaded_again_and_a_due_one_is_asked_of_the_job_engine()
        {
            Reset();
            ScheduledReportConfigData schedule = Schedule(DateTime.Now.AddMinutes(-5));
            lock (SchedulerReportingService.Schedules)
            {
                SchedulerReportingService.Schedules.Add(schedule);
            }

            // The provisioning service is not ready when the scheduler first asks for the tenants.
            SchedulerProvisioning.Failures = 1;
            // The wait's result is not asserted; with no request within 40 seconds, Single below
            // fails instead.
            Run(scheduler => WaitFor(() => Count(SchedulerReportingService.Updates) > 0, TimeSpan.FromSeconds(40)));

            // Exactly one request, for the schedule added, after the failed first load.
            Assert.Equal(schedule.ReportConfiguration.Guid, SchedulerJobEngine.Requests.Single().Item2.Guid);
        }

        [Fact]
        public void A_schedule_changed_to_an_earlier_time_is_asked_of_the_job_engine_at_that_time()
        {
            Reset();
            ScheduledReportConfigData due = Schedule(DateTime.Now.AddMinutes(-5));
            // A day ahead, so the first pass leaves it; only the change below makes it due.
            ScheduledReportConfigData changed = Schedule(DateTime.Now.AddDays(1));
            lock (SchedulerReportingService.Schedules)
            {
                SchedulerReportingService.Schedules.Add(due);
                SchedulerReportingService.Schedules.Add(changed);
            }

            // The new time is five minutes back, so the next pass treats the changed schedule as
            // due at once.
            DateTime now = DateTime.Now.AddMinutes(-5);
            // Built on the same configuration object, so the update carries the changed schedule's
            // Guid.
            var update = new ScheduledReportConfigData(changed.ReportConfiguration, ReportOccurrence.Weekly, now, ScheduledReportConfigData.NeverDateTime,
                new HashSet<DailyScheduleData> { new DailyScheduleData(now.DayOfWeek, now) });
            Run(scheduler =>
            {
                // The first pass has run once the due schedule is written back; then the user moves the
                // other schedule to now, and the next pass, a minute on, finds it due.
                Assert.True(WaitFor(() => Count(SchedulerReportingService.Updates) > 0, TimeSpan.FromSeconds(30)));
                // The scheduler's handler is called directly with the Guid, the tenant and the new
                // schedule.
                scheduler.OnReportScheduleConfigurationUpdated(new ReportingEventArgs(changed.ReportConfiguration.Guid, Tenant, update));
                // Up to 90 seconds, enough for a pass a minute after the first; the outcome is
                // checked through the request order below.
                WaitFor(() => Count(SchedulerReportingService.Updates) > 1, TimeSpan.FromSeconds(90));
            });

            // Each was asked exactly once, the schedule due at the start before the changed one.
            Assert.Equal(new[] { due.ReportConfiguration.Guid, changed.ReportConfiguration.Guid }, SchedulerJobEngine.Requests.Select(request => request.Item2.Guid));
        }

        [Fact]
        public void A_schedule_due_after_a_restart_is_asked_of_the_job_engine_once()
        {
            Reset();
            // Five seconds ahead, so it falls due while the scheduler is stopped.
            ScheduledReportConfigData soon = Schedule(DateTime.Now.AddSeconds(5));
            ScheduledReportConfigData due = Schedule(DateTime.Now.AddMinutes(-5));
            lock (SchedulerReportingService.Schedules)
            {
                SchedulerReportingService.Schedules.Add(soon);
                SchedulerReportingService.Schedules.Add(due);
            }

            Run(scheduler =>
            {
                // The first pass has run once the due schedule is written back; the plug-in is then
                // stopped and started again after the other schedule's time.
                Assert.True(WaitFor(() => Count(SchedulerReportingService.Updates) > 0, TimeSpan.FromSeconds(30)));
                scheduler.Stop();
                // Sleeps until one second past soon's next run; Math.Max gives zero when that time
                // has passed, so 3.2 seconds left gives a 4.2-second sleep and none left gives 1
                // second.
                Thread.Sleep(TimeSpan.FromSeconds(Math.Max(0, (soon.NextGenerationTime - DateTime.Now).TotalSeconds) + 1));
                lock (SchedulerReportingService.Schedules)
                {
                    // Only soon is left for the restarted scheduler to load, so a second request
                    // for due cannot come from the list.
                    SchedulerReportingService.Schedules.Remove(due);
                }

                Assert.True(scheduler.Start());
                // The condition is one update more than expected, so unless a duplicate appears
                // this runs the full 15 seconds, leaving time for one to show.
                WaitFor(() => Count(SchedulerReportingService.Updates) > 2, TimeSpan.FromSeconds(15));
            });

            // The exact sequence shows that soon was asked once after the restart and that due was
            // not asked again.
            Assert.Equal(new[] { due.ReportConfiguration.Guid, soon.ReportConfiguration.Guid }, SchedulerJobEngine.Requests.Select(request => request.Item2.Guid));
        }

        /// <summary>
        /// A weekly schedule of the test tenant whose next run is the time given.
        /// </summary>
        private static ScheduledReportConfigData Schedule(DateTime next)
        {
            var filter = new EncryptionAlertsByDeviceFilter { DeviceHostNames = new HashSet<string> { "pc1" }, FromDate = new DateTime(2024, 1, 1), ToDate = new DateTime(2024, 1, 31), ReportOriginatorGuid = "user" };
            var config = new ReportConfigData("Weekly", "d", "user", (int)ReportType.EncryptionAlertsByDevice, ReportDocumentType.Pdf,
                ReportAccessType.Private, new[] { "user" }, new string[0], filter, false, false, false) { TenantName = Tenant };
            // The single daily entry takes next's weekday and time, so the weekly schedule keeps
            // that slot.
            return new ScheduledReportConfigData(config, ReportOccurrence.Weekly, next, ScheduledReportConfigData.NeverDateTime,
                new HashSet<DailyScheduleData> { new DailyScheduleData(next.DayOfWeek, next) });
        }

        /// <summary>
        /// Publishes the services, starts a scheduler, runs the given wait while it runs, and stops it.
        /// </summary>
        private static void Run(Action<ReportingScheduler> running)
        {
            string folder = Path.Combine(Path.GetTempPath(), "reporting-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var publisher = new WCFServicePublisher();
            var scheduler = new ReportingScheduler();
            try
            {
                Publish(folder, typeof(SchedulerReportingService), typeof(SchedulerJobEngine), typeof(SchedulerProvisioning));
                var host = new QuietHost(folder);
                Assert.True(publisher.Init(host) && publisher.Start());

                Assert.True(scheduler.Init(host));
                Assert.True(scheduler.Start());
                // The action gets the running scheduler so a test can stop, restart or notify it;
                // anything it throws still reaches the finally.
                running(scheduler);
            }
            finally
            {
                // Stop runs even where the action already stopped and restarted the scheduler.
                scheduler.Stop();
                publisher.Stop();
                Directory.Delete(folder, true);
            }
        }

        private static bool WaitFor(Func<bool> condition, TimeSpan timeout)
        {
            var watch = Stopwatch.StartNew();
            while (watch.Elapsed < timeout)
            {
                if (condition())
                {
                    return true;
                }

                Thread.Sleep(100);
            }

            // One last check after the timeout, so a condition met during the final sleep still
            // returns true.
            return condition();
        }

        /// <summary>
        /// Empties what the services hold from an earlier test.
        /// </summary>
        private static void Reset()
        {
            lock (SchedulerReportingService.Schedules)
            {
                SchedulerReportingService.Schedules.Clear();
            }

            lock (SchedulerReportingService.Updates)
            {
                SchedulerReportingService.Updates.Clear();
            }

            lock (SchedulerJobEngine.Requests)
            {
                SchedulerJobEngine.Requests.Clear();
            }

            // Zero failures, so provisioning answers from the first call unless a test sets
            // otherwise.
            SchedulerProvisioning.Failures = 0;
        }

        private static int Count<T>(List<T> list)
        {
            // Locks the list itself, the object the adds and clears in these tests lock on, so the
            // count is read between their changes.
            lock (list)
            {
                return list.Count;
            }
        }

        /// <summary>
        /// Each service's contract is the first interface it implements from the core or
        /// provisioning namespaces; First throws InvalidOperationException for a type with none.
        /// </summary>
        private static void Publish(string folder, params Type[] services)
        {
            // The endpoints authenticate as the host publishes them, so the scheduler's system account is
            // known to the reporting service.
            ServiceSettings.Write(folder, ServiceSettings.Authentication("ReportingTests"), services.Select(service => Tuple.Create(service,
                service.GetInterfaces().First(i => i.Namespace.StartsWith("LANDETRO.SEP.Core", StringComparison.Ordinal) || i.Namespace.StartsWith("LANDETRO.SEP.Provisioning", StringComparison.Ordinal)))));
            // Clients made in this process read their endpoints from the same folder, so they
            // reach the addresses just written.
            WCFEnvironment.ClientSettingsPath = folder;
        }
    }
}
