/*
 * A label and integer value pair, the item type of NetworkPatchStatusModel's
 * MissingPatchesDonutData.
 */
namespace LANDETRO.SEP.Core.Reporting.Designers.PatchManagement.Models
{
    public class MissingPatchesDonutModel
    {
        public string MissingPatch { get; set; }
        public int MissingPatchValue { get; set; }
    }
}
