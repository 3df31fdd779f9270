using System.Collections.Generic;

namespace LANDETRO.SEP.Core.Reporting.Designers.AssetTracking.Models
{
    /// <summary>
    /// Contains all the information required to generate the Hardware By Group Report
    /// </summary>
    internal class HardwareByGroupModel : BaseReportModel
    {
        /// <summary>
        /// Create instance
        /// </summary>
        public HardwareByGroupModel()
        {
            // The table starts empty. GroupNames is not initialised here and stays null until a
            // caller assigns it.
            HardwareTable = new List<HardwareRowTableModel>();
        }

        /// <summary>
        /// Groups name
        /// </summary>
        public string GroupNamesSummary
        {
            get
            {
                // Joins with a bare comma, so ["A", "B"] gives "A,B" and an empty list gives "".
                // This throws ArgumentNullException if GroupNames has not been assigned.
                return string.Join(",", GroupNames);
            }
        }

        /// <summary>
        /// List of the groups
        /// </summary>
        public List<string> GroupNames { get; set; }

        /// <summary>
        /// List of the devices resulted in the filter applied
        /// </summary>
        public List<HardwareRowTableModel> HardwareTable { get; set; }
    }
}
