/*
 * Report model holding the device names chosen for a report and the
 * AllHardwareDevicesByDeviceTableData rows. DeviceNamesSummary joins the names with a comma and a
 * space, and gives an empty string when the list is empty.
 */
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.Reporting.Designers.EndPointControl.Models
{
    public class AllHardwareDevicesByDeviceModel : BaseReportModel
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
        
        public List<AllHardwareDevicesByDeviceTableData> AllHardwareDevicesByDeviceRowData { get; set; }
            = new List<AllHardwareDevicesByDeviceTableData>();

        #endregion

    }
}
