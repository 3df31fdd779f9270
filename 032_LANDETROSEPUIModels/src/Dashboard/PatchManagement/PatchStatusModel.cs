namespace LANDETRO.SEP.UI.Models.Dashboard.PatchManagement
{
    /// <summary>
    /// Dashboard widget patch status enum.
    /// </summary>
    public enum PatchStatusModel
    {
        /// <summary>
        /// NotSet is 0, the default for an unassigned field.
        /// </summary>
        NotSet = 0,
        Missing = 1,
        Installed = 2,
        Failed = 3,
        Ignored = 4,
        Approved = 5
    }
}
