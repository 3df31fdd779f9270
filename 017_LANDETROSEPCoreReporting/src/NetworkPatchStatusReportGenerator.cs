namespace LANDETRO.SEP.Core.Reporting
{
    using LANDETRO.Common.WCF.Base;
    using LANDETRO.SEP.Core.Reporting.Base;
    using LANDETRO.SEP.WCF.Client;
    using System;
    using System.Collections.Generic;
    using LANDETRO.SEP.Store.Base.Utility;
    using LANDETRO.SEP.Store.API;
    using LANDETRO.SEP.Store.Base;
    using System.Globalization;
    using LANDETRO.SEP.Core.ConfigurationService.Client;

    /// <summary>
    /// Class that generates the data required for the Network Status Report.
    /// </summary>
    public class NetworkPatchStatusReportGenerator : ReportGeneratorBase<PatchInfo>
    {
        /// <summary>
        /// Negative so it can be passed directly to AddMonths, giving "now minus six months".
        /// </summary>
        private static readonly int ReportMaxMonths = -6;

        /// <summary>
        /// Constructor of the report
        /// </summary>
        /// <param name="configurationData">
        /// Object storing all the relevant data for generating the report.
        /// </param>
        public NetworkPatchStatusReportGenerator(ReportConfigData configurationData)
            : base(configurationData)
        {
            // Start dates earlier than six months before now are rejected.
            if (DateTime.UtcNow.AddMonths(ReportMaxMonths) > configurationData.ReportFilters.FromDate.Value)
            {
                throw new SEPReportingServiceException(
                     ReportingServiceErrorType.FilterDateOutOfRange,
                     new ArgumentException(
                         string.Format(
                             CultureInfo.InvariantCulture,
                             "Starting date cannot be more than {0} months ago.",
                             ReportMaxMonths)));
            }
        }

        /// <summary>
        /// Generates the report information.
        /// </summary>
        /// <returns>
        /// Returns a Dictionary containing the group id
        /// and the value being the list of patches per group.
        /// </returns>
        public override Dictionary<string, List<PatchInfo>> GenerateReportInfo()
        {
            // Identify the devices where we need to check out updates based on filters
            List<PatchInfo> patchInfos = null;

            List<SearchDateFilter> searchDateFilters = new List<SearchDateFilter>();
            searchDateFilters.Add(
                new SearchDateFilter(
                        base.ConfigurationData.ReportFilters.SearchDateField,
                   base.ConfigurationData.ReportFilters.FromDate.Value,
                   base.ConfigurationData.ReportFilters.ToDate.Value));

            using (WCFClient<IPatchReporting, SEPFormsInspector> client = new WCFClient<IPatchReporting, SEPFormsInspector>(Authentication.Forms))
            {
                // Wrapping the result in new List reads every item before the WCF client is
                // disposed.
                patchInfos = new List<PatchInfo>(client.Client.GetPatchesStatusForReporting(
                     searchDateFilters,
                    base.ConfigurationData.TenantName,
                    base.ConfigurationData.ReportFilters.ReportOriginatorGuid,
                    base.ConfigurationData.ReportFilters.DeviceHostNames));
            }

            if (patchInfos == null)
            {
                return new Dictionary<string, List<PatchInfo>>();
            }

            var devicesToGroups = new Dictionary<string, string>();

            var toReturn = new Dictionary<string, List<PatchInfo>>();

            using (var cs = new CsClient())
            {
                var csGroups = cs.GetGroups(this.ConfigurationData.TenantName);
                var csDevices = cs.GetDevices(this.ConfigurationData.TenantName);
                // Every group of the tenant is mapped, since this report covers the whole network.
                foreach (var group in csGroups.Groups)
                {
                    foreach (var device in csDevices.GetDevicesForGroup(group.Guid))
                    {
                        // A device that belongs to two groups is reported under the first group
                        // found, because the friendly name would already be a key.
                        if (!devicesToGroups.ContainsKey(device.FriendlyName))
                        {
                            devicesToGroups.Add(device.FriendlyName, group.DisplayName);
                        }
                    }
                }

                foreach (var patchInfo in patchInfos)
                {
                    // A patch whose host is in no group is skipped.
                    string group;
                    if (!devicesToGroups.TryGetValue(patchInfo.Hostname, out group))
                    {
                        continue;
                    }
                    if (!toReturn.ContainsKey(group))
                    {
                        toReturn.Add(group, new List<PatchInfo>());
                    }
                    toReturn[group].Add(patchInfo);
                }
            }

            return toReturn;
        }
    }
}
