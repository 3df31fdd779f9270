namespace LANDETRO.SEP.UI.Models.Settings.RolesPermissions
{
    /// <summary>
    /// OperationsRole is 0 and the default; PlatformRole is 1.
    /// </summary>
    public enum RoleTypeModel
    {
        OperationsRole,
        PlatformRole
    }
}
