/*
 * Wraps the notification service in async methods. Each one starts a task that opens a new client
 * with STS authentication, makes one synchronous service call and disposes the client before the
 * task ends. Awaiting that task frees the caller while the call blocks a pool thread. Exceptions
 * from the service reach the awaiting caller in every method except
 * CreateEndPointControlNotification, which logs and swallows them. Methods returning data store
 * the service result in a captured local and return it after the await.
 */
using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.WCF.Client;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LANDETRO.SEP.Core.PEU.Utility
{
    public static class NotificationServiceHelper
    {
        private static string Category = "PEUNotificationServiceHelper";
        public static async Task CreateNotification(NotificationData notification, string tenantName)
        {
            await Task.Factory.StartNew(() =>
            {
                using (var client = new SEPClient<INotificationService, SEPFormsInspector>(Authentication.STS))
                {
                    client.Client.CreateNotification(notification, tenantName);
                }
            });
        }

        public static async Task CreateNotificationForReporting(NotificationData notification, string reportGuid, string tenantName)
        {
            await Task.Factory.StartNew(() =>
            {
                using (var client = new SEPClient<INotificationService, SEPFormsInspector>(Authentication.STS))
                {
                    client.Client.CreateNotificationForReportGeneration(notification, reportGuid, tenantName);
                }
            });
        }

        /// <summary>
        /// Unlike the other wrappers, failures are logged and not rethrown, so callers see no
        /// exception from the service call and cannot tell whether the notification was created.
        /// </summary>
        public static async Task CreateEndPointControlNotification(NotificationData notification, string policyRuleGuid, string tenantName)
        {
            await Task.Factory.StartNew(() =>
            {
                try
                {
                    // The entry and exit markers go through Logger.Error, the same call used for
                    // real failures; the exit marker is skipped when the service call throws.
                    Logger.Error("+++CreateEndPointControlNotification()", Category);
                    using (var client = new SEPClient<INotificationService, SEPFormsInspector>(Authentication.STS))
                    {
                        client.Client.CreateEndPointControlNotification(notification, policyRuleGuid, tenantName);
                    }
                    Logger.Error("---CreateEndPointControlNotification()", Category);
                }
                catch (Exception ex)
                {
                    Logger.Error("CreateEndPointControlNotification(). Exception: {0}", Category, ex.ToString());
                }
            });
        }

        public static async Task<IEnumerable<NotificationEvent>> RetrieveNotifications(int page, int notificationsPerPage, NotificationSortStrategy sortStrategy,
                                                    NotificationFilter filter, string owner, string tenantName)
        {
            // Stays null if the task throws before assigning it, but then the await rethrows and
            // the return below is never reached.
            IEnumerable<NotificationEvent> notifications = null;

            await Task.Factory.StartNew(() =>
            {
                using (var client = new SEPClient<INotificationService, SEPFormsInspector>(Authentication.STS))
                {
                    // Page, page size, sort, filter and owner are passed through unchanged, with
                    // no validation here.
                    notifications = client.Client.GetNotifications(page, notificationsPerPage, sortStrategy, filter, owner, tenantName);
                }
            });

            return notifications;
        }

        public static async Task SetReadStatus(string notificationId, bool isRead, string owner, string tenantName)
        {
            await Task.Factory.StartNew(() =>
            {
                using (var client = new SEPClient<INotificationService, SEPFormsInspector>(Authentication.STS))
                {
                    client.Client.SetReadStatus(notificationId, isRead, owner, tenantName);
                }
            });
        }

        public static async Task MarkAsDeleted(string notificationId, string owner, string tenantName)
        {
            await Task.Factory.StartNew(() =>
                {
                    using (var client = new SEPClient<INotificationService, SEPFormsInspector>(Authentication.STS))
                    {
                        client.Client.MarkAsDeleted(notificationId, owner, tenantName);
                    }
                });
        }

        /// <summary>
        /// The service call takes useAuthentication before the user name and password, so its
        /// positional order differs from this method's parameter order; keep the two aligned when
        /// editing either.
        /// </summary>
        public async static Task<TestEmailResult> SubmitTestEmail(string originator, string recipient, string smtpHost, int smtpPort, bool useSsl, string smtpUserName,
                                                                    string smtpPassword, bool useAuthentication)
        {
            // Holds whatever the service returns; this method adds no result of its own.
            TestEmailResult success = null;
            await Task.Factory.StartNew(() =>
            {
                using (var client = new SEPClient<INotificationService, SEPFormsInspector>(Authentication.STS))
                {
                    //Use the server to send the messages since the server has the credentials to do so.
                    success = client.Client.SubmitTestEmail(originator, recipient, smtpHost, smtpPort, useSsl, useAuthentication, smtpUserName, smtpPassword);
                }
            });

            return success;
        }
    }
}
