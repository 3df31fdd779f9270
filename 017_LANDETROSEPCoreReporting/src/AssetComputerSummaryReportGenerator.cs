/*
 * Builds the computer summary report by asking the agent system info service for records matching
 * the configured date range, tenant, host names and creator. It then files each record under the
 * display name of a device group that contains its host. Group membership comes from the tenant's
 * groups and devices fetched through CsClient, and records whose host belongs to no group are
 * discarded.
 */
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Store.API;
using LANDETRO.SEP.Store.Base.Data;
using LANDETRO.SEP.Store.Base.Utility;
using LANDETRO.SEP.WCF.Client;
using System.Collections.Generic;

namespace LANDETRO.SEP.Core.Reporting
{
    /// <summary>
    /// Generates data for the Asset Computer Summary Report.
    /// </summary>
    public class AssetComputerSummaryReportGenerator : ReportGeneratorBase<AgentSystemInfo>
    {
        public AssetComputerSummaryReportGenerator(ReportConfigData configurationData)
            : base(configurationData) { }

        /// <summary>
        /// Pulls data using the Agent API and group the data by categories.
        /// </summary>
        /// <returns>Data for the Asset Computer Summary Report, grouped by device group name.</returns>
        public override Dictionary<string, List<AgentSystemInfo>> GenerateReportInfo()
        {
            IEnumerable<AgentSystemInfo> systemInfo = new List<AgentSystemInfo>();
            var dateFilters = new List<SearchDateFilter>();

            // Exactly one date filter is sent, built from the configured search field and range.
            // FromDate and ToDate are read through .Value, so both must hold values before this
            // runs.
            dateFilters.Add(new SearchDateFilter(ConfigurationData.ReportFilters.SearchDateField,
                        ConfigurationData.ReportFilters.FromDate.Value,
                        ConfigurationData.ReportFilters.ToDate.Value));

            // The WCF client uses impersonation and is disposed as soon as the single call
            // returns.
            using (var client = new WCFClient<IAgentSystemInfo, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.Impersonate))
            {
                systemInfo = client.Client.GetAgentSystemInfoForReporting(dateFilters,
                                                                          ConfigurationData.TenantName,
                                                                          ConfigurationData.ReportFilters.DeviceHostNames,
                                                                          ConfigurationData.CreatedBy);
            }

            // A null reply gives an empty report instead of failing in the loop below.
            if (systemInfo == null)
                return new Dictionary<string, List<AgentSystemInfo>>();

            Dictionary<string, string> devicesGroups = new Dictionary<string, string>();
            Dictionary<string, List<AgentSystemInfo>> results = new Dictionary<string, List<AgentSystemInfo>>();

            using (CsClient csServiceClient = new CsClient())
            {
                CSGroups groups = csServiceClient.GetGroups(ConfigurationData.TenantName);
                CSDevices devices = csServiceClient.GetDevices(ConfigurationData.TenantName);

                // Every group is used here, not only selected ones. The indexer overwrites earlier
                // entries, so a device listed in groups A then B is mapped to B.
                foreach (var group in groups.Groups)
                {
                    foreach (var device in devices.GetDevicesForGroup(group.Guid))
                        devicesGroups[device.FriendlyName] = group.DisplayName;
                }

                foreach (var agentSystemInfo in systemInfo)
                {
                    // Hosts that are not a device in any group are skipped.
                    string category;
                    if (!devicesGroups.TryGetValue(agentSystemInfo.HostName, out category))
                        continue;
                    // A group is created only when a host lands in it, so a group with no matching
                    // records is absent from the result.
                    if (!results.ContainsKey(category))
                        results.Add(category, new List<AgentSystemInfo>());

                    results[category].Add(agentSystemInfo);
                }
            }

            return results;
        }
    }
}
