using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.RBAC;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Core.DirectoryManagement.Base;
using LANDETRO.SEP.Core.DirectoryManagement.Base.Data;
using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Provisioning.Base;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.WCF.Client;

namespace LANDETRO.SEP.Core.NotificationServices
{
    /// <summary>
    /// Find out what are the owners for this notification.
    /// </summary>
    public partial class NotificationOwnerResolver
    {
        private static object _lock = new object();
        private static object _cacheLock = new object();
        private static NotificationOwnerResolver instance;
        private Timer timer;

        private const string CAT = "NotificationOwnerResolver";

        Dictionary<string, List<User>> superUsers = new Dictionary<string, List<User>>();

        /// <summary>
        /// Gets the notification owner resolver instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static NotificationOwnerResolver Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (_lock)
                    {
                        if (instance == null)
                        {
                            instance = new NotificationOwnerResolver();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// The timer's due time is 0, so the first cache refresh starts right away on a thread-pool
        /// thread. Until it finishes, super users are not added to any notification.
        /// </summary>
        private NotificationOwnerResolver()
        {
            // Initialize the timer
            timer = new Timer (RefreshSuperUsersCache, null, 0, 1 /* hour */ * 60 * 60 * 1000 /* 1 hour */);
        }

        /// <summary>
        /// Resolves the notification owners.
        /// </summary>
        /// <param name="notification">The notification.</param>
        /// <param name="tenantName">The tenant name where the notification should be resolved</param>
        /// <exception cref="SEPNotificationServiceException">
        /// - Invalid source notification data
        /// - Tenant name empty
        /// </exception>
        /// <returns></returns>
        public void ResolveNotificationOwners(Notification notification, string tenantName)
        {
            if (notification == null)
            {
                throw new SEPNotificationServiceException(NotificationServiceErrorType.InvalidNotification,
                    new ArgumentNullException("notification"));
            }

            if (string.IsNullOrEmpty(tenantName))
            {
                throw new SEPNotificationServiceException(NotificationServiceErrorType.MissingTenantId,
                    new ArgumentException("tenantName cannot be empty!", "tenantName"));
            }

            // Build the owner list and add it to the source notification
            foreach (string ownerGuid in GetNotificationGroupOwnersGuids(notification, tenantName))
            {
                notification.Owners.Add(new NotificationDetails() { IsDeleted = false, IsRead = false, OwnerGuid = ownerGuid });
            }

            // Get super users and add them to the notification
            lock (_cacheLock)
            {
                // A tenant is missing from the cache if no refresh has finished yet or if its last
                // lookup returned null. In that case only RBAC owners are added.
                if (superUsers.ContainsKey(tenantName))
                {
                    foreach (string ownerGuid in (superUsers[tenantName]).Select(user => user.ObjectGuid))
                    {
                        if (!notification.Owners.Any(owner => string.Equals(owner.OwnerGuid, ownerGuid, StringComparison.Ordinal)))
                        {
                            notification.Owners.Add(new NotificationDetails { IsDeleted = false, IsRead = false, OwnerGuid = ownerGuid });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether the type of notification is manage patch.
        /// </summary>
        /// <param name="notification">The notification.</param>
        /// <returns>
        ///   <c>true</c> if manage patch; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsManagePatch(Notification notification)
        {
            return notification.Reason == NotificationDetail.OsPatch ||
                   notification.Reason == NotificationDetail.OsUpdate ||
                   notification.Reason == NotificationDetail.ProductPatch;
        }

        /// <summary>
        /// Determines whether the type of notification is generate report.
        /// </summary>
        /// <param name="notification">The notification.</param>
        /// <returns>
        ///   <c>true</c> if generate report; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsGenerateReport(Notification notification)
        {
            return notification.Reason == NotificationDetail.TaskScheduledComplete ||
                   notification.Reason == NotificationDetail.ScheduledReportAvailability;
        }

        /// <summary>
        /// Determines whether the type of notification is share report.
        /// </summary>
        /// <param name="notification">The notification.</param>
        /// <returns>
        ///   <c>true</c> if share report; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsShareReport(Notification notification)
        {
            return notification.Reason == NotificationDetail.ReportShared;
        }
        
        /// <summary>
        /// Get the notification group owner GUIDs.
        /// </summary>
        /// <param name="notification">The notification.</param>
        /// <param name="tenantName">The tenant name where the notification should be resolved</param>
        /// <returns></returns>
        /// <exception cref="SEPNotificationServiceException">
        /// - CS was unable to get RBAC owners for permission.
        /// </exception>
        private static IEnumerable<string> GetNotificationGroupOwnersGuids(Notification notification, string tenantName)
        {
            try
            {
                // Any failure here, including the NullCSRoleBasedAccess thrown below, is caught and rethrown
                // as InvalidNotificationOwner with the original as the inner exception.
                using (CsClient client = new CsClient(tenantName, true))
                {
                    // Get all RBAC owners for notification
                    CSRoleBasedAccess rbacRoles = client.GetRoleBasedAccess(tenantName);

                    if (rbacRoles == null)
                    {
                        throw new SEPNotificationServiceException(NotificationServiceErrorType.NullCSRoleBasedAccess);
                    }

                    List<string> resultOwners = new List<string>();
                    List<string> resultOwnerGroups = new List<string>();

                    // The branches are tested in order and only the first match adds owners. A
                    // reason that matches none of them yields RBAC owners only from an empty list,
                    // so the notification gets only super users.
                    if (IsViewGroup(notification))
                    {
                        // Add all owners that has View permissions to the notification owner list
                        resultOwners.AddRange(rbacRoles.GetOwnersForPermission(OperationsPermissionType.ViewGroups,
                            notification.DeviceGroupGuid, ADObjectType.User));
                        resultOwnerGroups.AddRange(rbacRoles.GetOwnersForPermission(OperationsPermissionType.ViewGroups,
                            notification.DeviceGroupGuid, ADObjectType.Group));
                    }
                    else if (IsManagePatch(notification))
                    {
                        // Add all owners that has Manage Patch permissions to the notification owner list
                        resultOwners.AddRange(rbacRoles.GetOwnersForPermission(OperationsPermissionType.ManagePatchManagement,
                            notification.DeviceGroupGuid, ADObjectType.User));
                        resultOwnerGroups.AddRange(rbacRoles.GetOwnersForPermission(OperationsPermissionType.ManagePatchManagement,
                            notification.DeviceGroupGuid, ADObjectType.Group));
                    }
                    else if (IsViewSettings(notification))
                    {
                        // Add all owners that has View Settings permissions to the notification owner list
                        resultOwners.AddRange(rbacRoles.GetOwnersForPermission(PlatformPermissionType.ConfigureSettings, ADObjectType.User));
                        resultOwnerGroups.AddRange(rbacRoles.GetOwnersForPermission(PlatformPermissionType.ConfigureSettings, ADObjectType.Group));
                    }
                    else if (IsGenerateReport(notification))
                    {
                        // Add all owners that has Generate Report permissions to the notification owner list
                        resultOwners.AddRange(rbacRoles.GetOwnersForPermission(PlatformPermissionType.GenerateReports, ADObjectType.User));
                        resultOwnerGroups.AddRange(rbacRoles.GetOwnersForPermission(PlatformPermissionType.GenerateReports, ADObjectType.Group));
                    }
                    else if (IsShareReport(notification))
                    {
                        // Add all owners that has Share Report permissions to the notification owner list
                        resultOwners.AddRange(rbacRoles.GetOwnersForPermission(PlatformPermissionType.ShareReports, ADObjectType.User));
                        resultOwnerGroups.AddRange(rbacRoles.GetOwnersForPermission(PlatformPermissionType.ShareReports, ADObjectType.Group));
                    }
                    else if (IsManageAV(notification))
                    {
                        // Add all owners that has Manage AV permissions to the notification owner list.
                        resultOwners.AddRange(rbacRoles.GetOwnersForPermission(OperationsPermissionType.ManageAntiVirus,
                            notification.DeviceGroupGuid, ADObjectType.User));
                        resultOwnerGroups.AddRange(rbacRoles.GetOwnersForPermission(OperationsPermissionType.ManageAntiVirus,
                            notification.DeviceGroupGuid, ADObjectType.Group));
                    }
                    else if (IsManageEC(notification))
                    {
                        // Add all owners that has Manage EC permissions to the notification owner list.
                        resultOwners.AddRange(rbacRoles.GetOwnersForPermission(OperationsPermissionType.ManageEndPointControl,
                            notification.DeviceGroupGuid, ADObjectType.User));
                        resultOwnerGroups.AddRange(rbacRoles.GetOwnersForPermission(OperationsPermissionType.ManageEndPointControl,
                            notification.DeviceGroupGuid, ADObjectType.Group));
                    }

                    // Group members are added after the direct users, so a user listed both
                    // directly and through a group shows up twice before the set below.
                    resultOwners.AddRange(ResolveOwnerGroups(resultOwnerGroups, tenantName));
                    // An ordinal HashSet removes duplicate GUIDs. Case differences are not treated
                    // as equal, and the order of owners is not preserved.
                    return new HashSet<string>(resultOwners, StringComparer.Ordinal);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred when attempting to resolve the owner GUIDs: {0}", CAT, ex.ToString());
                throw new SEPNotificationServiceException(NotificationServiceErrorType.InvalidNotificationOwner, ex);
            }
        }

        private static IEnumerable<string> ResolveOwnerGroups(IEnumerable<string> groupGuids, string tenantName)
        {
            List<string> resolvedUsers = new List<string>();

            using (SEPClient<IDirectoryManagement, SEPFormsInspector> client
                = new SEPClient<IDirectoryManagement, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.IntegratedWindows))
            {
                // Get all users in each group
                foreach (string groupGuid in groupGuids)
                {
                    // A single directory client is reused for all groups. An exception for one
                    // group aborts the whole resolution through the caller's catch.
                    resolvedUsers.AddRange(client.Client.GetAllUsersInGroup(groupGuid, tenantName).Select(user => user.ObjectGuid));
                }
            }

            return resolvedUsers;
        }

        /// <summary>
        /// This runs on the timer thread, so exceptions must be caught here; an unhandled exception
        /// on a timer callback would end the process.
        /// </summary>
        private void RefreshSuperUsersCache(object state)
        {
            try
            {
                // Access to superUsers dictionary has to be protected by and keep in mind the lock is blocking all the threads
                lock (_cacheLock)
                {
                    using (SEPClient<IProvisioning, SEPFormsInspector> client = new SEPClient<IProvisioning, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.IntegratedWindows))
                    {
                        foreach (string tenantName in client.Client.GetTenantNames())
                        {
                            List<User> cachedList;
                            using (SEPClient<IDirectoryManagement, SEPFormsInspector> directoryClient = new SEPClient<IDirectoryManagement, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.IntegratedWindows))
                            {
                                cachedList = directoryClient.Client.GetAllSuperUsers(tenantName);
                            }
                            // A null result keeps the previous list for that tenant instead of
                            // removing it. Tenants that no longer exist are never removed from the
                            // dictionary.
                            if (cachedList != null)
                            {
                                if (superUsers.ContainsKey(tenantName))
                                {
                                    superUsers[tenantName] = cachedList;
                                }
                                else
                                {
                                    superUsers.Add(tenantName, cachedList);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure partway through leaves tenants that were already updated with new data
                // and the rest with old data. The next attempt comes one period later.
                Logger.Error("RefreshSuperUsersCache: Failed with [{0}]", CAT, ex.ToString());
            }
        }
    }
}
