/*
 * Produces per-host lists of virtual machine software for an asset report. GenerateReportInfo
 * iterates the tracking records, and RetrieveAssetInfo reads each one's VirtualMachineSoftware
 * from Software.SpecificSoftware. Records with no entries are dropped, and the rest go to
 * ResolveGroups, whose dictionary is the method's result.
 */
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Store.Base.Data;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.Reporting
{
    public class VirtualMachinesAssetReportGenerator : AssetBySoftwareCategory<VirtualMachineSoftware>
    {
        public VirtualMachinesAssetReportGenerator(ReportConfigData reportConfig) : base(reportConfig)
        {
        }

        public override Dictionary<string, List<SoftwareByCategoryResult<VirtualMachineSoftware>>> GenerateReportInfo()
        {
            var data = GetAssetTrackingInfo();
            var resultData = new List<SoftwareByCategoryResult<VirtualMachineSoftware>>();
            foreach (var item in data)
            {
                var assetSoftware = RetrieveAssetInfo(item);
                // Hosts with a missing or empty virtual machine collection are skipped;
                // RetrieveAssetInfo avoids null so this call cannot fail on it.
                if (assetSoftware.Any())
                {
                    // HostName becomes the row key, and the entries are copied into a new List
                    // owned by the row.
                    resultData.Add(new SoftwareByCategoryResult<VirtualMachineSoftware>(
                                    item.HostName, new List<VirtualMachineSoftware>(assetSoftware)));
                }
            }
            return ResolveGroups(resultData);
        }

        protected override IEnumerable<VirtualMachineSoftware> RetrieveAssetInfo(AssetTrackingInfo source)
        {
            var specificSoftwareOfAsset = source.Software;
            if (specificSoftwareOfAsset != null)
            {

                var virtualMachineSpecificSoftware = specificSoftwareOfAsset.SpecificSoftware;
                if (virtualMachineSpecificSoftware != null &&
                   virtualMachineSpecificSoftware.VirtualMachineSoftware != null)
                {
                   // The asset's stored collection is handed back without a copy.
                   return virtualMachineSpecificSoftware.VirtualMachineSoftware;
                }

            }
            // Returned when Software, SpecificSoftware or VirtualMachineSoftware is null.
            return Enumerable.Empty<VirtualMachineSoftware>();
        }
    }
}
