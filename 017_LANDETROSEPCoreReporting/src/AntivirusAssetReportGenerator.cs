/*
 * Produces the antivirus asset report: one result for each host that reports any antivirus
 * software, grouped by selected device group display name through ResolveGroups.
 */
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Store.Base.Data;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.Reporting
{
    /// <summary>
    /// Generator of asset report for antivirus software
    /// </summary>
    public class AntivirusAssetReportGenerator : AssetBySoftwareCategory<AntivirusSoftware>
    {
        public AntivirusAssetReportGenerator(ReportConfigData reportConfig)
            : base(reportConfig) { }

        public override Dictionary<string, List<SoftwareByCategoryResult<AntivirusSoftware>>> GenerateReportInfo()
        {
            var assetsTrackingInfo = GetAssetTrackingInfo();
            List<SoftwareByCategoryResult<AntivirusSoftware>> flatList = new List<SoftwareByCategoryResult<AntivirusSoftware>>();

            foreach (var assetTracking in assetsTrackingInfo)
            {
                var assets = RetrieveAssetInfo(assetTracking);
                // Any() and the List constructor both enumerate the returned sequence, and the
                // copy gives each result its own list. A host whose name matches no device in a
                // selected group is later dropped by ResolveGroups.
                if (assets.Any())
                    flatList.Add(new SoftwareByCategoryResult<AntivirusSoftware>(assetTracking.HostName, new List<AntivirusSoftware>(assets)));
            }

            return ResolveGroups(flatList);
        }

        protected override IEnumerable<AntivirusSoftware> RetrieveAssetInfo(AssetTrackingInfo source)
        {
            // Null links in the chain give an empty sequence, which the Any() check in
            // GenerateReportInfo then skips.
            if (source.Software != null
                && source.Software.SpecificSoftware != null
                && source.Software.SpecificSoftware.AntivirusSoftware != null)
                return source.Software.SpecificSoftware.AntivirusSoftware;

            return Enumerable.Empty<AntivirusSoftware>();
        }
    }
}
