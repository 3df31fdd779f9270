/*
 * Five occurrence values numbered 0 to 4. Once is 0 and the default.
 */
namespace LANDETRO.SEP.UI.Models.Reports
{
    public enum ReportOccurrenceModel
    {
        Once = 0,
        Daily,
        Weekly,
        MonthlyStarting,
        MonthlyEnding
    }
}
