/*
 * Holds the blocked, quarantined and unprocessed series for the antivirus line chart; each list
 * starts empty rather than null.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Dashboard.AntiVirus
{
    [ExcludeFromCodeCoverage]
    public class AVDashboardLineChartModel : BaseReturnModel
    {
        public List<double[]> BlockedData = new List<double[]>();
        public List<double[]> QuarantinedData = new List<double[]>();
        public List<double[]> UnprocessedData = new List<double[]>();
    }
}
