#region Using Directives

using System.Collections.Generic;
using System.ServiceModel;

#endregion

namespace LANDETRO.SEP.Core.NotificationServices.Base
{
    /// <summary>
    /// Every operation may return SEPNotificationServiceException as a typed fault, and tenantName
    /// scopes each call to one organization.
    /// </summary>
    [ServiceContract]
    public interface INotificationService
    {
        /// <summary>
        /// Fetches Notifications for a given organization.
        /// </summary>
        /// <param name="page">The index of page of notifications to fetch</param>
        /// <param name="notificationsPerPage">The number of notifications per page</param>
        /// <param name="sortStrategy">The sorting strategy to apply</param>
        /// <param name="filter">The filter object containing the specific values to search for</param>
        /// <param name="owner">The Owner of the Notification</param>
        /// <param name="tenantName">The organization</param>
        /// <returns>A list of matching notifications</returns>
        [OperationContract]
        [FaultContract(typeof(SEPNotificationServiceException))]
        IEnumerable<NotificationEvent> GetNotifications(
            int page,
            int notificationsPerPage,
            NotificationSortStrategy sortStrategy,
            NotificationFilter filter,
            string owner,
            string tenantName);

        /// <summary>
        /// Creates Notifications for a given organization.
        /// </summary>
        /// <param name="notificationData">The object containing the notification specifications</param>
        /// <param name="tenantName">The organization</param>
        [OperationContract]
        [FaultContract(typeof(SEPNotificationServiceException))]
        void CreateNotification(NotificationData notificationData, string tenantName);

        /// <summary>
        /// Creates Notifications for generated reports.
        /// </summary>
        /// <param name="notificationData">The object containing the notification specifications</param>
        /// <param name="reportGuid">The guid of the report to generate</param>
        /// <param name="tenantName">The organization</param>
        [OperationContract]
        [FaultContract(typeof(SEPNotificationServiceException))]
        void CreateNotificationForReportGeneration(NotificationData notificationData, string reportGuid, string tenantName);

        /// <summary>
        /// Creates Notifications for a given organization.
        /// </summary>
        /// <param name="notificationData">The object containing the notification specifications</param>
        /// <param name="policyRuleGuid">The guid of the policy rule that triggered the notification</param>
        /// <param name="tenantName">The organization</param>
        [OperationContract]
        [FaultContract(typeof(SEPNotificationServiceException))]
        void CreateEndPointControlNotification(NotificationData notificationData, string policyRuleGuid, string tenantName);

        /// <summary>
        /// Gets a notification from the given organization
        /// </summary>
        /// <param name="notificationId">The unique identifier of the notification</param>
        /// <param name="tenantName">The organization</param>
        [OperationContract]
        [FaultContract(typeof(SEPNotificationServiceException))]
        NotificationEvent GetNotification(string notificationId, string tenantName);

        /// <summary>
        /// Submits a test email to a recipient to test the current email settings of an organization 
        /// and returns the result describing whether it is successful post submission
        /// </summary>
        /// <param name="originator">This is an email address that will be the from address</param>
        /// <param name="recipient"> The email address of the recipient. This email will typically contain information about the test message.</param>
        /// <param name="smtpHost">The SMTP host.</param>
        /// <param name="smtpPort">The SMTP port</param>
        /// <param name="useSsl">True to use ssl for SMTP comms</param>
        /// <param name="useAuthentication">True to use authenticate when logging in</param>
        /// <param name="smtpUserName">Your SMTP username. Usage: username</param>
        /// <param name="smtpPassword">Your SMTP password</param>
        /// <returns>TestEmailResult - the result detail</returns>
        [OperationContract]
        [FaultContract(typeof(SEPNotificationServiceException))]
        TestEmailResult SubmitTestEmail(
            string originator,
            string recipient,
            string smtpHost,
            int smtpPort,
            bool useSsl,
            bool useAuthentication,
            string smtpUserName,
            string smtpPassword);

        /// <summary>
        /// Marks the notification as deleted.
        /// </summary>
        /// <param name="notificationId">The unique identifier of the specific notification</param>
        /// <param name="owner">The owner of the notification</param>
        /// <param name="tenantName">The organization</param>
        [OperationContract]
        [FaultContract(typeof(SEPNotificationServiceException))]
        void MarkAsDeleted(string notificationId, string owner, string tenantName);

        /// <summary>
        /// Sets the read status of the notification.
        /// </summary>
        /// <param name="notificationId">The unique identifier of the specific notification</param>
        /// <param name="isRead">The value to set as read status</param>
        /// <param name="owner">The owner of the notification</param>
        /// <param name="tenantName">The organization</param>
        [OperationContract]
        [FaultContract(typeof(SEPNotificationServiceException))]
        void SetReadStatus(string notificationId, bool isRead, string owner, string tenantName);

        /// <summary>
        /// Returns an integer value specifying the number of notifications
        /// for given organization, notification source, notification severity level
        /// and the owner. Also, add condition specifying if the notification has been read
        /// or not.
        /// </summary>
        /// <param name="tenantName">The organization</param>
        /// <param name="filter">The criteria used to apply filters to the set of notifications</param>
        /// <param name="owner">The owner of the notification</param>
        [OperationContract]
        [FaultContract(typeof(SEPNotificationServiceException))]
        int GetNotificationCount(string tenantName, NotificationFilter filter, string owner);
    }
}
