using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using System.Xml.Serialization;
using LANDETRO.SEP.Base;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters;
using LANDETRO.SEP.UI.Controllers;
using LANDETRO.SEP.UI.Helpers;
using LANDETRO.SEP.UI.Models.Group.Policies;
using LANDETRO.SEP.UI.Models.Reports;
using Xunit;
using ModelAccess = LANDETRO.SEP.UI.Models.Reports.AccessControlType;
using ModelCategory = LANDETRO.SEP.UI.Models.Reports.DeviceCategory;

namespace WebConsole.Tests
{
    public class ReportsTests : IDisposable
    {
        private readonly IPrincipal previous = Thread.CurrentPrincipal;

        public ReportsTests()
        {
            // The tenant the console's forms identity carries after sign-in.
            Thread.CurrentPrincipal = new GenericPrincipal(new SEPFormsIdentity("operator", string.Empty, "Acme"), new string[0]);
        }

        public void Dispose()
        {
            Thread.CurrentPrincipal = previous;
        }

        /// <summary>
        /// The report options the console posts for a scheduled "hardware device usage by device"
        /// report (SaveReport_24) become the reporting service's schedule: its filter with the
        /// device, category and access mode, for the active tenant, run on the last Friday of the month.
        /// </summary>
        [Fact]
        public void ScheduledReportOptionsBecomeTheReportingServicesScheduleAndFilter()
        {
            var options = new HardwareDeviceUsageByDeviceInfoModel
            {
                Name = "Keyboards",
                ReportTypeId = 24,
                DeviceCategory = ModelCategory.Keyboard,
                AccessControlType = ModelAccess.AllowOnly,
                IsScheduled = true,
                Occurrence = ReportOccurrenceModel.MonthlyEnding,
                DayOfWeekForMonthly = DayOfWeekEnumModel.Friday,
                RunOnDateTime = new DateTime(2000, 1, 1, 17, 0, 0),
            };
            options.DeviceNames.Add("PC-01");

            var schedule = ReportsHelper.CreateScheduleReportConfigDataFromModel(options);

            var filter = Assert.IsType<HardwareDeviceUsageInDeviceFilter>(schedule.ReportConfiguration.ReportFilters);
            Assert.Equal(LANDETRO.SEP.Core.Reporting.Base.DeviceCategory.Keyboard, filter.DeviceCategory);
            Assert.Equal(LANDETRO.SEP.Core.Reporting.Base.AccessControlType.AllowOnly, filter.AccessControlType);
            Assert.Equal(new[] { "PC-01" }, filter.DeviceHostNames);
            Assert.Equal("Acme", schedule.ReportConfiguration.TenantName);
            Assert.Equal(ReportOccurrence.MonthlyEnding, schedule.ReportOccurrence);

            schedule.CalculateNextGenerationDate(new DateTime(2024, 2, 1, 12, 0, 0));
            Assert.Equal(new DateTime(2024, 2, 23, 17, 0, 0), schedule.NextGenerationTime);
        }

        /// <summary>
        /// The report options the console posts for an endpoint control detailed report
        /// (SaveReport_26) become a detailed report's filter over the chosen devices and dates.
        /// </summary>
        [Fact]
        public void DetailedEndpointControlReportOptionsBecomeTheDetailedReportsFilter()
        {
            var options = new EPCDetailedReportCardInfoModel
            {
                Name = "Devices of the lab",
                ReportTypeId = (int)ReportType.EPCDetailedReport,
                DateFromLng = new DateTime(2024, 2, 1).Ticks,
                DateToLng = new DateTime(2024, 2, 29).Ticks,
            };
            options.DeviceNames.Add("PC-01");
            // The directory guid that the sign-in gives the console's forms identity.
            var identity = new SEPFormsIdentity("operator", string.Empty, "Acme");
            typeof(SEPFormsIdentity).GetField("objectGuid", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(identity, Guid.NewGuid().ToString());
            Thread.CurrentPrincipal = new GenericPrincipal(identity, new string[0]);

            var config = ReportsHelper.CreateReportConfigDataFromModel(options);

            var filter = Assert.IsType<EPCDetailedReportFilter>(config.ReportFilters);
            Assert.Equal(ReportType.EPCDetailedReport, filter.ReportType);
            Assert.Equal(new[] { "PC-01" }, filter.DeviceHostNames);
            Assert.Equal(new DateTime(2024, 2, 29), filter.ToDate);
        }

        /// <summary>
        /// Every report type the console saves (a SaveReport_N action) has one template in the
        /// site's Reports.xml: its tile posts to that action and names an options view whose form
        /// posts there too; the card of a new report is named from its template, and a type with
        /// no template has no card.
        /// </summary>
        [Fact]
        public void EveryReportTypeTheConsoleSavesHasATemplateAndAnOptionsView()
        {
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".."));
            string site = Path.Combine(root, "LANDETRO.SEP.UI.Web");
            // The helper reads the file once through the request's physical path, which Mono's
            // System.Web gives no test context; its cache is filled from the same file instead.
            using (var reader = new StreamReader(Path.Combine(site, "Settings", "Reports.xml")))
            {
                typeof(ReportsHelper).GetField("_reportSettings", BindingFlags.NonPublic | BindingFlags.Static)
                    .SetValue(null, new XmlSerializer(typeof(ReportsTemplatesSettings)).Deserialize(reader));
            }

            var tiles = ReportsHelper.GetTemplateReports("All");
            var actions = typeof(ReportsController).GetMethods().Where(m => m.Name.StartsWith("SaveReport_")).ToList();
            Assert.Equal(actions.Count, tiles.Count);
            foreach (var action in actions)
            {
                var tile = Assert.Single(tiles, t => t.ReportTypeId == int.Parse(action.Name.Substring("SaveReport_".Length)));
                Assert.Equal(action.Name, tile.Action);
                string view = Path.Combine(site, "Views", "Reports", tile.View + ".cshtml");
                Assert.Contains("\"" + action.Name + "\"", File.ReadAllText(view));
            }

            Assert.Equal("Hardware Device Usage By Device", ReportsHelper.GetReportInfo(null, null, 24).Name);
            Assert.Null(ReportsHelper.GetReportInfo(null, null, (int)ReportType.CreateCustomReport));
        }
    }
}
