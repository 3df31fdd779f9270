using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Core.PEU.Base;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LANDETRO.SEP.Core.PEU.Interfaces
{
    /// <summary>
    /// Disposable, so callers must dispose it after use.
    /// </summary>
    public interface INotificationFacade : IDisposable
    {
        /// <summary>
        /// Every per-notification call takes both owner and tenant, so a notification is addressed
        /// by its id within that owner and tenant.
        /// </summary>
        Task SetReadStatus(string notificationId, bool isRead, string owner, string tenantName);

        /// <summary>
        /// Marks a notification as deleted for this owner and tenant.
        /// </summary>
        Task MarkAsDeleted(string notificationId, string owner, string tenantName);

        /// <summary>
        /// Sends a test e-mail with the given SMTP settings; the outcome is reported in the
        /// returned result.
        /// </summary>
        Task<TestEmailResult> SubmitTestEmail(string originator, string recipient, string smtpHost, int smtpPort, bool useSsl, string smtpUserName, string smtpPassword, bool useAuthentication);

        /// <summary>
        /// Paging is by page number and page size; sorting and filtering are applied for one owner
        /// within one tenant.
        /// </summary>
        Task<IEnumerable<NotificationEvent>> RetrieveNotifications(int page, int notificationsPerPage, NotificationSortStrategy sortStrategy, NotificationFilter filter, string owner, string tenantName);

        /// <summary>
        /// Process the job and insert notification in Notification table
        /// </summary>
        /// <param name="job">The job</param>
        Task CreateNotificationForReportGeneration(SEPJob job);

        /// <summary>
        /// Process the job and insert notification in Notification table
        /// </summary>
        /// <param name="job">The job</param>
        Task CreateNotification(SEPJob job);
    }
}
