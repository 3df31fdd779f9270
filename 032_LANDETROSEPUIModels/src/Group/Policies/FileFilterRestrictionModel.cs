namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// File filter restriction.
    /// </summary>
    public enum FileFilterRestrictionModel
    {
        /// <summary>
        /// Implicit values: Allow is 0 and Block is 1.
        /// </summary>
        Allow,
        Block
    }
}
