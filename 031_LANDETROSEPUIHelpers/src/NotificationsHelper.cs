/*
 * Builds the notification views of the web UI by turning UI filter choices into a backend
 * notification filter, asking the remote notification service for matching events sorted newest
 * first, and mapping each event to a row model. Each row gets translated enums,
 * placeholder-substituted text and the display name of its device group, looked up in the remote
 * configuration. The bubble, page, device, single-notification and filtered queries all follow
 * this path, and GetNotifications also folds runs of consecutive events with the same reason into
 * one aggregate row. Read-status and delete calls forward ids to the service one at a time. Each
 * remote call goes through a singleton obtained with
 * AuthenticationHelper.AutoAuthUserWithCurrContextActTen(), and service queries pass the logged-in
 * user's Guid and active tenant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

using LANDETRO.SEP.UI.Models.Notifications;
using NotCS = LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.UI.Localization;
using LANDETRO.SEP.UI.Gateway.Communication;
using LANDETRO.SEP.UI.Models.Device;
using LANDETRO.SEP.UI.Models.General;


using LANDETRO.SEP.UI.Models.Group;
using LANDETRO.SEP.UI.Helpers.WebProfile;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base;

namespace LANDETRO.SEP.UI.Helpers
{
    /// <summary>
    /// Stateless static helper whose members share only the two constants below; logging and string
    /// lookup come from HelperBase.
    /// </summary>
    public class NotificationsHelper : HelperBase
    {
        /// <summary>
        /// Category tag passed to every LogInfo and LogError call in this class, so its entries can
        /// be found together in the log.
        /// </summary>
        private const string _cat = "NotificationsHelper";
        /// <summary>
        /// Page size used only by GetNotifications; the other queries request page 1 with
        /// int.MaxValue, so they have no size cap on this side.
        /// </summary>
        private const int _notificationsLimit = 100000;
        #region Public methods

        /// <summary>
        ///  Retrieves limited info of the notifications that will be displayed to the notification bubble
        /// </summary>
        /// <returns>Notification page info of the user settings and the notification list</returns>
        /// <exception cref="Exception">Any exception that might have occured</exception>
        public static NotificationBubbleInfoModel GetBubbleNotifications(string RequestingHost)
        {
            // The outer catch logs and rethrows, so a failed backend call or filter setup reaches
            // the caller, while conversion errors are handled by the inner try.
            try
            {
                LogInfo("GetBubbleNotifications() >>", _cat);
                var pageModel = new NotificationBubbleInfoModel();
                // The filter restricts the bubble to unread Device-category notifications dated
                // within the last 24 hours, with both bounds taken from the local clock.
                var filter = new NotCS.NotificationFilter();
                
                filter.CategoryFilter = new NotCS.CategoryFilter();
                filter.CategoryFilter.Add(NotCS.NotificationCategory.Device);
                filter.ReadStatusFilter = new NotCS.ReadStatusFilter();
                filter.ReadStatusFilter.Status = NotCS.NotificationReadStatus.Unread;
                filter.DateFilter = new NotCS.DateFilter();
                filter.DateFilter.FromDate = DateTime.Now.AddHours(-24);
                filter.DateFilter.ToDate = DateTime.Now;

                //retrieve notifications from BE with the above setup
                var notsCS = RemoteNotificationService.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen())
                    .GetNotifications(1, int.MaxValue, NotCS.NotificationSortStrategy.NewestFirst, filter, AuthenticationHelper.LoggedInGuid, AuthenticationHelper.ActiveTenant);

                //convert to UI models
                if (notsCS == null)
                {
                    LogInfo("Notifications returned where null from BE", _cat);
                }
                else
                {
                    // Count() is evaluated on the returned sequence as is, without first
                    // materializing it into a list.
                    LogInfo(notsCS.Count() + " Notifications returned from BE", _cat);

                    // notIdx counts rows converted so far, so the error log can report the
                    // position where conversion stopped.
                    var notIdx = 0;
                    // Groups are fetched once per call and reused for every row's group-name
                    // lookup, not once per notification.
                    var csGrps = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups;
                    NotificationsRowModel notRowModel = null;
                    Group csGrp = null;
                    try
                    {
                        // BadgeCount is set from all matching events before the list is cut to
                        // five. For example, with 12 unread device notifications the badge shows
                        // 12 while only the newest 5 become rows. It is also set before
                        // conversion, so it stays correct even if a row fails.
                        pageModel.BadgeCount = notsCS.Count();
                        // Take(5) on the newest-first result keeps the five most recent events for
                        // the bubble.
                        notsCS.Take(5).ToList().ForEach(csNotificationEvent =>
                        {
                            notRowModel = ConvertNotificationEvent(csNotificationEvent, RequestingHost);

                            // Group Guids are compared without regard to case; when no group
                            // matches, the row keeps an empty group name instead of null.
                            csGrp = csGrps.Groups.FirstOrDefault(g => g.Guid.Equals(csNotificationEvent.DeviceGroupGuid, StringComparison.InvariantCultureIgnoreCase));
                            if (csGrp == null)
                            {
                                notRowModel.AssociatedGroup.Name = "";
                            }
                            else
                            {
                                notRowModel.AssociatedGroup.Name = csGrp.DisplayName;
                            }


                            pageModel.TableRows.Add(notRowModel);
                            notIdx++;
                        });
                    }
                    catch (Exception ex)
                    {
                        // The error is logged but not rethrown, so the bubble is returned with
                        // every row converted before the failure and the full BadgeCount.
                        LogError(ex, _cat, "Failed converting NotificationEvents to models at index " + notIdx);
                    }

                }

                LogInfo("GetBubbleNotifications() <<", _cat);
                return pageModel;
            }
            catch (Exception ex2)
            {
                LogError(ex2, _cat, "");
                throw;
            }
        }

        /// <summary>
        ///  Retrieves all the notifications based on notification type.
        ///  All notification reasons of this type will be retrieved unless they are located inside of the "More" button.
        /// </summary>
        /// <param name="notType">Notification type to filter on</param>
        /// <returns>Notification page info of the user settings and the notification list</returns>
        /// <exception cref="Exception">Any exception that might have occured</exception>
        public static NotificationsPageInfoModel GetNotifications(NotificationTypeModel notType, string RequestingHost)
        {
            // Same outer pattern as the bubble: filter building and the backend call rethrow after
            // logging, while the conversion loop catches its own errors.
            try
            {
                LogInfo(string.Format("GetNotifications({0}) >>", notType.ToString()), _cat);
                var pageModel = new NotificationsPageInfoModel();
                // User settings come from the profile bag and are attached even when the backend
                // returns no notifications.
                pageModel.UserSettingsModel = WebProfile.ProfileBagHelper.GetNotificationsUserSettings();

                var filter = new NotCS.NotificationFilter();
                filter.CategoryFilter = new NotCS.CategoryFilter();

                // All expands into the three categories explicitly, because
                // ConvertNotificationTypeModel has no All case and would fall back to Connection.
                if (notType==NotificationTypeModel.All)
                {
                    filter.CategoryFilter.Add(NotCS.NotificationCategory.Device);
                    filter.CategoryFilter.Add(NotCS.NotificationCategory.Connection);
                    filter.CategoryFilter.Add(NotCS.NotificationCategory.Internal);
                }
                else
                    filter.CategoryFilter.Add(ConvertNotificationTypeModel(notType));

                // Asks for at most _notificationsLimit events on page 1, newest first.
                var notsCSResult = RemoteNotificationService.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen())
                    .GetNotifications(1, _notificationsLimit, NotCS.NotificationSortStrategy.NewestFirst, filter, AuthenticationHelper.LoggedInGuid, AuthenticationHelper.ActiveTenant);
                // Materializes the result once so the count and the loop below enumerate a single
                // list instead of re-running the source sequence.
                var notsCS = notsCSResult == null ? null : notsCSResult.ToList();

                if (notsCS == null)
                {
                    LogInfo("Notifications returned where null from BE", _cat);
                }
                else
                {
                    LogInfo(notsCS.Count() + " Notifications returned from BE", _cat);
                    //convert to UI models
                    var notIdx = 0;
                    try
                    {
                        var csGrps = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups;
                        // notRowModel holds the previous event's row across iterations, and
                        // tempRow receives it at the top of each loop, so rows are compared with
                        // the one converted just before them.
                        NotificationsRowModel tempRow = null, notRowModel = null;
                        foreach (var csNotificationEvent in notsCS)
                        {
                            // Grouping compares each event only with the event before it in
                            // newest-first order. A reason that reappears after a different reason
                            // therefore starts a new row, not a merge into the earlier group.
                            tempRow = notRowModel;
                            notRowModel = ConvertNotificationEvent(csNotificationEvent, RequestingHost);
                            
                            var csGrp = csGrps.Groups.FirstOrDefault(g => g.Guid.Equals(csNotificationEvent.DeviceGroupGuid, StringComparison.InvariantCultureIgnoreCase));
                            notRowModel.AssociatedGroup.Name = csGrp == null ? "" : csGrp.DisplayName;
                            
                            // Worked trace for reasons A, A, A, B: the first A is added as a plain
                            // row. The second A finds that row last with no Details, so it is
                            // replaced by an aggregate holding both. The third A finds the
                            // aggregate with two Details and is appended to it. B differs from the
                            // third A and is added as a plain row. The result is two rows.
                            if (tempRow != null && tempRow.Reason == notRowModel.Reason)
                            {
                                // Last() is the row most recently added, which is either the
                                // previous plain row or the aggregate that already absorbed it.
                                var tempAgg = pageModel.TableRows.Last();
                                //if only one detail in the list....remove it from the list then add it again
                                if (tempAgg.Details.Count > 0)
                                {
                                    // An existing aggregate grows in place; its IsRead can only
                                    // change from true to false here, never back.
                                    tempAgg.Details.Add(notRowModel);
                                    //so if 1 or more remain unread set it as unread
                                    if (!notRowModel.IsRead)
                                        tempAgg.IsRead = false;
                                }
                                else
                                {
                                    // A plain row can't hold its siblings, so it is removed and
                                    // replaced by a new aggregate whose Details start with that
                                    // row and the current one.
                                    pageModel.TableRows.Remove(tempAgg);
                                    var newAgg = new NotificationsRowModel() { Details = { tempAgg, notRowModel } };

                                    // The aggregate copies only Reason, NotType and Source; Guid,
                                    // Date, Description, group and device are not assigned on it.
                                    newAgg.Reason = notRowModel.Reason;
                                    newAgg.NotType = notRowModel.NotType;
                                    newAgg.Source = notRowModel.Source;
                                    //very important so if all remain unread, wil be unread
                                    newAgg.IsRead = tempAgg.IsRead && notRowModel.IsRead ? true : false;
                                    pageModel.TableRows.Add(newAgg);
                                }
                            }
                            else
                            {
                                pageModel.TableRows.Add(notRowModel);
                            }
                            
                            // notIdx counts events processed, not table rows, so after merging it
                            // can exceed TableRows.Count.
                            notIdx++;
                        }
                        
                    }
                    catch (Exception ex)
                    {
                        // On failure, rows built so far, including any partial aggregate, stay in
                        // the returned page model.
                        LogError(ex, _cat, "Failed converting NotificationEvents to models at index " + notIdx);
                    }

                }

                LogInfo("GetNotifications() <<", _cat);
                return pageModel;
            }
            catch (Exception ex2)
            {
                LogError(ex2, _cat, "");
                throw;
            }
        }


        /// <summary>
        ///  Retrieves the notifications of device specified based on notification type filter.
        ///  All notification reasons of this type will be retrieved despite their display flag.
        /// </summary>
        /// <param name="hostName">Device hostname</param>
        /// <param name="notType">Notification type to filter on</param>
        /// <returns>Notification page info of the user settings and the notification list</returns>
        /// <exception cref="Exception">Any exception that might have occured</exception>
        public static NotificationsPageInfoModel GetNotificationsForDevice(string hostName, NotificationTypeModel notType, string RequestingHost)
        {
            try
            {
                // A blank host name is rejected before any backend call; the exception goes
                // through the outer catch, so it is logged and rethrown.
                if (string.IsNullOrWhiteSpace(hostName))
                {
                    throw new Exception("GetNotificationsForDevice() called with null or empty host name");
                }
                LogInfo(string.Format("GetNotificationsForDevice({0}, {1}) >>", hostName, notType.ToString()), _cat);
                var pageModel = new NotificationsPageInfoModel();

                // Unlike GetNotifications, no user settings are loaded, so UserSettingsModel is
                // left unset on this page model.
                var filter = new NotCS.NotificationFilter();
                filter.CategoryFilter = new NotCS.CategoryFilter();
                // The device filter holds only the single host name, combined with the category
                // set chosen below.
                filter.DeviceFilter = new NotCS.DeviceFilter();
                filter.DeviceFilter.Add(hostName);
                if (notType == NotificationTypeModel.All)
                {
                    filter.CategoryFilter.Add(NotCS.NotificationCategory.Device);
                    filter.CategoryFilter.Add(NotCS.NotificationCategory.Connection);
                    filter.CategoryFilter.Add(NotCS.NotificationCategory.Internal);
                }
                else
                    filter.CategoryFilter.Add(ConvertNotificationTypeModel(notType));

                var notsCS = RemoteNotificationService.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen())
                    .GetNotifications(1, int.MaxValue, NotCS.NotificationSortStrategy.NewestFirst, filter, AuthenticationHelper.LoggedInGuid, AuthenticationHelper.ActiveTenant);
                
                if (notsCS == null)
                {
                    LogInfo("Notifications returned where null from BE", _cat);
                }
                else
                {
                    LogInfo(notsCS.Count() + " Notifications returned from BE", _cat);
                    //convert to UI models
                    var notificationRowModels = ConvertToNotificationsRowModels(RequestingHost, notsCS);
                    pageModel.TableRows.AddRange(notificationRowModels);
                }

                LogInfo("GetNotificationsForDevice() >>", _cat);
                return pageModel;
            }
            catch (Exception ex2)
            {
                LogError(ex2, _cat, "");
                throw;
            }
        }

        /// <summary>
        ///  Retrieves notification based on its Guid
        /// </summary>
        /// <param name="Guid">The guid to use in the request</param>
        /// <returns>The notification</returns>
        /// <exception cref="Exception">Any exception that might have occured</exception>
        public static NotificationsRowModel GetNotificationByGuid(string Guid, string RequestingHost)
        {
            try
            {
                // A blank Guid is rejected up front and, like the other throws in this method, is
                // logged by the outer catch and rethrown.
                if (string.IsNullOrWhiteSpace(Guid))
                {
                    throw new Exception("GetNotificationByGuid() called with null or empty Guid");
                }
                LogInfo(string.Format("GetNotificationByGuid({0}) >>", Guid), _cat);

                // The query asks for every notification in all three categories with no id filter;
                // the wanted one is then picked client-side by Guid.
                var filter = new NotCS.NotificationFilter();
                filter.CategoryFilter = new NotCS.CategoryFilter();
                filter.CategoryFilter.Add(NotCS.NotificationCategory.Device);
                filter.CategoryFilter.Add(NotCS.NotificationCategory.Connection);
                filter.CategoryFilter.Add(NotCS.NotificationCategory.Internal);

                var notsCS = RemoteNotificationService.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen())
                    .GetNotifications(1, int.MaxValue, NotCS.NotificationSortStrategy.NewestFirst, filter, AuthenticationHelper.LoggedInGuid, AuthenticationHelper.ActiveTenant);

                // Empty and null results both raise exceptions instead of returning null, so a
                // caller always gets a row or an exception.
                if (notsCS == null)
                {
                    throw new Exception("Notification was not found in BE. Result is null.");
                }
                if (notsCS.Count() == 0)
                {
                    throw new Exception("Notification was not found in BE. Result is 0.");
                }
                else
                {
                    // The Guid match ignores case, and the first match in newest-first order wins.
                    var notInfo = notsCS.FirstOrDefault(not => not.Guid.Equals(Guid, StringComparison.InvariantCultureIgnoreCase));
                    if (notInfo != null)
                    {
                        // A conversion error is logged here and rethrown, then logged a second
                        // time by the outer catch before reaching the caller.
                        try
                        {
                            var csGrps = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups;
                            

                            var notRowModel = ConvertNotificationEvent(notInfo, RequestingHost);
                            var csGrp = csGrps.Groups.FirstOrDefault(g => g.Guid.Equals(notInfo.DeviceGroupGuid, StringComparison.InvariantCultureIgnoreCase));
                            if (csGrp == null)
                            {
                                notRowModel.AssociatedGroup.Name = "";
                            }
                            else
                            {
                                notRowModel.AssociatedGroup.Name = csGrp.DisplayName;
                            }

                            return notRowModel;
                        }
                        catch (Exception ex)
                        {
                            LogError(ex, _cat, "Failed converting NotificationEvent to model");
                            throw;
                        }
                    }
                }
                // Reached only when the list is non-empty but no event has the requested Guid.
                throw new Exception("Notification sent back in the list from BE was null");
            }
            catch (Exception ex2)
            {
                LogError(ex2, _cat, "");
                throw;
            }
        }

        /// <summary>
        /// Sets the notification as deleted
        /// </summary>
        /// <param name="notificationIDs">Notifications to set as deleted</param>
        /// <exception cref="Exception">Any exception that might have occured</exception>
        public static void DeleteNotification(List<string> notificationIDs)
        {
            // A null list is a silent no-op. Each id is handled in its own try block, so one
            // failing id doesn't stop the rest, and failures are logged, not rethrown to the
            // caller.
            if (notificationIDs != null)
            {
                notificationIDs.ForEach(notifID =>
                {
                    try
                    {

                        // Blank ids are skipped with a log entry; they are not sent to the
                        // service.
                        if (string.IsNullOrWhiteSpace(notifID))
                        {
                            LogError("SetReadStatus() called with null or empty notificationID", _cat);
                        }
                        else
                        {
                            LogError(string.Format("SetReadStatus({0}) >>", notifID), _cat);
                            // Each id is marked deleted with a separate remote call, so n ids cost
                            // n round trips.
                            RemoteNotificationService.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).MarkAsDeleted(notifID, AuthenticationHelper.LoggedInGuid, AuthenticationHelper.ActiveTenant);

                            LogError("SetReadStatus() <<", _cat);
                        }
                    }
                    catch (Exception exc)
                    {
                        LogError(exc, "SetReadStatus() failed", _cat);

                    }
                });
            }
        }

        /// <summary>
        /// Sets the notification as read
        /// </summary>
        /// <param name="notificationID">Notification to set as read</param>
        /// <exception cref="Exception">Any exception that might have occured</exception>
        public static void SetRead(string notificationID)
        {
            // Wraps the single id in a one-item list, so a blank or failing id is logged and
            // swallowed exactly as in SetReadStatus.
            SetReadStatus(new List<string>{notificationID}, true);
        }

        /// <summary>
        /// Sets a read status on the specified notifIds
        /// </summary>
        /// <param name="notificationIDs">List of notifID to set read status</param>
        /// <exception cref="Exception">Any exception that might have occured</exception>
        public static void SetReadStatus(List<string> notificationIDs, bool isRead)
        {
            // A null list does nothing. Every id gets its own try block, so a failure on one is
            // logged and the loop goes on with the next; no exception reaches the caller.
            if (notificationIDs != null)
            {
                notificationIDs.ForEach(notifID =>
                {
                    try
                    {

                        // Blank ids are logged and skipped before any remote call.
                        if (string.IsNullOrWhiteSpace(notifID))
                        {
                            LogError("SetReadStatus() called with null or empty notificationID", _cat);
                        }
                        else
                        {
                            LogError(string.Format("SetReadStatus({0}) >>", notifID), _cat);
                            // The same isRead value is applied to every id, one remote call per
                            // id.
                            RemoteNotificationService.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).SetReadStatus(notifID, isRead, AuthenticationHelper.LoggedInGuid, AuthenticationHelper.ActiveTenant);

                            LogError("SetReadStatus() <<", _cat);
                        }
                    }
                    catch (Exception exc)
                    {
                        LogError(exc, "SetReadStatus() failed", _cat);

                    }
                });
            }
        }

        /// <summary>
        ///  Retrieves a list of similar device names based on the device list available
        /// </summary>
        /// <param name="startsWith">The string prefix to use for similarity search</param>
        /// <returns>The list of similar devices available</returns>
        /// <exception cref="Exception">Any exception that might have occured</exception>
        public static List<DeviceNameModel> SearchAllUsersEmailAutoComplete(string startsWith)
        {
            try
            {

                // Despite the method name, the results are device friendly names taken from the
                // configuration's device list.
                var dirEntryList = new List<DeviceNameModel>();

                var devices = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices.Devices;
                // Matches names by case-insensitive prefix, skips devices with no name or whose
                // ParentGuid equals Group.UNCLASSIFIED_GRP_GUID, and keeps duplicates. An empty
                // startsWith matches every named device, and a null one makes StartsWith throw
                // once any named device is checked.
                devices.Where(x => x.FriendlyName != null && x.FriendlyName.StartsWith(startsWith, StringComparison.InvariantCultureIgnoreCase) && !x.ParentGuid.Equals(Group.UNCLASSIFIED_GRP_GUID)).Select(x => x.FriendlyName).ToList()
                    .ForEach(device =>
                    {
                        // Names that are empty or only whitespace pass the prefix test for an
                        // empty prefix, so they are dropped here instead.
                        if (!string.IsNullOrWhiteSpace(device))
                        {
                            // The same name fills both label and value, as an autocomplete entry
                            // pair.
                            dirEntryList.Add(new DeviceNameModel() { label = device, value = device });
                        }
                    });

                return dirEntryList;
            }
            catch (Exception ex2)
            {
                LogError(ex2, "SearchAllUsersEmailAutoComplete() failed", _cat);
                throw;
            }
        }

        /// <summary>
        /// Retrieves all the notifications based on notification type and filters passed.
        /// All notification reasons of this type will be retrieved unless they are located inside of the "More" button.
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public static NotificationsPageInfoModel GetFilteredNotifications(FilterNotificationModel filter, string RequestingHost)
        {
            try
            {
                // A null filter fails here with a NullReferenceException, which the catch below
                // logs and rethrows.
                LogInfo(string.Format("GetNotifications({0}) >>", filter.NotificationType.ToString()), _cat);
                // User settings are attached to the page even when the backend returns nothing.
                var pageModel = new NotificationsPageInfoModel
                {
                    UserSettingsModel = ProfileBagHelper.GetNotificationsUserSettings()
                };

                // Builds the backend filter from the UI model and queries page 1 with
                // int.MaxValue, newest first.
                var notificationEvents = RetrieveFilteredNotifications(filter);

                if (notificationEvents == null)
                {
                    LogInfo("Notifications returned where null from BE", _cat);
                }
                else
                {
                    LogInfo(notificationEvents.Count() + " Notifications returned from BE", _cat);
                    //convert to UI models

                    var notificationRowModels = ConvertToNotificationsRowModels(RequestingHost, notificationEvents);
                    // Rows are added one per event, without the reason grouping done in
                    // GetNotifications.
                    pageModel.TableRows.AddRange(notificationRowModels);
                    
                }

                LogInfo("GetNotifications() <<", _cat);
                return pageModel;
            }
            catch (Exception ex2)
            {
                LogError(ex2, _cat, "");
                throw;
            }
        }

        /// <summary>
        /// Converts each event with ConvertNotificationEvent and fills in its group display name
        /// from groups fetched once. An exception at any row is logged with the number of rows
        /// already done, and the rows built so far are returned; the method doesn't throw.
        /// </summary>
        private static List<NotificationsRowModel> ConvertToNotificationsRowModels(string requestingHost, IEnumerable<NotCS.NotificationEvent> notificationEvents)
        {
            var notificationRowModels = new List<NotificationsRowModel>();
            var notificationIdx = 0;
            try
            {
                // The group list is fetched inside the try, so a failure to read configuration
                // also yields an empty list instead of an exception.
                var groups = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups;

                // ToList() materializes the events before the loop; a null sequence would throw
                // here and be caught, returning an empty list.
                notificationEvents.ToList().ForEach(notificationEvent =>
                    {
                        var notificationRowModel = ConvertNotificationEvent(notificationEvent, requestingHost);

                        var group = groups.Groups.FirstOrDefault(g => g.Guid.Equals(notificationEvent.DeviceGroupGuid, StringComparison.InvariantCultureIgnoreCase));
                        // No matching group gives string.Empty, matching the empty-name rule used
                        // elsewhere in this class.
                        notificationRowModel.AssociatedGroup.Name = group == null ? string.Empty : group.DisplayName;

                        notificationRowModels.Add(notificationRowModel);

                        notificationIdx++;
                    });
            }
            catch (Exception ex)
            {
                var err = string.Format("Failed converting NotificationEvents to models at index {0}", notificationIdx);
                LogError(ex, _cat, err);
            }
            return notificationRowModels;
        }

        /// <summary>
        /// Combines CreateNotificationFilter with a single unpaged query; the result may be null,
        /// which callers check.
        /// </summary>
        private static IEnumerable<NotCS.NotificationEvent> RetrieveFilteredNotifications(FilterNotificationModel filter)
        {
            var notificationFilter = CreateNotificationFilter(filter);
            return RemoteNotificationService.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen())
                .GetNotifications(1, int.MaxValue, NotCS.NotificationSortStrategy.NewestFirst, notificationFilter, AuthenticationHelper.LoggedInGuid, AuthenticationHelper.ActiveTenant);
        }

        /// <summary>
        /// Maps each optional part of the UI filter onto the backend filter, leaving a part unset
        /// when the UI gives no value, except category and source, which are always set.
        /// </summary>
        private static NotCS.NotificationFilter CreateNotificationFilter(FilterNotificationModel filter)
        {
            var notificationFilter = new NotCS.NotificationFilter { CategoryFilter = new NotCS.CategoryFilter() };

            // A non-blank Hostname sets a one-entry device filter, but a non-empty DeviceNames
            // list below replaces it, so Hostname applies only when DeviceNames is empty or null.
            if (!string.IsNullOrWhiteSpace(filter.Hostname))
            {
                notificationFilter.DeviceFilter = new NotCS.DeviceFilter();
                notificationFilter.DeviceFilter.Add(filter.Hostname);
            }

            // The empty CategoryFilter from the initializer is replaced here by the full category
            // set for the requested type.
            notificationFilter.CategoryFilter = GetNotificationCategoryFilter(filter);

            // Zero means no lower bound. A non-zero value is passed to the DateTime(long)
            // constructor, so it is read as a tick count, not as seconds or milliseconds.
            if (filter.DateFrom != 0)
            {
                notificationFilter.DateFilter = new NotCS.DateFilter { FromDate = new DateTime(filter.DateFrom) };
            }

            if (filter.DateTo != 0)
            {
                // Reuses the DateFilter created for FromDate when one exists, so both bounds land
                // in the same filter. Zero again means no upper bound.
                notificationFilter.DateFilter = notificationFilter.DateFilter ?? new NotCS.DateFilter();
                notificationFilter.DateFilter.ToDate = new DateTime(filter.DateTo);
            }

            // A source filter is always attached; an unrecognized source expands to all four
            // sources.
            notificationFilter.SourceFilter = CreateNotificationSourceFilter(filter);

            // Groups are added only for a non-empty list; null and empty both leave GroupFilter
            // unset.
            if (filter.GroupGuids != null && filter.GroupGuids.Count > 0)
            {
                notificationFilter.GroupFilter = new NotCS.GroupFilter();
                filter.GroupGuids.ForEach(groupValue => notificationFilter.GroupFilter.Add(groupValue));
            }

            if (filter.DeviceNames != null && filter.DeviceNames.Count > 0)
            {
                notificationFilter.DeviceFilter = new NotCS.DeviceFilter();
                filter.DeviceNames.ForEach(device => notificationFilter.DeviceFilter.Add(device));
            }

            // Read and Unread are checkboxes. Both checked and both unchecked leave
            // ReadStatusFilter unset, so both read states are returned. Only Read gives Read, and
            // only Unread gives Unread.
            if (filter.Read && filter.Unread)
            {
                LogInfo("Filter does not need to be set, as all items are read or unread!", _cat);
            }
            else
            {
                if (filter.Read)
                {
                    notificationFilter.ReadStatusFilter = new NotCS.ReadStatusFilter { Status = NotCS.NotificationReadStatus.Read };
                }

                if (filter.Unread)
                {
                    // When Unread is set, Read must be false here, so this always creates a new
                    // filter with status Unread.
                    notificationFilter.ReadStatusFilter = notificationFilter.ReadStatusFilter ?? new NotCS.ReadStatusFilter();
                    notificationFilter.ReadStatusFilter.Status = NotCS.NotificationReadStatus.Unread;
                }
            }

            return notificationFilter;
        }

        /// <summary>
        /// Returns a new category set: All expands to Device, Connection and Internal, and any
        /// other type becomes one mapped category.
        /// </summary>
        private static NotCS.CategoryFilter GetNotificationCategoryFilter(FilterNotificationModel filter)
        {
            var notCategoryFilter = new NotCS.CategoryFilter();
            switch (filter.NotificationType)
            {
                case NotificationTypeModel.All:
                    notCategoryFilter.Add(NotCS.NotificationCategory.Device);
                    notCategoryFilter.Add(NotCS.NotificationCategory.Connection);
                    notCategoryFilter.Add(NotCS.NotificationCategory.Internal);
                    break;
                default:
                    notCategoryFilter.Add(ConvertNotificationTypeModel(filter.NotificationType));
                    break;
            }
            return notCategoryFilter;
        }

        /// <summary>
        /// Builds a one-source filter for a specific UI source, mapping Server to the backend
        /// Application value. Any other value, including a combined "all" choice, falls to the
        /// default and lists all four sources.
        /// </summary>
        private static NotCS.SourceFilter CreateNotificationSourceFilter(FilterNotificationModel filter)
        {
            var sourceFilter = new NotCS.SourceFilter();
            switch (filter.Source)
            {
                case NotificationSourceModel.Endpoint:
                    sourceFilter.Add(NotCS.NotificationSource.Endpoint);
                    break;
                case NotificationSourceModel.Server:
                    sourceFilter.Add(NotCS.NotificationSource.Application);
                    break;
                case NotificationSourceModel.System:
                    sourceFilter.Add(NotCS.NotificationSource.System);
                    break;
                case NotificationSourceModel.Task:
                    sourceFilter.Add(NotCS.NotificationSource.Task);
                    break;
                default:
                    sourceFilter.Add(NotCS.NotificationSource.System);
                    sourceFilter.Add(NotCS.NotificationSource.Application);
                    sourceFilter.Add(NotCS.NotificationSource.Endpoint);
                    sourceFilter.Add(NotCS.NotificationSource.Task);
                    break;
            }
            return sourceFilter;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Maps one backend event to a row model. Device-name placeholders become localized
        /// resource strings, and the host-name placeholder in the text becomes RequestingHost. The
        /// group gets only its Guid here; callers look up and set its Name afterwards, and Details
        /// is not touched.
        /// </summary>
        public static NotificationsRowModel ConvertNotificationEvent(NotCS.NotificationEvent csObj, string RequestingHost)
        {
            var devName = csObj.DeviceName;
            // Only exact matches of these two tokens are replaced; any other device name,
            // including null, is kept as is.
            if (devName == "[ALL_DEVICES_PLACEHOLDER]")
            {
                devName = HelperBase.GetString("NotificationsRowModel_AllDevices");
            }
            else if (devName == "[ALL_GROUPS_PLACEHOLDER]")
            {
                devName = HelperBase.GetString("NotificationsRowModel_AllGroups");
            }


            var m = new NotificationsRowModel
            {
                Guid = csObj.Guid,
                NotType = ConvertNotificationCategory(csObj.Category),
                IsRead = csObj.IsRead,
                Reason = ConvertNotificationReason(csObj.Reason),
                Date = csObj.Date,
                Description = csObj.Text == null ? null : csObj.Text.Replace("[HOSTNAME_PLACEHOLDER]", RequestingHost),
                Source = ConvertNotificationSource(csObj.Source),
                AssociatedGroup = new GroupModel { Guid = csObj.DeviceGroupGuid },
                AssociatedDevice = new DeviceBasicInfoModel { Name = devName }
            };
            return m;
        }

        /// <summary>
        /// Maps backend categories to UI types; an unrecognized category is shown as Connection.
        /// </summary>
        public static NotificationTypeModel ConvertNotificationCategory(NotCS.NotificationCategory csObj)
        {
            switch (csObj)
            {
                case NotCS.NotificationCategory.Device:
                    return NotificationTypeModel.Device;
                case NotCS.NotificationCategory.Connection:
                    return NotificationTypeModel.Connection;
                case NotCS.NotificationCategory.Internal:
                    return NotificationTypeModel.Internal;
                default:
                    return NotificationTypeModel.Connection;
            }
        }
        /// <summary>
        /// Reverse of ConvertNotificationCategory. All and any other unmatched type fall to
        /// Connection, which is why callers expand All themselves before calling this.
        /// </summary>
        public static NotCS.NotificationCategory ConvertNotificationTypeModel(NotificationTypeModel modelEnum)
        {
            switch (modelEnum)
            {
                case NotificationTypeModel.Device:
                    return NotCS.NotificationCategory.Device;
                case NotificationTypeModel.Connection:
                    return NotCS.NotificationCategory.Connection;
                case NotificationTypeModel.Internal:
                    return NotCS.NotificationCategory.Internal;
                default:
                    return NotCS.NotificationCategory.Connection;
            }
        }

        /// <summary>
        /// Maps each backend notification detail to its UI reason one to one, often under a shorter
        /// or differently worded member name, for example UsbFileDeleted to FileDeleted. Any detail
        /// not listed becomes Unknown instead of throwing, so a new backend value shows up as
        /// Unknown until a case is added.
        /// </summary>
        public static NotificationDetailModel ConvertNotificationReason(NotCS.NotificationDetail csObj)
        {
            switch (csObj)
            {
                case NotCS.NotificationDetail.AddDeviceGroupToExceptionGroup:
                    return NotificationDetailModel.DevAttUnauthorizedGroup;
                case NotCS.NotificationDetail.DeviceConnectionStarted:
                    return NotificationDetailModel.DevConnectionStarted;
                case NotCS.NotificationDetail.DeviceDeleted:
                    return NotificationDetailModel.DevDeleted;
                case NotCS.NotificationDetail.DeviceEncrypted:
                    return NotificationDetailModel.DevEncrypted;
                case NotCS.NotificationDetail.DeviceFilesystemDetected:
                    return NotificationDetailModel.DevFilesystemDetected;
                case NotCS.NotificationDetail.DeviceGroupChanged:
                    return NotificationDetailModel.DevGroupChanged;
                case NotCS.NotificationDetail.DeviceListenStarted:
                    return NotificationDetailModel.DevListenStarted;
                case NotCS.NotificationDetail.DevicePluginAccessDenied:
                    return NotificationDetailModel.DevPlugAclDenied;
                case NotCS.NotificationDetail.DevicePluginAccessDeniedNotRWList:
                    return NotificationDetailModel.DevPlugAclDeniedNotRWListed;
                case NotCS.NotificationDetail.DevicePluginAccessGranted:
                    return NotificationDetailModel.DevPlugAclGranted;
                case NotCS.NotificationDetail.DevicePluginAccessGrantedReadOnly:
                    return NotificationDetailModel.DevPlugAclGrantedRO;
                case NotCS.NotificationDetail.DeviceSecurityFeaturesTampered:
                    return NotificationDetailModel.DevSecFeatTampered;
                case NotCS.NotificationDetail.DeviceSecurityViolationDetected:
                    return NotificationDetailModel.DevSecViolationDet;
                case NotCS.NotificationDetail.DeviceWakeOnLan:
                    return NotificationDetailModel.DevWakeOnLan;

                case NotCS.NotificationDetail.FileCopyFromExtensionFiltered:
                    return NotificationDetailModel.FileCopyFromExtFlttrd;
                case NotCS.NotificationDetail.FileCopyFromExtensionFilteredNotRWList:
                    return NotificationDetailModel.FileCopyFromExtFltrdNotRWListed;
                case NotCS.NotificationDetail.FileCopyToExtensionFiltered:
                    return NotificationDetailModel.FileCopyToExtFlttrd;
                case NotCS.NotificationDetail.FileCopyToExtensionFilteredNotRWList:
                    return NotificationDetailModel.FileCopyToExtFltrdNotRWListed;
                case NotCS.NotificationDetail.FileCopyViolationHarmfulContentDetected:
                    return NotificationDetailModel.FileCopyFromHarmfulContent;
                case NotCS.NotificationDetail.FileCopyViolationHarmfulContentDetectedNotRWList:
                    return NotificationDetailModel.FileCopyFromHarmfulContentNotRWListed;
                case NotCS.NotificationDetail.FileReadAccessDenied:
                    return NotificationDetailModel.FileReadAclDenied;
                case NotCS.NotificationDetail.FileReadAccessDeniedNotRWList:
                    return NotificationDetailModel.FileReadAclDeniedNotRWListed;
                case NotCS.NotificationDetail.FileReadAccessGranted:
                    return NotificationDetailModel.FileReadAclGranted;
                case NotCS.NotificationDetail.FileReadAccessGrantedReadOnly:
                    return NotificationDetailModel.FileReadAclGrantedRO;
                case NotCS.NotificationDetail.FileWriteAccessDenied:
                    return NotificationDetailModel.FileWriteAclDenied;
                case NotCS.NotificationDetail.FileWriteAccessDeniedNotRWList:
                    return NotificationDetailModel.FileWriteAclDeniedNotRWListed;
                case NotCS.NotificationDetail.FileWriteAccessGranted:
                    return NotificationDetailModel.FileWriteAclGranted;
                case NotCS.NotificationDetail.FileWriteAccessGrantedReadOnly:
                    return NotificationDetailModel.FileWriteAclGrantedRO;

                case NotCS.NotificationDetail.ProcessAccessReadDenied:
                    return NotificationDetailModel.ProcAclReadDenied;
                case NotCS.NotificationDetail.ProcessAccessReadDeniedNotRWList:
                    return NotificationDetailModel.ProcAclReadDeniedNotRWListed;
                case NotCS.NotificationDetail.ProcessAccessWriteDenied:
                    return NotificationDetailModel.ProcAclWriteDenied;
                case NotCS.NotificationDetail.ProcessAccessWriteDeniedNotRWList:
                    return NotificationDetailModel.ProcAclWriteDeniedNotRWListed;
                case NotCS.NotificationDetail.ProcessViolationAntiKeyloggingBlocked:
                    return NotificationDetailModel.ProcAntiKeyLogBlocked;
                case NotCS.NotificationDetail.ProcessViolationAntiKeyloggingBlockedNotRWList:
                    return NotificationDetailModel.ProcAntiKeyLogBlockedNotRWListed;
                case NotCS.NotificationDetail.ProcessViolationAntiScreenshotBlocked:
                    return NotificationDetailModel.ProcAntiScreenShotBlocked;
                case NotCS.NotificationDetail.ProcessViolationAntiScreenshotBlockedNotRWList:
                    return NotificationDetailModel.ProcAntiScreenShotBlockedNotRWListed;

                case NotCS.NotificationDetail.RegistryAccessReadDenied:
                    return NotificationDetailModel.RegAclReadDenied;
                case NotCS.NotificationDetail.RegistryAccessReadDeniedNotRWList:
                    return NotificationDetailModel.RegAclReadDeniedNotRWListed;
                case NotCS.NotificationDetail.RegistryAccessReadGranted:
                    return NotificationDetailModel.RegAclReadGranted;
                case NotCS.NotificationDetail.RegistryAccessReadGrantedROList:
                    return NotificationDetailModel.RegAclReadGrantedRO;
                case NotCS.NotificationDetail.RegistryAccessWriteDenied:
                    return NotificationDetailModel.RegAclWriteDenied;
                case NotCS.NotificationDetail.RegistryAccessWriteDeniedNotRWList:
                    return NotificationDetailModel.RegAclWriteDeniedNotRWListed;
                case NotCS.NotificationDetail.RegistryAccessWriteGranted:
                    return NotificationDetailModel.RegAclWriteGranted;
                case NotCS.NotificationDetail.RegistryAccessWriteGrantedROList:
                    return NotificationDetailModel.RegAclWriteGrantedRO;

                case NotCS.NotificationDetail.UsbFileDeleted:
                    return NotificationDetailModel.FileDeleted;
                case NotCS.NotificationDetail.UsbFileRenamed:
                    return NotificationDetailModel.FileRenamed;
                case NotCS.NotificationDetail.UsbFileWritten:
                    return NotificationDetailModel.FileWritten;

                case NotCS.NotificationDetail.MonitoringFileTrackingEventFiles:
                    return NotificationDetailModel.MonCURatioFiles;
                case NotCS.NotificationDetail.MonitoringFileTrackingEventSize:
                    return NotificationDetailModel.MonCURatioSize;
                case NotCS.NotificationDetail.MonitoringFileTrackingEventFilesCopyFromDevice:
                    return NotificationDetailModel.MonCURatioFilesFromDev;
                case NotCS.NotificationDetail.MonitoringFileTrackingEventSizeCopyFromDevice:
                    return NotificationDetailModel.MonCURatioSizeFromDev;
                case NotCS.NotificationDetail.MonitoringFileTrackingEventFilesRenameFile:
                    return NotificationDetailModel.MonFileRenaming;
                case NotCS.NotificationDetail.MonitoringFileTrackingEventFilesWriteFile:
                    return NotificationDetailModel.MonFileWriting;
                case NotCS.NotificationDetail.MonitoringFileTrackingEventFilesDeleteFile:
                    return NotificationDetailModel.MonFileDeleting;

                case NotCS.NotificationDetail.DeviceAgentCrashed:
                    return NotificationDetailModel.DeviceAgentCrashed;
                case NotCS.NotificationDetail.DeviceAgentDetected:
                    return NotificationDetailModel.DeviceAgentDetected;
                case NotCS.NotificationDetail.DeviceAgentRestarted:
                    return NotificationDetailModel.DeviceAgentRestarted;
                case NotCS.NotificationDetail.DeviceAgentStopped:
                    return NotificationDetailModel.DeviceAgentStopped;
                case NotCS.NotificationDetail.DeviceDatabaseSynced:
                    return NotificationDetailModel.DeviceDatabaseSynced;
                case NotCS.NotificationDetail.DeviceNotProtectedChanged:
                    return NotificationDetailModel.DeviceNotProtectedChanged;
                case NotCS.NotificationDetail.DevicesCountLimitReached:
                    return NotificationDetailModel.DevicesCountLimitReached;
                case NotCS.NotificationDetail.EndpointIpAddressChanged:
                    return NotificationDetailModel.EndpointIPChanged;
                case NotCS.NotificationDetail.FileConversionFailedDelete:
                    return NotificationDetailModel.FileConversionFailedDelete;
                default:
                    return NotificationDetailModel.Unknown;
            }
        }

        /// <summary>
        /// Maps backend sources to UI sources, with Application shown as Server; any unrecognized
        /// source is shown as Endpoint.
        /// </summary>
        public static NotificationSourceModel ConvertNotificationSource(NotCS.NotificationSource csObj)
        {
            switch (csObj)
            {
                case NotCS.NotificationSource.Endpoint:
                    return NotificationSourceModel.Endpoint;
                case NotCS.NotificationSource.Application:
                    return NotificationSourceModel.Server;
                case NotCS.NotificationSource.System:
                    return NotificationSourceModel.System;
                case NotCS.NotificationSource.Task:
                    return NotificationSourceModel.Task;
                default:
                    return NotificationSourceModel.Endpoint;

            }
        }
        #endregion
    }
}
