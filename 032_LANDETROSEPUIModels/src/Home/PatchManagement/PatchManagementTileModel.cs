using LANDETRO.SEP.UI.Models.Dashboard.PatchManagement;

namespace LANDETRO.SEP.UI.Models.Home.PatchManagement
{
    /// <summary>
    /// The patch management tile of the home page: whether the service is enabled, the patch
    /// counts per status, and how many managed devices the service protects.
    /// </summary>
    public class PatchManagementTileModel
    {
        public bool Enabled { get; set; }
        public PatchStatusesDonutModel StatusDonut { get; set; }
        public int TotalManagedDevices { get; set; }
        public int TotalPatchManagementDevices { get; set; }
    }
}
