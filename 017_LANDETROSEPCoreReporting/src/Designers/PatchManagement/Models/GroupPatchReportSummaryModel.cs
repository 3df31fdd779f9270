/*
 * Report model for the group patch summary: group names, a found-date range and
 * SummaryPatchRowModel rows, with the row list created empty by the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.Reporting.Designers.PatchManagement.Models
{
    public class GroupPatchReportSummaryModel : BaseReportModel
    {
        public GroupPatchReportSummaryModel()
        {
            SummaryPatchTable = new List<SummaryPatchRowModel>();
        }

        public string GroupNamesSummary
        {
            get
            {
                // GroupNames must be assigned first, since string.Join throws on a null list;
                // ["A","B"] gives "A,B".
                return string.Join(",", GroupNames);
            }
        }

        public List<string> GroupNames { get; set; }
        public DateTime FoundDateFrom { get; set; }
        public DateTime FoundDateTo { get; set; }
        public List<SummaryPatchRowModel> SummaryPatchTable { get; set; }
    }
}
