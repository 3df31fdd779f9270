/*
 * Scan repetition, implicitly numbered from Daily = 0 to Never = 3.
 */
namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    public enum ScanOccurrenceEnumModel
    {
        Daily,
        Weekly,
        Monthly,
        Never
    }
}
