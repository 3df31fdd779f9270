/*
 * Builds the disk encryption asset report. Tracking records from GetAssetTrackingInfo are narrowed
 * to each host's disk encryption entries, and the hosts that have any are grouped by selected
 * device group through ResolveGroups.
 */
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Store.Base.Data;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.Reporting
{
    /// <summary>
    /// Generator of asset report for disk encryption software
    /// </summary>
    public class DiskEncryptionAssetReportGenerator : AssetBySoftwareCategory<DiskEncryptionSoftware>
    {
        public DiskEncryptionAssetReportGenerator(ReportConfigData reportConfig)
            : base(reportConfig) { }

        public override Dictionary<string, List<SoftwareByCategoryResult<DiskEncryptionSoftware>>> GenerateReportInfo()
        {
            var assetsTrackingInfo = GetAssetTrackingInfo();
            List<SoftwareByCategoryResult<DiskEncryptionSoftware>> flatList = new List<SoftwareByCategoryResult<DiskEncryptionSoftware>>();

            foreach (var assetTracking in assetsTrackingInfo)
            {
                var assets = RetrieveAssetInfo(assetTracking);
                // Only non-empty hosts are kept, and their entries are copied into a fresh list
                // for the result.
                if (assets.Any())
                    flatList.Add(new SoftwareByCategoryResult<DiskEncryptionSoftware>(assetTracking.HostName, new List<DiskEncryptionSoftware>(assets)));
            }

            // The returned dictionary holds one key per selected group display name, so two
            // selected groups that share a display name also share one list.
            return ResolveGroups(flatList);
        }

        protected override IEnumerable<DiskEncryptionSoftware> RetrieveAssetInfo(AssetTrackingInfo source)
        {
            if (source.Software != null
                && source.Software.SpecificSoftware != null
                && source.Software.SpecificSoftware.DiskEncryptionSoftware != null)
                return source.Software.SpecificSoftware.DiskEncryptionSoftware;

            return Enumerable.Empty<DiskEncryptionSoftware>();
        }
    }
}
