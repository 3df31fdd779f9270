namespace LANDETRO.SEP.UI.Models
{
    /// <summary>
    /// Displays an informational notification to the user.
    /// </summary>
    public enum NotificationType
    {
        /// <summary>
        /// Notification to be an informational notification.
        /// </summary>
        Information,

        /// <summary>
        /// Notification to be an error notification
        /// </summary>
        Error
    }
}
