/*
 * Implements IControllerCallback by forwarding each incoming notification to a delegate supplied
 * by the caller: antivirus event lists, a single antivirus status change, or endpoint-security
 * event lists. The three delegates are public fields set in the constructor and can be replaced
 * later. Any delegate left null makes its notification a silent no-op.
 */
using System.Collections.Generic;

namespace LANDETRO.SEP.Core.ControllerManager.Base
{
    public class ControllerCallback : IControllerCallback
    {
        public delegate void OnAntivirusNotificationEvent(List<AntivirusEvent> changes);

        public delegate void OnAntivirusStatusChangeEvent(AntivirusStatus status);

        public delegate void OnEndPointSecurityNotificationEvent(List<EndPointSecurityEvent> events);

        public OnAntivirusNotificationEvent AntivirusNotificationEvent;
        public OnAntivirusStatusChangeEvent AntivirusStatusChangeEvent;
        public OnEndPointSecurityNotificationEvent EndPointSecurityNotificationEvent;

        /// <summary>
        /// Only the antivirus handler is positional. The other two default to null, so a caller
        /// that only wants antivirus events can omit them.
        /// </summary>
        public ControllerCallback(OnAntivirusNotificationEvent antivirusNotificationEvent,
            OnAntivirusStatusChangeEvent antivirusStatusChangeEvent = null,
            OnEndPointSecurityNotificationEvent endPointEcurityNotificationEvent = null)
        {
            AntivirusNotificationEvent = antivirusNotificationEvent;
            AntivirusStatusChangeEvent = antivirusStatusChangeEvent;
            EndPointSecurityNotificationEvent = endPointEcurityNotificationEvent;
        }


        public void OnAntivirusNotification(List<AntivirusEvent> changes)
        {
            // The null-conditional call means a notification with no handler is dropped without
            // error. The list is passed through as received, so the handler sees the same
            // instance.
            AntivirusNotificationEvent?.Invoke(changes);
        }

        public void OnAntivirusStatusChange(AntivirusStatus status)
        {
            AntivirusStatusChangeEvent?.Invoke(status);
        }

        public void OnEndPointSecurityNotification(List<EndPointSecurityEvent> events)
        {
            EndPointSecurityNotificationEvent?.Invoke(events);
        }

    }
}
