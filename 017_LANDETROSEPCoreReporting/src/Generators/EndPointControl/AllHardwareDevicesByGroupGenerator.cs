/*
 * Collects endpoint-control alerts grouped by the group each alert's computer belongs to. The
 * constructor takes the group list and date range from an AllHardwareDevicesByGroupFilter.
 * GenerateReportInfo fetches all of the tenant's alerts and filters them by date and access
 * outcome. It then looks up each remaining computer's group with GetGroupOfDevice and files the
 * alert under that group name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters;
using LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters.EndPointControl;
using LANDETRO.SEP.Store.API;
using LANDETRO.SEP.Store.Base.Data;
using LANDETRO.SEP.Store.Base.Data.EndpointControl;
using LANDETRO.SEP.WCF.Client;

namespace LANDETRO.SEP.Core.Reporting.Generators.EndPointControl
{
    public class AllHardwareDevicesByGroupGenerator : ReportGeneratorBase<DeviceAccessAlert>
    {
        public List<string> Groups { get; set; }

        public AccessControlType AccessControlType { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }

        public AllHardwareDevicesByGroupGenerator(ReportConfigData configurationData) : base(configurationData)
        {
            AllHardwareDevicesByGroupFilter filter =
             configurationData.ReportFilters as AllHardwareDevicesByGroupFilter;
            if (filter == null)
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.ReportGeneratorFailedInitializingExpectedReportConfigurationNotPassed,
                    new ArgumentException("Unable to cast the filter provided to the one required."));
            }
            Groups = filter.Groups;
            FromDate = filter.FromDate;
            ToDate = filter.ToDate;

        }

        public override Dictionary<string, List<DeviceAccessAlert>> GenerateReportInfo()
        {
            Dictionary<string, List<DeviceAccessAlert>> reportData = new Dictionary<string, List<DeviceAccessAlert>>();

            using (SEPClient<IEndpointControlStore, SEPFormsInspector> client = new SEPClient<IEndpointControlStore, SEPFormsInspector>( LANDETRO.Common.WCF.Base.Authentication.Integrated))
            {
                client.Client.GetAllAlerts(ConfigurationData.TenantName).ForEach(alert =>
                {
                    // Bounds are inclusive and compare the full date and time. Deny drops alerts
                    // whose status is Allow, and Allow drops alerts whose status is Block; any
                    // other AccessControlType value skips the status test.
                    if ((FromDate.HasValue && alert.Date < FromDate.Value) ||
                        (ToDate.HasValue && alert.Date > ToDate.Value) ||
                        (AccessControlType == AccessControlType.Deny && alert.Status == AccessStatus.Allow) ||
                        (AccessControlType == AccessControlType.Allow && alert.Status == AccessStatus.Block))
                    {
                        return;
                    }
                    // The lookup runs once for every alert that passes the filters above, not once
                    // per distinct computer.
                    var groupName = GetGroupOfDevice(alert.ComputerName);
                    // A null or empty Groups list turns group filtering off and keeps every group;
                    // listed groups match without regard to case.
                    if (Groups != null && Groups.Count > 0 && !Groups.Any(x => x.Equals(groupName, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        return;
                    }
                    // Keys use the looked-up spelling with a case-sensitive comparison, so group
                    // names that differ only in case get separate entries.
                    if (reportData.ContainsKey(groupName))
                    {
                        reportData[groupName].Add(alert);
                    }
                    else
                    {
                        reportData.Add(groupName, new List<DeviceAccessAlert> { alert });
                    }
                });
            }

            return reportData;
        }
    }
}
