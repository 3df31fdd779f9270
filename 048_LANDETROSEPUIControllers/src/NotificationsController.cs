/*
 * Renders the notifications view and answers its JSON calls: listing, filtering, reading, deleting
 * and changing the read state of notifications, plus email autocomplete. Each JSON action runs
 * inside CallHandlingJsonException and wraps its payload with the JSON_OK status. Most lookups
 * also pass the request's host and port as one string, such as "localhost:443", to
 * NotificationsHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using LANDETRO.SEP.UI.Helpers;
using LANDETRO.SEP.UI.Helpers.Exceptions;
using LANDETRO.SEP.UI.Localization;
using LANDETRO.SEP.UI.Models;
using LANDETRO.SEP.UI.Models.Notifications;
using LANDETRO.SEP.UI.Models.Notifications.Page;
using System.Security;

namespace LANDETRO.SEP.UI.Controllers
{
    public class NotificationsController : AuthorizationController
    {
        public ActionResult Notifications()
        {
            return PartialView("Notifications", new NotificationsViewModel());
        }

        public ActionResult NotificationsByGroup(string grpGuid)
        {
            // Same partial view as Notifications, but with the group for grpGuid selected in
            // advance.
            return PartialView("Notifications", new NotificationsViewModel()
            {
                PreselectedGroup = GroupsHelper.GetGroup(grpGuid)
            });
        }

        public ActionResult GetBubbleNotifications()
        {
            return CallHandlingJsonException(() =>
            {
                return Json(new { status = JSON_OK, bubbleInfo = NotificationsHelper.GetBubbleNotifications(Request.Url.Host + ":" + Request.Url.Port) }, JsonRequestBehavior.AllowGet);
            });
        }

        public ActionResult GetNotifications(NotificationTypeModel notType)
        {
            return CallHandlingJsonException(() =>
            {
                var jsonRes = Json(new { status = JSON_OK, data = NotificationsHelper.GetNotifications(notType, Request.Url.Host + ":" + Request.Url.Port) }, JsonRequestBehavior.AllowGet);
                // The default JsonResult serializer limit is 2,097,152 characters and throws when
                // it is exceeded. Raising the limit to int.MaxValue lets long notification lists
                // serialize.
                jsonRes.MaxJsonLength = int.MaxValue;

                return jsonRes;
            });
        }

        public ActionResult GetFilteredNotifications(FilterNotificationModel filter)
        {
            return CallHandlingJsonException(() =>
            {
                // Built by hand rather than through Json() so that MaxJsonLength can be raised in
                // the initializer, with the same effect as in GetNotifications.
                return new JsonResult()
                {
                    Data = new { status = JSON_OK, data = NotificationsHelper.GetFilteredNotifications(filter, Request.Url.Host + ":" + Request.Url.Port) },
                    JsonRequestBehavior = JsonRequestBehavior.AllowGet,
                    MaxJsonLength = int.MaxValue
                };
            });
        }

        public ActionResult GetNotification(string guid)
        {
            return CallHandlingJsonException(() =>
            {
                // The notification is fetched before it is marked read, so the returned data shows
                // its state before this call changed it.
                var dat = NotificationsHelper.GetNotificationByGuid(guid, Request.Url.Host + ":" + Request.Url.Port);
                // Opening a single notification also marks it read.
                NotificationsHelper.SetRead(guid);
                return Json(new { status = JSON_OK, notification = dat }, JsonRequestBehavior.AllowGet);
            });
        }

        public ActionResult GetNotificationsForDevice(string deviceName)
        {
            return CallHandlingJsonException(() =>
            {
                // Only notifications of the AGENT_related type are returned for the device.
                return Json(new { status = JSON_OK, data = NotificationsHelper.GetNotificationsForDevice(deviceName, NotificationTypeModel.AGENT_related, Request.Url.Host + ":" + Request.Url.Port) }, JsonRequestBehavior.AllowGet);
            });
        }

        public ActionResult GenerateNotificationsTempData()
        {
            return CallHandlingJsonException(() =>
            {
                return Json(new { status = JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }

        public ActionResult DeleteNotification(List<string> notificationIDs)
        {
            return CallHandlingJsonException(() =>
            {
                NotificationsHelper.DeleteNotification(notificationIDs);

                return Json(new { status = JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }

        public ActionResult SetReadStatus(List<string> notificationIDs, bool isRead)
        {
            return CallHandlingJsonException(() =>
            {
                //custom guid prefix for select all (* + MessageStatusType)
                if (notificationIDs.Count() == 1 && notificationIDs[0].StartsWith("*"))
                {
                    // A single ID of "*" followed by a number stands for every notification of
                    // that type. For example, "*2" is cast to NotificationTypeModel value 2.
                    // Convert.ToInt32 throws if the text after "*" is not an integer.
                    NotificationTypeModel msgStatus = (NotificationTypeModel)Convert.ToInt32(notificationIDs[0].Substring(1));

                    // The wildcard is replaced by the Guid of every row that GetNotifications
                    // returns for that type, and the new list then goes through the normal update
                    // below.
                    notificationIDs = NotificationsHelper.GetNotifications(msgStatus, Request.Url.Host + ":" + Request.Url.Port)
                                              .TableRows.Select(n => n.Guid).ToList();
                }

                NotificationsHelper.SetReadStatus(notificationIDs, isRead);

                return Json(new { status = JSON_OK }, JsonRequestBehavior.AllowGet);
            });
        }

        /// <summary>
        /// Duration 0 with NoStore keeps each autocomplete response out of caches, so every typed
        /// prefix gets a fresh search.
        /// </summary>
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        public ActionResult SearchAllUsersEmailAutoComplete(string startsWith)
        {
            return CallHandlingJsonException(() =>
          {
              return Json(new { status = JSON_OK, Suggestions = NotificationsHelper.SearchAllUsersEmailAutoComplete(startsWith) }, JsonRequestBehavior.AllowGet);
          });
        }
    }
}
