/*
 * Forwards license requests to the IRemoteLicensingInfo WCF service: user validation, service
 * registration, license lookup and checks, shopping cart URLs, device license status updates and
 * scan usage. Each method returns its test mock's result when the matching delegate is set.
 * Otherwise it passes a closure to SingletonManagement.RemoteActionCall with a null callback, and
 * inside it a new forms-authenticated SEPClient makes one call and is disposed. Because
 * RemoteActionCall returns no value, the closure writes the result into a local that the method
 * then returns.
 */
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.ConfigurationService.API;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.Licensing.API;
using LANDETRO.SEP.Core.Licensing.Base;
using LANDETRO.SEP.WCF.Client;
using System.ServiceModel;
using System.Web;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
    public class RemoteLicensingInfo
    {
        private const string Instance = "Instance_PR";
        private const string RemoteObj = "PRRemote";
        /// <summary>
        /// Static and shared by every instance; set through SetupMocksForUnitTests and kept until
        /// replaced, with null meaning real service calls.
        /// </summary>
        private static MockRemoteLicensingInfo _mockObj;

        internal static void SetupMocksForUnitTests(MockRemoteLicensingInfo mockObj)
        {
            _mockObj = mockObj;
        }

        /// <summary>
        /// Checks the username and password against the licensing service, passing both unchanged.
        /// The null second argument sits where RemoteJobManager passes its authentication callback.
        /// </summary>
        public LANDETRO.SEP.Core.Licensing.Base.ReturnResult ValidateUser(string username, string password)
        {
            if ((_mockObj != null) && (_mockObj.MockValidateUser != null))
            {
                LANDETRO.SEP.Core.Licensing.Base.ReturnResult result = _mockObj.MockValidateUser();
                return result;
            }
            // Starts as null and stays null unless the closure completes the assignment, so
            // callers must handle a null result.
            LANDETRO.SEP.Core.Licensing.Base.ReturnResult result2 = null;
            SingletonManagement.RemoteActionCall(delegate {
                using (LANDETRO.SEP.WCF.Client.SEPClient<IRemoteLicensingInfo, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector> expressionId1 = new LANDETRO.SEP.WCF.Client.SEPClient<IRemoteLicensingInfo, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector>(Authentication.Forms))
                {
                    result2 = expressionId1.Client.ValidateUser(username, password);
                }
            }, null, 1);
            return result2;
        }

        /// <summary>
        /// Registers a service account, forwarding the user, contact, locale and site values in the
        /// same order; result handling matches ValidateUser.
        /// </summary>
        public LANDETRO.SEP.Core.Licensing.Base.ReturnResult RegisterService(string username, string password, string fullname, string email, string countrycode, string language, int siteid)
        {
            if ((_mockObj != null) && (_mockObj.MockRegisterService != null))
            {
                LANDETRO.SEP.Core.Licensing.Base.ReturnResult result = _mockObj.MockRegisterService();
                return result;
            }
            LANDETRO.SEP.Core.Licensing.Base.ReturnResult result2 = null;
            SingletonManagement.RemoteActionCall(delegate {
                using (LANDETRO.SEP.WCF.Client.SEPClient<IRemoteLicensingInfo, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector> expressionId1 = new LANDETRO.SEP.WCF.Client.SEPClient<IRemoteLicensingInfo, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector>(Authentication.Forms))
                {
                    result2 = expressionId1.Client.RegisterService(username, password, fullname, email, countrycode, language, siteid);
                }
            }, null, 1);
            return result2;
        }

        /// <summary>
        /// Fetches the account information; returns null if the closure never assigns it.
        /// </summary>
        public LANDETRO.SEP.Core.Licensing.Base.AccountInfo GetLicenseInfo()
        {
            if ((_mockObj != null) && (_mockObj.MockGetLicenseInfo != null))
            {
                LANDETRO.SEP.Core.Licensing.Base.AccountInfo result = _mockObj.MockGetLicenseInfo();
                return result;
            }
            LANDETRO.SEP.Core.Licensing.Base.AccountInfo licenseInfo = null;
            SingletonManagement.RemoteActionCall(delegate {
                using (LANDETRO.SEP.WCF.Client.SEPClient<IRemoteLicensingInfo, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector> expressionId1 = new LANDETRO.SEP.WCF.Client.SEPClient<IRemoteLicensingInfo, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector>(Authentication.Forms))
                {
                    licenseInfo = expressionId1.Client.GetLicenseInfo();
                }
            }, null, 1);
            return licenseInfo;
        }

        public bool HasValidLicense()
        {
            if ((_mockObj != null) && (_mockObj.MockHasValidLicense != null))
            {
                return _mockObj.MockHasValidLicense();
            }
            // Starts false, so the method reports no valid license unless the service call
            // completes and says otherwise.
            bool hasValidLicense = false;
            SingletonManagement.RemoteActionCall(delegate {
                using (LANDETRO.SEP.WCF.Client.SEPClient<IRemoteLicensingInfo, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector> expressionId1 = new LANDETRO.SEP.WCF.Client.SEPClient<IRemoteLicensingInfo, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector>(Authentication.Forms))
                {
                    hasValidLicense = expressionId1.Client.HasValidLicense();
                }
            }, null, 1);
            return hasValidLicense;
        }

        /// <summary>
        /// Requests a shopping cart for the site and language, passing the return URL and proxy
        /// credentials to the service.
        /// </summary>
        public LANDETRO.SEP.Core.Licensing.Base.ShoppingCart GetShoppingCartUrl(int siteId, LanguageCode language, string returnUrl, string proxyUsername, string proxyPassword)
        {
            LANDETRO.SEP.Core.Licensing.Base.ShoppingCart result;
            if ((_mockObj != null) && (_mockObj.MockGetShoppingCartUrl != null))
            {
                LANDETRO.SEP.Core.Licensing.Base.ShoppingCart cart = _mockObj.MockGetShoppingCartUrl();
                return cart;
            }
            // If a FaultException with a LicensingServiceException detail escapes
            // RemoteActionCall, an empty ShoppingCart is returned in place of the exception; other
            // exceptions still propagate.
            try
            {
                LANDETRO.SEP.Core.Licensing.Base.ShoppingCart cart2 = null;
                SingletonManagement.RemoteActionCall(delegate {
                    using (LANDETRO.SEP.WCF.Client.SEPClient<IRemoteLicensingInfo, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector> expressionId1 = new LANDETRO.SEP.WCF.Client.SEPClient<IRemoteLicensingInfo, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector>(Authentication.Forms))
                    {
                        cart2 = expressionId1.Client.GetShoppingCartUrl(siteId, language, returnUrl, proxyUsername, proxyPassword);
                    }
                }, null, 1);
                // Can still be null if the closure did not assign it, which differs from the empty
                // cart returned on a licensing fault.
                return cart2;
            }
            catch (FaultException<LicensingServiceException> exception1)
            {
                LicensingServiceException detail = exception1.Detail;
                result = new LANDETRO.SEP.Core.Licensing.Base.ShoppingCart();
            }
            return result;
        }

        /// <summary>
        /// Asks the service to update the device license status; nothing is returned to the caller.
        /// </summary>
        public void UpdateDeviceLicenseStatus()
        {
            if ((_mockObj != null) && (_mockObj.MockUpdateDeviceLicenseStatus != null))
            {
                _mockObj.MockUpdateDeviceLicenseStatus();
            }
            else
            {
                SingletonManagement.RemoteActionCall(delegate {
                    using (LANDETRO.SEP.WCF.Client.SEPClient<IRemoteLicensingInfo, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector> expressionId1 = new LANDETRO.SEP.WCF.Client.SEPClient<IRemoteLicensingInfo, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector>(Authentication.Forms))
                    {
                        expressionId1.Client.UpdateDeviceLicenseStatus();
                    }
                }, null, 1);
            }
        }

        /// <summary>
        /// Triggers scan usage on the licensing service with no arguments or result; a set mock
        /// replaces the call entirely.
        /// </summary>
        public void ScanUsage()
        {
            if ((_mockObj != null) && (_mockObj.MockScanUsage != null))
            {
                _mockObj.MockScanUsage();
            }
            else
            {
                SingletonManagement.RemoteActionCall(delegate {
                    using (LANDETRO.SEP.WCF.Client.SEPClient<IRemoteLicensingInfo, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector> expressionId1 = new LANDETRO.SEP.WCF.Client.SEPClient<IRemoteLicensingInfo, LANDETRO.SEP.WCF.Client.SEPReauthFormsInspector>(Authentication.Forms))
                    {
                        expressionId1.Client.ScanUsage();
                    }
                }, null, 1);
            }
        }
    }
}
