/*
 * Top-level view model for the reports page, combining its own labels with the sidebar, filter bar
 * and tile label models. The constructor creates all three, so none is null.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Reports.Page
{
    [ExcludeFromCodeCoverage]
    public class ReportsViewModel : LocalizableModel
    {
        public ReportsViewModel()
        {
            Sidebar = new ReportsSidebarViewModel();
            Filtering = new ReportsFilteringViewModel();
            Tile = new ReportsTileViewModel();
        }

        /// <summary>
        /// Built anew on each read from the current ReportsTitle and All values, so later changes
        /// to those labels show up; level one uses a fixed icon class and the single further level
        /// reads All.
        /// </summary>
        public BreadcrumbsModel Breadcrumbs
        {
            get
            {
                return new BreadcrumbsModel()
                {
                    Level1Class = "icon icon-pictos-172",
                    Level1Text = ReportsTitle,
                    LevelsText = new string[] { All }
                };
            }
        }

        public string ReportsTitle { get; set; }
        public string All { get; set; }
        public string Search { get; set; }

        public ReportsSidebarViewModel Sidebar { get; set; }

        public ReportsFilteringViewModel Filtering { get; set; }

        public ReportsTileViewModel Tile { get; set; }

        public string Categories { get; set; }
        public string Personal { get; set; }
        public string GroupBy { get; set; }
        public string ActiveFilters { get; set; }
        public string ClearFilters { get; set; }
        public string MoreActions { get; set; }
        public string Generate { get; set; }
        public string Schedule { get; set; }
        public string Duplicate { get; set; }

        public string LoadingReports { get; set; }
        public string Customize { get; set; }
        public string NoReportsInCategory { get; set; }
    }
}
