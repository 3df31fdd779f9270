/*
 * Contract for creating a notification for a given tenant from notification data.
 */
using LANDETRO.SEP.Core.Licensing.Base;
using LANDETRO.SEP.Core.NotificationServices.Base;

namespace LANDETRO.SEP.Core.PEU
{
    public interface IPlatformUpdatesNotifier
    {
        void CreateNotification(NotificationData notification, string tenantName);
    }
}
