/*
 * Exercises the store repositories that StoreDatabase.Repo creates against MariaDB, one test for
 * each kind of store and one for the age-based cleanup. Writes and reads mostly go through
 * separate repository instances. Random host names or ids keep each test's rows apart from rows
 * already in the shared database. Asset tracking instead uses fixed names that it deletes
 * afterwards, and the endpoint-control test compares counts taken before and after its own insert.
 */
namespace Store.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using LANDETRO.SEP.Core.NotificationServices.Base;
    using LANDETRO.SEP.Store.Base;
    using LANDETRO.SEP.Store.Base.Data;
    using LANDETRO.SEP.Store.Base.Data.Antivirus.Filters;
    using LANDETRO.SEP.Store.Base.Data.EndpointControl;
    using LANDETRO.SEP.Store.Base.Utility;
    using LANDETRO.SEP.Store.Repo;
    using LANDETRO.SEP.Store.Repo.Interfaces.Notifications;
    using Xunit;
    using OperatingSystem = LANDETRO.SEP.Store.Base.Data.OperatingSystem;

    /// <summary>
    /// The repositories behind the store services, each on its store in MariaDB.
    /// </summary>
    [Collection("MariaDB")]
    public class StoreJobTests
    {
        private readonly StoreDatabase db;

        public StoreJobTests(StoreDatabase db)
        {
            this.db = db;
        }

        [Fact]
        public void AntivirusEntryIsStoredOncePerDetectionAndFoundByItsHost()
        {
            // Random host and detection ids keep this test's rows apart from those of earlier runs
            // in the shared stores database.
            string host = "av-" + Guid.NewGuid().ToString("N");
            string detection = Guid.NewGuid().ToString("N");

            using (var repo = db.Repo<IAntivirusRepo>())
            {
                repo.StoreAntivirusEntry(new AntivirusEntry { HostName = host, DaldarioId = detection, VirusName = "Win.Trojan.A", DateFound = DateTime.UtcNow, LastCheckDatabase = DateTime.UtcNow });
                // The same detection (its id in other case) updates the stored entry.
                repo.StoreAntivirusEntry(new AntivirusEntry { HostName = host, DaldarioId = detection.ToUpperInvariant(), VirusName = "Win.Trojan." + detection, DateFound = DateTime.UtcNow, LastCheckDatabase = DateTime.UtcNow, StorageLocation = StorageLocation.Deleted });
            }

            using (var repo = db.Repo<IAntivirusRepo>())
            {
                var hosts = new HostNameFilter();
                hosts.Add(host);
                // The virus-name search asks for the name written by the second call, in upper
                // case, so the returned entry is expected to carry that call's StorageLocation.
                var entries = repo.GetAntivirusEntries(new AntivirusFilter { hosts, new VirusNameFilter { SearchText = "TROJAN." + detection } }, AntivirusEntryType.DateFound, false, 1, 10);

                Assert.Equal(StorageLocation.Deleted, entries.Single().StorageLocation);
                // The threat status is asked for with the lower-case detection id and must count
                // one entry as Deleted.
                Assert.Equal(1, repo.GetThreatStatus(detection)[StorageLocation.Deleted]);
            }
        }

        [Fact]
        public void AgentSystemInfoOfAHostIsReplacedAndReadBackWithItsParts()
        {
            string host = "asi-" + Guid.NewGuid().ToString("N");

            using (var repo = db.Repo<IAgentSystemInfoRepo>())
            {
                // The first report has one processor at 1000, and the second has two at 2000.
                repo.StoreAgentSystemInfo(new AgentSystemInfo { HostName = host, OperatingSystem = new OperatingSystem(), Bios = new BIOS(), Processors = new List<Processor> { new Processor { MaxClockSpeed = 1000 } } });
                repo.StoreAgentSystemInfo(new AgentSystemInfo { HostName = host, OperatingSystem = new OperatingSystem(), Bios = new BIOS(), Processors = new List<Processor> { new Processor { MaxClockSpeed = 2000 }, new Processor { MaxClockSpeed = 2000 } } });
            }

            using (var repo = db.Repo<IAgentSystemInfoRepo>())
            {
                // The host is read back upper-cased, and exactly the two processors of the second
                // report must come back, so storing again replaces the host's processors rather
                // than adding to them.
                var info = repo.GetAgentSystemInfo(host.ToUpperInvariant());
                Assert.Equal(new int?[] { 2000, 2000 }, info.Processors.Select(p => p.MaxClockSpeed).ToArray());
                // The full list must hold one record for the host, not one for each store call.
                Assert.Single(repo.GetAllAgentSystemInfo(), i => i.HostName == host);
            }
        }

        [Fact]
        public void AgentSystemInfoForReportingWithoutHostNamesTakesEveryHost()
        {
            string host = "asi-" + Guid.NewGuid().ToString("N");

            using (var repo = db.Repo<IAgentSystemInfoRepo>())
            {
                repo.StoreAgentSystemInfo(new AgentSystemInfo { HostName = host, OperatingSystem = new OperatingSystem(), Bios = new BIOS() });
            }

            using (var repo = db.Repo<IAgentSystemInfoRepo>())
            {
                // The host names are optional: none given, every host in the date range is reported.
                var today = new SearchDateFilter(SearchDateField.TimeStamp, DateTime.UtcNow.AddDays(-1), DateTime.UtcNow.AddDays(1));
                // The date range of one day on each side of now takes in the report stored just
                // above.
                Assert.Contains(repo.GetAgentSystemInfoForReporting(new[] { today }, null), i => i.HostName == host);
            }
        }

        [Fact]
        public void AssetTrackingKeepsTheLastReportOfEachDeviceAndAveragesThem()
        {
            // Fixed host names: a run replaces the reports of the run before, and removes them at its end.
            using (var repo = db.Repo<IAssetTrackingRepo>())
            {
                try
                {
                    // Host 1 is reported twice, first with 1000 memory and one application, then
                    // with 4000 memory, 1000 free and three applications. Host 2 is reported once,
                    // with 2000 memory, 2000 free and one application.
                    repo.StoreAssetTrackingInfo(Report("asset-test-1", 1000, 900, 1));
                    repo.StoreAssetTrackingInfo(Report("asset-test-1", 4000, 1000, 3));
                    repo.StoreAssetTrackingInfo(Report("asset-test-2", 2000, 2000, 1));

                    // The upper-case name reads host 1's last report: 4000 memory and three
                    // applications.
                    var info = repo.GetAssetTrackingInfo("ASSET-TEST-1");
                    Assert.Equal(4000, info.Hardware.Memory.PhysicalMemory);
                    Assert.Equal(3, info.Software.GenericSoftware.Count);

                    // The averages come from the last report of each device: total (4000 + 2000) /
                    // 2 = 3000, used ((4000 - 1000) + (2000 - 2000)) / 2 = 1500, and applications
                    // (3 + 1) / 2 = 2. Counting host 1's first report as well would change all
                    // three values.
                    var ram = repo.GetRamInfo();
                    Assert.Equal(3000, ram.TotalPhysicalMemory);
                    Assert.Equal(1500, ram.UsedPhysicalMemory);
                    Assert.Equal(2, repo.GetSoftwareAverageInfo().AppsUsed);
                }
                finally
                {
                    repo.DeleteAssetTrackingInfo("asset-test-1");
                    repo.DeleteAssetTrackingInfo("asset-test-2");
                }
                // After both deletions, the lower-case name reads back null.
                Assert.Null(repo.GetAssetTrackingInfo("asset-test-1"));
            }
        }

        /// <summary>
        /// Builds a report with the given physical and free memory and the given number of
        /// applications, named app0, app1 and so on.
        /// </summary>
        private static AssetTrackingInfo Report(string host, int memory, int freeMemory, int applications)
        {
            var software = new AssetTrackingSoftware { GenericSoftware = Enumerable.Range(0, applications).Select(i => new AssetTrackingGenericSoftware { Name = "app" + i }).ToList() };
            var hardware = new AssetTrackingHardware { Memory = new Memory { PhysicalMemory = memory, FreePhysicalMemory = freeMemory } };
            return new AssetTrackingInfo(host, software, hardware);
        }

        [Fact]
        public void EndpointControlAlertsAreCountedPerTypeAndHiddenAccessAlertsAreNotCounted()
        {
            using (var alerts = db.Repo<IEndPointControlAlertsRepo>())
            using (var access = db.Repo<IEndPointControlDvcAcccessRepo>())
            {
                // The count is read before storing because the shared database may already hold
                // alerts, so the test checks a difference of one.
                int connected = alerts.GetAlertTypesCount()[EndPointAlertType.DeviceConnected];
                alerts.StoreEndPointControlAlert(new EndPointControlAlert { AlertType = EndPointAlertType.DeviceConnected, DeviceName = "pc-1" });
                var counts = alerts.GetAlertTypesCount();
                Assert.Equal(connected + 1, counts[EndPointAlertType.DeviceConnected]);
                // The counts hold one entry for each value of EndPointAlertType.
                Assert.Equal(Enum.GetValues(typeof(EndPointAlertType)).Length, counts.Count);

                int blocked = access.GetAccessAlertCount()[AccessStatus.Block];
                var alert = new DeviceAccessAlert { ComputerName = "pc-1", Status = AccessStatus.Block };
                // The hide call below takes alert.Id, so the test relies on the store call filling
                // in the id of the object passed to it.
                access.StoreDeviceAccessEntry(alert);
                Assert.Equal(blocked + 1, access.GetAccessAlertCount()[AccessStatus.Block]);

                access.HideDeviceAlert(new List<int> { alert.Id });
                // Hiding brings the Block count back to its starting value, so hidden alerts are
                // left out of the count.
                Assert.Equal(blocked, access.GetAccessAlertCount()[AccessStatus.Block]);
            }
        }

        [Fact]
        public void PatchInfoIsUpsertedByHostAndHash()
        {
            // A random host makes sure only this test's patches are listed.
            string host = "patch-" + Guid.NewGuid().ToString("N");
            var date = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            using (var repo = db.Repo<IPatchInfoReportingRepo>())
            {
                // KB1 is added twice with the same date, first as Missing and then as Installed,
                // and KB2 once.
                repo.Add(Patch(host, "KB1", date, PatchStatus.Missing));
                repo.Add(Patch(host, "KB1", date, PatchStatus.Installed));
                repo.Add(Patch(host, "KB2", date, PatchStatus.Missing));
            }

            using (var repo = db.Repo<IPatchInfoReportingRepo>())
            {
                // Two titles rather than three, with KB1 Installed, mean the second Add of KB1
                // updated the first row.
                var patches = repo.GetPatchesInfo(host).OrderBy(p => p.Title).ToList();
                Assert.Equal(new[] { "KB1", "KB2" }, patches.Select(p => p.Title).ToArray());
                Assert.Equal(PatchStatus.Installed, patches[0].Status);
            }
        }

        private static PatchInfo Patch(string host, string title, DateTime date, PatchStatus status)
        {
            // Date and ScanDate share one value, and application and vendor are fixed, so only
            // host, title, date and status vary between calls.
            return new PatchInfo { Hostname = host, Title = title, Date = date, ScanDate = date, Status = status, Application = "app", Vendor = "vendor" };
        }

        [Fact]
        public void CleanupByAgeRemovesOnlyRowsPastTheRetention()
        {
            // DatabaseCleanup's age trim: the rows older than the retention go, the others stay.
            string old = Guid.NewGuid().ToString();
            string recent = Guid.NewGuid().ToString();
            using (var repo = db.Repo<INotificationRepo>())
            {
                // Both notifications are stored with the current time. Only the SQL below ages one
                // of them.
                repo.StoreNotification(new Notification { Guid = old, Date = DateTime.UtcNow }, new NotificationDetails { OwnerGuid = "o" });
                repo.StoreNotification(new Notification { Guid = recent, Date = DateTime.UtcNow }, new NotificationDetails { OwnerGuid = "o" });
            }
            // The SQL moves the old notification's Timestamp 400 days back, past the 180-day
            // cutoff given to Cleanup below, while the recent one stays at now.
            db.Execute("UPDATE Notifications SET Timestamp = @p0 WHERE Guid = @p1", DateTime.UtcNow.AddDays(-400), old);

            using (var repo = db.Repo<INotificationRepo>())
            {
                // Cleanup takes a cutoff date, and rows older than it are removed.
                repo.Cleanup(DateTime.UtcNow.AddDays(-180));
            }

            using (var repo = db.Repo<INotificationRepo>())
            {
                // The check runs in a new repository after the cleanup.
                Assert.Null(repo.GetNotification(old));
                Assert.NotNull(repo.GetNotification(recent));
            }
        }
    }
}
