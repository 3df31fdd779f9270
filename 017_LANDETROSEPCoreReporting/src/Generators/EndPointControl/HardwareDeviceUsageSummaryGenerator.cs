/*
 * Summarises device-access alerts by group. The constructor copies the group list and date bounds
 * out of a HardwareDeviceUsageSummaryFilter. GenerateReportInfo fetches every alert for the tenant
 * and drops those outside the bounds or outside the chosen groups. It files the rest under the
 * group name that GetGroupOfDevice returns for the alert's computer.
 */
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters.EndPointControl;
using LANDETRO.SEP.Store.API;
using LANDETRO.SEP.Store.Base.Data.EndpointControl;
using LANDETRO.SEP.WCF.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.SEP.Store.Base.Utility;
using LANDETRO.SEP.Core.ConfigurationService.Client;

namespace LANDETRO.SEP.Core.Reporting.Generators.EndPointControl
{
    public class HardwareDeviceUsageSummaryGenerator : ReportGeneratorBase<DeviceAccessAlert>
    {
        public List<string> Groups { get; private set; }
        public DateTime? FromDate { get; private set; }
        public DateTime? ToDate { get; private set; }

        public HardwareDeviceUsageSummaryGenerator(ReportConfigData configurationData) : base(configurationData)
        {
            var filter = configurationData.ReportFilters as HardwareDeviceUsageSummaryFilter;
            if (filter == null)
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.ERR_MISS_PARAM, new ArgumentException("Unable to cast the filter provided to the one required."));
            }
            Groups = filter.Groups;
            FromDate = filter.FromDate;
            ToDate = filter.ToDate;
        }

        public override Dictionary<string, List<DeviceAccessAlert>> GenerateReportInfo()
        {
            Dictionary<string, List<DeviceAccessAlert>> reportData = new Dictionary<string, List<DeviceAccessAlert>>();

            using (var client = new SEPClient<IEndpointControlStore, SEPFormsInspector>(Authentication.Anonymous))
            {
                // Both date bounds are inclusive and optional; an alert stamped exactly at ToDate
                // is kept.
                client.Client.GetAllAlerts(ConfigurationData.TenantName).ForEach(alert =>
                {
                    // Apply date filter
                    if ((FromDate.HasValue && alert.Date < FromDate.Value) ||
                        (ToDate.HasValue && alert.Date > ToDate.Value))
                    {
                        return;
                    }

                    // Apply group filter
                    string groupName = GetGroupOfDevice(alert.ComputerName);
                    // A null or empty group list keeps every group; otherwise the device's group
                    // must match one entry ignoring case, so filter "Sales" accepts a device in
                    // "SALES". The stored key is the group name as returned, not the filter's
                    // spelling.
                    if (Groups != null && Groups.Count > 0 && !Groups.Any(x => x.Equals(groupName, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        return;
                    }

                    // Groups appear as keys only when at least one alert survives, so a selected
                    // group with no alerts is absent from the result.
                    if (reportData.ContainsKey(groupName))
                    {
                        reportData[groupName].Add(alert);
                    }
                    else
                    {
                        reportData.Add(groupName, new List<DeviceAccessAlert>() { alert });
                    }
                });
            }

            return reportData;
        }
    }
}
