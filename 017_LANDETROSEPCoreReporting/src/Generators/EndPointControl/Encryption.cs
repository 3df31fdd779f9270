/*
 * Two report generators fetch every endpoint-control alert for the tenant and keep those whose
 * date falls within the optional FromDate and ToDate bounds. They then group the remaining alerts
 * into lists keyed by the alert's computer name. The two classes run the same steps and differ
 * only in the filter type their constructors demand: EncryptionAlertsByDeviceFilter or
 * EncryptionAlertsAttachedToGroupFilter. Neither reads anything from its filter beyond the two
 * dates in ConfigurationData.ReportFilters.
 */
namespace LANDETRO.SEP.Core.Reporting.Generators.EndPointControl
{
    using LANDETRO.Common.WCF.Base;
    using LANDETRO.SEP.Core.Reporting.Base;
    using LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters.EndPointControl;
    using LANDETRO.SEP.Store.API;
    using LANDETRO.SEP.Store.Base.Data.EndpointControl;
    using LANDETRO.SEP.WCF.Client;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Groups alerts per device; the constructor only checks the filter type and fails early with
    /// ERR_MISS_PARAM when it is wrong.
    /// </summary>
    public class EncryptionAlertsByDeviceReportGenerator : ReportGeneratorBase<DeviceAccessAlert>
    {
        public EncryptionAlertsByDeviceReportGenerator(ReportConfigData configurationData) : base(configurationData)
        {
            if (!(configurationData.ReportFilters is EncryptionAlertsByDeviceFilter))
            {
               throw new SEPReportingServiceException(ReportingServiceErrorType.ERR_MISS_PARAM, new ArgumentException("Unable to cast the filter provided to the one required."));
            }
        }

        /// <summary>
        /// The whole alert list for the tenant is fetched and filtered in memory, so the service
        /// call's cost does not shrink with a narrow date range.
        /// </summary>
        public override Dictionary<string, List<DeviceAccessAlert>> GenerateReportInfo()
        {
           Dictionary<string, List<DeviceAccessAlert>> filteredByDevice = new Dictionary<string, List<DeviceAccessAlert>>();

            List<DeviceAccessAlert> rows = null;

            using (var client = new SEPClient<IEndpointControlStore, SEPFormsInspector>(Authentication.Anonymous))
            {
                rows = client.Client.GetAllAlerts(ConfigurationData.TenantName)
                  .Where(al =>
                 {
                     // Both bounds are inclusive and each is skipped when unset: with FromDate at
                     // 09:00, an alert stamped exactly 09:00 is kept and one at 08:59 is dropped.
                     if (ConfigurationData.ReportFilters.FromDate.HasValue)
                     {
                         if ((al.Date < ConfigurationData.ReportFilters.FromDate.Value))
                         {
                             return false;
                         }
                     }

                     if (ConfigurationData.ReportFilters.ToDate.HasValue)
                     {
                         if ((al.Date > ConfigurationData.ReportFilters.ToDate.Value))
                         {
                             return false;
                         }
                     }

                     return true;
                 })
             .ToList();

            }

            if (rows == null)
            {
                return new Dictionary<string, List<DeviceAccessAlert>>();
            }
            //  group alerts by device
            Dictionary<string, List<DeviceAccessAlert>> alertsByDevice = new Dictionary<string, List<DeviceAccessAlert>>();
            // Each key is created the first time a computer name appears, so alerts keep their
            // fetched order within a device's list; names are compared case-sensitively by the
            // dictionary's default comparer.
            foreach (var alert in rows)
            {
                if (!alertsByDevice.ContainsKey(alert.ComputerName))
                {
                    alertsByDevice.Add(alert.ComputerName, new List<DeviceAccessAlert>());
                }
                alertsByDevice[alert.ComputerName].Add(alert);
            }
            return alertsByDevice;
        }
    }
    /// <summary>
    /// Despite the group in its name, this generator produces the same per-device grouping as
    /// EncryptionAlertsByDeviceReportGenerator; only the accepted filter type differs.
    /// </summary>
    public class EncryptionAlertsAttachedToGroupReportGenerator : ReportGeneratorBase<DeviceAccessAlert>
    {
        public EncryptionAlertsAttachedToGroupReportGenerator(ReportConfigData configurationData) : base(configurationData) {
            if (!(configurationData.ReportFilters is EncryptionAlertsAttachedToGroupFilter))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.ERR_MISS_PARAM, new ArgumentException("Unable to cast the filter provided to the one required."));
            }
        }
    
        public override Dictionary<string, List<DeviceAccessAlert>> GenerateReportInfo()
        {
            Dictionary<string, List<DeviceAccessAlert>> filteredByDevice = new Dictionary<string, List<DeviceAccessAlert>>();
            List<DeviceAccessAlert> rows = null;

            using (var client = new SEPClient<IEndpointControlStore, SEPFormsInspector>(Authentication.Anonymous))
            {
                rows = client.Client.GetAllAlerts(ConfigurationData.TenantName)
                  .Where(al =>
                  {
                      // Same inclusive bounds as the by-device generator: an alert dated exactly
                      // at FromDate or ToDate stays in the report.
                      if (ConfigurationData.ReportFilters.FromDate.HasValue)
                      {
                          if ((al.Date < ConfigurationData.ReportFilters.FromDate.Value))
                          {
                              return false;
                          }
                      }

                      if (ConfigurationData.ReportFilters.ToDate.HasValue)
                      {
                          if ((al.Date > ConfigurationData.ReportFilters.ToDate.Value))
                          {
                              return false;
                          }
                      }

                      return true;
                  })
              .ToList();

            }

            if (rows == null)
            {
                return new Dictionary<string, List<DeviceAccessAlert>>();
            }

            //  group alerts by device
            Dictionary<string, List<DeviceAccessAlert>> alertsByDevice = new Dictionary<string, List<DeviceAccessAlert>>();
            // The result is keyed by computer name, not by group; a device with no alerts in range
            // gets no key at all.
            foreach (var alert in rows)
            {
                if (!alertsByDevice.ContainsKey(alert.ComputerName))
                {
                    alertsByDevice.Add(alert.ComputerName, new List<DeviceAccessAlert>());
                }
                alertsByDevice[alert.ComputerName].Add(alert);
            }

            return alertsByDevice;

        }

    }
}
