/*
 * Builds the endpoint-control detailed report. The constructor takes host names and an optional
 * date range from an EPCDetailedReportFilter. GenerateReportInfo fetches the tenant's alerts once,
 * keeps those on listed hosts inside the range and groups them by computer name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters;
using LANDETRO.SEP.Store.Base.Data;
using LANDETRO.SEP.Store.Base.Data.EndpointControl;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Store.API;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.WCF.Client;

namespace LANDETRO.SEP.Core.Reporting.Generators.EndPointControl
{
    public class EPCDetailedReportGenerator : ReportGeneratorBase<DeviceAccessAlert>
    {
        private List<string> devices;
        private DateTime? fromDate;
        private DateTime? toDate;

        public EPCDetailedReportGenerator(ReportConfigData configurationData) : base(configurationData)
        {
            var filter = configurationData.ReportFilters as EPCDetailedReportFilter;
            if (filter == null)
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.ReportGeneratorFailedInitializingExpectedReportConfigurationNotPassed, new ArgumentException("Unable to cast the filter provided to the one required."));
            }
            // devices is empty when the filter has no host names, so no alerts are kept.
            this.devices = filter.DeviceHostNames?.ToList() ?? new List<string>();
            this.fromDate = filter.FromDate;
            this.toDate = filter.ToDate;
        }

        public override Dictionary<string, List<DeviceAccessAlert>> GenerateReportInfo()
        {
            var reportData = new Dictionary<string, List<DeviceAccessAlert>>();
            var devicesAlerts = new List<DeviceAccessAlert>();
            // The client is disposed right after the fetch; filtering and grouping run afterwards
            // on the returned list.
            using (var client = new WCFClient<IEndpointControlStore, SEPFormsInspector>(Authentication.Integrated))
            {
                devicesAlerts = client.Client.GetAllAlerts(this.ConfigurationData.TenantName);
            }

            // When the service returns null, both filtering and grouping are skipped and the
            // result is an empty dictionary.
            if (devicesAlerts != null)
            {
                // Dates compare by calendar day only, so a toDate of 5 March keeps every alert
                // from that day. Filter names are trimmed and uppercased but alert names are only
                // uppercased, so a filter entry of " pc1 " matches PC1, while an alert name with
                // trailing spaces never matches.
                devicesAlerts = devicesAlerts.Where(p =>
                        ((fromDate == null || (fromDate.Value.Date <= p.Date.Date)) &&
                        (toDate == null || (toDate.Value.Date >= p.Date.Date))) &&
                        devices.Select(a => a.Trim().ToUpperInvariant()).Contains(p.ComputerName.ToUpperInvariant())).ToList();
            }

            // Grouping keys use each alert's own spelling with a case-sensitive comparison, so PC1
            // and pc1 alerts stay under separate keys.
            devicesAlerts?.ForEach(alert =>
            {
                if (reportData.ContainsKey(alert.ComputerName))
                {
                    reportData[alert.ComputerName].Add(alert);
                }
                else
                {
                    reportData.Add(alert.ComputerName, new List<DeviceAccessAlert> { alert });
                }
            });

            return reportData;
        }
    }
}
