namespace LANDETRO.SEP.UI.Models.Group
{
    /// <summary>
    /// Scheduled scan priority.
    /// </summary>
    public enum Priority
    {
        /// <summary>
        /// Implicit numbering rises with priority, from Low = 0.
        /// </summary>
        Low,
        Normal,
        High
    }
}
