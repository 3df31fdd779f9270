/*
 * Declares the WCF contract for per-owner user notifications. It covers storing one notification
 * with its owner details, paging and counting notifications under a sort strategy and filter,
 * marking them deleted and changing their read status. Every operation lists SEPStoreException as
 * a fault contract, so service-side failures can reach the client as a typed
 * FaultException<SEPStoreException>. Tenant overloads carry distinct OperationContract names
 * because WCF rejects duplicate operation names in one contract.
 */
using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Store.Base;
using System.Collections.Generic;
using System.ServiceModel;

namespace LANDETRO.SEP.Store.API
{
    [ServiceContract]
    public interface INotificationStore
    {
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract]
        LANDETRO.SEP.Store.Base.Notification GetNotification(string notificationGuid);

        [FaultContract(typeof(SEPStoreException))]
        [OperationContract]
        List<LANDETRO.SEP.Store.Base.NotificationDetails> GetNotifications(int page, int notificationsPerPage, NotificationSortStrategy sorter, NotificationFilter filter, string owner);

        /// <summary>
        /// The params keyword only changes how C# code compiled against this interface calls the
        /// method. On the wire, owners is a plain array.
        /// </summary>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract]
        void StoreNotification(LANDETRO.SEP.Store.Base.Notification notification, params LANDETRO.SEP.Store.Base.NotificationDetails[] owners);

        [FaultContract(typeof(SEPStoreException))]
        [OperationContract]
        void MarkNotificationAsDeleted(string notificationGuid, string owner);

        [FaultContract(typeof(SEPStoreException))]
        [OperationContract]
        void ChangeNotificationReadStatus(string notificationGuid, NotificationReadStatus newStatus, string owner);

        /// <summary>
        /// Unlike its tenant overload below, this form takes tenantName first. Owner and tenantName
        /// are both strings, so the compiler will not catch them being passed in the wrong
        /// positions.
        /// </summary>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract]
        int GetNotificationCount(string tenantName, NotificationFilter filter, string owner);

        [FaultContract(typeof(SEPStoreException))]
        [OperationContract]
        IEnumerable<string> GetAllNotificationOwners(string tenantName);

        #region Added for Multi-tenancy

        /// <summary>
        /// These Name values are the wire operation names. Changing one breaks existing clients
        /// even though the C# call stays the same.
        /// </summary>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract(Name="GetNotificationForTenant")]
        LANDETRO.SEP.Store.Base.Notification GetNotification(string notificationGuid, string tenantName);

        [FaultContract(typeof(SEPStoreException))]
        [OperationContract(Name="GetNotificationsForTenant")]
        List<LANDETRO.SEP.Store.Base.NotificationDetails> GetNotifications(int page, int notificationsPerPage, NotificationSortStrategy sorter, NotificationFilter filter, string owner, string tenantName);

        /// <summary>
        /// tenantName sits before the array because C# requires a params parameter to come last.
        /// </summary>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract(Name="StoreNotificationForTenant")]
        void StoreNotification(LANDETRO.SEP.Store.Base.Notification notification, string tenantName, params LANDETRO.SEP.Store.Base.NotificationDetails[] owner);

        [FaultContract(typeof(SEPStoreException))]
        [OperationContract(Name="MarkNotificationAsDeletedForTenant")]
        void MarkNotificationAsDeleted(string notificationGuid, string owner, string tenantName);

        [FaultContract(typeof(SEPStoreException))]
        [OperationContract(Name="ChangeNotificationReadStatusForTenant")]
        void ChangeNotificationReadStatus(string notificationGuid, NotificationReadStatus newStatus, string owner, string tenantName);

        [FaultContract(typeof(SEPStoreException))]
        [OperationContract(Name="GetNotificationCountForTenant")]
        int GetNotificationCount(NotificationFilter filter, string owner, string tenantName);

        [FaultContract(typeof(SEPStoreException))]
        [OperationContract(Name="GetUniqueNotificationsCreatedForTenant")]
        int GetUniqueNotificationsCreated(string tenantName);
        #endregion
    }
}
