/*
 * Wraps licensing operations behind methods that each check a static mock object first: if that
 * mock and its delegate for the operation are both non-null, the delegate's result is returned and
 * no remote call happens. Otherwise the method builds a new SEPClient for ILicensingInfo with
 * Windows authentication inside a using block, calls the service, and runs that work through
 * SingletonManagement.RemoteFuncCall or RemoteActionCall together with the authenticate callback
 * given at construction. Singleton returns a new instance on every call, after pointing the shared
 * WCF client settings path at the web application's Settings folder when a request is current.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Web;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.Licensing.Base;
using LANDETRO.SEP.WCF.Client;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
    public class RemoteLicensingInfo : IDisposable
    {
        /// <summary>
        /// Category name passed to Trace.WriteLine so trace output from this class can be filtered.
        /// </summary>
        private readonly string _cat = "RemoteLicensingInfo";

        private const string Instance = "Instance_ASI";
        private const string RemoteObj = "ASIRemote";

        /// <summary>
        /// Static, so one assignment changes the behaviour of every instance until it is
        /// reassigned; null means all methods make real remote calls.
        /// </summary>
        private static MockRemoteLicensingInfo _mockObj;

        /// <summary>
        /// Handed to SingletonManagement with every remote call, next to the work itself.
        /// </summary>
        private Func<bool> AuthenticateCallback;

        /// <summary>
        /// Passing null turns the mock off again for every instance.
        /// </summary>
        internal static void SetupMocksForUnitTests(MockRemoteLicensingInfo mockObj)
        {
            _mockObj = mockObj;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public RemoteLicensingInfo(Func<bool> authenticateCallback)
        {
            AuthenticateCallback = authenticateCallback;
        }

        /// <summary>
        /// Explicit implementation with an empty body: instances hold no client, because each
        /// method creates and disposes its own.
        /// </summary>
        void IDisposable.Dispose()
        {
        }

        /// <summary>
        /// ClientSettingsPath is static, so each call made during a request overwrites it for the
        /// whole process; for a physical path "C:\site\" it becomes "C:\site\Settings". With no
        /// current HttpContext the previous value is kept.
        /// </summary>
        public static RemoteLicensingInfo Singleton(Func<bool> authenticateCallback)
        {
            if (HttpContext.Current != null && HttpContext.Current.Request.PhysicalApplicationPath != null)
            {
                WCFEnvironment.ClientSettingsPath = Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath, "Settings");
            }

            return new RemoteLicensingInfo(authenticateCallback);
        }

        public AccountInfo GetLicenseInfo(bool forceRefresh)
        {
            // Both checks are needed per method, so a mock object with this one delegate set to
            // null falls through to the real call while its other delegates still apply.
            if (_mockObj != null && (_mockObj.MockGetLicenseInfo != null))
                return _mockObj.MockGetLicenseInfo();

            return SingletonManagement.RemoteFuncCall(() =>
            {
                // Task.Result blocks until the async call finishes and surfaces a failure wrapped
                // in an AggregateException.
                using (var client = new SEPClient<ILicensingInfo, SEPReauthFormsInspector>(Authentication.Windows))
                    return client.Client.GetAccountInfoAsync(forceRefresh).Result;
            }, AuthenticateCallback
            );
        }

        public void UpdateDeviceLicenseStatus()
        {
            if (_mockObj != null && (_mockObj.MockUpdateDeviceLicenseStatus != null))
            {
                _mockObj.MockUpdateDeviceLicenseStatus();
                return;
            }

            // GetAwaiter().GetResult() also blocks, but it rethrows the task's original exception
            // instead of an AggregateException, unlike the .Result calls in the other methods.
            SingletonManagement.RemoteActionCall(() =>
            {
                using (var client = new SEPClient<ILicensingInfo, SEPReauthFormsInspector>(Authentication.Windows))
                {
                    Trace.WriteLine("UpdateDeviceLicenseStatus, ...", _cat);
                    client
                        .Client
                        .UpdateDeviceLicenseStatusForGroupAsync()
                        .GetAwaiter().GetResult()
                        ;
                    // Written only when the service call returns without throwing, so a missing
                    // "completed" trace marks a failed update.
                    Trace.WriteLine("UpdateDeviceLicenseStatus, completed", _cat);
                }
            }, AuthenticateCallback
            );
        }

        public ShoppingCart GetShoppingCartUrl()
        {
            if (_mockObj != null && (_mockObj.MockGetShoppingCartUrl != null))
                return _mockObj.MockGetShoppingCartUrl();
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<ILicensingInfo, SEPReauthFormsInspector>(Authentication.Windows))
                    return client.Client.GetSubscriptionManagementCartUrlAsync().Result;
            }, AuthenticateCallback
            );
        }

        public bool HasValidLicense(ServiceCode serviceCode, string tenantName)
        {
            if (_mockObj != null && (_mockObj.MockHasValidLicense != null))
                return _mockObj.MockHasValidLicense();
            return SingletonManagement.RemoteFuncCall(() =>
            {
                // IsValidLicense is called synchronously, not through an async variant like most
                // other operations here.
                using (var client = new SEPClient<ILicensingInfo, SEPReauthFormsInspector>(Authentication.Windows))
                    return client.Client.IsValidLicense(serviceCode, tenantName);
            }, AuthenticateCallback
            );
        }

        public ReturnResult RegisterService(ServiceCode serviceCode)
        {
            if (_mockObj != null && (_mockObj.MockRegisterService != null))
                return _mockObj.MockRegisterService();
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<ILicensingInfo, SEPReauthFormsInspector>(Authentication.Windows))
                    return client.Client.RegisterServiceAsync(serviceCode).Result;
            }, AuthenticateCallback
            );
        }

        public void ScanUsage()
        {
            if (_mockObj != null && (_mockObj.MockScanUsage != null))
            {
                _mockObj.MockScanUsage();
                return;
            }
            SingletonManagement.RemoteActionCall(() =>
            {
                // ScanUsage returns nothing, so the call goes through RemoteActionCall instead of
                // RemoteFuncCall.
                using (var client = new SEPClient<ILicensingInfo, SEPReauthFormsInspector>(Authentication.Windows))
                    client.Client.ScanUsage();
            }, AuthenticateCallback
            );
        }

        public ReturnResult ValidateUser(string userName, string password)
        {
            if (_mockObj != null && (_mockObj.MockValidateUser != null))
                return _mockObj.MockValidateUser();
            return SingletonManagement.RemoteFuncCall(() =>
            {
                // The credentials are passed to the service unchanged; the mock path ignores them
                // entirely.
                using (var client = new SEPClient<ILicensingInfo, SEPReauthFormsInspector>(Authentication.Windows))
                    return client.Client.ValidateUserAsync(userName, password).Result;
            }, AuthenticateCallback
            );
        }
    }
}
