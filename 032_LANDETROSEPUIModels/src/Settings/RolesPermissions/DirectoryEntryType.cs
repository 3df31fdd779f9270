/*
 * Two entry kinds: User is 0 and the default, Group is 1.
 */
namespace LANDETRO.SEP.UI.Models.Settings.RolesPermissions
{
    public enum DirectoryEntryType
    {
        User,
        Group
    }
}
