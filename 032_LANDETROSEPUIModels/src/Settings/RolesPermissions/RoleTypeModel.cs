namespace LANDETRO.SEP.UI.Models.Settings.RolesPermissions
{
    /// <summary>
    /// Operations is 0 and the default; Platform is 1.
    /// </summary>
    public enum RoleTypeModel
    {
        Operations,
        Platform
    }
}
