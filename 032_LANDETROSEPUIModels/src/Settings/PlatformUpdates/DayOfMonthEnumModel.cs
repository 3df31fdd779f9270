/*
 * Two values: First is 0 and the default, Last is 1.
 */
namespace LANDETRO.SEP.UI.Models.Settings.PlatformUpdates
{
    public enum DayOfMonthEnumModel
    {
        First = 0,
        Last
    }
}
