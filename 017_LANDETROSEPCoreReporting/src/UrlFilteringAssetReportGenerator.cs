/*
 * Builds the URL filtering portion of an asset report. GenerateReportInfo pulls all tracking
 * records, and RetrieveAssetInfo extracts the URL filtering entries nested under each record's
 * Software.SpecificSoftware. Only hosts with at least one entry are kept as host-and-list rows,
 * which ResolveGroups then turns into the returned dictionary.
 */
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Store.Base.Data;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.Reporting
{
    public class UrlFilteringAssetReportGenerator : AssetBySoftwareCategory<UrlFilteringSoftware>
    {
        public UrlFilteringAssetReportGenerator(ReportConfigData reportConfig) : base(reportConfig)
        {
        }

        public override Dictionary<string, List<SoftwareByCategoryResult<UrlFilteringSoftware>>> GenerateReportInfo()
        {
            var data = GetAssetTrackingInfo();
            var resultData = new List<SoftwareByCategoryResult<UrlFilteringSoftware>>();
            foreach (var item in data)
            {
                var assetSoftware = RetrieveAssetInfo(item);
                // Example: a record whose SpecificSoftware is null yields an empty sequence here
                // and contributes nothing.
                if (assetSoftware.Any())
                {
                    // The entries are copied so each row owns its list.
                    resultData.Add(new SoftwareByCategoryResult<UrlFilteringSoftware>(
                                    item.HostName, new List<UrlFilteringSoftware>(assetSoftware)));
                }
            }
            return ResolveGroups(resultData);
        }

        protected override IEnumerable<UrlFilteringSoftware> RetrieveAssetInfo(AssetTrackingInfo source)
        {
            var specificSoftwareOfAsset = source.Software;
            if (specificSoftwareOfAsset != null)
            {

                var urlFilteringSpecificSoftware = specificSoftwareOfAsset.SpecificSoftware;
                if (urlFilteringSpecificSoftware != null &&
                   urlFilteringSpecificSoftware.UrlFilteringSoftware != null)
                {
                   // The collection stored on the asset is passed back directly.
                   return urlFilteringSpecificSoftware.UrlFilteringSoftware;
                }

            }
            // Empty result for any missing link, so the loop's Any() test handles every absent
            // case the same way.
            return Enumerable.Empty<UrlFilteringSoftware>();
        }
    }
}
