/*
 * Report counts for each My Reports section; ReportsSidebarViewModel creates one with all five
 * counts at zero.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Reports
{
    [ExcludeFromCodeCoverage]
    public class ReportsCountModel
    {
        public int FavouritesCount { get; set; }
        public int CustomCount { get; set; }
        public int ScheduledCount { get; set; }
        public int GeneratedCount { get; set; }
        public int SharedCount { get; set; }
    }
}
