/*
 * Notification types numbered implicitly from Information = 0; Information, Warning and Critical
 * take 0 to 2, and All follows at 3.
 */
namespace LANDETRO.SEP.UI.Models.Notifications
{
    /// <summary>
    /// Notification severity.
    /// </summary>
    public enum NotificationTypeModel
    {
        Information,
        Warning,
        Critical,
        All,
        Device,
        Connection,
        Internal,
        ChangeManagement,
        AGENT_related,
        AllReportNotifications,
        AVNotification,
        PatchStatusNotification,
        OtherNotification
    }
}
