/*
 * Supplies the base AssetGeneratorReportBase with a predicate that tells whether a tracked asset
 * reports an operating system. The FuncContainsSoftwareInfo override returns ContainsOSInfo, which
 * looks for an entry typed OperatingSystem in the asset's generic software list.
 */
using LANDETRO.SEP.Core.Reporting.Generators.AssetTracking;
using LANDETRO.SEP.Store.Base.Data;
using System;
using System.Linq;
using LANDETRO.SEP.Core.Reporting.Base;

namespace LANDETRO.SEP.Core.Reporting
{
    public class OperatingSystemAssetReportGenerator : AssetGeneratorReportBase
    {
        public OperatingSystemAssetReportGenerator(ReportConfigData reportConfig) : base(reportConfig)
        {
        }

        protected override Func<AssetTrackingInfo, bool> FuncContainsSoftwareInfo
        {
            get
            {
                return ContainsOSInfo;
            }
        }

        /// <summary>
        /// Gives false when Software or GenericSoftware is null or empty. One non-OS entry plus one
        /// OperatingSystem entry gives true.
        /// </summary>
        private static bool ContainsOSInfo(AssetTrackingInfo source)
        {
            var softwareInfoOfAsset = source.Software;
            if (softwareInfoOfAsset != null)
            {
                var genericsSoftwares = softwareInfoOfAsset.GenericSoftware;
                if (genericsSoftwares != null && genericsSoftwares.Any())
                {
                    return genericsSoftwares.Any(gs => gs.ApplicationType == ApplicationType.OperatingSystem);
                }
            }
            return false;
        }
    }
}
