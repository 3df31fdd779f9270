/*
 * Collects health agent software per host for an asset report. GenerateReportInfo walks the
 * tracking records from GetAssetTrackingInfo and uses RetrieveAssetInfo to pull each record's
 * health agent list out of Software.SpecificSoftware. It keeps only hosts with at least one entry
 * and hands those pairs to ResolveGroups, whose string-keyed dictionary is returned.
 */
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Store.Base.Data;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.Reporting
{
    public class HealthAgentAssetReportGenerator : AssetBySoftwareCategory<HealthAgentSoftware>
    {
        public HealthAgentAssetReportGenerator(ReportConfigData reportConfig) : base(reportConfig)
        {
        }

        public override Dictionary<string, List<SoftwareByCategoryResult<HealthAgentSoftware>>> GenerateReportInfo()
        {
            var data = GetAssetTrackingInfo();
            var resultData = new List<SoftwareByCategoryResult<HealthAgentSoftware>>();
            foreach (var item in data)
            {
                var assetSoftware = RetrieveAssetInfo(item);
                // A host whose health agent list is missing or empty is left out, because
                // RetrieveAssetInfo yields an empty sequence, not null, in both cases.
                if (assetSoftware.Any())
                {
                    // Copying into a fresh list detaches the row from the asset's own collection.
                    resultData.Add(new SoftwareByCategoryResult<HealthAgentSoftware>(
                         item.HostName, new List<HealthAgentSoftware>(assetSoftware)));
                }
            }

            return ResolveGroups(resultData);
        }

        protected override IEnumerable<HealthAgentSoftware> RetrieveAssetInfo(AssetTrackingInfo source)
        {
            var specificSoftwareOfAsset = source.Software;
            if (specificSoftwareOfAsset != null)
            {

                var healthAgentSpecificSoftware = specificSoftwareOfAsset.SpecificSoftware;
                if (healthAgentSpecificSoftware != null &&
                   healthAgentSpecificSoftware.HealthAgentSoftware != null)
                {
                   return healthAgentSpecificSoftware.HealthAgentSoftware;
                }

            }
            // Fallback when any step of the Software, SpecificSoftware, HealthAgentSoftware chain
            // is null.
            return Enumerable.Empty<HealthAgentSoftware>();
        }
    }
}
