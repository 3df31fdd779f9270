using System.Collections.Generic;

namespace LANDETRO.SEP.Core.Reporting.Designers.AssetTracking.Models
{
    /// <summary>
    /// Contains all the information required to generate the Software By Group Report
    /// </summary>
    public class SoftwareByGroupModel : BaseReportModel
    {
        /// <summary>
        /// Create instance
        /// </summary>
        public SoftwareByGroupModel()
        {
            // The table starts empty. GroupNames is not initialised here and stays null until a
            // caller assigns it.
            SoftwareGroupTableData = new List<SoftwareTableRowModel>();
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
        /// List of the software installed on different systems 
        /// </summary>
        public List<SoftwareTableRowModel> SoftwareGroupTableData { get; set; }
    }
}
