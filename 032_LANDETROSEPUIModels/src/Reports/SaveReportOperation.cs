/*
 * Two operations: Generate is 0 and the default, Save is 1.
 */
namespace LANDETRO.SEP.UI.Models.Reports
{
    public enum SaveReportOperation
    {
        Generate = 0,
        Save
    }
}
