/*
 * Decides whether a notification goes out as an email or as an event log entry. A single lazily
 * created instance is reached through Instance. ResolveNotificationType rejects a null
 * notification and then writes the chosen value into notification.Type. IsEmail makes the choice
 * from the notification's source, then its category, then its reason. Anything that matches no
 * email rule becomes EventLog.
 */
using System;
using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Store.Base;

namespace LANDETRO.SEP.Core.NotificationServices
{
    /// <summary>
    ///  The class finds of what type the notification is.
    /// </summary>
    public class NotificationTypeResolver
    {
        private static NotificationTypeResolver instance;
        private static object _lock = new object();

        /// <summary>
        /// Gets the instance of the singleton class, NotificationTypeResolver.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static NotificationTypeResolver Instance
        {
            get
            {
                // The first check skips the lock once the instance exists. The second check,
                // inside the lock, stops two threads that both saw null from each creating an
                // instance.
                if (instance == null)
                {
                    lock (_lock)
                    {
                        if (instance == null)
                        {
                            instance = new NotificationTypeResolver();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="NotificationTypeResolver"/> class from being created.
        /// </summary>
        private NotificationTypeResolver()
        {
        }

        /// <summary>
        /// Resolves the notification type with the source notification data.
        /// </summary>
        /// <param name="notification">The notification.</param>
        public void ResolveNotificationType(Notification notification)
        {
            if (notification == null)
            {
                throw new SEPNotificationServiceException(NotificationServiceErrorType.InvalidNotification,
                    new ArgumentNullException("notification"));
            }

            // EventLog is the fallback for every notification IsEmail rejects, including those
            // from sources it does not list.
            if (IsEmail(notification))
            {
                notification.Type = NotificationType.Email;
            }
            else
            {
                notification.Type = NotificationType.EventLog;
            }
        }
        
        /// <summary>
        /// Determines whether the notification should be sent as an email.
        /// </summary>
        /// <param name="notification">The notification.</param>
        /// <returns>
        ///   <c>true</c> if it should be an email; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsEmail(Notification notification)
        {
            // DataProcessing has just one email case. Any other DataProcessing notification, for
            // example an alert with reason OsPatch, matches none of the branches below and reaches
            // the final return false.
            if (notification.Source == NotificationSource.DataProcessing &&
                notification.Category == NotificationCategory.Alert &&
                notification.Reason == NotificationDetail.OsUpdate)
            {
                return true;
            }

            // Director notifications are sorted by category first, so the same reason can give
            // different results under different categories. A Director category other than Alert,
            // Event or Catalog falls out of this block to the final return false.
            if (notification.Source == NotificationSource.Director)
            {
                if (notification.Category == NotificationCategory.Alert)
                {
                    switch (notification.Reason)
                    {
                        case NotificationDetail.Disconnected:
                        case NotificationDetail.NotUpdatedForOneMonth:
                        case NotificationDetail.NotUpdatedForOneWeek:
                        case NotificationDetail.NotUpdatedForYear:
                            return true;
                        default:
                            return false;
                    }
                }

                // NotUpdatedForOneWeek appears here and in the Alert list, so it is an email under
                // either category. Disconnected, by contrast, is an email only as an Alert.
                if (notification.Category == NotificationCategory.Event)
                {
                    switch (notification.Reason)
                    {
                        // LicensingOverage is an email only when its category is Event. Under
                        // Alert it hits the default and returns false.
                        case NotificationDetail.LicensingOverage:
                        case NotificationDetail.NotUpdatedForOneWeek:
                            return true;
                    }

                    return false;
                }

                // The Catalog reasons are the report-related ones that NotificationOwnerResolver
                // also checks, plus EndpointProtectionPatchVersionUpdates.
                if (notification.Category == NotificationCategory.Catalog)
                {
                    switch (notification.Reason)
                    {
                        case NotificationDetail.TaskScheduledComplete:
                        case NotificationDetail.ScheduledReportAvailability:
                        case NotificationDetail.ReportShared:
                        case NotificationDetail.EndpointProtectionPatchVersionUpdates:
                            return true;
                        default:
                            return false;
                    }
                }
            }
            else if (notification.Source == NotificationSource.Agent)
            {
                // Agent and AntiVirus notifications are decided by reason alone; their
                // category is ignored.
                switch (notification.Reason)
                {
                    case NotificationDetail.AgentConnected:
                    case NotificationDetail.AgentDisconnected:
                    case NotificationDetail.AgentInstalled:
                        return true;
                    default:
                        return false;

                }
            }
            else if (notification.Source == NotificationSource.AntiVirus)
            {
                // Only the listed endpoint protection error and detection reasons become emails.
                // Any other AntiVirus reason is logged as an event.
                switch (notification.Reason)
                {
                    case NotificationDetail.EPDefinitionsErrors:
                    case NotificationDetail.EPEngineErrors:
                    case NotificationDetail.EPMalwareDetected:
                    case NotificationDetail.EPOutbreakDetected:
                    case NotificationDetail.EPProductErrors:
                    case NotificationDetail.EPQuarantineCleanError:
                    case NotificationDetail.EPScanIncomplete:
                    case NotificationDetail.EPServiceErrors:
                    case NotificationDetail.EPUpdateErrors:
                        return true;
                    default:
                        return false;
                }
            }

            // Reached by DataProcessing notifications that fail the first rule, by Director
            // notifications with an unlisted category, and by any source not handled above.
            return false;
        }
    }
}
