/*
 * Passes a platform-update notification and its tenant name straight to
 * NotificationServiceHelper.CreateNotification, adding nothing else.
 */
using LANDETRO.SEP.Core.PEU.Utility;
using LANDETRO.SEP.Core.NotificationServices.Base;

namespace LANDETRO.SEP.Core.PEU
{
    public class PlatformUpdatesNotifier : IPlatformUpdatesNotifier
    {
        public void CreateNotification(NotificationData notification, string tenantName)
        {
            NotificationServiceHelper.CreateNotification(notification, tenantName);
        }
    }
}
