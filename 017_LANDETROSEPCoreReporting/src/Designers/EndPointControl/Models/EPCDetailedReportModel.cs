/*
 * Detailed-report model holding the chosen device names and the EPCDetailedReportTableData rows.
 * DeviceNamesSummary joins the names with a comma and a space, and both lists start empty.
 */
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.Reporting.Designers.EndPointControl.Models
{
    public class EPCDetailedReportModel : BaseReportModel
    {

        #region :: Props ::

        public string DeviceNamesSummary
        {
            get
            {
                return string.Join(", ", this.DeviceNames);
            }
        }
        public List<string> DeviceNames { get; set; } = new List<string>();

        public List<EPCDetailedReportTableData> RowData { get; set; } = new List<EPCDetailedReportTableData>();
        #endregion
    }
}
