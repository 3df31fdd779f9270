/*
 * Builds report data for one validated report configuration by calling remote services: the
 * constructor rejects a missing configuration, missing filters, missing dates or a reversed date
 * range, and stores what passes. The protected helpers each open a short-lived client for the
 * configured tenant and dispose it before returning. GetPatchInfoForGenerateReport writes its
 * result into the shared Patches property as well as returning it, so every call replaces what an
 * earlier call stored. Derived classes implement GenerateReportInfo and draw on these helpers to
 * build a dictionary of lists of T.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Core.DirectoryManagement.Base;
using LANDETRO.SEP.Core.DirectoryManagement.Base.Data;
using LANDETRO.SEP.Store.API;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Store.Base.Utility;
using LANDETRO.SEP.WCF.Client;

namespace LANDETRO.SEP.Core.Reporting.Base
{
    /// <summary>
    /// Base for report generators; a derived class must pass a configuration that survives the
    /// constructor's checks, or no instance is created.
    /// </summary>
    public abstract class ReportGeneratorBase<T>
    {
        /// <summary>
        /// Asks for the patches of every status (the store's PatchStatus has no member for it).
        /// </summary>
        protected const PatchStatus AllStatuses = (PatchStatus)(-1);

        /// <summary>
        /// Validated only when set through the constructor; assigning it later skips those checks,
        /// which is why ResolveSearchFilter tests the dates again.
        /// </summary>
        public ReportConfigData ConfigurationData { get; set; }

        /// <summary>
        /// Gets or sets the patch information.
        /// </summary>
        /// <value>
        /// The patch information.
        /// </value>
        protected List<Store.Base.PatchInfo> Patches { get; set; }
        /// <summary>
        /// Checks run in a fixed order, so the first problem found picks the error type: null
        /// configuration, then null filters, then a missing date, then a reversed range. Equal
        /// dates pass; FromDate 10 Jan with ToDate 5 Jan throws InvalidTimeSpan.
        /// </summary>
        protected ReportGeneratorBase(ReportConfigData configurationData)
        {
            if (configurationData == null)
            {
                throw new SEPReportingServiceException(
                    ReportingServiceErrorType.InvalidReportConfiguration,
                    new ArgumentException("The provided report configuration must not be null"));
            }

            if (configurationData.ReportFilters == null)
            {
                throw new SEPReportingServiceException(
                    ReportingServiceErrorType.NullFilter,
                    new ArgumentException("The provided filter must not be null."));
            }

            if (!configurationData.ReportFilters.FromDate.HasValue || !configurationData.ReportFilters.ToDate.HasValue)
            {
                throw new SEPReportingServiceException(
                    ReportingServiceErrorType.InvalidTimeSpan,
                    new ArgumentException("The provided dates must not be null."));
            }

            if (configurationData.ReportFilters.FromDate.Value > configurationData.ReportFilters.ToDate.Value)
            {
                throw new SEPReportingServiceException(
                    ReportingServiceErrorType.InvalidTimeSpan,
                    new ArgumentException("The starting date should not be greater than the ending date."));
            }

            this.ConfigurationData = configurationData;
        }

        /// <summary>
        /// Gathers group GUIDs from the configuration service, both those the user can reach
        /// directly and those reachable through each directory group the user belongs to. For
        /// example, direct access to A plus membership in G, which grants A and B, yields A, A, B,
        /// and Distinct reduces this to A, B.
        /// </summary>
        protected IEnumerable<string> GetGroupGuids(string userGuid)
        {
            var groupGuids = new List<string>();
            var userGroupGuids = new List<string>();

            using (var client = new SEPClient<IDirectoryManagement, SEPFormsInspector>(Authentication.ASFormsAuthentication))
            {
                // The directory lookup finishes and its client is disposed before the
                // configuration client opens; only the collected ObjectGuids are carried over.
                userGroupGuids = client.Client.GetAllGroupsForUser(userGuid, this.ConfigurationData.TenantName).Select(x => x.ObjectGuid).ToList();
            }

            using (var client = new CsClient(this.ConfigurationData.TenantName, true))
            {
                var csDirectGroups = client.GetAccessibleGroupsForUser(userGuid).Select(csGroup => csGroup.Guid);
                if (csDirectGroups.Count() > 0)
                {
                    groupGuids.AddRange(csDirectGroups);
                }

                foreach (string userGroupGuid in userGroupGuids)
                {
                    groupGuids.AddRange(client.GetAccessibleGroupsForUser(userGroupGuid).Select(csGroup => csGroup.Guid));
                }
            }

            return groupGuids.Distinct();
        }

        /// <summary>
        /// Returns the ParentGuid of the device that FindDeviceByName picks from the tenant's full
        /// device list.
        /// </summary>
        protected string GetGroupOfDevice(string deviceName)
        {
            string parrentGroup = string.Empty;
            using (var client = new CsClient(this.ConfigurationData.TenantName, true))
            {
                parrentGroup = client.GetDevices(this.ConfigurationData.TenantName).FindDeviceByName(deviceName).ParentGuid;
            }
            return parrentGroup;
        }

        /// <summary>
        /// Returns friendly names, not GUIDs, of the devices the tenant's device list assigns to
        /// the given group.
        /// </summary>
        protected List<string> GetDevicesInGroup(string groupGuid)
        {
            List<string> deviceNames = new List<string>();

            using (var client = new CsClient(this.ConfigurationData.TenantName, true))
            {
                deviceNames = client.GetDevices(this.ConfigurationData.TenantName).GetDevicesForGroup(groupGuid).Select(a => a.FriendlyName).ToList();
            }

            return deviceNames;
        }

        /// <summary>
        /// Lists every group GUID for the tenant except the unclassified group.
        /// </summary>
        protected List<string> GetAllGroups()
        {
            List<string> computerGroups = new List<string>();
            using (var client = new CsClient(this.ConfigurationData.TenantName, true))
            {
                computerGroups = client.GetGroups(this.ConfigurationData.TenantName).Groups.Where(g => g.Guid != ConfigurationService.Base.Group.UNCLASSIFIED_GRP_GUID).Select(group => group.Guid).ToList();
            }
            return computerGroups;
        }

        /// <summary>
        /// For all statuses, FoundDate is always used, whatever SearchDateField the filters specify. This
        /// gives one date field across every status in the combined query.
        /// </summary>
        protected SearchDateFilter ResolveSearchFilter(PatchStatus status)
        {
            // Throws InvalidOperationException rather than SEPReportingServiceException when the
            // dates have gone missing since construction.
            if (!ConfigurationData.ReportFilters.FromDate.HasValue || !ConfigurationData.ReportFilters.ToDate.HasValue)
            {
                throw new InvalidOperationException("Report Filter Dates");
            }
            if (status == AllStatuses)
            {
                return new SearchDateFilter(SearchDateField.FoundDate, this.ConfigurationData.ReportFilters.FromDate.Value, ConfigurationData.ReportFilters.ToDate.Value);
            }
            else
            {
                return new SearchDateFilter(ConfigurationData.ReportFilters.SearchDateField, this.ConfigurationData.ReportFilters.FromDate.Value, ConfigurationData.ReportFilters.ToDate.Value);
            }
        }

        /// <summary>
        /// With AllStatuses it sends one request for each PatchStatus value except Ignored and
        /// joins the results, skipping null replies. For example, an enum holding Missing,
        /// Installed and Ignored produces two requests. Any other status sends a single request
        /// filtered on the configured date field.
        /// </summary>
        protected List<Store.Base.PatchInfo> GetPatchInfoForGenerateReport(PatchStatus patchStatus)
        {
            Patches = new List<Store.Base.PatchInfo>();

            var filters = new List<SearchDateFilter>();
            using (var client = new WCFClient<IPatchReporting, SEPFormsInspector>(Authentication.ASFormsAuthentication))
            {
                if (patchStatus == AllStatuses)
                {
                    foreach (PatchStatus status in Enum.GetValues(typeof(PatchStatus)).Cast<PatchStatus>())
                    {
                        // Ignored patches are never part of an all-statuses report.
                        if (status != PatchStatus.Ignored)
                        {
                            // Passing AllStatuses instead of the loop's status makes every
                            // per-status request filter on FoundDate.
                            filters.Add(ResolveSearchFilter(AllStatuses));
                            var list = client.Client.GetPatchesByStatusForReporting(filters, status, this.ConfigurationData.TenantName, this.ConfigurationData.ReportFilters.ReportOriginatorGuid, this.ConfigurationData.ReportFilters.DeviceHostNames);
                            if (list != null)
                            {
                                Patches.AddRange(list);
                            }

                            // Clearing keeps each request to exactly one filter; without it the
                            // second request would carry two filters, the third three, and so on.
                            filters.Clear();
                        }
                    }
                }
                else
                {
                    filters.Add(ResolveSearchFilter(patchStatus));
                    // Assigns the service reply directly, replacing the empty list created above
                    // instead of adding to it.
                    Patches = client.Client.GetPatchesByStatusForReporting(filters, patchStatus, this.ConfigurationData.TenantName, this.ConfigurationData.ReportFilters.ReportOriginatorGuid, this.ConfigurationData.ReportFilters.DeviceHostNames);
                }

            }

            return Patches;
        }

        /// <summary>
        /// Each derived report decides how its rows are grouped under the dictionary's string keys.
        /// </summary>
        public abstract Dictionary<string, List<T>> GenerateReportInfo();
    }
}
