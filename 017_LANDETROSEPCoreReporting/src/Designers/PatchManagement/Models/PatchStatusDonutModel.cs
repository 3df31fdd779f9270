/*
 * A status label with its integer value, the item type of NetworkPatchStatusModel's
 * PatchStatusDonutData.
 */
namespace LANDETRO.SEP.Core.Reporting.Designers.PatchManagement.Models
{
    public class PatchStatusDonutModel 
    {
        public string Status { get; set; }
        public int StatusValue { get; set; }
    }
}
