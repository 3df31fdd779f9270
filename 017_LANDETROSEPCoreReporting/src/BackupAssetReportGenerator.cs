/*
 * Builds the backup software asset report. Each tracking record is reduced to the host's backup
 * client entries, hosts with none are dropped, and ResolveGroups files the rest under the display
 * names of the selected device groups.
 */
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Store.Base.Data;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.Reporting
{
    /// <summary>
    /// Generator of asset report for backup  software
    /// </summary>
    public class BackupAssetReportGenerator : AssetBySoftwareCategory<BackupClientSoftware>
    {
        public BackupAssetReportGenerator(ReportConfigData reportConfig)
            : base(reportConfig) { }

        public override Dictionary<string, List<SoftwareByCategoryResult<BackupClientSoftware>>> GenerateReportInfo()
        {
            var assetsTrackingInfo = GetAssetTrackingInfo();
            List<SoftwareByCategoryResult<BackupClientSoftware>> flatList = new List<SoftwareByCategoryResult<BackupClientSoftware>>();

            foreach (var assetTracking in assetsTrackingInfo)
            {
                var assets = RetrieveAssetInfo(assetTracking);
                if (assets.Any())
                    flatList.Add(new SoftwareByCategoryResult<BackupClientSoftware>(assetTracking.HostName, new List<BackupClientSoftware>(assets)));
            }

            // ResolveGroups returns an entry for every selected group, even one that no host
            // matched, and skips results whose host name matches no device of a selected group.
            return ResolveGroups(flatList);
        }

        protected override IEnumerable<BackupClientSoftware> RetrieveAssetInfo(AssetTrackingInfo source)
        {
            // A missing Software, SpecificSoftware or backup list leads to an empty sequence.
            if (source.Software != null
                && source.Software.SpecificSoftware != null
                && source.Software.SpecificSoftware.BackupClientSoftware != null)
                return source.Software.SpecificSoftware.BackupClientSoftware;

            return Enumerable.Empty<BackupClientSoftware>();
        }
    }
}
