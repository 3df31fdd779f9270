/*
 * Lists instant messenger software by host for an asset report. Each record from
 * GetAssetTrackingInfo goes through RetrieveAssetInfo, which digs the messenger collection out of
 * Software.SpecificSoftware. Hosts with entries become result rows, and ResolveGroups turns those
 * rows into the returned dictionary.
 */
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Store.Base.Data;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.Reporting
{
    public class InstantMessengerAssetReportGenerator : AssetBySoftwareCategory<InstantMessengerSoftware>
    {
        public InstantMessengerAssetReportGenerator(ReportConfigData reportConfig) : base(reportConfig)
        {
        }

        public override Dictionary<string, List<SoftwareByCategoryResult<InstantMessengerSoftware>>> GenerateReportInfo()
        {
            var data = GetAssetTrackingInfo();
            var resultData = new List<SoftwareByCategoryResult<InstantMessengerSoftware>>();
            foreach (var item in data)
            {
                var assetSoftware = RetrieveAssetInfo(item);
                // Example: for three records where only host B has messenger entries, one row for
                // B reaches ResolveGroups.
                if (assetSoftware.Any())
                {
                    // The row gets its own copy of the entries, not the collection held by the
                    // asset.
                    resultData.Add(new SoftwareByCategoryResult<InstantMessengerSoftware>(
                                    item.HostName, new List<InstantMessengerSoftware>(assetSoftware)));
                }
            }
            return ResolveGroups(resultData);
        }

        protected override IEnumerable<InstantMessengerSoftware> RetrieveAssetInfo(AssetTrackingInfo source)
        {
            var specificSoftwareOfAsset = source.Software;
            if (specificSoftwareOfAsset != null)
            {

                var instantMessengerSpecificSoftware = specificSoftwareOfAsset.SpecificSoftware;
                if (instantMessengerSpecificSoftware != null &&
                   instantMessengerSpecificSoftware.InstantMessengerSoftware != null)
                {
                   // The stored collection is returned as is, and the caller makes its copy.
                   return instantMessengerSpecificSoftware.InstantMessengerSoftware;
                }

            }
            // Missing Software, SpecificSoftware or messenger collection all end here, so the
            // caller skips the host.
            return Enumerable.Empty<InstantMessengerSoftware>();
        }
    }
}
