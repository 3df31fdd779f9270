using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Store.Repo.Interfaces.Notifications;
using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Store.Repo.Context.Notifications;
using LANDETRO.SEP.Store.Base.Utility;

namespace LANDETRO.SEP.Store.Repo.Repository
{
    public class NotificationsLocalDbRepo : BaseRepoEF<Notification, BaseNotificationsDbContext>, INotificationRepo
    {
        public NotificationsLocalDbRepo(string connString)
        {
           ROAVContext = new NotificationsMirrorContext( connString);
           WOAVContext = new NotificationsPrincipalContext(connString);
        }

        public NotificationsLocalDbRepo(NotificationsMirrorContext mirrorContext, NotificationsPrincipalContext principalContext)
        {
            ROAVContext = mirrorContext;
            WOAVContext = principalContext;
        }

        public NotificationsLocalDbRepo(string readOnlyConnString, string writeConnString)
        {
            ROAVContext = new NotificationsMirrorContext(readOnlyConnString);
            WOAVContext = new NotificationsPrincipalContext(writeConnString);
        }

        /// <summary>
        /// This method retrieves a notification from local db based on its <see cref="notificationGuid"/>
        /// </summary>
        /// <param name="notificationGuid">The GUID of the notification</param>
        /// <returns>Returns the notification</returns>
        public Notification GetNotification(string notificationGuid)
        {
            return Find(n => n.Guid.Equals(notificationGuid, StringComparison.InvariantCultureIgnoreCase),"Owners");
        }

        /// <summary>
        /// This method retrieves a list of notifications from local db supporting pagination, filtration and sorting functionalities
        /// </summary>
        /// <param name="page">The page number. Local db implementation is starting from 1. Every number less than 1 will return always the first page</param>
        /// <param name="maxNotifications">The max number of notification to retrieve</param>
        /// <param name="sorter">The sorting strategy. If no strategy is provided then notificationss are sorted by Ids</param>
        /// <param name="filter">The filter to apply. If no filter provided then all notifications for that page will returned</param>
        /// <param name="owner">The owner of notifications</param>
        /// <returns>Returns a list of notifications</returns>
        public List<NotificationDetails> GetNotifications(int page, int maxNotifications, NotificationSortStrategy sorter, 
            NotificationFilter filter, string owner)
        {
            var notific = GetAllAsQueryable("Owners").Cast<Notification>().SelectMany(n => n.Owners).Include("Notification");
            notific = notific.Filter(filter, owner);
            // Sort
            switch (sorter)
            {
                case NotificationSortStrategy.NewestFirst:
                    notific = notific.OrderByDescending(no => no.Notification.Date);
                    break;
                case NotificationSortStrategy.OldestFirst:
                    notific = notific.OrderBy(no => no.Notification.Date);
                    break;
                case NotificationSortStrategy.Default:
                    notific = notific.OrderBy(no => no.Id);
                    break;
            }

            notific = notific.Page(page, maxNotifications);

            return notific.ToList();
        }

        /// <summary>
        /// This method stores a notification to local db by either updating the record for an existing notification or adding a new record
        /// </summary>
        /// <param name="notification">The notification to store</param>
        /// <param name="owners">The owners related to that notification (used for many to many relationship)</param>
        public void StoreNotification(Notification notification, params NotificationDetails[] owners)
        {
            // Check if notification exists
            var entry = this.FindForModification( n => n.Guid.Equals(notification.Guid), "Owners");

            // Notification doesn't exist so add the new notification along with its owners
            if (entry == null)
            {
                notification.Owners = owners.ToList();
                this.Add(notification);
            }
            else // Notification exists so check if owners also exist and update the datbase
            {
                foreach (var notificationDetail in owners)
                {
                    if (entry.Owners.FirstOrDefault(nd => nd.OwnerGuid.Equals(notificationDetail.OwnerGuid, StringComparison.InvariantCultureIgnoreCase)) == null)
                    {
                        notificationDetail.NotificationId = entry.Id;
                        entry.Owners.Add(notificationDetail);
                    }
                }
                Update(entry, entry.Id);
            }
        }

        /// <summary>
        /// This method marks a notification as deleted by simply setting the <see cref="NotificationDetails.IsDeleted"/> property to <see langword="true"/>
        /// </summary>
        /// <param name="notificationGuid"></param>
        /// <param name="owner"></param>
        public void MarkNotificationAsDeleted(string notificationGuid, string owner)
        {
            var entry = this.FindForModification(n => n.Guid.Equals(notificationGuid,
            StringComparison.InvariantCultureIgnoreCase), "Owners");

            if(entry != null)
            {
                var owned = entry.Owners.FirstOrDefault(nd => nd.OwnerGuid.Equals(owner, StringComparison.InvariantCultureIgnoreCase));
                if(owned != null)
                {
                    owned.IsDeleted = true;
                    this.WOAVContext.Entry(owned).State = EntityState.Modified;
                }

                this.Update(entry, entry.Id);
            }
        }

        public void ChangeNotificationReadStatus(string notificationGuid, NotificationReadStatus newStatus, string owner)
        {
            var entry = this.FindForModification(n => n.Guid.Equals(notificationGuid, StringComparison.InvariantCultureIgnoreCase), "Owners");

            if (entry != null)
            {
                var owned = entry.Owners.FirstOrDefault(nd => nd.OwnerGuid.Equals(owner, StringComparison.InvariantCultureIgnoreCase));
                if (owned != null)
                {
                    owned.IsRead = newStatus == NotificationReadStatus.Read;
                    this.WOAVContext.Entry(owned).State = EntityState.Modified;
                }

                this.Update(entry, entry.Id);
            }
        }

        public int GetNotificationCount(NotificationFilter filter, string owner)
        {
            var notific = GetAllAsQueryable("Owners").Cast<Notification>().SelectMany(n => n.Owners);
            notific = notific.Filter(filter, owner);
            return notific.Count();
        }

        public void Add(List<Entry> entry)
        {
            this.Add(entry.Cast<Notification>().ToList());
        }

        public void Add(Entry entry)
        {
            base.Add(entry as Notification);
        }

        public Entry Get(int id)
        {
            return base.Get(id);
        }

        public IEnumerable<Entry> GetAll()
        {
            return GetAll("Owners");
        }

        public int GetRecordCount()
        {
            return Count();
        }

        public void Cleanup(int recordsToDelete)
        {
            this.DeleteOldest("Notifications",recordsToDelete);
        }

        public void Cleanup(DateTime recordsOlderThan)
        {
            DeleteOlderThan("Notifications", recordsOlderThan);
        }

        public  IEnumerable<string> GetAllNotificationOwners()
        {
            return ROAVContext.Set<NotificationDetails>().Select(owner => owner.OwnerGuid).Distinct().ToList();
        }

        /// <summary>
        /// Gets the number of unique notifications
        /// </summary>
        /// <returns>Returns the number of unique notifications</returns>
        public int GetUniqueNotificationCount()
        {
            return Count();
        }
    }
}
