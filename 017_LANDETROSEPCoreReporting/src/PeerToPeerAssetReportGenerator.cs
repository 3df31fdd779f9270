/*
 * Gathers peer-to-peer software per host for an asset report. For each record from
 * GetAssetTrackingInfo, RetrieveAssetInfo returns the P2pSoftware collection found under
 * Software.SpecificSoftware, or an empty sequence. Hosts with entries become rows, and
 * ResolveGroups turns them into the returned dictionary.
 */
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Store.Base.Data;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.Reporting
{
    public class PeerToPeerAssetReportGenerator : AssetBySoftwareCategory<P2pSoftware>
    {
        public PeerToPeerAssetReportGenerator(ReportConfigData reportConfig) : base(reportConfig)
        {
        }

        public override Dictionary<string, List<SoftwareByCategoryResult<P2pSoftware>>> GenerateReportInfo()
        {
            var data = GetAssetTrackingInfo();
            var resultData = new List<SoftwareByCategoryResult<P2pSoftware>>();
            foreach (var item in data)
            {
                var assetSoftware = RetrieveAssetInfo(item);
                // A host whose P2P collection is absent or empty produces no row.
                if (assetSoftware.Any())
                {
                    // The copy into a new List keeps the row's list separate from the asset's
                    // data.
                    resultData.Add(new SoftwareByCategoryResult<P2pSoftware>(
                                    item.HostName, new List<P2pSoftware>(assetSoftware)));
                }
            }
            return ResolveGroups(resultData);
        }

        protected override IEnumerable<P2pSoftware> RetrieveAssetInfo(AssetTrackingInfo source)
        {
            var specificSoftwareOfAsset = source.Software;
            if (specificSoftwareOfAsset != null)
            {

                var p2pSpecificSoftware = specificSoftwareOfAsset.SpecificSoftware;
                if (p2pSpecificSoftware != null &&
                   p2pSpecificSoftware.P2pSoftware != null)
                {
                    // Returned without copying; GenerateReportInfo copies it.
                    return p2pSpecificSoftware.P2pSoftware;
                }

            }
            // Any null along the Software, SpecificSoftware, P2pSoftware path lands here.
            return Enumerable.Empty<P2pSoftware>();
        }
    }
}
