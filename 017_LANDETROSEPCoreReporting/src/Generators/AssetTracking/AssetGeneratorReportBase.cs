/*
 * Builds a software-by-group report. The constructor settles which group identifiers the report
 * may show. GenerateReportInfo then fetches asset records for the date range, tenant and host
 * names in the report filters, and keeps those that the derived class's FuncContainsSoftwareInfo
 * accepts. It files each kept asset under the display name of the visible group whose device list
 * holds the asset's host name. Groups and devices come from a CsClient, and a device's friendly
 * name is matched against the asset's host name. Each result entry pairs a host name with that
 * asset's generic software list.
 */
using System.Collections.Generic;
using System.Linq;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Store.API;
using LANDETRO.SEP.Store.Base.Data;
using LANDETRO.SEP.WCF.Client;
using LANDETRO.SEP.Store.Base.Utility;

namespace LANDETRO.SEP.Core.Reporting.Generators.AssetTracking
{
    using System;

    /// <summary>
    /// Class to generate a report asset
    /// </summary>
    public abstract class AssetGeneratorReportBase : ReportGeneratorBase<Tuple<string, List<AssetTrackingGenericSoftware>>>
    {
        /// <summary>
        /// Gets the predicate that selects the assets to include in the report
        /// </summary>
        protected abstract System.Func<AssetTrackingInfo, bool> FuncContainsSoftwareInfo { get; }
        /// <summary>
        /// Identifiers of the groups the report may cover, fixed at construction;
        /// GenerateReportInfo uses it to pick which groups become keys of the result.
        /// </summary>
        private readonly HashSet<string> _groups;

        /// <summary>
        /// Initializes a new instance of the <see cref="AssetGeneratorReportBase"/> class.
        /// </summary>
        /// <param name="reportConfig">The report configuration.</param>
        protected AssetGeneratorReportBase(ReportConfigData reportConfig)
            : base(reportConfig)
        {
            var userGroups = this.GetGroupGuids(reportConfig.CreatedBy);
            if (!(reportConfig.ReportFilters is SoftwareByCategoryFilter filters))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.ERR_MISS_PARAM, new System.ArgumentException("Unable to cast the filter provided to the one required."));
            }
            // A non-empty filter narrows the creator's groups rather than widening them: filter
            // {A, B} with creator groups {B, C} leaves {B}, and a filter group outside the
            // creator's set is dropped.
            if (filters.Groups.Any())
            {
                this._groups = new HashSet<string>(filters.Groups.Intersect(userGroups));
            }
            else
            {
                // An empty filter means every group returned by GetGroupGuids for the report
                // creator.
                this._groups = new HashSet<string>(userGroups, System.StringComparer.Ordinal);
            }
        }

        /// <summary>
        /// Generates the report information.
        /// </summary>
        /// <returns>The report categories</returns>
        public override Dictionary<string, List<Tuple<string, List<AssetTrackingGenericSoftware>>>> GenerateReportInfo()
        {
            IEnumerable<AssetTrackingInfo> assetInfos = null;

            List<SearchDateFilter> dateSearchFilters = new List<SearchDateFilter>();
            // FromDate and ToDate are read with .Value, so both must be set before this runs; an
            // unset one throws InvalidOperationException.
            dateSearchFilters.Add(new SearchDateFilter(ConfigurationData.ReportFilters.SearchDateField, ConfigurationData.ReportFilters.FromDate.Value, ConfigurationData.ReportFilters.ToDate.Value));


            using (WCFClient<IAssetTracking, SEPFormsInspector> client = new WCFClient<IAssetTracking, SEPFormsInspector>(Authentication.Anonymous))
            {
                assetInfos = client.Client.GetAssetInfoForReporting(
                            dateSearchFilters,
                            ConfigurationData.TenantName,
                            ConfigurationData.ReportFilters.DeviceHostNames, ConfigurationData.CreatedBy);
            }

            // No asset data gives an empty report without contacting the configuration service.
            if (assetInfos == null)
            {
                return new Dictionary<string, List<Tuple<string, List<AssetTrackingGenericSoftware>>>>();
            }

            Dictionary<string, List<Tuple<string, List<AssetTrackingGenericSoftware>>>> groupSoftwares = new Dictionary<string, List<Tuple<string, List<AssetTrackingGenericSoftware>>>>();
            
            Dictionary<string, string> hostNameGroup = new Dictionary<string, string>();
            using (var client = new CsClient())
            {
                CSGroups groups = client.GetGroups(ConfigurationData.TenantName);
                CSDevices devices = client.GetDevices(ConfigurationData.TenantName);
                foreach (var group in groups.Groups)
                {
                    if (this._groups.Contains(group.Guid))
                    {
                        // Keys are display names, so two visible groups with the same display name
                        // share one list; every visible group gets a key even if no asset lands in
                        // it.
                        if (!groupSoftwares.ContainsKey(group.DisplayName))
                        {
                            groupSoftwares.Add(group.DisplayName, new List<Tuple<string, List<AssetTrackingGenericSoftware>>>());
                        }

                        foreach (var gd in devices.GetDevicesForGroup(group.Guid))
                        {
                            // If one friendly name appears twice, for example a device listed in
                            // two visible groups, or two devices with the same name, the last group wins.
                            hostNameGroup[gd.FriendlyName] = group.DisplayName;
                        }
                    }
                }

                foreach (var assetInfo in assetInfos)
                {
                    if (FuncContainsSoftwareInfo(assetInfo))
                    {
                        string groupName;
                        
                        // An asset whose host name maps to no visible group is left out; the
                        // lookup uses the dictionary's default, case-sensitive string comparison.
                        if (hostNameGroup.TryGetValue(assetInfo.HostName, out groupName) && groupName != null && groupSoftwares.ContainsKey(groupName))
                        {
                            groupSoftwares[groupName].Add(new Tuple<string, List<AssetTrackingGenericSoftware>>(assetInfo.HostName, assetInfo.Software.GenericSoftware));
                        }
                    }
                }
            }

            return groupSoftwares;
        }
    }
}
