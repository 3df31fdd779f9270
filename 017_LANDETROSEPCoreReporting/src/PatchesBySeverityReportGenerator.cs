namespace LANDETRO.SEP.Core.Reporting
{
    using LANDETRO.SEP.Core.Reporting.Base;
    using LANDETRO.SEP.Core.ConfigurationService.Client;
    using LANDETRO.SEP.Store.Base;
    using System;
    using System.Collections.Generic;
    using LANDETRO.SEP.Store.Base.Utility;
    using System.Linq;
    using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
    using LANDETRO.SEP.Store.API;
    using LANDETRO.Common.WCF.Base;
    using LANDETRO.SEP.WCF.Client;

    /// <summary>
    /// Class that generates the data required for the Updates by Severity Report
    /// </summary>
    public class PatchesBySeverityReportGenerator : ReportGeneratorBase<PatchInfo>
    {
        private HashSet<string> groupGuids;
        private PatchStatus patchStatus;

        /// <summary>
        /// Constructor of the report
        /// </summary>
        /// <param name="configurationData">
        /// Object storing all the relevant data for generating the report.
        /// </param>
        public PatchesBySeverityReportGenerator(ReportConfigData configurationData)
            : base(configurationData)
        {
            if (!(configurationData.ReportFilters is UpdatesBySeverityFilter payload))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.InvalidFilterType, new ArgumentException("Unable to cast the filter provided to the one required."));
            }
            this.patchStatus = payload.PatchStatus;
            // A null group list is treated the same as an empty one, which selects the ungrouped
            // severity layout below.
            this.groupGuids = payload.Groups != null ? new HashSet<string>(payload.Groups, StringComparer.Ordinal) : new HashSet<string>(StringComparer.Ordinal);
        }

        /// <summary>
        /// Generates the report information.
        /// </summary>
        /// <returns>
        /// Returns a Dictionary containing the SeverityLevel as the key
        /// and the value being the list of patches per Severity Level (device).
        /// </returns>
        public override Dictionary<string, List<PatchInfo>> GenerateReportInfo()
        {
            // Identify the devices where we need to check out updates based on filters
            this.Patches = this.GetPatchInfoForGenerateReport(this.patchStatus);

            if (this.Patches == null)
            {
                return new Dictionary<string, List<PatchInfo>>();
            }

            var mappingSeverityPatch = new Dictionary<string, List<PatchInfo>>();

            // With no groups chosen, patches are keyed by their Impact value, e.g. one list per
            // severity level.
            if (this.groupGuids.Count == 0)
            {
                foreach (var patch in this.Patches)
                {
                    var key = patch.Impact.ToString();
                    if (!mappingSeverityPatch.ContainsKey(key))
                    {
                        mappingSeverityPatch.Add(key, new List<PatchInfo>());
                    }
                    mappingSeverityPatch[key].Add(patch);
                }

                return mappingSeverityPatch;
            }

            var devicesToGroups = new Dictionary<string, string>();
            using (var cs = new CsClient())
            {
                var csGroups = cs.GetGroups(this.ConfigurationData.TenantName);
                var csDevices = cs.GetDevices(this.ConfigurationData.TenantName);
                foreach (var group in csGroups.Groups)
                {
                    if (groupGuids.Contains(group.Guid))
                    {
                        foreach (var device in csDevices.GetDevicesForGroup(group.Guid))
                        {
                            // A device in two selected groups keeps the first group, since its
                            // friendly name would repeat.
                            if (!devicesToGroups.ContainsKey(device.FriendlyName))
                            {
                                devicesToGroups.Add(device.FriendlyName, group.DisplayName);
                            }
                        }
                    }
                }

                // Selected groups that contain no devices give an empty report rather than falling
                // back to the severity layout.
                if (devicesToGroups.Count <= 0)
                {
                    return mappingSeverityPatch;
                }

                foreach (var patch in this.Patches)
                {
                    // Patches from hosts outside the selected groups are left out.
                    if (!devicesToGroups.ContainsKey(patch.Hostname))
                    {
                        continue;
                    }

                    // In this branch the key is the group display name, not a severity, despite
                    // the variable name.
                    var severity = devicesToGroups[patch.Hostname];

                    if (!mappingSeverityPatch.ContainsKey(severity))
                    {
                        mappingSeverityPatch.Add(severity, new List<PatchInfo>());
                    }
                    mappingSeverityPatch[severity].Add(patch);
                }
            }

            return mappingSeverityPatch;
        }
    }
}
