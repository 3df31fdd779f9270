namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// File restriction mode.
    /// </summary>
    public enum BitLockerFileRestrictionModeModel
    {
        /// <summary>
        /// Explicit values; the global filter is 0.
        /// </summary>
        GlobalFileFilter = 0,
        CustomFileFilter = 1
    }
}
