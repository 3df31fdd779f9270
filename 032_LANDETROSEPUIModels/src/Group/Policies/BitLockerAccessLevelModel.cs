namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// BitLocker file access level.
    /// </summary>
    public enum BitLockerAccessLevelModel
    {
        /// <summary>
        /// Explicit values; Full is 0.
        /// </summary>
        Full = 0,
        Read = 1,
        Write = 2,
        NoAccess = 3
    }
}
