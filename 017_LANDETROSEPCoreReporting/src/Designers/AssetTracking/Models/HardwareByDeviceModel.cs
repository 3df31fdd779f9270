using System.Collections.Generic;

namespace LANDETRO.SEP.Core.Reporting.Designers.AssetTracking.Models
{
    /// <summary>
    /// Contains all the information required to generate the Hardware By Device Report
    /// </summary>
    public class HardwareByDeviceModel : BaseReportModel
    {
        /// <summary>
        /// Create instance
        /// </summary>
        public HardwareByDeviceModel()
        {
            // The table starts empty. DeviceNames is not initialised here and stays null until a
            // caller assigns it.
            HardwareTable = new List<HardwareRowTableModel>();
        }

        /// <summary>
        /// Devices names
        /// </summary>
        public string DeviceNamesSummary
        {
            get
            {
                // Joins with a bare comma, so ["PC1", "PC2"] gives "PC1,PC2". This throws
                // ArgumentNullException if DeviceNames has not been assigned.
                return string.Join(",", DeviceNames);
            }
        }

        /// <summary>
        /// List of the devices
        /// </summary>
        public List<string> DeviceNames { get; set; }

        /// <summary>
        /// List of the devices resulted in the filter applied
        /// </summary>
        public List<HardwareRowTableModel> HardwareTable { get; set; }
    }
}
