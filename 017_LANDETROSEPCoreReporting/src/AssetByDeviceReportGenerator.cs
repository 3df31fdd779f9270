/*
 * Fetches asset tracking records for the configured date range, tenant and device host names
 * through a WCF client that uses WIA authentication, then groups them by host name into the report
 * dictionary. The fetch finishes inside the using block, so the client is disposed before grouping
 * starts.
 */
using System.Collections.Generic;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Store.API;
using LANDETRO.SEP.Store.Base.Data;
using LANDETRO.SEP.Store.Base.Utility;
using LANDETRO.SEP.WCF.Client;

namespace LANDETRO.SEP.Core.Reporting
{
    public class AssetByDeviceReportGenerator : ReportGeneratorBase<AssetTrackingInfo>
    {
        public AssetByDeviceReportGenerator(ReportConfigData configurationData) : base(configurationData) { }

        public override Dictionary<string, List<AssetTrackingInfo>> GenerateReportInfo()
        {
            IEnumerable<AssetTrackingInfo> data = new List<AssetTrackingInfo>();

            var filters = new List<SearchDateFilter>();
            // FromDate and ToDate are nullable, and .Value throws InvalidOperationException if
            // either is unset, so the report filters must carry both dates. A single date filter
            // is sent, on the configured SearchDateField.
            filters.Add(new SearchDateFilter(ConfigurationData.ReportFilters.SearchDateField, ConfigurationData.ReportFilters.FromDate.Value, ConfigurationData.ReportFilters.ToDate.Value));

            using (WCFClient<IAssetTracking, SEPFormsInspector> client = new WCFClient<IAssetTracking, SEPFormsInspector>(Authentication.WIA))
            {
                data = client.Client.GetAssetInfoForReporting(filters, ConfigurationData.TenantName, ConfigurationData.ReportFilters.DeviceHostNames, ConfigurationData.CreatedBy);
            }

            // A null reply gives an empty dictionary, so callers see no devices instead of an
            // exception.
            if(data == null)
            {
                return new Dictionary<string, List<AssetTrackingInfo>>();
            }

            var result = new Dictionary<string, List<AssetTrackingInfo>>();
            foreach (AssetTrackingInfo entry in data)
            {
                string deviceName = entry.HostName;
                // The default string comparer is ordinal and case-sensitive, so PC1 and pc1 form
                // separate keys. Records keep service order; for example PC1, PC2, PC1 gives PC1
                // with two entries and PC2 with one.
                if (!result.ContainsKey(deviceName))
                {
                    result.Add(deviceName, new List<AssetTrackingInfo>());
                }
                result[deviceName].Add(entry);
            }

            return result;
        }
    }
}
