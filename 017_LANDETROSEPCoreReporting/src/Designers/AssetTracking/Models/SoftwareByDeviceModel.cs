using System.Collections.Generic;


namespace LANDETRO.SEP.Core.Reporting.Designers.AssetTracking.Models
{
    /// <summary>
    /// Contains all the information required to generate the Software By Device Report
    /// </summary>
    public class SoftwareByDeviceModel : BaseReportModel
    {
        /// <summary>
        /// Create instance
        /// </summary>
        public SoftwareByDeviceModel()
        {
            // The table starts empty. DeviceNames is not initialised here and stays null until a
            // caller assigns it.
            SoftwareByDeviceTable = new List<SoftwareTableRowModel>();
        }
        /// <summary>
        /// Device name
        /// </summary>
        public string DeviceNamesSummary
        {
            get
            {
                // Joins with a bare comma, so ["PC1", "PC2"] gives "PC1,PC2" and an empty list
                // gives "". This throws ArgumentNullException if DeviceNames has not been
                // assigned.
                return string.Join(",", DeviceNames);
            }
        }

        /// <summary>
        /// List of the devices
        /// </summary>
        public List<string> DeviceNames { get; set; }

        /// <summary>
        /// List of the software installed on different systems 
        /// </summary>
        public List<SoftwareTableRowModel> SoftwareByDeviceTable { get; set; }
    }
}
