/*
 * Builds the USB device asset report from hardware data, producing one result for each host that
 * has USB devices and then grouping them through ResolveGroups.
 */
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Store.Base.Data;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.Reporting
{
    /// <summary>
    /// Generator of asset report for USB devices
    /// </summary>
    public class UsbDevicesAssetReportGenerator : AssetByHardwareCategory<UsbDevice>
    {
        public UsbDevicesAssetReportGenerator(ReportConfigData reportConfig)
            : base(reportConfig) { }

        public override Dictionary<string, List<HardwareByCategoryResult<UsbDevice>>> GenerateReportInfo()
        {
            var assetsTrackingInfo = GetAssetTrackingInfo();
            List<HardwareByCategoryResult<UsbDevice>> flatList = new List<HardwareByCategoryResult<UsbDevice>>();

            foreach (var assetTracking in assetsTrackingInfo)
            {
                var assets = RetrieveAssetInfo(assetTracking);
                // Hosts that report no USB devices are omitted before grouping.
                if (assets.Any())
                    flatList.Add(new HardwareByCategoryResult<UsbDevice>(assetTracking.HostName, new List<UsbDevice>(assets)));
            }

            return ResolveGroups(flatList);
        }

        protected override IEnumerable<UsbDevice> RetrieveAssetInfo(AssetTrackingInfo source)
        {
            // A null Hardware section or a null USB list gives an empty sequence, so Any() in
            // GenerateReportInfo never receives null.
            if (source.Hardware != null && source.Hardware.UsbDevices != null)
                return source.Hardware.UsbDevices;

            return Enumerable.Empty<UsbDevice>();
        }
    }
}
