/*
 * Sunday 0 through Saturday 6 is the same numbering as System.DayOfWeek, so integer casts between
 * them match.
 */
namespace LANDETRO.SEP.UI.Models.Settings.PlatformUpdates
{
    public enum DayOfWeekEnumModel
    {
        Sunday = 0,
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday
    }
}
