/*
 * Exposes notification storage as a WCF service for one tenant at a time. Every public operation
 * hands a lambda to Read or Write, which open the tenant's repository through RepoFactory, run the
 * lambda and then dispose the repository. The overloads without a tenant name pass null and
 * forward to the tenant-aware ones. Both helpers log entry and exit under TraceCategory, which
 * Init sets. They turn any exception into a FaultException<SEPStoreException>, so clients receive
 * a typed fault: reads always report ErrorReadingData, while each write names its own error type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Store.API;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Store.Repo;
using LANDETRO.SEP.Store.Repo.Interfaces.Notifications;

namespace LANDETRO.SEP.Store.Core
{
    /// <summary>
    /// <para>Class providing the INotificationStore store wcf contracts</para>
    /// The overloads without a tenant name work on the tenant of the authenticated user.
    /// </summary>
    public class NotificationStore : WCFServiceBase, INotificationStore
    {
        /// <summary>
        /// Initialize the store service
        /// </summary>
        public override bool Init(string configDir)
        {
            TraceCategory = "StoreNotifications";
            return base.Init(configDir);
        }

        #region INotificationStore Members

        public Notification GetNotification(string notificationGuid)
        {
            return GetNotification(notificationGuid, null);
        }

        public List<NotificationDetails> GetNotifications(int page, int notificationsPerPage, NotificationSortStrategy sorter, NotificationFilter filter, string owner)
        {
            return GetNotifications(page, notificationsPerPage, sorter, filter, owner, null);
        }

        public void StoreNotification(Notification notification, params NotificationDetails[] owners)
        {
            // The null binds to the string tenant parameter, so this call resolves to the
            // tenant-aware overload below, and the owners array is passed on unchanged as its
            // params argument.
            StoreNotification(notification, null, owners);
        }

        public void MarkNotificationAsDeleted(string notificationGuid, string owner)
        {
            MarkNotificationAsDeleted(notificationGuid, owner, null);
        }

        public void ChangeNotificationReadStatus(string notificationGuid, NotificationReadStatus newStatus, string owner)
        {
            ChangeNotificationReadStatus(notificationGuid, newStatus, owner, null);
        }

        /// <summary>
        /// This overload takes tenantName first and reorders it into the filter, owner, tenantName
        /// overload further down, so the two cannot be told apart by argument position alone.
        /// </summary>
        public int GetNotificationCount(string tenantName, NotificationFilter filter, string owner)
        {
            return GetNotificationCount(filter, owner, tenantName);
        }

        public IEnumerable<string> GetAllNotificationOwners(string tenantName)
        {
            // ToList runs inside the lambda so the owners are read while the repository is still
            // open; a lazy sequence would be enumerated only after Read has disposed it.
            return Read("GetAllNotificationOwners", tenantName, repo => repo.GetAllNotificationOwners().ToList());
        }

        public Notification GetNotification(string notificationGuid, string tenantName)
        {
            return Read("GetNotification", tenantName, repo => repo.GetNotification(notificationGuid));
        }

        public List<NotificationDetails> GetNotifications(int page, int notificationsPerPage, NotificationSortStrategy sorter, NotificationFilter filter, string owner, string tenantName)
        {
            return Read("GetNotifications", tenantName, repo => repo.GetNotifications(page, notificationsPerPage, sorter, filter, owner));
        }

        public void StoreNotification(Notification notification, string tenantName, params NotificationDetails[] owner)
        {
            Write("StoreNotification", tenantName, SEPStoreErrorType.ErrorStoringNotification, repo => repo.StoreNotification(notification, owner));
        }

        public void MarkNotificationAsDeleted(string notificationGuid, string owner, string tenantName)
        {
            // Both update operations report ErrorUpdatingNotification on failure, while storing a
            // new notification reports ErrorStoringNotification.
            Write("MarkNotificationAsDeleted", tenantName, SEPStoreErrorType.ErrorUpdatingNotification, repo => repo.MarkNotificationAsDeleted(notificationGuid, owner));
        }

        public void ChangeNotificationReadStatus(string notificationGuid, NotificationReadStatus newStatus, string owner, string tenantName)
        {
            Write("ChangeNotificationReadStatus", tenantName, SEPStoreErrorType.ErrorUpdatingNotification, repo => repo.ChangeNotificationReadStatus(notificationGuid, newStatus, owner));
        }

        public int GetNotificationCount(NotificationFilter filter, string owner, string tenantName)
        {
            return Read("GetNotificationCount", tenantName, repo => repo.GetNotificationCount(filter, owner));
        }

        public int GetUniqueNotificationsCreated(string tenantName)
        {
            return Read("GetUniqueNotificationsCreated", tenantName, repo => repo.GetUniqueNotificationCount());
        }

        #endregion

        /// <summary>
        /// T is whatever the lambda returns. The repository lives only for the duration of this
        /// call, so the lambda must produce a finished value rather than something still tied to
        /// the repository.
        /// </summary>
        private T Read<T>(string operation, string tenantName, Func<INotificationRepo, T> read)
        {
            Logger.Info("{0} >>", TraceCategory, operation);
            try
            {
                // An empty tenant name makes RepoFactory use the authenticated user's tenant.
                using (INotificationRepo repo = RepoFactory.GetRepoForTenant<INotificationRepo>(tenantName))
                {
                    // The value is computed, the repository is disposed when the using block ends,
                    // and only then does the value reach the caller. This is why results are
                    // materialised inside the lambda.
                    return read(repo);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("{0}: Failed with [{1}]", TraceCategory, operation, ex.ToString());
                // Failures from RepoFactory and from the lambda both end up here. The full
                // exception text goes only to the log, while the client sees just ex.Message as
                // the fault reason.
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorReadingData), ex.Message);
            }
            finally
            {
                // The finally block also runs when the fault is thrown, so every entry log line
                // gets a matching exit line.
                Logger.Info("{0} <<", TraceCategory, operation);
            }
        }

        /// <summary>
        /// Follows the same open, run, dispose and fault pattern as Read, but returns nothing and
        /// takes the fault's error type from the caller.
        /// </summary>
        private void Write(string operation, string tenantName, SEPStoreErrorType error, Action<INotificationRepo> write)
        {
            Logger.Info("{0} >>", TraceCategory, operation);
            try
            {
                using (INotificationRepo repo = RepoFactory.GetRepoForTenant<INotificationRepo>(tenantName))
                {
                    write(repo);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("{0}: Failed with [{1}]", TraceCategory, operation, ex.ToString());
                // For example, a failed MarkNotificationAsDeleted reaches the client as a fault
                // carrying ErrorUpdatingNotification, with the exception's message as its reason.
                throw new FaultException<SEPStoreException>(new SEPStoreException(error), ex.Message);
            }
            finally
            {
                Logger.Info("{0} <<", TraceCategory, operation);
            }
        }
    }
}
