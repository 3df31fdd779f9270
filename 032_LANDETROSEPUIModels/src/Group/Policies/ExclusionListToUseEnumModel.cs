namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// Skipped item exclusion lists.
    /// </summary>
    public enum ExclusionListToUseEnumModel
    {
        /// <summary>
        /// Explicit values; GlobalList is 0.
        /// </summary>
        GlobalList = 0,
        CustomList = 1
    }
}
