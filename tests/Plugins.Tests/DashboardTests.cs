/*
 * Tests the antivirus and patch dashboard plug-ins against the shared PluginServices fixture. The
 * run tests store entries or patches for a host name unique to the run, call the plug-in's private
 * ProcessSchedule by reflection, and read the day's device summary back through a tenant
 * repository. The schedule tests set the plug-in's keys in the in-memory application settings with
 * Settings, create and Init the plug-in, read its private schedulerDue and schedulerInterval
 * fields, and compare the due time with the milliseconds to the next scheduled hour on the local
 * clock, within two seconds.
 */
namespace Plugins.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Linq;
    using System.Reflection;
    using LANDETRO.SEP.Dashboard.Antivirus;
    using LANDETRO.SEP.Dashboard.PatchManagement;
    using LANDETRO.SEP.Store.Base;
    using LANDETRO.SEP.Store.Core;
    using LANDETRO.SEP.Store.Repo;
    using ML.Svc;
    using Xunit;

    /// <summary>
    /// Shares one PluginServices instance with the other classes of the collection; xUnit does not
    /// run tests of one collection in parallel.
    /// </summary>
    [Collection("PluginServices")]
    public class DashboardTests
    {
        /// <summary>
        /// Milliseconds in a day: 86,400,000.
        /// </summary>
        private const long Day = 24L * 60 * 60 * 1000;

        private readonly PluginServices services;

        public DashboardTests(PluginServices services)
        {
            this.services = services;
        }

        /// <summary>
        /// A run counts each device's stored detections of the day by where they were stored
        /// (quarantine, backup as blocked, unprocessed) into that day's device summary.
        /// </summary>
        [Fact]
        public void AntivirusRunWritesTheDaysDeviceSummary()
        {
            // A host name unique to the run, so Single finds only this run's summary.
            string host = "av-" + Guid.NewGuid().ToString("N");
            var store = new AntivirusStore();
            // Two quarantined, one backup and one unprocessed give the expected 2, 1, 1; the
            // deleted entry counts in none of the three.
            foreach (StorageLocation location in new[] { StorageLocation.Quarantine, StorageLocation.Quarantine, StorageLocation.Backup, StorageLocation.UnprocessedFiles, StorageLocation.Deleted })
            {
                store.AddEntry(new AntivirusEntry { HostName = host, DaldarioId = Guid.NewGuid().ToString("N"), VirusName = "Win.Test", StorageLocation = location,
                    DateFound = DateTime.UtcNow, LastCheckDatabase = DateTime.UtcNow }, PluginServices.Tenant);
            }

            Run(new DashboardAntivirus());

            AntivirusDeviceSummary summary = null;
            // The range from yesterday to tomorrow (UTC) takes in today's summary; Single requires
            // exactly one for the host.
            PluginServices.Repo<IAntivirusDeviceSummaryRepo>(repo => summary = repo.GetAntivirusDeviceSummary(DateTime.UtcNow.Date.AddDays(-1), DateTime.UtcNow.Date.AddDays(1), host).Single());
            Assert.Equal(new long[] { 2, 1, 1 }, new[] { summary.TotalQuarantined, summary.TotalBlocked, summary.TotalUnprocessed });
            Assert.Equal(DateTime.UtcNow.Date, summary.Date.Date);
        }

        /// <summary>
        /// A run counts each device's patches of the scan day: missing (missing, approved or failed),
        /// installed, and installed that day.
        /// </summary>
        [Fact]
        public void PatchRunWritesTheDaysDeviceSummary()
        {
            string host = "pm-" + Guid.NewGuid().ToString("N");
            DateTime today = DateTime.UtcNow;
            var patches = new List<PatchInfo>();
            // Missing, approved and failed count as missing (3), ignored counts nowhere, and the
            // two installed give 2.
            foreach (PatchStatus status in new[] { PatchStatus.Missing, PatchStatus.Approved, PatchStatus.Failed, PatchStatus.Ignored, PatchStatus.Installed, PatchStatus.Installed })
            {
                // Title, bulletin and Q number carry the index, so each patch is distinct.
                var patch = new PatchInfo { Hostname = host, Title = "KB" + patches.Count, Application = "Windows", Vendor = "Microsoft", BulletinID = "MS-" + patches.Count, QNumber = "Q" + patches.Count,
                    Status = status, Date = today, ScanDate = today, FoundDate = today,
                    InstalledDate = status == PatchStatus.Installed ? (patches.Count == 4 ? today : today.AddDays(-3)) : (DateTime?)null };
                patches.Add(patch);
            }

            new PatchReporting().AddPatchesInfo(PluginServices.Tenant, patches, true);

            Run(new DashboardPatchManagement());

            PatchDeviceSummary summary = null;
            PluginServices.Repo<IPatchSummaryReportingRepo>(repo => summary = repo.GetPatchDevicesSummary().Single(s => s.DeviceName == host));
            Assert.Equal(new long[] { 3, 2, 1 }, new[] { summary.TotalMissing, summary.TotalInstalled, summary.Installed });
        }

        /// <summary>
        /// Without settings the first run comes at the next 01:00 and then once a day; a set interval
        /// replaces the day, and a set due time wins over the scheduled hour.
        /// </summary>
        [Theory]
        [InlineData(typeof(DashboardAntivirus), "DashboardAntivirus")]
        [InlineData(typeof(DashboardPatchManagement), "DashboardPatchManagement")]
        public void ScheduleDefaultsToTheNextOneOClockDaily(Type plugin, string prefix)
        {
            using (new Settings(prefix, due: null, interval: null, hour: null))
            {
                long[] schedule = Schedule(plugin);
                // With nothing set the interval is exactly one day.
                Assert.Equal(Day, schedule[1]);
                Assert.InRange(schedule[0] - Expected(1), -2000, 2000);
            }

            using (new Settings(prefix, due: "1234", interval: "5000", hour: "5"))
            {
                // With all three keys set, due and interval are taken as given and the hour of 5
                // is not used.
                Assert.Equal(new long[] { 1234, 5000 }, Schedule(plugin));
            }
        }

        /// <summary>
        /// The first run comes today at the scheduled hour while it is still ahead, else tomorrow.
        /// </summary>
        [Theory]
        [InlineData(typeof(DashboardAntivirus), "DashboardAntivirus")]
        [InlineData(typeof(DashboardPatchManagement), "DashboardPatchManagement")]
        public void FirstRunIsAtTheNextScheduledHour(Type plugin, string prefix)
        {
            // Hours near both ends of the day and one in the middle.
            foreach (int hour in new[] { 1, 12, 23 })
            {
                // A due of 0 does not override the hour: the first run is still expected at the
                // scheduled hour.
                using (new Settings(prefix, due: "0", interval: null, hour: hour.ToString()))
                {
                    long due = Schedule(plugin)[0];
                    Assert.InRange(due - Expected(hour), -2000, 2000);
                    // The first run is never in the past and never more than a day ahead.
                    Assert.InRange(due, 0, Day);
                }
            }
        }

        private static long Expected(int hour)
        {
            DateTime now = DateTime.Now;
            // Today at the hour while the current hour is before it, else tomorrow; e.g. at 13:30
            // with hour 12 the next run is tomorrow at 12:00, 22.5 hours away, and at 12:10 with
            // hour 12 it is also tomorrow.
            DateTime next = now.Hour < hour ? now.Date.AddHours(hour) : now.Date.AddDays(1).AddHours(hour);
            return (long)(next - now).TotalMilliseconds;
        }

        private static long[] Schedule(Type plugin)
        {
            object instance = Activator.CreateInstance(plugin);
            // Init is given no host and must report success before the fields are read.
            Assert.True(((IServicePlugin)instance).Init(null));
            return new[] { Field<long>(instance, "schedulerDue"), Field<long>(instance, "schedulerInterval") };
        }

        private static T Field<T>(object instance, string name)
        {
            // Finds only non-public instance fields declared on the runtime type.
            return (T)instance.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(instance);
        }

        /// <summary>
        /// Runs the plug-in's scheduled work once, as its timer does.
        /// </summary>
        private static void Run(object plugin)
        {
            // ProcessSchedule takes one argument, passed as null.
            plugin.GetType().GetMethod("ProcessSchedule", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(plugin, new object[] { null });
        }

        /// <summary>
        /// Sets a plug-in's schedule keys in the test's configuration file for a while.
        /// </summary>
        private sealed class Settings : IDisposable
        {
            private readonly string[] keys;

            public Settings(string prefix, string due, string interval, string hour)
            {
                // E.g. prefix "DashboardAntivirus" gives DashboardAntivirusDue,
                // DashboardAntivirusInterval and DashboardAntivirusScheduledHour.
                keys = new[] { prefix + "Due", prefix + "Interval", prefix + "ScheduledHour" };
                Set(due, interval, hour);
            }

            public void Dispose()
            {
                // Removes all three keys rather than restoring earlier values, so the keys end up
                // unset in the in-memory configuration.
                Set(null, null, null);
            }

            private void Set(params string[] values)
            {
                // The configuration the application settings are read from: Mono makes a new collection
                // from its section on every read.
                object system = typeof(ConfigurationManager).GetProperty("ConfigurationSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                var configuration = (Configuration)system.GetType().GetProperty("Configuration", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(system);
                AppSettingsSection section = configuration.AppSettings;
                for (int i = 0; i < keys.Length; i++)
                {
                    // Removed first so each key ends up holding only the new value, or none when
                    // the value is null.
                    section.Settings.Remove(keys[i]);
                    if (values[i] != null)
                    {
                        section.Settings.Add(keys[i], values[i]);
                    }
                }
            }
        }
    }
}
