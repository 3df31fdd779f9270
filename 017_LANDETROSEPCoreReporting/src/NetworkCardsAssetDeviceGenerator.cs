/*
 * Reports network cards per host, grouped by permitted group. Virtual, wired and wireless cards
 * from each asset record are combined into one HardwareByCategoryResult for the host, and
 * ResolveGroups files those results under group display names.
 */
using System.Collections.Generic;
using System.Linq;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Store.Base.Data;

namespace LANDETRO.SEP.Core.Reporting
{
    public class NetworkCardsAssetDeviceGenerator : AssetByHardwareCategory<NetworkCard>
    {
        public NetworkCardsAssetDeviceGenerator(ReportConfigData reportConfig) : base(reportConfig) { }

        public override Dictionary<string, List<HardwareByCategoryResult<NetworkCard>>> GenerateReportInfo()
        {
            var assets = GetAssetTrackingInfo();
            var result = new List<HardwareByCategoryResult<NetworkCard>>();
            
            foreach (var asset in assets)
            {
                var networkCardsInfo = RetrieveAssetInfo(asset);
                // A host is included if any of the three card collections has an entry, and a host
                // with none is left out of every group.
                if (networkCardsInfo.Any())
                {
                    result.Add(new HardwareByCategoryResult<NetworkCard>(asset.HostName, new List<NetworkCard>(networkCardsInfo)));
                }
            }

            return ResolveGroups(result);
        }

        protected override IEnumerable<NetworkCard> RetrieveAssetInfo(AssetTrackingInfo source)
        {
            // The list is always returned, possibly empty, so callers never receive null.
            var result = new List<NetworkCard>();
            var hardware = source.Hardware;

            // Each collection may be null on its own, and a null one is skipped. The order is
            // virtual, then wired, then wireless, and no duplicates are removed. For example, one
            // virtual and two wired cards give three entries, virtual first.
            if (hardware != null)
            {
                if (hardware.VirtualDevices != null)
                {
                    result.AddRange(hardware.VirtualDevices);
                }

                if (hardware.WiredPhysicalDevices != null)
                {
                    result.AddRange(hardware.WiredPhysicalDevices);
                }

                if (hardware.WirelessPhysicalDevices != null)
                {
                    result.AddRange(hardware.WirelessPhysicalDevices);
                }
            }

            return result;
        }
    }
}
