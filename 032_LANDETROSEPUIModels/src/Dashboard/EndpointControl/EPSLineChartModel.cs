using System.Collections.Generic;

namespace LANDETRO.SEP.UI.Models.Dashboard.EndpointControl
{
    /// <summary>
    /// Model containing the Endpoint Control line chart dataTables
    /// </summary>
    public class EPSLineChartModel
    {
        /// <summary>
        /// Both series start empty, so the chart gets empty lists rather than null.
        /// </summary>
        public EPSLineChartModel()
        {
            AllowAccessData = new List<double[]>();
            BlockedAccessData = new List<double[]>();
        }

        /// <summary>
        /// Containing allow access alert data
        /// </summary>
        public List<double[]> AllowAccessData { get; set; }

        /// <summary>
        /// Containing blocked alert data
        /// </summary>
        public List<double[]> BlockedAccessData { get; set; }
    }
}
