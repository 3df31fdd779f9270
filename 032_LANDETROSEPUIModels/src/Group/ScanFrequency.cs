namespace LANDETRO.SEP.UI.Models.Group
{
    /// <summary>
    /// Scan scheduling.
    /// </summary>
    public enum ScanFrequency
    {
        /// <summary>
        /// Once is 0, so an unassigned field reads as Once.
        /// </summary>
        Once = 0,
        Daily,
        Weekly,
        Monthly
    }
}
