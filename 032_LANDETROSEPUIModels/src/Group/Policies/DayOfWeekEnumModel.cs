/*
 * Days set explicitly from Sunday = 0 to Saturday = 6, the same numbering as System.DayOfWeek.
 */
namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// Highest daily recurring.
    /// </summary>
    public enum DayOfWeekEnumModel
    {
        Sunday = 0,
        Monday = 1,
        Tuesday = 2,
        Wednesday = 3,
        Thursday = 4,
        Friday = 5,
        Saturday = 6
    }
}
