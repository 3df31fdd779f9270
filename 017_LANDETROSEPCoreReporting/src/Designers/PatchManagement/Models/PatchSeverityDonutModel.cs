/*
 * A severity label with its integer value, the item type of PatchSeverityDonutData in the
 * Updates-by-device and Updates-by-severity models.
 */
namespace LANDETRO.SEP.Core.Reporting.Designers.PatchManagement.Models
{
    public class PatchSeverityDonutModel
    {
        public string Severity { get; set; }
        public int SeverityValue { get; set; }
    }
}
