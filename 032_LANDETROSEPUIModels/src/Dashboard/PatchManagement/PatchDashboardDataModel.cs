/*
 * Gathers everything the patch dashboard needs in one object: the service flag, table rows,
 * severity and status donuts, vendor list and the user's dashboard settings. Each collection and
 * sub-model is created up front, and ServiceEnabled starts false.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using LANDETRO.SEP.UI.Models.UserSettings;

namespace LANDETRO.SEP.UI.Models.Dashboard.PatchManagement
{
    [ExcludeFromCodeCoverage]
    public class PatchDashboardDataModel
    {
        public bool ServiceEnabled;
        public List<PatchUpdateTableRowModel> PatchUpdatesTable = new List<PatchUpdateTableRowModel>();
        public PatchSeverityDonutModel SeverityDonutModel = new PatchSeverityDonutModel();
        public PatchStatusesDonutModel StatusDonutModel = new PatchStatusesDonutModel();
        public List<string> VendorsList = new List<string>();
        public PatchDashboardUserSettingsModel UserSettingsModel = new PatchDashboardUserSettingsModel();
    }
}
