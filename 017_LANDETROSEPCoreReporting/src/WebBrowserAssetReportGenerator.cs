/*
 * Collects web browser software per host for an asset report. GenerateReportInfo goes through each
 * tracking record and asks RetrieveAssetInfo for the WebBrowserSoftware stored under
 * Software.SpecificSoftware. Hosts with browsers become result rows, and ResolveGroups turns them
 * into the returned dictionary keyed by string.
 */
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Store.Base.Data;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.Reporting
{
    public class WebBrowserAssetReportGenerator : AssetBySoftwareCategory<WebBrowserSoftware>
    {
        public WebBrowserAssetReportGenerator(ReportConfigData reportConfig) : base(reportConfig)
        {
        }

        public override Dictionary<string, List<SoftwareByCategoryResult<WebBrowserSoftware>>> GenerateReportInfo()
        {
            var data = GetAssetTrackingInfo();
            var resultData = new List<SoftwareByCategoryResult<WebBrowserSoftware>>();
            foreach (var item in data)
            {
                var assetSoftware = RetrieveAssetInfo(item);
                // Example: of two records, one with two browser entries and one with a null
                // Software, only the first yields a row, holding two items.
                if (assetSoftware.Any())
                {
                    // The new List copies the browser entries so the row's list is independent of
                    // the asset.
                    resultData.Add(new SoftwareByCategoryResult<WebBrowserSoftware>(
                                    item.HostName, new List<WebBrowserSoftware>(assetSoftware)));
                }
            }
            return ResolveGroups(resultData);
        }

        protected override IEnumerable<WebBrowserSoftware> RetrieveAssetInfo(AssetTrackingInfo source)
        {
            var specificSoftwareOfAsset = source.Software;
            if (specificSoftwareOfAsset != null)
            {

                var webBrowserSpecificSoftware = specificSoftwareOfAsset.SpecificSoftware;
                if (webBrowserSpecificSoftware != null &&
                   webBrowserSpecificSoftware.WebBrowserSoftware != null)
                {
                   return webBrowserSpecificSoftware.WebBrowserSoftware;
                }

            }
            // An empty sequence stands in for any null along the lookup path.
            return Enumerable.Empty<WebBrowserSoftware>();
        }
    }
}
