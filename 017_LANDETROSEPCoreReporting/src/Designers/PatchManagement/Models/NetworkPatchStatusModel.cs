/*
 * Report model for network patch status: group names, a found-date range, a summary table and four
 * chart series. The constructor creates every list except GroupNames empty, so rows and points can
 * be added without null checks. GroupNames must be assigned before GroupNamesSummary is read.
 */
using System.Collections.Generic;
using System.Linq;
using System;
namespace LANDETRO.SEP.Core.Reporting.Designers.PatchManagement.Models
{
    public class NetworkPatchStatusModel : BaseReportModel
    {
        public NetworkPatchStatusModel()
        {
            SummaryPatchTable = new List<SummaryPatchRowModel>();
            MissingPatchesDonutData = new List<MissingPatchesDonutModel>();
            PatchStatusDonutData = new List<PatchStatusDonutModel>();
            InstalledPatchesLineData = new List<InsMissPatchesLineModel>();
            MissingPatchesLineData = new List<InsMissPatchesLineModel>();
        }

        public string GroupNamesSummary
        {
            get
            {
                // Joins with a bare comma and no space, e.g. ["Sales","HR"] gives "Sales,HR"; a
                // null GroupNames makes string.Join throw.
                return string.Join(",", GroupNames);
            }
        }

        public List<string> GroupNames { get; set; }
        public DateTime FoundDateFrom { get; set; }
        public DateTime FoundDateTo { get; set; }

        public List<SummaryPatchRowModel> SummaryPatchTable { get; set; }
        public List<PatchStatusDonutModel> PatchStatusDonutData { get; set; }
        public List<MissingPatchesDonutModel> MissingPatchesDonutData { get; set; }
        /// <summary>
        /// The installed and missing series share InsMissPatchesLineModel, so both hold Date/Value
        /// points of the same shape.
        /// </summary>
        public List<InsMissPatchesLineModel> InstalledPatchesLineData { get; set; }
        public List<InsMissPatchesLineModel> MissingPatchesLineData { get; set; }
    }
}
