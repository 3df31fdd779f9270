using System.Collections.Generic;

namespace LANDETRO.SEP.Core.Reporting.Designers.AssetTracking.Models
{
    /// <summary>
    /// Contains all the information required to generate the Hardware By Category Report
    /// </summary>
    public class HardwareByCategoryModel : BaseReportModel
    {
        /// <summary>
        /// Create instance
        /// </summary>
        public HardwareByCategoryModel()
        {
            // The table starts empty so rows can be added at once. GroupNames is not initialised
            // here and stays null until assigned.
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
                // Reading this while GroupNames is null makes string.Join throw
                // ArgumentNullException.
                return string.Join(",", GroupNames);
            }
        }

        /// <summary>
        /// List of the groups
        /// </summary>
        public List<string> GroupNames { get; set; }

        /// <summary>
        /// Name of the category
        /// </summary>
        public string HardwareCategory { get; set; }

        /// <summary>
        /// List of computers resulted in the filter applied
        /// </summary>
        public List<HardwareRowTableModel> HardwareTable { get; set; }
    }
}
