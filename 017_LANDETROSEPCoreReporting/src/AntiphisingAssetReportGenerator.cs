/*
 * Builds the anti-phishing asset report by turning each tracking record from GetAssetTrackingInfo
 * into a per-host result and handing the flat list to ResolveGroups. ResolveGroups files those
 * results under the display names of the selected device groups and drops hosts that are outside
 * them.
 */
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Store.Base.Data;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.Reporting
{
    /// <summary>
    /// Generator of asset report for antiphishing software
    /// </summary>
    public class AntiphisingAssetReportGenerator : AssetBySoftwareCategory<AntiPhishingSoftware>
    {
        public AntiphisingAssetReportGenerator(ReportConfigData reportConfig)
            : base(reportConfig) { }

        public override Dictionary<string, List<SoftwareByCategoryResult<AntiPhishingSoftware>>> GenerateReportInfo()
        {
            var assetsTrackingInfo = GetAssetTrackingInfo();
            List<SoftwareByCategoryResult<AntiPhishingSoftware>> flatList = new List<SoftwareByCategoryResult<AntiPhishingSoftware>>();

            foreach (var assetTracking in assetsTrackingInfo)
            {
                var assets = RetrieveAssetInfo(assetTracking);
                // Hosts with no anti-phishing entries are left out here, so a selected group can
                // still come back with an empty list.
                if (assets.Any())
                    flatList.Add(new SoftwareByCategoryResult<AntiPhishingSoftware>(assetTracking.HostName, new List<AntiPhishingSoftware>(assets)));
            }

            return ResolveGroups(flatList);
        }

        protected override IEnumerable<AntiPhishingSoftware> RetrieveAssetInfo(AssetTrackingInfo source)
        {
            // Every link is null-checked, so a record that lacks Software or SpecificSoftware
            // yields an empty sequence rather than throwing.
            if (source.Software != null
                && source.Software.SpecificSoftware != null
                && source.Software.SpecificSoftware.AntiPhishingSoftware != null)
                return source.Software.SpecificSoftware.AntiPhishingSoftware;

            return Enumerable.Empty<AntiPhishingSoftware>();
        }
    }
}
