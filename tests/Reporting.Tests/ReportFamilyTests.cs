/*
 * Stores data for one report family through a store service client, builds a config whose filter
 * selects the host's group, and passes it to Generate. Generate runs ReportTypeResolver and then
 * checks three things: the report is listed by ReportConfigurationProvider for the tenant, its
 * file lies under the host's Reports folder, and ReportFileProvider returns the same bytes. Text
 * then turns those bytes into searchable text. The host fixture is shared across the collection,
 * so each test tags its data with a random suffix and searches only for that. The last test
 * instead calls PatchesByDeviceReportGenerator directly under a swapped thread principal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Threading;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.DirectoryManagement.Base;
using LANDETRO.SEP.Core.Reporting;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters.Antivirus;
using LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters.EndPointControl;
using LANDETRO.SEP.Store.API;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Store.Base.Data.EndpointControl;
using LANDETRO.SEP.WCF.Client;
using Xunit;

namespace Reporting.Tests
{
    /// <summary>
    /// A report of each family built by 017's designers and generators (through ReportTypeResolver, as
    /// ReportingService.GenerateReport runs it) from data stored through the host's store services, exported to a
    /// file, registered in the reporting store and fetched back.
    /// </summary>
    [Collection(ReportingHost.Collection)]
    public class ReportFamilyTests
    {
        /// <summary>
        /// Shared fixture that supplies the tenant's folder, device, group and originator used by
        /// every test here.
        /// </summary>
        private readonly ReportingHost host;

        public ReportFamilyTests(ReportingHost host)
        {
            this.host = host;
        }

        private ReportConfigData Config(ReportType type, ReportFilters filter, ReportDocumentType documentType = ReportDocumentType.Pdf)
        {
            // This overwrites whatever the caller passed for type, dates and originator. The dates
            // become a window from one day before now to one day after, in UTC, so data stored at
            // UtcNow always falls inside it.
            filter.ReportType = type;
            filter.FromDate = DateTime.UtcNow.AddDays(-1);
            filter.ToDate = DateTime.UtcNow.AddDays(1);
            filter.ReportOriginatorGuid = host.Originator;
            return new ReportConfigData(type + " test", "d", host.Originator, (int)type, documentType,
                ReportAccessType.Private, new[] { host.Originator }, new string[0], filter, false, false, false)
            {
                // The tenant is set here because Generate later lists and fetches reports by this
                // same tenant.
                TenantName = ReportingHost.Tenant
            };
        }

        /// <summary>
        /// Generates the report, checks that its file is written, listed and fetched, and gives the file's text.
        /// </summary>
        private string Generate(ReportConfigData config)
        {
            // The listing window runs one minute either side of the call, which leaves room for
            // the time the report is stamped with.
            DateTime before = DateTime.Now.AddMinutes(-1);
            GenerateReportResult result = new ReportTypeResolver().Resolve(config);

            // SingleOrDefault matches on the new Guid, so other reports in the shared store do not
            // disturb the check, and a duplicate listing would throw.
            Report listed = ReportConfigurationProvider.Instance.GetReports(before, DateTime.Now.AddMinutes(1), ReportingHost.Tenant)
                .SingleOrDefault(report => report.Guid == result.Guid);
            Assert.NotNull(listed);
            Assert.True(File.Exists(listed.FilePath), listed.FilePath);
            // The file must sit under the host folder's Reports subfolder for this tenant.
            Assert.StartsWith(Path.Combine(host.Folder, "Reports", ReportingHost.Tenant), listed.FilePath);

            ReportInfo fetched = ReportFileProvider.GetReport(result.Guid, ReportingHost.Tenant);
            Assert.Equal(config.ReportDocumentType, fetched.ReportDocumentType);
            // The fetched bytes must equal the file on disk, which shows the provider returns the
            // stored file itself.
            Assert.Equal(File.ReadAllBytes(listed.FilePath), fetched.Report);
            return Text(fetched.Report);
        }

        /// <summary>
        /// The text of a PDF, or of every part of an XLSX package.
        /// </summary>
        private static string Text(byte[] file)
        {
            // An XLSX file is a zip archive and begins with the bytes P and K. Anything else, such
            // as a PDF, is decoded straight as UTF-8.
            if (file.Length < 2 || file[0] != 'P' || file[1] != 'K')
            {
                return Encoding.UTF8.GetString(file);
            }

            using (var archive = new ZipArchive(new MemoryStream(file)))
            {
                // The PK prefix is put back ahead of the joined entry texts, so callers can still
                // test StartsWith("PK") on an Excel result.
                return "PK" + string.Concat(archive.Entries.Select(entry =>
                {
                    using (var reader = new StreamReader(entry.Open()))
                    {
                        return reader.ReadToEnd();
                    }
                }));
            }
        }

        [Fact]
        public void Antivirus_malware_report_lists_a_stored_detection_of_the_groups_device()
        {
            // A random eight-character suffix makes the virus name unique, so finding it in the
            // text proves this run's entry was reported.
            string virus = "Win.Trojan.T" + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (var store = new SEPClient<IAntivirusStore, SEPFormsInspector>(Authentication.System))
            {
                // The entry is written for the host's device, which belongs to the group the
                // filter names, so the group filter selects it.
                store.Client.AddEntry(new AntivirusEntry
                {
                    HostName = host.DeviceName, DaldarioId = Guid.NewGuid().ToString("N"), VirusName = virus, FileName = "c:\\x.exe",
                    DateFound = DateTime.UtcNow, LastCheckDatabase = DateTime.UtcNow,
                    StorageLocation = StorageLocation.Quarantine, ObjectStatus = ObjectStatus.Infected
                }, ReportingHost.Tenant);
            }

            string text = Generate(Config(ReportType.Malware, new MalwareFilter { Groups = new List<string> { host.GroupGuid }, Location = Location.All }));

            // A PDF begins with %PDF, which shows the document type reached the exporter.
            Assert.StartsWith("%PDF", text);
            Assert.Contains(virus, text);
            Assert.Contains(host.DeviceName, text);
        }

        [Fact]
        public void Endpoint_control_usage_summary_counts_a_stored_blocked_device_alert_for_its_user()
        {
            string user = "user-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (var store = new SEPClient<IEndpointControlStore, SEPFormsInspector>(Authentication.System))
            {
                store.Client.AddDeviceAccessAlert(new DeviceAccessAlert
                {
                    ComputerName = host.DeviceName, UserName = user, Date = DateTime.UtcNow, Status = AccessStatus.Block,
                    Device = LANDETRO.SEP.Store.Base.Data.EndpointControl.DeviceCategory.CDDVD, Description = "DVD drive"
                }, ReportingHost.Tenant);
            }

            // Excel is requested here, so Text unzips the package and the assertions search its
            // parts.
            string text = Generate(Config(ReportType.HardwareDeviceUsageSummary, new HardwareDeviceUsageSummaryFilter { Groups = new List<string> { host.GroupGuid } }, ReportDocumentType.Excel));

            Assert.StartsWith("PK", text);
            // A stored Block status appears in the summary as this label.
            Assert.Contains("Denied to user", text);
            Assert.Contains(user, text);
            Assert.Contains("CDDVD", text);
        }

        [Fact]
        public void Encryption_alerts_report_lists_every_stored_alert_of_a_computer()
        {
            string first = "user-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string second = "user-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (var store = new SEPClient<IEndpointControlStore, SEPFormsInspector>(Authentication.System))
            {
                // Both alerts go to the same computer with different users, so finding both names
                // shows the report lists each alert rather than one per computer.
                foreach (string user in new[] { first, second })
                {
                    store.Client.AddDeviceAccessAlert(new DeviceAccessAlert
                    {
                        ComputerName = host.DeviceName, UserName = user, Date = DateTime.UtcNow, Status = AccessStatus.Encrypted,
                        Device = LANDETRO.SEP.Store.Base.Data.EndpointControl.DeviceCategory.StorageDevices, Description = "USB drive"
                    }, ReportingHost.Tenant);
                }
            }

            string text = Generate(Config(ReportType.EncryptionAlertsAttachedToGroup, new EncryptionAlertsAttachedToGroupFilter { Groups = new List<string> { host.GroupGuid } }));

            Assert.StartsWith("%PDF", text);
            Assert.Contains(first, text);
            Assert.Contains(second, text);
        }

        [Fact]
        public void Encryption_alerts_report_names_the_device_of_each_stored_alert()
        {
            string device = "USB drive " + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (var store = new SEPClient<IEndpointControlStore, SEPFormsInspector>(Authentication.System))
            {
                store.Client.AddDeviceAccessAlert(new DeviceAccessAlert
                {
                    ComputerName = host.DeviceName, UserName = "user", Date = DateTime.UtcNow, Status = AccessStatus.Encrypted,
                    Device = LANDETRO.SEP.Store.Base.Data.EndpointControl.DeviceCategory.StorageDevices, Description = device
                }, ReportingHost.Tenant);
            }

            // Only the Description field carries the unique suffix, so this test shows the device
            // description reaches the report.
            string text = Generate(Config(ReportType.EncryptionAlertsAttachedToGroup, new EncryptionAlertsAttachedToGroupFilter { Groups = new List<string> { host.GroupGuid } }));

            Assert.Contains(device, text);
        }

        /// <summary>
        /// An updates-by-device report of every status takes the patches found in its dates, whatever date
        /// field its filter names: a patch found before them and scanned again within them is not listed.
        /// </summary>
        [Fact]
        public void Updates_report_of_every_status_lists_the_patches_found_in_its_dates()
        {
            string foundBefore = "KB" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string foundNow = "KB" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // Both patches carry today's release date, so only ScanDate and the first-found date
            // differ between them.
            DateTime released = DateTime.UtcNow.Date;
            Func<string, DateTime, PatchInfo> patch = (title, scanned) => new PatchInfo { Hostname = host.DeviceName, Title = title, Application = "Windows",
                Vendor = "Microsoft", Status = PatchStatus.Missing, Date = released, ScanDate = scanned };
            using (var patches = new SEPClient<IPatchReporting, SEPFormsInspector>(Authentication.System))
            {
                // The store keeps the date a patch was first found when a later scan finds it again.
                patches.Client.AddPatchesInfo(ReportingHost.Tenant, new List<PatchInfo> { patch(foundBefore, DateTime.UtcNow.AddDays(-10)) }, true);
                // The second batch scans both patches now. foundBefore keeps its first-found date
                // from ten days ago, which lies outside the report window that Config sets.
                patches.Client.AddPatchesInfo(ReportingHost.Tenant, new List<PatchInfo> { patch(foundBefore, DateTime.UtcNow), patch(foundNow, DateTime.UtcNow) }, true);
            }

            string superUser;
            using (var directory = new SEPClient<IDirectoryManagement, SEPFormsInspector>(Authentication.System))
            {
                // The super user's directory Guid becomes the originator, so the report is owned
                // by the same person the principal below signs in as.
                superUser = directory.Client.GetPerson("ssuper", ReportingHost.Tenant).ObjectGuid;
            }

            // Config replaces the dates given here with its one-day-either-side window, and it
            // also replaces the originator.
            ReportConfigData config = Config(ReportType.MissingUpdatesByDevice, new UpdatesByDeviceFilter(ReportType.MissingUpdatesByDevice, SearchDateField.ScanDate,
                (PatchStatus)(-1), DateTime.UtcNow, DateTime.UtcNow, new[] { host.DeviceName }, superUser));
            // This sets the originator back to the super user after Config put the host's
            // originator there.
            config.ReportFilters.ReportOriginatorGuid = superUser;
            // The generator asks the patch store as the signed-in super user, as the console's user does.
            List<string> listed;
            // The current principal is saved so the finally block can restore it, which keeps the
            // swapped identity from leaking into later code on this thread.
            IPrincipal principal = Thread.CurrentPrincipal;
            Thread.CurrentPrincipal = new GenericPrincipal(new FormsIdentity("ssuper", "Passw0rd!", ReportingHost.Tenant), null);
            try
            {
                // GenerateReportInfo groups its rows by host name, so indexing by the device gives
                // this device's patches.
                listed = new PatchesByDeviceReportGenerator(config).GenerateReportInfo()[host.DeviceName].Select(p => p.Title).ToList();
            }
            finally
            {
                Thread.CurrentPrincipal = principal;
            }

            Assert.Contains(foundNow, listed);
            Assert.DoesNotContain(foundBefore, listed);
        }
    }
}
