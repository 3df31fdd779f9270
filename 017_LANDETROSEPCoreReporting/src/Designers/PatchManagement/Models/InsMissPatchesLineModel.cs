/*
 * One date and value point, the item type of NetworkPatchStatusModel's installed and missing line
 * data.
 */
using System;

namespace LANDETRO.SEP.Core.Reporting.Designers.PatchManagement.Models
{
    public class InsMissPatchesLineModel
    {
        public DateTime Date { get; set; }
        public long Value { get; set; }
    }
}
