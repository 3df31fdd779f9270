/*
 * Offers notifications over WCF. Reads are answered directly, and a test e-mail takes all its SMTP
 * settings as arguments. Creating, deleting or marking a notification queues a job and returns its
 * SEPJobTicket. Any operation may fail with a SEPPEUException fault.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.NotificationServices.Base;

namespace LANDETRO.SEP.Core.PEU.API
{
    /// <summary>
    /// Service contract of the PEU notification service: reads notifications and queues their changes.
    /// </summary>
    [ServiceContract]
    public interface INotification
    {
        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        IEnumerable<NotificationEvent> GetNotifications(int page, int notificationsPerPage, NotificationSortStrategy sortStrategy, NotificationFilter filter, string owner, string tenantName);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        TestEmailResult SubmitTestEmail(string originator, string recipient, string smtpHost, int smtpPort, bool useSsl, string smtpUserName, string smtpPassword, bool useAuthentication);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPJobTicket CreateNotification(NotificationData notification, string tenantName);

        /// <summary>
        /// Works like CreateNotification but also passes the reportGuid of the report that the
        /// notification belongs to.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPJobTicket CreateNotificationForReporting(NotificationData notification, string reportGuid, string tenantName);

        /// <summary>
        /// MarkAsDeleted and SetReadStatus only queue the change. The notification is altered when
        /// the job behind the returned ticket runs.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPJobTicket MarkAsDeleted(string notificationId, string owner, string tenantName);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPJobTicket SetReadStatus(string notificationId, bool isRead, string owner, string tenantName);

    }
}
