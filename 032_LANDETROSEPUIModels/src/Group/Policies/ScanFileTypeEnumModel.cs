namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// Scannable file types.
    /// </summary>
    public enum ScanFileTypeEnumModel
    {
        /// <summary>
        /// All is 0, so an unassigned field reads as All.
        /// </summary>
        All = 0,
        Format = 1,
        Extension = 2
    }
}
