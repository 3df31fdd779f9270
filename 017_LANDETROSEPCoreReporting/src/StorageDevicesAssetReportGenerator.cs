/*
 * Builds the storage device asset report from hardware data. Each tracking record's storage
 * devices become one result per host, hosts with none are dropped, and the flat list is passed to
 * ResolveGroups for grouping.
 */
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Store.Base.Data;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.Reporting
{
    /// <summary>
    /// Generator of asset report for storage devices
    /// </summary>
    public class StorageDevicesAssetReportGenerator : AssetByHardwareCategory<StorageDevice>
    {
        public StorageDevicesAssetReportGenerator(ReportConfigData reportConfig)
            : base(reportConfig) { }

        public override Dictionary<string, List<HardwareByCategoryResult<StorageDevice>>> GenerateReportInfo()
        {
            var assetsTrackingInfo = GetAssetTrackingInfo();
            List<HardwareByCategoryResult<StorageDevice>> flatList = new List<HardwareByCategoryResult<StorageDevice>>();

            foreach (var assetTracking in assetsTrackingInfo)
            {
                var assets = RetrieveAssetInfo(assetTracking);
                // A host without storage devices gets no result.
                if (assets.Any())
                    flatList.Add(new HardwareByCategoryResult<StorageDevice>(assetTracking.HostName, new List<StorageDevice>(assets)));
            }

            return ResolveGroups(flatList);
        }

        protected override IEnumerable<StorageDevice> RetrieveAssetInfo(AssetTrackingInfo source)
        {
            // A record with no Hardware section or no storage list counts as having no storage
            // devices.
            if (source.Hardware != null && source.Hardware.StorageDevices != null)
                return source.Hardware.StorageDevices;

            return Enumerable.Empty<StorageDevice>();
        }
    }
}
