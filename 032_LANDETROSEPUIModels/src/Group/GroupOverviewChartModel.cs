/*
 * Pairs a group name with the chart segments shown for it; the empty constructor does nothing, so
 * Segments starts null.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Group
{
    [ExcludeFromCodeCoverage]
    public class GroupOverviewChartModel
    {
        public GroupOverviewChartModel()
        {
        }

        public string GroupName { get; set; }
        
        public GroupOverviewChartSegment[] Segments { get; set; }
    }
}
