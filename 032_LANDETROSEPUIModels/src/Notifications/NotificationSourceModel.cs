/*
 * Notification sources with explicit values; All is 0, ahead of the sources Platform = 1 through
 * Task = 8.
 */
namespace LANDETRO.SEP.UI.Models.Notifications
{
    /// <summary>
    /// Notification source.
    /// </summary>
    public enum NotificationSourceModel
    {
        All = 0,
        Platform = 1,
        PatchManagement = 2,
        AntiVirus = 3,
        AssetTracking = 4,
        Endpoint = 5,
        Server = 6,
        System = 7,
        Task = 8
    }
}
