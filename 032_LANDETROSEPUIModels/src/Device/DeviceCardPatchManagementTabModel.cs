/*
 * Carries one device's patch state for its card: policy flags, the last completion time, pending
 * patch names, vendors, table rows and user settings. Two text properties are derived from these
 * on each read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using LANDETRO.SEP.UI.Models.Dashboard.PatchManagement;
using LANDETRO.SEP.UI.Models.UserSettings;

namespace LANDETRO.SEP.UI.Models.Device
{
    [ExcludeFromCodeCoverage]
    public class DeviceCardPatchManagementTabModel : BaseReturnModel
    {
        public bool GroupPolicyEnabled;
        public DateTime? LastPatchCompletedOn;
        public string PendingPatchesForInstallStr
        {
            get { 
                // The text GetString returns for this key is used as a composite format, and {0}
                // receives the pending count; for example, three names fill {0} with 3.
                return string.Format(GetString("DeviceCardPatchManagementTabModel_TotalPatches"), 
                    this.PendingPatchesForInstall.Count);
            }
        }

        public string LastPatchCompletedOnStr
        {
            get { return GetTimeSpanAgo(LastPatchCompletedOn); }
        }

        public List<string> PendingPatchesForInstall = new List<string>();
        /// <summary>
        /// PolicyEnabled starts true, while GroupPolicyEnabled starts false by default.
        /// </summary>
        public bool PolicyEnabled = true;
        public PatchDashboardUserSettingsModel UserSettingsModel = new PatchDashboardUserSettingsModel();
        public List<string> VendorsList = new List<string>();

        public List<PatchUpdateTableRowModel> PatchUpdatesTable = new List<PatchUpdateTableRowModel>();
    }
}
