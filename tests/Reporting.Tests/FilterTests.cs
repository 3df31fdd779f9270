/*
 * Checks that report filters survive a trip through their XML form, and checks the errors and text
 * they produce. Each filter is written with AsXmlString and read back in one of two ways:
 * Utilities.ResolveFilter, which picks the filter class from the report type number, or
 * LoadFromXmlString onto an existing instance. The other tests check the event-log IDs that
 * SEPReportingServiceException carries for missing XML, an unknown report type, an empty
 * originator and bad generator input, and the labelled lines that ToString writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.SEP.Core.Reporting;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters;
using LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters.Antivirus;
using LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters.EndPointControl;
using Xunit;

namespace Reporting.Tests
{
    /// <summary>
    /// The filters a saved report keeps as XML and the generators read back (Utilities.ResolveFilter).
    /// </summary>
    public class FilterTests
    {
        /// <summary>
        /// Fixed dates keep the round-trip asserts exact, because the values read back must equal
        /// these.
        /// </summary>
        private static readonly DateTime From = new DateTime(2024, 1, 1);
        private static readonly DateTime To = new DateTime(2024, 1, 31);

        [Fact]
        public void Antivirus_filter_is_stored_and_resolved_by_its_report_type()
        {
            // Groups, Location and ThreatName are the fields this filter class adds, while the
            // date and originator fields set below come from the shared filter base.
            var filter = new MalwareFilter { Groups = new List<string> { "g1", "g2" }, Location = Location.Quarantine, ThreatName = "EICAR" };
            filter.FromDate = From;
            filter.ToDate = To;
            filter.ReportOriginatorGuid = "user";

            // The report type number, not the XML, decides which class comes back, so IsType below
            // checks that Malware maps to MalwareFilter.
            var resolved = Utilities.ResolveFilter((int)ReportType.Malware, filter.AsXmlString());

            var malware = Assert.IsType<MalwareFilter>(resolved);
            Assert.Equal(new[] { "g1", "g2" }, malware.Groups);
            Assert.Equal(Location.Quarantine, malware.Location);
            Assert.Equal("EICAR", malware.ThreatName);
            Assert.Equal(From, malware.FromDate);
            Assert.Equal("user", malware.ReportOriginatorGuid);
        }

        [Fact]
        public void Endpoint_control_filters_keep_their_own_fields()
        {
            // The constructor fills the common fields: report type, dates, originator and groups.
            // The initializer then sets the two endpoint-control fields that must survive the
            // round trip.
            var inGroup = new HardwareUsageInGroupFilter(ReportType.HardwareDeviceInGroup, From, To, "user", new[] { "g1" })
            {
                AccessControlType = AccessControlType.Deny,
                DeviceCategory = DeviceCategory.Printers
            };
            var byDevice = new AllHardwareDevicesByDeviceFilter { Devices = new List<string> { "pc1" }, FromDate = From, ToDate = To, ReportOriginatorGuid = "user" };

            // Each filter is resolved under its own report type, so a wrong mapping would fail the
            // IsType check before any field is compared.
            var inGroupBack = Assert.IsType<HardwareUsageInGroupFilter>(Utilities.ResolveFilter((int)ReportType.HardwareDeviceInGroup, inGroup.AsXmlString()));
            var byDeviceBack = Assert.IsType<AllHardwareDevicesByDeviceFilter>(Utilities.ResolveFilter((int)ReportType.AllHardwareDevicesByDevice, byDevice.AsXmlString()));

            Assert.Equal(new[] { "g1" }, inGroupBack.Groups);
            Assert.Equal(AccessControlType.Deny, inGroupBack.AccessControlType);
            Assert.Equal(DeviceCategory.Printers, inGroupBack.DeviceCategory);
            Assert.Equal(new[] { "pc1" }, byDeviceBack.Devices);
        }

        [Fact]
        public void Loading_xml_into_an_existing_filter_replaces_its_values()
        {
            var stored = new LastScanDateFilter { QuickScan = true, Groups = new List<string> { "g" }, FromDate = From, ToDate = To, ReportOriginatorGuid = "user" };
            var target = new LastScanDateFilter();

            // A freshly constructed target starts with default values, so each passing assert
            // shows the value came from the XML.
            target.LoadFromXmlString(stored.AsXmlString());

            Assert.True(target.QuickScan);
            Assert.Equal(new[] { "g" }, target.Groups);
            Assert.Equal(To, target.ToDate);
        }

        [Fact]
        public void Resolving_without_xml_or_for_an_unknown_type_fails_with_its_error()
        {
            // Empty XML is refused with MissingFilters, while ReportType.New is refused with
            // FilterNotFound even though its XML is not empty.
            var missing = Assert.Throws<SEPReportingServiceException>(() => Utilities.ResolveFilter((int)ReportType.Malware, string.Empty));
            var unknown = Assert.Throws<SEPReportingServiceException>(() => Utilities.ResolveFilter((int)ReportType.New, "<x/>"));

            Assert.Equal((int)ReportingServiceErrorType.MissingFilters, missing.GetMessageEventLogID());
            Assert.Equal((int)ReportingServiceErrorType.FilterNotFound, unknown.GetMessageEventLogID());
        }

        [Fact]
        public void A_filter_built_for_a_report_needs_the_originator()
        {
            // The constructor itself checks the originator, so an empty string throws before any
            // generator sees the filter.
            var error = Assert.Throws<SEPReportingServiceException>(() => new EPCDetailedReportFilter(ReportType.EPCDetailedReport, From, To, "", new[] { "pc1" }));

            Assert.Equal((int)ReportingServiceErrorType.InvalidOriginatorGuid, error.GetMessageEventLogID());
        }

        [Fact]
        public void Filter_text_lists_devices_dates_and_antivirus_settings()
        {
            var byDevice = new EncryptionAlertsByDeviceFilter { DeviceHostNames = new HashSet<string> { "pc1" }, FromDate = From };
            var scan = new LastScanDateFilter { QuickScan = false };

            // Splitting on NewLine and dropping empty entries gives one labelled line per index.
            // Index 0 holds the devices, 1 the from date and 2 the to date.
            var deviceLines = byDevice.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            string scanText = scan.ToString();

            Assert.Equal("Device(s): pc1", deviceLines[0]);
            Assert.StartsWith("Found date from: " + From, deviceLines[1]);
            // ToDate is never set on this filter, so its label is written with nothing after it.
            Assert.Equal("Found date to: ", deviceLines[2]);
            Assert.Contains("Scan Type: Full Scan", scanText);
            // Groups is never set here, and the text shows All for it.
            Assert.Contains("AlraDex group(s): All", scanText);
        }

        [Fact]
        public void A_generator_refuses_an_open_or_reversed_date_range_and_a_filter_of_another_report()
        {
            // The report type number is taken from the filter, so the config always agrees with
            // whatever ReportType the filter carries.
            ReportConfigData Config(ReportFilters filter)
            {
                return new ReportConfigData("r", "d", "user", (int)filter.ReportType, ReportDocumentType.Pdf,
                    ReportAccessType.Private, new[] { "user" }, new string[0], filter, false, false, false);
            }

            // Clearing ToDate leaves the range without an end, and the generator rejects it as
            // InvalidTimeSpan.
            var open = new MissingUpdatesByDeviceFilter(From, To, "user", new[] { "pc1" }) { ToDate = null };
            // The dates are swapped, so the range starts on the 31st and ends on the 1st.
            var reversed = new MissingUpdatesByDeviceFilter(To, From, "user", new[] { "pc1" });
            // The report type matches the generator, but the filter class does not, so the error
            // must come from the class check (InvalidFilterType) rather than from the dates.
            var other = new LastScanDateFilter { ReportType = ReportType.MissingUpdatesByDevice, FromDate = From, ToDate = To, ReportOriginatorGuid = "user" };

            var openError = Assert.Throws<SEPReportingServiceException>(() => new PatchesByDeviceReportGenerator(Config(open)));
            var reversedError = Assert.Throws<SEPReportingServiceException>(() => new PatchesByDeviceReportGenerator(Config(reversed)));
            var otherError = Assert.Throws<SEPReportingServiceException>(() => new PatchesByDeviceReportGenerator(Config(other)));

            Assert.Equal((int)ReportingServiceErrorType.InvalidTimeSpan, openError.GetMessageEventLogID());
            Assert.Equal((int)ReportingServiceErrorType.InvalidTimeSpan, reversedError.GetMessageEventLogID());
            Assert.Equal((int)ReportingServiceErrorType.InvalidFilterType, otherError.GetMessageEventLogID());

            // Equal dates make a one-moment range, which is allowed.
            new PatchesByDeviceReportGenerator(Config(new MissingUpdatesByDeviceFilter(From, From, "user", new[] { "pc1" })));
        }
    }
}
