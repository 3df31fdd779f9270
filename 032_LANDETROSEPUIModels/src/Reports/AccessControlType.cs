namespace LANDETRO.SEP.UI.Models.Reports
{
    /// <summary>
    /// Device access control type.
    /// </summary>
    public enum AccessControlType
    {
        /// <summary>
        /// Both is 0, so an unassigned field reads as Both.
        /// </summary>
        Both,
        Allow,
        Deny,
        DenyAll,
        AllowAll,
        AllowOnly
    }
}
