namespace LANDETRO.SEP.UI.Models.Dashboard.AntiVirus
{
    /// <summary>
    ///  Dashboard widget severity enum.
    /// </summary>
    public enum ThreatSeverityEnumModel
    {
        /// <summary>
        /// Numeric order is not severity order: High is 0 and Low is 2.
        /// </summary>
        High = 0,
        Critical = 1,
        Low = 2,
        Medium = 3,
        Unknown = 4
    }
}
