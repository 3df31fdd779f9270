/*
 * Assembles VPN client software by host for an asset report. Records from GetAssetTrackingInfo
 * pass one by one through RetrieveAssetInfo, which reads the VpnClientSoftware collection under
 * Software.SpecificSoftware. Hosts with entries are turned into rows, and ResolveGroups produces
 * the returned dictionary from them.
 */
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Store.Base.Data;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.Reporting
{
    public class VpnClientAssetReportGenerator : AssetBySoftwareCategory<VpnClientSoftware>
    {
        public VpnClientAssetReportGenerator(ReportConfigData reportConfig) : base(reportConfig)
        {
        }

        public override Dictionary<string, List<SoftwareByCategoryResult<VpnClientSoftware>>> GenerateReportInfo()
        {
            var data = GetAssetTrackingInfo();
            var resultData = new List<SoftwareByCategoryResult<VpnClientSoftware>>();
            foreach (var item in data)
            {
                var assetSoftware = RetrieveAssetInfo(item);
                // No row is made for a host without VPN client entries, whether the data is null
                // or simply empty.
                if (assetSoftware.Any())
                {
                    // The row stores a copy of the entries, keyed by the host name.
                    resultData.Add(new SoftwareByCategoryResult<VpnClientSoftware>(
                                    item.HostName, new List<VpnClientSoftware>(assetSoftware)));
                }
            }
            return ResolveGroups(resultData);
        }

        protected override IEnumerable<VpnClientSoftware> RetrieveAssetInfo(AssetTrackingInfo source)
        {
            var specificSoftwareOfAsset = source.Software;
            if (specificSoftwareOfAsset != null)
            {

                var vpnClientSpecificSoftware = specificSoftwareOfAsset.SpecificSoftware;
                if (vpnClientSpecificSoftware != null &&
                   vpnClientSpecificSoftware.VpnClientSoftware != null)
                {
                   // The collection held by the asset is returned directly, and the caller copies
                   // it.
                   return vpnClientSpecificSoftware.VpnClientSoftware;
                }

            }
            // This single fallback covers all three null checks above.
            return Enumerable.Empty<VpnClientSoftware>();
        }
    }
}
