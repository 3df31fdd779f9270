namespace LANDETRO.SEP.UI.Models.Group
{
    /// <summary>
    /// Scan types.
    /// </summary>
    public enum ScanType
    {
        /// <summary>
        /// Implicit values: Quick is 0 and Custom is 2.
        /// </summary>
        Quick,
        Deep,
        Custom
    }
}
