/*
 * Reports local drives per host, grouped by permitted group. Each asset record with drives becomes
 * one HardwareByCategoryResult for its host, and ResolveGroups files those results under group
 * display names.
 */
using System.Collections.Generic;
using System.Linq;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Store.Base.Data;

namespace LANDETRO.SEP.Core.Reporting
{
    public class LocalDriveAssetReportGenerator : AssetByHardwareCategory<Drive>
    {
        public LocalDriveAssetReportGenerator(ReportConfigData configData) : base(configData) { }

        public override Dictionary<string, List<HardwareByCategoryResult<Drive>>> GenerateReportInfo()
        {
            var assets = GetAssetTrackingInfo();
            var result = new List<HardwareByCategoryResult<Drive>>();

            foreach (var asset in assets)
            {
                var drivesInfo = RetrieveAssetInfo(asset);
                // A host with no drives, or with no hardware data at all, is skipped and does not
                // appear in any group.
                if (drivesInfo.Any())
                {
                    result.Add(new HardwareByCategoryResult<Drive>(asset.HostName, new List<Drive>(drivesInfo)));
                }
            }

            return ResolveGroups(result);
        }

        protected override IEnumerable<Drive> RetrieveAssetInfo(AssetTrackingInfo source)
        {
            var hardware = source.Hardware;
            // A null Hardware or a null Drives collection gives an empty sequence, so the caller's
            // Any() never sees null.
            if (hardware != null && hardware.Drives != null)
            {
                return hardware.Drives;
            }

            return Enumerable.Empty<Drive>();
        }
    }
}
