namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// Highest recurring day of month.
    /// </summary>
    public enum DayOfMonthEnumModel
    {
        /// <summary>
        /// Only the first or last day of the month can be chosen.
        /// </summary>
        First = 0,
        Last = 1
    }
}
