/*
 * Report model for the detailed group patch report: group names, a found-date range and
 * DetailPatchRowModel rows, with the row list created empty by the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.Reporting.Designers.PatchManagement.Models
{
    public class GroupPatchReportDetailedModel : BaseReportModel
    {
        public GroupPatchReportDetailedModel()
        {
            DetailPatchTable = new List<DetailPatchRowModel>();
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

        public List<DetailPatchRowModel> DetailPatchTable { get; set; }
    }
}
