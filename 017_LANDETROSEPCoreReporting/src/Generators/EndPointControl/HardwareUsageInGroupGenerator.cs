/*
 * Reports device-access alerts per group for one device category. GenerateReportInfo fetches all
 * tenant alerts and keeps those in the date window whose access status and device category match
 * the HardwareUsageInGroupFilter. Then, for each requested group, or for all groups when none are
 * named, it collects the alerts raised by devices in that group.
 */
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters;
using LANDETRO.SEP.Core.Reporting.Designers.Shared.Models;
using LANDETRO.SEP.Store.API;
using LANDETRO.SEP.Store.Base.Data.EndpointControl;
using LANDETRO.SEP.WCF.Client;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.Reporting.Generators.EndPointControl
{
    public class HardwareUsageInGroupGenerator : ReportGeneratorBase<DeviceAccessAlert>
    {
        private HardwareUsageInGroupFilter hardwareUsageInGroupFilter;

        public HardwareUsageInGroupGenerator(ReportConfigData configurationData) : base(configurationData)
        {
            hardwareUsageInGroupFilter = configurationData.ReportFilters as HardwareUsageInGroupFilter;

            if (hardwareUsageInGroupFilter == null)
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.ERR_MISS_PARAM, new ArgumentException("Unable to cast the filter provided to the one required."));
            }

        }
        public override Dictionary<string, List<DeviceAccessAlert>> GenerateReportInfo()
        {
            Dictionary<string, List<DeviceAccessAlert>> reportData = new Dictionary<string, List<DeviceAccessAlert>>();

            List<DeviceAccessAlert> alertList = new List<DeviceAccessAlert>();
            using (var client = new WCFClient<IEndpointControlStore, SEPFormsInspector>(Authentication.Anonymous))
            {
                alertList = client.Client.GetAllAlerts(ConfigurationData.TenantName);
            }

            // Unlike the other alert reports, both date bounds are exclusive: with FromDate at
            // 09:00, an alert stamped exactly 09:00 is dropped. AccessControlType Both accepts any
            // status.
            alertList = alertList?.Where(p => (
                    (!hardwareUsageInGroupFilter.FromDate.HasValue || hardwareUsageInGroupFilter.FromDate < p.Date)
                    && (!hardwareUsageInGroupFilter.ToDate.HasValue || hardwareUsageInGroupFilter.ToDate > p.Date)
                    && (hardwareUsageInGroupFilter.AccessControlType == Base.AccessControlType.Both || hardwareUsageInGroupFilter.AccessControlType == Helper.ConvertToAccessStatus(p.Status))
                    && hardwareUsageInGroupFilter.DeviceCategory == Helper.ConvertToDeviceCategory(p.Device)))
                .ToList();

            // A null alert list or no matching alerts returns an empty dictionary before any group
            // lookup, so no group keys appear at all.
            if (alertList == null || alertList.Count == 0)
            {
                return reportData;
            }

            List<string> groupToAnalize = hardwareUsageInGroupFilter.Groups?.ToList();
            if (groupToAnalize == null || groupToAnalize.Count == 0)
            {
                groupToAnalize = GetAllGroups();
            }

            // Every analysed group gets a key, with an empty list when none of its devices raised
            // a matching alert; because of Dictionary.Add, the group list must hold no repeats. A
            // device in two groups has its alerts listed under both.
            groupToAnalize?.ForEach((group) =>
            {
                List<string> hostnames = GetDevicesInGroup(group);

                var alerstForThisGroup = alertList.Where(p => hostnames.Contains(p.ComputerName));
                if (alerstForThisGroup.Any())
                {
                    reportData.Add(group, alerstForThisGroup.ToList());
                }
                else
                {
                    reportData.Add(group, new List<DeviceAccessAlert>());
                }
            });

            return reportData;
        }
    }
}
