/*
 * Builds the firewall part of an asset report by reading each tracked asset's firewall entries
 * from its specific-software data and dropping assets that have none. GenerateReportInfo loops
 * over the records from GetAssetTrackingInfo and asks RetrieveAssetInfo for each host's list. The
 * host-and-software pairs then go to the inherited ResolveGroups, and its dictionary is returned.
 */
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Store.Base.Data;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.Reporting
{
    public class FirewalAssetReportGenerator : AssetBySoftwareCategory<FirewallSoftware>
    {
        public FirewalAssetReportGenerator(ReportConfigData reportConfig) : base(reportConfig)
        {
        }

        public override Dictionary<string, List<SoftwareByCategoryResult<FirewallSoftware>>> GenerateReportInfo()
        {
            var data = GetAssetTrackingInfo();
            var resultData = new List<SoftwareByCategoryResult<FirewallSoftware>>();
            foreach (var item in data)
            {
                var assetSoftware = RetrieveAssetInfo(item);
                // RetrieveAssetInfo gives an empty sequence instead of null when data is missing,
                // so Any() never sees null and such hosts get no row.
                if (assetSoftware.Any())
                {
                    // The new List copies the entries, so the row does not share the collection
                    // stored on the asset.
                    resultData.Add(new SoftwareByCategoryResult<FirewallSoftware>(
                         item.HostName, new List<FirewallSoftware>( assetSoftware)));
                }
            }

            return ResolveGroups(resultData);
        }

        protected override IEnumerable<FirewallSoftware> RetrieveAssetInfo(AssetTrackingInfo source)
        {
            var specificSoftwareOfAsset = source.Software;
            if (specificSoftwareOfAsset != null)
            {

                var firewallSpecificSoftware = specificSoftwareOfAsset.SpecificSoftware;
                if (firewallSpecificSoftware != null &&
                   firewallSpecificSoftware.FirewallSoftware != null)
                {
                    return firewallSpecificSoftware.FirewallSoftware;
                }

            }
            // Reached when Software, SpecificSoftware or its FirewallSoftware collection is null.
            return Enumerable.Empty<FirewallSoftware>();
        }
    }
}
