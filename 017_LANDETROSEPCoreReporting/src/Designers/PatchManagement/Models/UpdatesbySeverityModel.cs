/*
 * Report model for updates by severity: group names, a found-date range, detail patch rows and
 * severity donut data. The constructor creates both lists empty but leaves GroupNames null.
 */
using System.Collections.Generic;
using System.Linq;
using System;
namespace LANDETRO.SEP.Core.Reporting.Designers.PatchManagement.Models
{
    public class UpdatesbySeverityModel : BaseReportModel
    {
        public UpdatesbySeverityModel()
        {
            DetailPatchTable = new List<DetailPatchRowModel>();
            PatchSeverityDonutData = new List<PatchSeverityDonutModel>();
        }

        public string GroupNamesSummary
        {
            get
            {
                // Throws ArgumentNullException while GroupNames is null; otherwise joins with a
                // bare comma, e.g. ["A","B"] gives "A,B".
                return string.Join(",", GroupNames);
            }
        }

        public List<string> GroupNames { get; set; }
        public DateTime FoundDateFrom { get; set; }
        public DateTime FoundDateTo { get; set; }

        public List<DetailPatchRowModel> DetailPatchTable { get; set; }
        public List<PatchSeverityDonutModel> PatchSeverityDonutData { get; set; }
    }
}
