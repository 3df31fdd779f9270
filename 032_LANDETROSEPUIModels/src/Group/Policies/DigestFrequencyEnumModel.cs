namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// Quarantine digest email frequency.
    /// </summary>
    public enum DigestFrequencyEnumModel
    {
        /// <summary>
        /// Explicit values from Daily = 0.
        /// </summary>
        Daily = 0,
        Weekly = 1,
        Monthly = 2,
        Off = 3
    }
}
