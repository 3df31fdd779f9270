/*
 * Collects antispyware entries per host from the tracking records and groups them by selected
 * device group through ResolveGroups. The result maps each group display name to the hosts found
 * in that group.
 */
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Store.Base.Data;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.Reporting
{
    /// <summary>
    /// Generator of asset report for antispyware software
    /// </summary>
    public class AntispywareAssetReportGenerator : AssetBySoftwareCategory<AntispywareSoftware>
    {
        public AntispywareAssetReportGenerator(ReportConfigData reportConfig)
            : base(reportConfig) { }

        public override Dictionary<string, List<SoftwareByCategoryResult<AntispywareSoftware>>> GenerateReportInfo()
        {
            var assetsTrackingInfo = GetAssetTrackingInfo();
            List<SoftwareByCategoryResult<AntispywareSoftware>> flatList = new List<SoftwareByCategoryResult<AntispywareSoftware>>();

            foreach (var assetTracking in assetsTrackingInfo)
            {
                var assets = RetrieveAssetInfo(assetTracking);
                if (assets.Any())
                    flatList.Add(new SoftwareByCategoryResult<AntispywareSoftware>(assetTracking.HostName, new List<AntispywareSoftware>(assets)));
            }

            // A host listed in several selected groups lands only under the first of them, in the
            // order GetGroups returns them, because ResolveGroups keeps the first mapping for each
            // device name; a host in groups A then B appears only under A.
            return ResolveGroups(flatList);
        }

        protected override IEnumerable<AntispywareSoftware> RetrieveAssetInfo(AssetTrackingInfo source)
        {
            if (source.Software != null
                && source.Software.SpecificSoftware != null
                && source.Software.SpecificSoftware.AntispywareSoftware != null)
                return source.Software.SpecificSoftware.AntispywareSoftware;

            return Enumerable.Empty<AntispywareSoftware>();
        }
    }
}
