/*
 * Builds an asset report grouped by group display name and limited to groups the report creator
 * belongs to. The constructor resolves the permitted group GUIDs once, from the creator's groups
 * and the software- or hardware-by-group filter. GenerateReportInfo then fetches asset records for
 * the date range and host names, maps each device friendly name to the first permitted group that
 * lists it, and files each record under that group. Records whose host name matches no mapped
 * device are dropped. A permitted group with no matching records still appears with an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Store.API;
using LANDETRO.SEP.Store.Base.Data;
using LANDETRO.SEP.Store.Base.Utility;
using LANDETRO.SEP.WCF.Client;

namespace LANDETRO.SEP.Core.Reporting
{
    public class AssetByGroupReportGenerator : ReportGeneratorBase<AssetTrackingInfo>
    {
        private HashSet<string> groups;

        public AssetByGroupReportGenerator(ReportConfigData configurationData) : base(configurationData)
        {
            // Every requested group is intersected with this set, so the permitted set is always a
            // subset of the creator's own groups.
            var userGroups = GetGroupGuids(configurationData.CreatedBy);

            // Only the two by-group filter types are accepted. Any other filter type, including a
            // null filter, makes construction throw an UnexpectedError.
            if (configurationData.ReportFilters is SoftwareByGroupFilter)
            {
                var filter = configurationData.ReportFilters as SoftwareByGroupFilter;

                if (filter == null)
                {
                    throw new SEPReportingServiceException(ReportingServiceErrorType.UnexpectedError, new ArgumentException("Unable to cast the filter provided to the one required."));
                }

                // An empty group list means all of the creator's groups, and a non-empty list is
                // narrowed to groups the creator also has. Requesting G1 and G9 when the creator
                // has G1 and G2 leaves only G1. Requesting only G9 leaves an empty set, which
                // gives an empty report.
                if (!filter.Groups.Any())
                {
                    groups = new HashSet<string>(userGroups, StringComparer.Ordinal);
                }
                else
                {
                    groups = new HashSet<string>(filter.Groups.Intersect(userGroups));
                }
            }
            else if (configurationData.ReportFilters is HardwareByGroupFilter)
            {
                var filter = configurationData.ReportFilters as HardwareByGroupFilter;

                if (filter == null)
                {
                    throw new SEPReportingServiceException(ReportingServiceErrorType.UnexpectedError, new ArgumentException("Unable to cast the filter provided to the one required."));
                }

                if (!filter.Groups.Any())
                {
                    groups = new HashSet<string>(userGroups, StringComparer.Ordinal);
                }
                else
                {
                    groups = new HashSet<string>(filter.Groups.Intersect(userGroups));
                }
            }
            else
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.UnexpectedError, new ArgumentException("Unable to cast the filter provided to the one required."));
            }
        }

        public override Dictionary<string, List<AssetTrackingInfo>> GenerateReportInfo()
        {
            IEnumerable<AssetTrackingInfo> data = new List<AssetTrackingInfo>();

            var filters = new List<SearchDateFilter>();
            filters.Add(new SearchDateFilter(ConfigurationData.ReportFilters.SearchDateField, ConfigurationData.ReportFilters.FromDate.Value, ConfigurationData.ReportFilters.ToDate.Value));

            using (WCFClient<IAssetTracking, SEPFormsInspector> client = new WCFClient<IAssetTracking, SEPFormsInspector>(Authentication.WIA))
            {
                data = client.Client.GetAssetInfoForReporting(filters, ConfigurationData.TenantName, ConfigurationData.ReportFilters.DeviceHostNames, ConfigurationData.CreatedBy);
            }

            if (data == null)
            {
                return new Dictionary<string, List<AssetTrackingInfo>>();
            }

            // Maps each device friendly name to the display name of the single group it is
            // reported under.
            var deviceNameToGroups = new Dictionary<string, string>();
            var result = new Dictionary<string, List<AssetTrackingInfo>>();

            using (var csClient = new CsClient())
            {
                // This local shadows the field of the same name, so the permitted GUID set is
                // reached through this.groups below.
                var groups = csClient.GetGroups(ConfigurationData.TenantName);
                var devices = csClient.GetDevices(ConfigurationData.TenantName);

                foreach (var group in groups.Groups)
                {
                    if (this.groups.Contains(group.Guid))
                    {
                        // Buckets are keyed by display name, so two permitted groups that share a
                        // display name merge into one bucket.
                        if (!result.ContainsKey(group.DisplayName))
                        {
                            result.Add(group.DisplayName, new List<AssetTrackingInfo>());
                        }

                        foreach (var device in devices.GetDevicesForGroup(group.Guid))
                        {
                            // A device name already mapped keeps its first group, so a device in two
                            // permitted groups, or two devices with one friendly name, is grouped
                            // once.
                            if (!deviceNameToGroups.ContainsKey(device.FriendlyName))
                            {
                                deviceNameToGroups.Add(device.FriendlyName, group.DisplayName);
                            }
                        }
                    }
                }

                foreach (AssetTrackingInfo entry in data)
                {
                    string groupName;
                    // Records are matched by comparing HostName with device FriendlyName, ordinal
                    // and case-sensitive. A record whose host is in no permitted group is left out
                    // of the report.
                    if (deviceNameToGroups.TryGetValue(entry.HostName, out groupName) && result.ContainsKey(groupName))
                    {
                        result[groupName].Add(entry);
                    }
                }

                // Returning inside the using block still disposes the configuration service
                // client.
                return result;
            }
        }
    }
}
