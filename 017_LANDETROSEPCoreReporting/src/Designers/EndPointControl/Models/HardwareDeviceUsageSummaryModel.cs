/*
 * Usage summary model holding the chosen group names, a count per access-type key, and separate
 * lists of denied and allowed accesses. Each list entry pairs a user and a category with a count.
 */
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.Reporting.Designers.EndPointControl.Models
{
    public class HardwareDeviceUsageSummaryModel : BaseReportModel
    {

        #region :: Props ::

        public string GroupNamesSummary
        {
            get
            {
                return string.Join(", ", this.GroupNames);
            }
        }
        public List<string> GroupNames { get; set; } = new List<string>();

        /// <summary>
        /// Starts empty, and its keys are strings, not enum values.
        /// </summary>
        public Dictionary<string, int> AccessTypesCount { get; set; } = new Dictionary<string, int>();

        public List<HardwareDvcUsageSummaryAccessModel> DeniedAccesses { get; set; }
            = new List<HardwareDvcUsageSummaryAccessModel>();

        public List<HardwareDvcUsageSummaryAccessModel> AllowedAccesses { get; set; }
            = new List<HardwareDvcUsageSummaryAccessModel>();

        #endregion

    }
}
