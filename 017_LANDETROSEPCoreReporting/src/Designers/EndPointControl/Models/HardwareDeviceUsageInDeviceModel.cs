using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.Reporting.Designers.EndPointControl.Models
{
    /// <summary>
    /// Header and rows for the device-usage-in-device report.
    /// </summary>
    public class HardwareDeviceUsageInDeviceModel : BaseReportModel
    {

        #region :: Props ::

        /// <summary>
        /// Joins with ", ". An empty list gives an empty string.
        /// </summary>
        public string DeviceNamesSummary
        {
            get
            {
                return string.Join(", ", this.DeviceNames);
            }
        }
        /// <summary>
        /// The list starts empty, so the summary never sees null unless a caller assigns null.
        /// </summary>
        public List<string> DeviceNames { get; set; } = new List<string>();

        public string HardwareDeviceCategory { get; set; }

        public List<HardwareDeviceUsageInDeviceRowModel> Rows { get; set; }
            = new List<HardwareDeviceUsageInDeviceRowModel>();

        #endregion
    }
}
