/*
 * Reports hardware devices outside the other categories per host, grouped by permitted group. Each
 * asset record with such devices becomes one HardwareByCategoryResult for its host, and
 * ResolveGroups files those results under group display names.
 */
using System.Collections.Generic;
using System.Linq;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Store.Base.Data;

namespace LANDETRO.SEP.Core.Reporting
{
    public class OtherHardwareAssetReportGenerator : AssetByHardwareCategory<HardwareDevice>
    {
        public OtherHardwareAssetReportGenerator(ReportConfigData reportConfig) : base(reportConfig) { }

        public override Dictionary<string, List<HardwareByCategoryResult<HardwareDevice>>> GenerateReportInfo()
        {
            var assets = GetAssetTrackingInfo();
            var result = new List<HardwareByCategoryResult<HardwareDevice>>();
            
            foreach (var asset in assets)
            {
                var otherHardwareInfo = RetrieveAssetInfo(asset);
                // Hosts whose HardwareDevices list is empty or missing produce no result and
                // appear in no group.
                if (otherHardwareInfo.Any())
                {
                    result.Add(new HardwareByCategoryResult<HardwareDevice>(asset.HostName, new List<HardwareDevice>(otherHardwareInfo)));
                }
            }

            return ResolveGroups(result);
        }

        protected override IEnumerable<HardwareDevice> RetrieveAssetInfo(AssetTrackingInfo source)
        {
            var hardware = source.Hardware;
            // Missing hardware or a null HardwareDevices collection gives an empty sequence, so
            // the Any() check above never sees null.
            if (hardware != null && hardware.HardwareDevices != null)
            {
                return hardware.HardwareDevices;
            }

            return Enumerable.Empty<HardwareDevice>();
        }
    }
}
