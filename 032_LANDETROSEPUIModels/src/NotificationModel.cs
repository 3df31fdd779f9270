/*
 * Pairs a notification type with its message text; neither value is localized.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models
{
    [ExcludeFromCodeCoverage]
    public class NotificationModel
    {
        public NotificationType Type { get; set; }
        public string Message { get; set; }
    }
}
