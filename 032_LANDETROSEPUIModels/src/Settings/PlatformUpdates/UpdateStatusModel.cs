/*
 * Two statuses: New is 0 and the default, Installed is 1.
 */
namespace LANDETRO.SEP.UI.Models.Settings.PlatformUpdates
{
    public enum UpdateStatusModel
    {
        New,
        Installed
    }
}
