/*
 * Two report formats: PDF is 0 and the default, XLS is 1.
 */
namespace LANDETRO.SEP.UI.Models.Reports
{
    public enum ReportFormatModel
    {
        PDF = 0,
        XLS
    }
}
