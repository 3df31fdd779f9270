/*
 * Counts patches by status, approved, failed, ignored, installed and missing, for the status
 * donut; every count starts at zero.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Dashboard.PatchManagement
{
    [ExcludeFromCodeCoverage]
    public class PatchStatusesDonutModel
    {
        public int TotalApproved;
        public int TotalFailed;
        public int TotalIgnored;
        public int TotalInstalled;
        public int TotalMissing;
    }
}
