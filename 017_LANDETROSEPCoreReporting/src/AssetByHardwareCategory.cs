/*
 * Shared base for hardware-by-category reports. It holds the permitted group GUID set exposed
 * through the Groups override and supplies ResolveGroups, which turns a flat list of per-host
 * hardware results into buckets keyed by group display name. Each subclass pulls its category from
 * an asset record with RetrieveAssetInfo, builds one result per host that has items, and passes
 * the list to ResolveGroups.
 */
using System.Collections.Generic;
using System.Linq;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Generators.AssetTracking;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Store.Base.Data;

namespace LANDETRO.SEP.Core.Reporting
{
    public abstract class AssetByHardwareCategory<T> : AssetByCategoryBase<HardwareByCategoryResult<T>, HardwareByCategoryFilter> where T : Entry
    {
        private HashSet<string> groups;

        protected override HashSet<string> Groups
        {
            get
            {
                return groups;
            }

            set
            {
                groups = value;
            }
        }

        public AssetByHardwareCategory(ReportConfigData configurationData) : base(configurationData) { }

        /// <summary>
        /// Uses the same mapping as the by-group asset report. Each friendly name goes to the first
        /// permitted group that lists it, in the order the configuration service returns groups,
        /// and each hardware result is filed by its HostName. For example, host PC1 in permitted
        /// groups Sales then IT lands only under Sales, and host PC9 in no permitted group is
        /// dropped.
        /// </summary>
        protected Dictionary<string, List<HardwareByCategoryResult<T>>> ResolveGroups(List<HardwareByCategoryResult<T>> hardware)
        {
            Dictionary<string, List<HardwareByCategoryResult<T>>> result = new Dictionary<string, List<HardwareByCategoryResult<T>>>();
            Dictionary<string, string> deviceNameToGroups = new Dictionary<string, string>();

            using (var csClient = new CsClient())
            {
                var groups = csClient.GetGroups(this.ConfigurationData.TenantName);
                var devices = csClient.GetDevices(this.ConfigurationData.TenantName);

                foreach (var group in groups.Groups)
                {
                    // The groups field must be set before this runs, or Contains throws a
                    // NullReferenceException. Only GUIDs in that set get a bucket.
                    if (this.groups.Contains(group.Guid))
                    {
                        if (!result.ContainsKey(group.DisplayName))
                        {
                            result.Add(group.DisplayName, new List<HardwareByCategoryResult<T>>());
                        }

                        foreach (var device in devices.GetDevicesForGroup(group.Guid))
                        {
                            // A friendly name already mapped keeps its first group, so one name in two
                            // permitted groups is reported once.
                            if (!deviceNameToGroups.ContainsKey(device.FriendlyName))
                            {
                                deviceNameToGroups.Add(device.FriendlyName, group.DisplayName);
                            }
                        }
                    }
                }

                // Buckets keep the input order of the hardware results, and a permitted group with
                // no matching host keeps an empty list.
                foreach (var entry in hardware)
                {
                    string groupName;
                    if (deviceNameToGroups.TryGetValue(entry.HostName, out groupName) && result.ContainsKey(groupName))
                    {
                        result[groupName].Add(entry);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Returns the items of type T found on one asset record. Every implementation shown
        /// returns an empty sequence rather than null when hardware data is missing, and the
        /// callers' Any() checks depend on that.
        /// </summary>
        protected abstract IEnumerable<T> RetrieveAssetInfo(AssetTrackingInfo source);
    }
}
