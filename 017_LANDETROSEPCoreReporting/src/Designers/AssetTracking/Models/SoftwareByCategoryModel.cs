using System.Collections.Generic;

namespace LANDETRO.SEP.Core.Reporting.Designers.AssetTracking.Models
{
    /// <summary>
    /// Contains all the information required to generate the Software By Category Report
    /// </summary>
    public class SoftwareByCategoryModel : BaseReportModel
    {
        /// <summary>
        /// Create instance
        /// </summary>
        public SoftwareByCategoryModel()
        {
            // The table starts empty so rows can be added without a null check. GroupNames is not
            // initialised here and stays null until assigned.
            SoftwareCategoryTableData = new List<SoftwareTableRowModel>();
        }

        /// <summary>
        /// Groups name
        /// </summary>
        public string GroupNamesSummary
        {
            get
            {
                // Joins with a bare comma and no space, so ["A", "B"] gives "A,B" and an empty
                // list gives "". This throws ArgumentNullException while GroupNames is null.
                return string.Join(",", GroupNames);
            }
        }

        /// <summary>
        /// List of the groups
        /// </summary>
        public List<string> GroupNames { get; set; }

        /// <summary>
        /// Software category
        /// </summary>
        public string SoftwareCategory { get; set; }

        /// <summary>
        /// List of devices resulted in the filter applied
        /// </summary>
        public List<SoftwareTableRowModel> SoftwareCategoryTableData { get; set; }
    }
}
