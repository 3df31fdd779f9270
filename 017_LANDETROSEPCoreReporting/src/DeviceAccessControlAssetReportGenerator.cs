/*
 * Produces the device access control asset report by pairing each host name with its device access
 * control entries. Those pairs are then grouped by selected device group through ResolveGroups.
 */
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Store.Base.Data;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.Reporting
{
    /// <summary>
    /// Generator of asset report for device access control software
    /// </summary>
    public class DeviceAccessControlAssetReportGenerator : AssetBySoftwareCategory<DeviceAccessControlSoftware>
    {
        public DeviceAccessControlAssetReportGenerator(ReportConfigData reportConfig)
            : base(reportConfig) { }

        public override Dictionary<string, List<SoftwareByCategoryResult<DeviceAccessControlSoftware>>> GenerateReportInfo()
        {
            var assetsTrackingInfo = GetAssetTrackingInfo();
            List<SoftwareByCategoryResult<DeviceAccessControlSoftware>> flatList = new List<SoftwareByCategoryResult<DeviceAccessControlSoftware>>();

            foreach (var assetTracking in assetsTrackingInfo)
            {
                var assets = RetrieveAssetInfo(assetTracking);
                // ResolveGroups matches the host name against each device's friendly name, so a
                // host whose tracking name differs from its device name is left out of the report.
                if (assets.Any())
                    flatList.Add(new SoftwareByCategoryResult<DeviceAccessControlSoftware>(assetTracking.HostName, new List<DeviceAccessControlSoftware>(assets)));
            }

            return ResolveGroups(flatList);
        }

        protected override IEnumerable<DeviceAccessControlSoftware> RetrieveAssetInfo(AssetTrackingInfo source)
        {
            // Returns the stored collection itself when present and an empty sequence otherwise,
            // so the caller never receives null.
            if (source.Software != null
                && source.Software.SpecificSoftware != null
                && source.Software.SpecificSoftware.DeviceAccessControlSoftware != null)
                return source.Software.SpecificSoftware.DeviceAccessControlSoftware;

            return Enumerable.Empty<DeviceAccessControlSoftware>();
        }
    }
}
