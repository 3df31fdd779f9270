/*
 * View model for the reports page sidebar: the labels for the default report categories and My
 * Reports sections, the category items, and the count for each section.
 */
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;

namespace LANDETRO.SEP.UI.Models.Reports.Page
{
    [ExcludeFromCodeCoverage]
    public class ReportsSidebarViewModel : LocalizableModel
    {
        /// <summary>
        /// Starts with an empty category list and all five counts at zero, so neither is null when
        /// the sidebar reads them.
        /// </summary>
        public ReportsSidebarViewModel()
        {
            ReportCategoryItems = new List<ReportsSidebarItemModel>();

            ReportsCount = new ReportsCountModel()
            {
                CustomCount = 0,
                FavouritesCount = 0,
                GeneratedCount = 0,
                ScheduledCount = 0,
                SharedCount = 0
            };
        }

        public string DefaultReports { get; set; }

        public List<ReportsSidebarItemModel> ReportCategoryItems { get; set; }

        public ReportsCountModel ReportsCount { get; set; }

        // My Reports headers

        public string MyReports { get; set; }

        /// <summary>
        /// One label for each My Reports section, matching the five counts in ReportsCount.
        /// </summary>
        public string MyReports_Favourites { get; set; }
        public string MyReports_Custom { get; set; }
        public string MyReports_Scheduled { get; set; }
        public string MyReports_Generated { get; set; }
        public string MyReports_Shared { get; set; }
    }
}
