namespace LANDETRO.SEP.UI.Models.Dashboard.PatchManagement
{
    /// <summary>
    /// Dashboard widget patch update type enum.
    /// </summary>
    public enum PatchUpdateTypeModel
    {
        /// <summary>
        /// NotSet is 0, so an unassigned field reads as NotSet.
        /// </summary>
        NotSet = 0,
        SecurityUpdate = 1,
        NonSecurityUpdate = 2,
        ServicePack = 3,
        IsMajorVer=4,
        Critical = 5,
        FeaturePack = 6,
        Functional = 7
    }
}
