/*
 * Reports data loss prevention software per host. GenerateReportInfo gathers a result for each
 * host with at least one entry, and ResolveGroups turns the flat list into a dictionary keyed by
 * selected device group display name.
 */
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Store.Base.Data;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.Reporting
{
    /// <summary>
    /// Generator of asset report for data loss prevention software
    /// </summary>
    public class DataLossPreventionAssetReportGenerator : AssetBySoftwareCategory<DataLossPreventionSoftware>
    {
        public DataLossPreventionAssetReportGenerator(ReportConfigData reportConfig)
            : base(reportConfig) { }

        public override Dictionary<string, List<SoftwareByCategoryResult<DataLossPreventionSoftware>>> GenerateReportInfo()
        {
            var assetsTrackingInfo = GetAssetTrackingInfo();
            List<SoftwareByCategoryResult<DataLossPreventionSoftware>> flatList = new List<SoftwareByCategoryResult<DataLossPreventionSoftware>>();

            foreach (var assetTracking in assetsTrackingInfo)
            {
                var assets = RetrieveAssetInfo(assetTracking);
                // Skipping empty hosts keeps hosts without data loss prevention software out of
                // every group's list.
                if (assets.Any())
                    flatList.Add(new SoftwareByCategoryResult<DataLossPreventionSoftware>(assetTracking.HostName, new List<DataLossPreventionSoftware>(assets)));
            }

            return ResolveGroups(flatList);
        }

        protected override IEnumerable<DataLossPreventionSoftware> RetrieveAssetInfo(AssetTrackingInfo source)
        {
            // The chained null checks make a record with no software data count as having no
            // entries, instead of raising a NullReferenceException.
            if (source.Software != null
                && source.Software.SpecificSoftware != null
                && source.Software.SpecificSoftware.DataLossPreventionSoftware != null)
                return source.Software.SpecificSoftware.DataLossPreventionSoftware;

            return Enumerable.Empty<DataLossPreventionSoftware>();
        }
    }
}
