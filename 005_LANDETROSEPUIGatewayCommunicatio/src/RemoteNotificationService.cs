/*
 * Exposes notification operations: create, page through, delete, mark read or unread, and send a
 * test email. Each method first checks a static MockRemoteNotificationService. If that mock and
 * the delegate for the operation are non-null, the delegate runs and no service is contacted.
 * Otherwise a new SEPClient for INotification is opened in a using block for that single call, and
 * the work is passed with the constructor's authenticate callback to
 * SingletonManagement.RemoteActionCall or RemoteFuncCall.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Core.PEU.API;
using LANDETRO.SEP.WCF.Client;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
    public class MockRemoteNotificationService
    {
        /// <summary>
        /// The Action delegates take no parameters, so a mock cannot see the arguments the real
        /// method received.
        /// </summary>
        public Action MockCreateNotification = () => {  };
        /// <summary>
        /// Default returns an empty list rather than null, so callers can enumerate the mock result
        /// directly.
        /// </summary>
        public Func<IEnumerable<NotificationEvent>> MockGetNotifications = () => { return new List<NotificationEvent>(); };
        public Action MockMarkAsDeleted = () => { };
        public Action MockSetReadStatus = () => { };
        public Func<TestEmailResult> MockSubmitTestEmail = () => { return new TestEmailResult(); };

        public MockRemoteNotificationService()
        {

        }
    }

    public class RemoteNotificationService : IDisposable
    {
        private const string Instance = "Instance_NOT";
        private const string RemoteObj = "NOTRemote";

        /// <summary>
        /// Static, so setting it affects every instance in the process until it is replaced; null
        /// means real calls.
        /// </summary>
        private static MockRemoteNotificationService _mockObj;

        private Func<bool> AuthenticateCallback;

        internal static void SetupMocksForUnitTests(MockRemoteNotificationService mockObj)
        {
            _mockObj = mockObj;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public RemoteNotificationService(Func<bool> authenticateCallback)
        {
            AuthenticateCallback = authenticateCallback;
        }

        /// <summary>
        /// Empty on purpose for the same reason as in the other wrappers: no client outlives a
        /// single method call.
        /// </summary>
        void IDisposable.Dispose()
        {

        }

        /// <summary>
        /// Returns a fresh object every time; only ClientSettingsPath, which is static and shared,
        /// is changed, and only when HttpContext.Current and its physical path are available.
        /// </summary>
        public static RemoteNotificationService Singleton(Func<bool> authenticateCallback)
        {
            if (HttpContext.Current != null && HttpContext.Current.Request.PhysicalApplicationPath != null)
            {
                WCFEnvironment.ClientSettingsPath = Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath, "Settings");
            }

            return new RemoteNotificationService(authenticateCallback);
        }
        /// <summary>
        /// CreateNotification 
        /// </summary>
        /// <param name="notificationData"></param>
        public void CreateNotification(NotificationData notificationData, string tenantName)
        {
            // A mock object whose MockCreateNotification is null makes this method call the
            // service, even though other operations stay mocked.
            if (_mockObj != null && (_mockObj.MockCreateNotification != null))
            {
                _mockObj.MockCreateNotification();
                return;
            }
            // Each call opens and disposes its own client, so consecutive calls share no
            // connection state.
            SingletonManagement.RemoteActionCall(() =>
            {
                using (var client = new SEPClient<INotification, SEPReauthFormsInspector>())
                {
                    client.Client.CreateNotification(notificationData, tenantName);
                }
            }, AuthenticateCallback
            );
        }

        public IEnumerable<NotificationEvent> GetNotifications(int page, int notificationsPerPage, NotificationSortStrategy sortStrategy,
            NotificationFilter filter, string owner, string tenantName)
        {
            if (_mockObj != null && (_mockObj.MockGetNotifications != null))
                return _mockObj.MockGetNotifications();
            // page, notificationsPerPage, sortStrategy, filter, owner and tenantName are forwarded
            // unchanged; nothing here checks their ranges.
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<INotification, SEPReauthFormsInspector>())
                {
                    // The returned sequence comes straight from the service call and is handed
                    // back through RemoteFuncCall.
                    return client.Client.GetNotifications(page, notificationsPerPage, sortStrategy, filter, owner, tenantName);
                }
            }, AuthenticateCallback);
        }

        /// <summary>
        /// MarkNotificationAsDeleted 
        /// </summary>
        /// <param name="notificationId"></param>
        /// <param name="owner"></param>
        public void MarkAsDeleted(string notificationId, string owner, string tenantName)
        {
            // The mock path skips the call entirely, so nothing is deleted and the arguments are
            // ignored.
            if (_mockObj != null && (_mockObj.MockMarkAsDeleted != null))
            {
                _mockObj.MockMarkAsDeleted();
                return;
            }
            SingletonManagement.RemoteActionCall(() =>
            {
                using (var client = new SEPClient<INotification, SEPReauthFormsInspector>())
                {
                    client.Client.MarkAsDeleted(notificationId, owner, tenantName);
                }
            }, AuthenticateCallback
            );
        }

        /// <summary>
        /// SetNotificationStatus
        /// </summary>
        /// <param name="notificationId"></param>
        /// <param name="owner"></param>
        public void SetReadStatus(string notificationId, bool isRead, string owner, string tenantName)
        {
            // isRead chooses the status sent to the service: true marks the notification read and
            // false marks it unread.
            if (_mockObj != null && (_mockObj.MockSetReadStatus != null))
            {
                _mockObj.MockSetReadStatus();
                return;
            }
            SingletonManagement.RemoteActionCall(() =>
            {
                using (var client = new SEPClient<INotification, SEPReauthFormsInspector>())
                {
                    client.Client.SetReadStatus(notificationId, isRead, owner, tenantName);
                }
            }, AuthenticateCallback
            );
        }

        /// <summary>
        /// SubmitTestEmail
        /// </summary>
        /// <param name="originator"></param>
        /// <param name="recipient"></param>
        /// <param name="smtpHost"></param>
        /// <param name="smtpPort"></param>
        /// <param name="useSsl"></param>
        /// <param name="smtpUserName"></param>
        /// <param name="smtpPassword"></param>
        /// <param name="useAuthentication"></param>
        public TestEmailResult SubmitTestEmail(string originator, string recipient, string smtpHost, int smtpPort, bool useSsl, string smtpUserName, string smtpPassword, bool useAuthentication)
        {
            // The default mock returns an empty TestEmailResult without sending mail or using the
            // SMTP settings.
            if (_mockObj != null && (_mockObj.MockSubmitTestEmail != null))
                return _mockObj.MockSubmitTestEmail();
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<INotification, SEPReauthFormsInspector>())
                {
                    // All eight SMTP arguments, password included, are forwarded in the order
                    // received.
                    return client.Client.SubmitTestEmail(originator, recipient, smtpHost, smtpPort, useSsl, smtpUserName, smtpPassword, useAuthentication);
                }
            }, AuthenticateCallback);
        }
    }
}
