namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// Device connectivity port access level.
    /// </summary>
    public enum AccessLevelModel
    {
        /// <summary>
        /// Full is 0, so an unassigned field reads as Full.
        /// </summary>
        Full,
        Read,
        Write,
        Ignore
    }
}
