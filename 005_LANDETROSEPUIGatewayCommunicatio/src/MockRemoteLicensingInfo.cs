/*
 * Holds replacement delegates for RemoteLicensingInfo's remote calls in unit tests, installed
 * through RemoteLicensingInfo.SetupMocksForUnitTests; any non-null delegate runs instead of the
 * licensing service.
 */
using LANDETRO.SEP.Core.Licensing.Base;
using System;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
    public class MockRemoteLicensingInfo
    {
        public Func<LANDETRO.SEP.Core.Licensing.Base.AccountInfo> MockGetLicenseInfo;
        public Action MockUpdateDeviceLicenseStatus;
        public Func<LANDETRO.SEP.Core.Licensing.Base.ShoppingCart> MockGetShoppingCartUrl;
        public Func<bool> MockHasValidLicense;
        public Func<LANDETRO.SEP.Core.Licensing.Base.ReturnResult> MockRegisterService;
        public Action MockScanUsage;
        public Func<LANDETRO.SEP.Core.Licensing.Base.ReturnResult> MockValidateUser;

        /// <summary>
        /// Fills every delegate with a default, so a freshly built mock diverts all seven licensing
        /// calls from the service: empty result objects, no-op actions and a license check that
        /// reports true. Setting one field back to null restores the real call for that method
        /// only.
        /// </summary>
        public MockRemoteLicensingInfo()
        {
            MockGetLicenseInfo = () => new LANDETRO.SEP.Core.Licensing.Base.AccountInfo();
            MockUpdateDeviceLicenseStatus = () => { };
            MockGetShoppingCartUrl = () => new LANDETRO.SEP.Core.Licensing.Base.ShoppingCart();
            MockHasValidLicense = () => true;
            MockRegisterService = () => new LANDETRO.SEP.Core.Licensing.Base.ReturnResult();
            MockScanUsage = () => { };
            MockValidateUser = () => new LANDETRO.SEP.Core.Licensing.Base.ReturnResult();
        }
    }
}
