using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Generators.AssetTracking;
using LANDETRO.SEP.Store.Base.Data;
using System.Collections.Generic;

namespace LANDETRO.SEP.Core.Reporting
{
    /// <summary>
    /// Base generator for software asset report
    /// </summary>
    public abstract class AssetBySoftwareCategory<T> : AssetByCategoryBase<SoftwareByCategoryResult<T>, SoftwareByCategoryFilter>
        where T : SoftwareRelation
    {
        /// <summary>
        /// Set of group GUIDs; only tenant groups whose Guid is in this set become keys of the
        /// grouped result.
        /// </summary>
        private HashSet<string> groups;
        protected override HashSet<string> Groups { get { return groups; } set { groups = value; } }

        public AssetBySoftwareCategory(ReportConfigData configurationData)
            : base(configurationData) { }

        protected abstract IEnumerable<T> RetrieveAssetInfo(AssetTrackingInfo source);

        /// <summary>
        /// Group software by category result based on provided device groups
        /// </summary>
        /// <param name="hardware">List of <see cref="SoftwareByCategoryResult{T}"/> for the software</param>
        /// <returns>Dictionary of category name and list of results</returns>
        protected Dictionary<string, List<SoftwareByCategoryResult<T>>> ResolveGroups(List<SoftwareByCategoryResult<T>> hardware)
        {
            // Every selected group gets a key even when no host falls in it, so the report can
            // show empty groups.
            var results = new Dictionary<string, List<SoftwareByCategoryResult<T>>>();
            Dictionary<string, string> devicesGroups = new Dictionary<string, string>();

            using (CsClient csServiceClient = new CsClient())
            {
                CSGroups csGroups = csServiceClient.GetGroups(ConfigurationData.TenantName);
                CSDevices csDevices = csServiceClient.GetDevices(ConfigurationData.TenantName);

                foreach (var group in csGroups.Groups)
                {
                    // Groups not in the selected set are ignored, and their devices are never
                    // mapped, so hosts in them are looked up in the mapping below.
                    if (groups.Contains(group.Guid))
                    {
                        // Two groups may share a display name; both then feed the same key, and
                        // results are merged under it.
                        if (!results.ContainsKey(group.DisplayName))
                            results.Add(group.DisplayName, new List<SoftwareByCategoryResult<T>>());

                        foreach (var device in csDevices.GetDevicesForGroup(group.Guid))
                            if (!devicesGroups.ContainsKey(device.FriendlyName))
                                devicesGroups.Add(device.FriendlyName, group.DisplayName);
                    }
                }

                //foreach result get the categroy by the device name
                foreach (var result in hardware)
                {
                    // Hosts that are not a member of any selected group are skipped.
                    string category;
                    if (!devicesGroups.TryGetValue(result.HostName, out category))
                        continue;
                    if (results.ContainsKey(category))
                        results[category].Add(result);
                }
            }

            return results;
        }
    }
}
