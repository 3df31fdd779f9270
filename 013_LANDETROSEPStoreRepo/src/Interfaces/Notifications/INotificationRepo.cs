using System.Collections.Generic;
using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Store.Base;

namespace LANDETRO.SEP.Store.Repo.Interfaces.Notifications
{
    /// <summary>
    /// Provides specific functionality for accessing notification related data.
    /// </summary>
    public interface INotificationRepo : IBaseRepo
    {
        /// <summary>
        /// Gets the notification information from the store
        /// </summary>
        /// <param name="notificationGuid">The notification unique identifier.</param>
        LANDETRO.SEP.Store.Base.Notification GetNotification(string notificationGuid);

        /// <summary>
        /// Gets the list of notifications from the database, based on the provided criteria: page, maximum entries per page, sorting by, filtering by and notification owner.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <param name="maxNotifications">The maximum number of notifications per page.</param>
        /// <param name="sorter">The way the notifications have to be sorted.</param>
        /// <param name="filter">The filter that has to be applied to the notifications.</param>
        /// <param name="owner">The owner that will be queried.</param>
        List<LANDETRO.SEP.Store.Base.NotificationDetails> GetNotifications(int page, int maxNotifications, NotificationSortStrategy sorter, NotificationFilter filter, string owner);

        /// <summary>
        /// Stores a notification in the store
        /// </summary>
        void StoreNotification(LANDETRO.SEP.Store.Base.Notification notification, params LANDETRO.SEP.Store.Base.NotificationDetails[] details);

        /// <summary>
        /// Marks the notification as deleted
        /// </summary>
        /// <param name="notificationGuid">The notification unique identifier.</param>
        /// <param name="owner">The owner.</param>
        void MarkNotificationAsDeleted(string notificationGuid, string owner);

        /// <summary>
        /// Marks the notification as read or unread, depending on the status.
        /// </summary>
        /// <param name="notificationGuid">The notification unique identifier.</param>
        /// <param name="newStatus">The status.</param>
        /// <param name="owner">The owner.</param>
        void ChangeNotificationReadStatus(string notificationGuid, NotificationReadStatus newStatus, string owner);

        /// <summary>
        /// Gets the number of notifications in the system, depending on the provided filter and current owner.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="owner">The owner.</param>
        int GetNotificationCount(NotificationFilter filter, string owner);

        /// <summary>
        /// Retrieves a unique list of username (or windows accounts, or groups) that have at least one notification linked to them
        /// This is used to provide a suggestion list for the admin.
        /// </summary>
        IEnumerable<string> GetAllNotificationOwners();

        /// <summary>
        /// Obtains the unique notification count.
        /// </summary>
        int GetUniqueNotificationCount();
    }
}
