/*
 * Stores one notification for two owners through the MariaDB-backed notification repository, then
 * checks lookup, listing, counting, read status and deletion for each owner. The write and the
 * reads use separate repository instances from the shared StoreDatabase. Fresh GUIDs keep this
 * test's rows apart from others in that database.
 */
namespace Store.Tests
{
    using System;
    using System.Linq;
    using LANDETRO.SEP.Core.NotificationServices.Base;
    using LANDETRO.SEP.Store.Base;
    using LANDETRO.SEP.Store.Repo.Interfaces.Notifications;
    using Xunit;

    [Collection("MariaDB")]
    public class NotificationStoreTests
    {
        private readonly StoreDatabase db;

        public NotificationStoreTests(StoreDatabase db)
        {
            this.db = db;
        }

        [Fact]
        public void NotificationIsStoredListedPerOwnerAndItsStatusChanges()
        {
            string guid = Guid.NewGuid().ToString();
            string owner = Guid.NewGuid().ToString();
            string other = Guid.NewGuid().ToString();
            var notification = new Notification { Guid = guid, Source = NotificationSource.AntiVirus, Category = NotificationCategory.Critical, Date = DateTime.UtcNow, DeviceName = "pc-1" };

            using (var repo = db.Repo<INotificationRepo>())
            {
                repo.StoreNotification(notification, new NotificationDetails { OwnerGuid = owner, Text = "Virus found" }, new NotificationDetails { OwnerGuid = other, Text = "Virus found" });
            }

            using (var repo = db.Repo<INotificationRepo>())
            {
                // The lookup uses the upper-cased GUID of a notification stored in lower case, and
                // both owners' details come back with it.
                var stored = repo.GetNotification(guid.ToUpperInvariant());
                Assert.Equal(2, stored.Owners.Count);

                var unread = new NotificationFilter { ReadStatusFilter = new ReadStatusFilter { Status = NotificationReadStatus.Unread } };
                var listed = repo.GetNotifications(1, 10, NotificationSortStrategy.NewestFirst, unread, owner);
                Assert.Equal(owner, listed.Single().OwnerGuid);
                Assert.Equal(guid, listed.Single().Notification.Guid);

                // Marking the detail read for one owner leaves the other owner's detail unread, as
                // the two counts show.
                repo.ChangeNotificationReadStatus(guid, NotificationReadStatus.Read, owner);
                Assert.Equal(0, repo.GetNotificationCount(unread, owner));
                Assert.Equal(1, repo.GetNotificationCount(unread, other));

                // After deletion the owner's list is empty under the default filter, yet the owner
                // is still returned among all owners.
                repo.MarkNotificationAsDeleted(guid, owner);
                Assert.Empty(repo.GetNotifications(1, 10, NotificationSortStrategy.Default, null, owner));
                Assert.Contains(owner, repo.GetAllNotificationOwners());
            }
        }
    }
}
