/*
 * Report model holding group-based rows, the chosen group names and an AccessControlType.
 * GroupNamesSummary joins the names with a comma and a space.
 */
using System.Collections.Generic;
using System.Linq;
using LANDETRO.SEP.Core.Reporting.Base;

namespace LANDETRO.SEP.Core.Reporting.Designers.EndPointControl.Models
{
    public class AllHardwareDevicesByGroupModel : BaseReportModel
    {

        #region :: Props ::

        public string GroupNamesSummary
        {
            get
            {
                return string.Join(", ", this.GroupNames);
            }
        }
        /// <summary>
        /// Starts empty, so an unset list gives an empty summary.
        /// </summary>
        public List<string> GroupNames { get; set; } = new List<string>();

        public List<AllHardwareDevicesByGroupTableData> RowData { get; set; }
            = new List<AllHardwareDevicesByGroupTableData>();

        public AccessControlType AccessControlType { get; set; }

        #endregion
    }
}
