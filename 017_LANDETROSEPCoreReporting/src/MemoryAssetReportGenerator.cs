/*
 * Reports memory per host, grouped by permitted group. Each asset record with memory data becomes
 * one HardwareByCategoryResult for its host, and ResolveGroups files those results under group
 * display names.
 */
using System.Collections.Generic;
using System.Linq;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Store.Base.Data;

namespace LANDETRO.SEP.Core.Reporting
{
    public class MemoryAssetReportGenerator : AssetByHardwareCategory<Memory>
    {
        public MemoryAssetReportGenerator(ReportConfigData reportConfig) : base(reportConfig) { }

        public override Dictionary<string, List<HardwareByCategoryResult<Memory>>> GenerateReportInfo()
        {
            var assets = GetAssetTrackingInfo();
            var result = new List<HardwareByCategoryResult<Memory>>();
            
            foreach (var asset in assets)
            {
                var memoryInfo = RetrieveAssetInfo(asset);
                // The sequence holds at most one item here, so Any() only tells whether the host
                // reported memory at all.
                if (memoryInfo.Any())
                {
                    result.Add(new HardwareByCategoryResult<Memory>(asset.HostName, new List<Memory>(memoryInfo)));
                }
            }

            return ResolveGroups(result);
        }

        protected override IEnumerable<Memory> RetrieveAssetInfo(AssetTrackingInfo source)
        {
            var hardware = source.Hardware;
            // Memory is a single object, not a collection, so it is wrapped in a one-item list to
            // fit the sequence contract. Missing data gives an empty sequence.
            if (hardware != null && hardware.Memory != null)
            {
                return new List<Memory> { hardware.Memory };
            }

            return Enumerable.Empty<Memory>();
        }
    }
}
