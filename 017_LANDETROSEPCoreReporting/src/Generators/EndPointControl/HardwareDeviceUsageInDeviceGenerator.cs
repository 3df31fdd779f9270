/*
 * Lists endpoint-control alerts for chosen computers within one device category. The constructor
 * takes host names, access type, category and date range from a HardwareDeviceUsageInDeviceFilter.
 * GenerateReportInfo rejects an empty host list, fetches the tenant's alerts and keeps those that
 * pass every test. It then groups the kept alerts by computer name, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters;
using LANDETRO.SEP.Core.Reporting.Designers.Shared.Models;
using LANDETRO.SEP.Store.API;
using LANDETRO.SEP.Store.Base.Data;
using LANDETRO.SEP.Store.Base.Data.EndpointControl;
using LANDETRO.SEP.WCF.Client;

namespace LANDETRO.SEP.Core.Reporting.Generators.EndPointControl
{
    public class HardwareDeviceUsageInDeviceGenerator : ReportGeneratorBase<DeviceAccessAlert>
    {
        public List<string> DeviceNames { get; set; }

        public AccessControlType AccessType { get; set; }

        public Base.DeviceCategory DeviceCategory { get; set; }

        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }

        /// <summary>
        /// Throws when the config carries any other filter type; the host names are copied into a
        /// new list, so later changes to the filter's sequence do not reach this generator.
        /// </summary>
        public HardwareDeviceUsageInDeviceGenerator(ReportConfigData configurationData) : base(configurationData)
        {
            HardwareDeviceUsageInDeviceFilter filter =
            configurationData.ReportFilters as HardwareDeviceUsageInDeviceFilter;
            if (filter == null)
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.ReportGeneratorFailedInitializingExpectedReportConfigurationNotPassed,
                    new ArgumentException("Unable to cast the filter provided to the one required."));
            }
            // A filter that carries no host names leaves DeviceNames null, so the empty
            // check in GenerateReportInfo can report it.
            DeviceNames = filter.DeviceHostNames == null ? null : filter.DeviceHostNames.ToList();
            AccessType = filter.AccessControlType;
            DeviceCategory = filter.DeviceCategory;
            FromDate = filter.FromDate;
            ToDate = filter.ToDate;
        }

        /// <summary>
        /// The empty-host check runs before the client is created, so a filter with no devices
        /// never triggers a service call.
        /// </summary>
        public override Dictionary<string, List<DeviceAccessAlert>> GenerateReportInfo()
        {
            Dictionary<string, List<DeviceAccessAlert>> reportData = new Dictionary<string, List<DeviceAccessAlert>>();
            List<DeviceAccessAlert> alertList = new List<DeviceAccessAlert>();
            if (DeviceNames == null || DeviceNames.Count == 0)
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.NoDeviceIsSpecified, new ArgumentException("No device is selected to retrieve related data for that device.", "DeviceNames"));
            }

            using (SEPClient<IEndpointControlStore, SEPFormsInspector> client = new SEPClient<IEndpointControlStore, SEPFormsInspector>( LANDETRO.Common.WCF.Base.Authentication.Integrated))
            {
                client.Client.GetAllAlerts(ConfigurationData.TenantName).ForEach(alert =>
                {
                    // An alert is dropped on the first failing test. It fails if it lies outside
                    // the inclusive full date-time range, or has status Allow under Deny or Block
                    // under Allow. It also fails if Helper.ConvertToDeviceCategory gives a
                    // category other than DeviceCategory, or if its computer is not in
                    // DeviceNames, compared ignoring case.
                    if ((FromDate.HasValue && alert.Date < FromDate.Value) ||
                    (ToDate.HasValue && alert.Date > ToDate.Value) ||
                    (AccessType == AccessControlType.Deny && alert.Status == AccessStatus.Allow) ||
                    (AccessType == AccessControlType.Allow && alert.Status == AccessStatus.Block) ||
                    (DeviceCategory != Helper.ConvertToDeviceCategory(alert.Device)) ||
                     !DeviceNames.Contains(alert.ComputerName, StringComparer.InvariantCultureIgnoreCase))
                    {
                        return;
                    }
                    alertList.Add(alert);

                });
            }

            // alertList is created above and is never null here, so in practice only the empty
            // case returns early, with an empty dictionary.
            if (alertList == null || alertList.Count == 0)
            {
                return reportData;
            }
            // Grouping ignores case, so alerts from PC1 and then pc1 merge under one key, spelled
            // as on the first alert of the group (PC1 here); the resulting dictionary itself still
            // compares keys with case.
            reportData = alertList.GroupBy(a => a.ComputerName, StringComparer.InvariantCultureIgnoreCase).ToDictionary(x => x.Key, y => y.ToList());
            return reportData;
        }

    }
}
