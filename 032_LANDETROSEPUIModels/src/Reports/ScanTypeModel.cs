/*
 * Two scan types: QuickScan is 0 and the default, FullScan is 1.
 */
namespace LANDETRO.SEP.UI.Models.Reports
{
    public enum ScanTypeModel
    {
        QuickScan = 0,
        FullScan
    }
}
