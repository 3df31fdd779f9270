/*
 * Reports display adapters per host, grouped by permitted group. Each asset record's adapters are
 * wrapped in one HardwareByCategoryResult for that host, and ResolveGroups files those results
 * under group display names.
 */
using System.Collections.Generic;
using System.Linq;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Store.Base.Data;

namespace LANDETRO.SEP.Core.Reporting
{
    public class DisplayAdapterAssetReportGenerator : AssetByHardwareCategory<DisplayAdapter>
    {
        public DisplayAdapterAssetReportGenerator(ReportConfigData reportConfig) : base(reportConfig) { }

        /// <summary>
        /// Hosts with no adapters produce no result, so they are absent even from groups they
        /// belong to.
        /// </summary>
        public override Dictionary<string, List<HardwareByCategoryResult<DisplayAdapter>>> GenerateReportInfo()
        {
            var assets = GetAssetTrackingInfo();
            var result = new List<HardwareByCategoryResult<DisplayAdapter>>();
            
            foreach (var asset in assets)
            {
                var displayAdaptersInfo = RetrieveAssetInfo(asset);
                if (displayAdaptersInfo.Any())
                {
                    // The adapters are copied into a new list, so the result does not share the
                    // asset's own collection.
                    result.Add(new HardwareByCategoryResult<DisplayAdapter>(asset.HostName, new List<DisplayAdapter>(displayAdaptersInfo)));
                }
            }

            return ResolveGroups(result);
        }

        protected override IEnumerable<DisplayAdapter> RetrieveAssetInfo(AssetTrackingInfo source)
        {
            var hardware = source.Hardware;
            // Missing hardware and a null adapter collection both give an empty sequence, never
            // null.
            if (hardware != null && hardware.DisplayAdapters != null)
            {
                return hardware.DisplayAdapters;
            }

            return Enumerable.Empty<DisplayAdapter>();
        }
    }
}
