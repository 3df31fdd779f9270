/*
 * Collects endpoint-control alerts for chosen computers. The constructor takes the device list and
 * date range from an AllHardwareDevicesByDeviceFilter. GenerateReportInfo fetches all of the
 * tenant's alerts, keeps those inside the range whose computer name matches a listed device, and
 * groups them under that computer name.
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
    public class AllHardwareDevicesByDeviceGenerator : ReportGeneratorBase<DeviceAccessAlert>
    {
        public List<string> Devices { get; set; }

        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }

        /// <summary>
        /// Throws when the config carries any other filter type, so GenerateReportInfo only runs
        /// with values from an AllHardwareDevicesByDeviceFilter.
        /// </summary>
        public AllHardwareDevicesByDeviceGenerator(ReportConfigData configurationData) : base(configurationData)
        {
            AllHardwareDevicesByDeviceFilter filter =
            configurationData.ReportFilters as AllHardwareDevicesByDeviceFilter;
            if (filter == null)
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.ReportGeneratorFailedInitializingExpectedReportConfigurationNotPassed, new ArgumentException("Unable to cast the filter provided to the one required."));
            }
            Devices = filter.Devices;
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
                    // Both bounds are optional and inclusive and compare the full date and time,
                    // so a ToDate at midnight drops alerts from later that same day.
                    if ((FromDate.HasValue && alert.Date < FromDate.Value) ||
                    (ToDate.HasValue && alert.Date > ToDate.Value))
                    {
                        return;
                    }
                    // The name match ignores case, but the dictionary key is the alert's own
                    // spelling, so alerts from PC1 and pc1 both pass a filter of pc1 and land
                    // under two keys. A null Devices list makes Any throw, and an empty one keeps
                    // no alerts.
                    if (Devices.Any(d => d.Equals(alert.ComputerName, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        if (reportData.ContainsKey(alert.ComputerName))
                        {
                            reportData[alert.ComputerName].Add(alert);
                        }
                        else
                        {
                            reportData[alert.ComputerName] = new List<DeviceAccessAlert> { alert };
                        }
                    }
                });

            }

            return reportData;
        }
    }
}
