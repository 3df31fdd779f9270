/*
 * Reports motherboards per host, grouped by permitted group. Each asset record with a motherboard
 * becomes one HardwareByCategoryResult for its host, and ResolveGroups files those results under
 * group display names.
 */
using System.Collections.Generic;
using System.Linq;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Store.Base.Data;

namespace LANDETRO.SEP.Core.Reporting
{
    public class MotherboardAssetReportGenerator : AssetByHardwareCategory<Motherboard>
    {
        public MotherboardAssetReportGenerator(ReportConfigData reportConfig) : base(reportConfig) { }

        public override Dictionary<string, List<HardwareByCategoryResult<Motherboard>>> GenerateReportInfo()
        {
            var assets = GetAssetTrackingInfo();
            var result = new List<HardwareByCategoryResult<Motherboard>>();

            foreach (var asset in assets)
            {
                var motherboardInfo = RetrieveAssetInfo(asset);
                // The sequence holds at most one motherboard, so this only skips hosts that
                // reported none, and those hosts appear in no group.
                if (motherboardInfo.Any())
                {
                    result.Add(new HardwareByCategoryResult<Motherboard>(asset.HostName, new List<Motherboard>(motherboardInfo)));
                }
            }

            return ResolveGroups(result);
        }

        protected override IEnumerable<Motherboard> RetrieveAssetInfo(AssetTrackingInfo source)
        {
            var hardware = source.Hardware;
            // Motherboard is a single object, so it is wrapped in a one-item list to match the
            // sequence contract. A null Hardware or Motherboard gives an empty sequence.
            if (hardware != null && hardware.Motherboard != null)
            {
                return new List<Motherboard> { hardware.Motherboard };
            }

            return Enumerable.Empty<Motherboard>();
        }
    }
}
