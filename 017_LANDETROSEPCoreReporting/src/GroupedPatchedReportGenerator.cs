namespace LANDETRO.SEP.Core.Reporting
{
    using LANDETRO.SEP.Core.Reporting.Base;
    using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
    using LANDETRO.SEP.Core.ConfigurationService.Client;
    using LANDETRO.SEP.Store.API;
    using LANDETRO.SEP.Store.Base;
    using LANDETRO.SEP.Store.Base.Utility;
    using LANDETRO.SEP.WCF.Client;
    using LANDETRO.SEP.Core.Reporting.Dal;
    using LANDETRO.Common.WCF.Base;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Class that generates the data required for the Grouped Patched Report
    /// </summary>
    public class GroupedPatchedReportGenerator : ReportGeneratorBase<PatchInfo>
    {
        /// <summary>
        /// Guids of the groups this report covers, fixed at construction so every call to
        /// GenerateReportInfo uses the same set.
        /// </summary>
        private HashSet<string> groups;

        /// <summary>
        /// Constructor of the report
        /// </summary>
        /// <param name="configurationData">
        /// Object storing all the relevant data for generating the report.
        /// </param>
        public GroupedPatchedReportGenerator(ReportConfigData configurationData)
            : base(configurationData)
        {
            // Any other filter type is rejected here, so GenerateReportInfo can rely on the group
            // filter having been supplied.
            if (!(configurationData.ReportFilters is GroupPatchReportFilters payload))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.InvalidFilterType, new ArgumentException("Unable to cast the filter provided to the one required."));
            }

            // Groups visible to the creator of the report; a requested group outside this set is
            // dropped rather than reported.
            var dbGroups = this.GetGroupGuids(configurationData.CreatedBy);
            if (payload.Groups.Any())
            {
                // Intersect keeps only requested groups the creator can see, so a request naming
                // only unknown groups yields an empty set and an empty report.
                this.groups = new HashSet<string>(payload.Groups.Intersect(dbGroups));
            }
            else
            {
                // No groups requested means every group visible to the creator is included.
                this.groups = new HashSet<string>(dbGroups, StringComparer.Ordinal);
            }
        }

        /// <summary>
        /// Generates the report information.
        /// </summary>
        /// <returns>
        /// Returns a Dictionary containing the Group Display Name as the key
        /// and the list of devices that belong to said group as the value.
        /// </returns>
        public override Dictionary<string, List<PatchInfo>> GenerateReportInfo()
        {
            // Identify the devices where we need to check out updates and groups based on filters
            List<PatchInfo> patchInfos = null;

            List<SearchDateFilter> searchDateFilters = new List<SearchDateFilter>();
            searchDateFilters.Add(
                 new SearchDateFilter(
                         base.ConfigurationData.ReportFilters.SearchDateField,
                    base.ConfigurationData.ReportFilters.FromDate.Value,
                    base.ConfigurationData.ReportFilters.ToDate.Value));

            // The client is disposed as soon as the patch list has been copied out, before the
            // configuration service is contacted.
            using (WCFClient<IPatchReporting, SEPFormsInspector> client = new WCFClient<IPatchReporting, SEPFormsInspector>(Authentication.Forms))
            {
                patchInfos = new List<PatchInfo>(client.Client.GetPatchesStatusForReporting(
                     searchDateFilters,
                    base.ConfigurationData.TenantName,
                    base.ConfigurationData.ReportFilters.ReportOriginatorGuid,
                    base.ConfigurationData.ReportFilters.DeviceHostNames));
            }

            var devicesToGroups = new Dictionary<string, string>();

            var toReturn = new Dictionary<string, List<PatchInfo>>();

            using (var cs = new CsClient())
            {
                var csGroups = cs.GetGroups(this.ConfigurationData.TenantName);
                var csDevices = cs.GetDevices(this.ConfigurationData.TenantName);
                foreach (var group in csGroups.Groups)
                {
                    if (groups.Contains(group.Guid))
                    {
                        // Two groups sharing a display name collapse into one key, so their
                        // devices end up in a single list.
                        if (!toReturn.ContainsKey(group.DisplayName))
                        {
                            toReturn.Add(group.DisplayName, new List<PatchInfo>());
                        }
                        foreach (var device in csDevices.GetDevicesForGroup(group.Guid))
                        {
                            // A device that belongs to more than one selected group is mapped
                            // to the first of those groups only.
                            if (!devicesToGroups.ContainsKey(device.FriendlyName))
                            {
                                devicesToGroups.Add(device.FriendlyName, group.DisplayName);
                            }
                        }
                    }
                }

                foreach (var patchInfo in patchInfos)
                {
                    string group;
                    // Patches from hosts outside the selected groups are skipped, so the result
                    // holds only selected groups, possibly with empty lists.
                    if (devicesToGroups.TryGetValue(patchInfo.Hostname, out group) && toReturn.ContainsKey(group))
                    {
                        toReturn[group].Add(patchInfo);
                    }
                }
            }

            return toReturn;
        }
    }
}
