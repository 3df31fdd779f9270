using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Store.Base;

namespace LANDETRO.SEP.Core.NotificationServices
{
    /// <summary>
    /// Find out what are the owners for this notification: the permission each notification asks of its owners.
    /// </summary>
    public partial class NotificationOwnerResolver
    {
        /// <summary>
        /// Determines whether the type of notification is view group (the state of the devices in a group).
        /// </summary>
        /// <param name="notification">The notification.</param>
        /// <returns>
        ///   <c>true</c> if view group; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsViewGroup(Notification notification)
        {
            switch (notification.Reason)
            {
                case NotificationDetail.Disconnected:
                case NotificationDetail.NotUpdatedForOneWeek:
                case NotificationDetail.NotUpdatedForOneMonth:
                case NotificationDetail.NotUpdatedForYear:
                case NotificationDetail.AgentConnected:
                case NotificationDetail.AgentDisconnected:
                case NotificationDetail.AgentInstalled:
                case NotificationDetail.MasterAgentInstallSuccess:
                case NotificationDetail.MasterAgentInstallFailure:
                case NotificationDetail.MasterAgentUninstalled:
                case NotificationDetail.SubAgentInstallSuccess:
                case NotificationDetail.SubAgentInstallFailure:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Determines whether the type of notification is view settings (licensing, subscription and platform state).
        /// </summary>
        /// <param name="notification">The notification.</param>
        /// <returns>
        ///   <c>true</c> if view settings; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsViewSettings(Notification notification)
        {
            switch (notification.Reason)
            {
                case NotificationDetail.LicensingOverage:
                case NotificationDetail.EndpointProtectionPatchVersionUpdates:
                case NotificationDetail.SmtpError:
                case NotificationDetail.DatabaseError:
                case NotificationDetail.UpdateAvailable:
                case NotificationDetail.EvaluationStarted:
                case NotificationDetail.EvaluationProcess:
                case NotificationDetail.EvaluationExpired:
                case NotificationDetail.SubscriptionNotice:
                case NotificationDetail.SubscriptionFinalWarning:
                case NotificationDetail.SubscriptionExpired:
                case NotificationDetail.ServiceEnableFailureLicExceeded:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Determines whether the type of notification is manage antivirus.
        /// </summary>
        /// <param name="notification">The notification.</param>
        /// <returns>
        ///   <c>true</c> if manage antivirus; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsManageAV(Notification notification)
        {
            return notification.Source == NotificationSource.AntiVirus;
        }

        /// <summary>
        /// Determines whether the type of notification is manage endpoint control.
        /// </summary>
        /// <param name="notification">The notification.</param>
        /// <returns>
        ///   <c>true</c> if manage endpoint control; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsManageEC(Notification notification)
        {
            return notification.Source == NotificationSource.EndPointControl;
        }
    }
}
