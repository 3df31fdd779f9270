/*
 * Supplies the base AssetGeneratorReportBase with a predicate that picks out assets listing any
 * generic software other than an operating system. The FuncContainsSoftwareInfo override returns
 * ContainsGenericSoftwareInfo, which is the counterpart of the operating system generator's test.
 */
using LANDETRO.SEP.Core.Reporting.Generators.AssetTracking;
using LANDETRO.SEP.Store.Base.Data;
using System;
using System.Linq;
using LANDETRO.SEP.Core.Reporting.Base;

namespace LANDETRO.SEP.Core.Reporting
{
    public class OtherApplicationsAssetReportGenerator : AssetGeneratorReportBase
    {
        public OtherApplicationsAssetReportGenerator(ReportConfigData reportConfig) : base(reportConfig)
        {
        }

        protected override Func<AssetTrackingInfo, bool> FuncContainsSoftwareInfo
        {
            get
            {
                return ContainsGenericSoftwareInfo;
            }
        }

        /// <summary>
        /// Gives false for null or empty data. A list with only OperatingSystem entries also gives
        /// false, while an OS plus one other entry gives true.
        /// </summary>
        private static bool ContainsGenericSoftwareInfo(AssetTrackingInfo source)
        {
            var softwareInfoOfAsset = source.Software;
            if (softwareInfoOfAsset != null)
            {
                var genericsSoftwares = softwareInfoOfAsset.GenericSoftware;
                if (genericsSoftwares != null && genericsSoftwares.Any())
                {
                    return genericsSoftwares.Any(gs => gs.ApplicationType != ApplicationType.OperatingSystem);
                }
            }
            return false;
        }
    }
}
