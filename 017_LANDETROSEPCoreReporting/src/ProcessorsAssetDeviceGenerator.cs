/*
 * Reports processors per host, grouped by permitted group. Each asset record with processors
 * becomes one HardwareByCategoryResult for its host, holding a copy of that host's processor list,
 * and ResolveGroups files those results under group display names. Hosts are matched to groups
 * through their HostName.
 */
using System.Collections.Generic;
using System.Linq;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Generators.AssetTracking;
using LANDETRO.SEP.Store.Base.Data;

namespace LANDETRO.SEP.Core.Reporting
{
    public class ProcessorsAssetDeviceGenerator : AssetByHardwareCategory<AssetTrackingProcessor>
    {
        public ProcessorsAssetDeviceGenerator(ReportConfigData reportConfig) : base(reportConfig) { }

        public override Dictionary<string, List<HardwareByCategoryResult<AssetTrackingProcessor>>> GenerateReportInfo()
        {
            var assets = GetAssetTrackingInfo();
            var result = new List<HardwareByCategoryResult<AssetTrackingProcessor>>();

            foreach (var asset in assets)
            {
                var processorsInfo = RetrieveAssetInfo(asset);
                // A host that reported no processors is skipped, so it does not appear even in a
                // group it belongs to.
                if (processorsInfo.Any())
                {
                    // The processors are copied into a new list, so the result does not share the
                    // asset record's collection.
                    result.Add(new HardwareByCategoryResult<AssetTrackingProcessor>(asset.HostName, new List<AssetTrackingProcessor>(processorsInfo)));
                }
            }

            return ResolveGroups(result);
        }

        protected override IEnumerable<AssetTrackingProcessor> RetrieveAssetInfo(AssetTrackingInfo source)
        {
            var hardware = source.Hardware;
            // A null Hardware or a null Processors collection gives an empty sequence rather than
            // null.
            if (hardware != null && hardware.Processors != null)
            {
                return hardware.Processors;
            }

            return Enumerable.Empty<AssetTrackingProcessor>();
        }
    }
}
