/*
 * Reports which hosts carry patch management software. GenerateReportInfo reads the tracking
 * records, and RetrieveAssetInfo extracts each record's patch management collection from
 * Software.SpecificSoftware. Records whose extraction comes back empty are discarded, and the
 * remaining host rows are grouped by ResolveGroups into the dictionary the method returns.
 */
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Store.Base.Data;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.Reporting
{
    public class PatchManagementAssetReportGenerator : AssetBySoftwareCategory<PatchManagementSoftware>
    {
        /// <summary>
        /// The configuration is passed straight to the base class; nothing in this class reads it.
        /// </summary>
        public PatchManagementAssetReportGenerator(ReportConfigData reportConfig) : base(reportConfig)
        {
        }

        public override Dictionary<string, List<SoftwareByCategoryResult<PatchManagementSoftware>>> GenerateReportInfo()
        {
            var data = GetAssetTrackingInfo();
            var resultData = new List<SoftwareByCategoryResult<PatchManagementSoftware>>();
            foreach (var item in data)
            {
                var assetSoftware = RetrieveAssetInfo(item);
                // RetrieveAssetInfo returns an empty sequence rather than null for missing data,
                // so this test alone decides whether the host appears.
                if (assetSoftware.Any())
                {
                    // The row is keyed by HostName and holds a copied list of the host's patch
                    // management entries.
                    resultData.Add(new SoftwareByCategoryResult<PatchManagementSoftware>(
                                    item.HostName, new List<PatchManagementSoftware>(assetSoftware)));
                }
            }
            return ResolveGroups(resultData);
        }

        protected override IEnumerable<PatchManagementSoftware> RetrieveAssetInfo(AssetTrackingInfo source)
        {
            var specificSoftwareOfAsset = source.Software;
            if (specificSoftwareOfAsset != null)
            {

                var patchManagementSpecificSoftware = specificSoftwareOfAsset.SpecificSoftware;
                if (patchManagementSpecificSoftware != null &&
                   patchManagementSpecificSoftware.PatchManagementSoftware != null)
                {
                   return patchManagementSpecificSoftware.PatchManagementSoftware;
                }

            }
            // Covers a null Software, a null SpecificSoftware and a null patch management
            // collection alike.
            return Enumerable.Empty<PatchManagementSoftware>();
        }
    }
}
