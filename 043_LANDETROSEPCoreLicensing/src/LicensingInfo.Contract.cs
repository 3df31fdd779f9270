using System.Threading.Tasks;
using LANDETRO.SEP.Core.Licensing.Base;

namespace LANDETRO.SEP.Core.Licensing
{
    /// <summary>
    /// The operations of <see cref="ILicensingInfo"/>, each answered by the method of this service
    /// with the same parameters and result.
    /// </summary>
    public partial class LicensingInfo
    {
        Task<ReturnResult> ILicensingInfo.UpdateDeviceLicenseStatusForGroupAsync()
        {
            return ymB();
        }

        Task<ReturnResult> ILicensingInfo.UpdateDeviceLicenseStatusForGroupAsync(string groupGuid)
        {
            return ymB(groupGuid);
        }

        Task<ReturnResult> ILicensingInfo.UpdateDeviceLicenseStatusForGroupAsync(string groupGuid, string tenantName)
        {
            return ymB(groupGuid, tenantName);
        }

        Task<AccountInfo> ILicensingInfo.GetAccountInfoAsync(bool forceRefresh)
        {
            return cR8(forceRefresh);
        }

        bool ILicensingInfo.IsValidLicense(ServiceCode serviceCode, string tenantName)
        {
            return U3s(serviceCode, tenantName);
        }

        bool ILicensingInfo.IsValidEmbeddedLicenses(string tenantName)
        {
            return Na2(tenantName);
        }

        void ILicensingInfo.ResetAccountInfo()
        {
            Z1s();
        }

        bool ILicensingInfo.IsFailedToConnectWithLANDETRO()
        {
            return S2U();
        }

        Task<ReturnResult> ILicensingInfo.ValidateUserAsync(string userName, string password)
        {
            return fQ9(userName, password);
        }

        ReturnResult ILicensingInfo.ValidateUser(string userName, string password, LicensingProxySettings proxySettings)
        {
            return Gk5(userName, password, proxySettings);
        }

        Task<ReturnResult> ILicensingInfo.ValidateUserAsync(string userName, string password, string tenantName, LicensingProxySettings proxySettings)
        {
            return fQ9(userName, password, tenantName, proxySettings);
        }

        Task<ReturnResult> ILicensingInfo.GetShoppingCartUrlAsync(ServiceCode serviceCode)
        {
            return Njf(serviceCode);
        }

        Task<ShoppingCart> ILicensingInfo.GetSubscriptionManagementCartUrlAsync()
        {
            return X54();
        }

        string ILicensingInfo.UpdateLicensingInformationBasedOnEvaluationTenantName(string tenantName)
        {
            return J7t(tenantName);
        }

        Task<ReturnResult> ILicensingInfo.RegisterServiceAsync(ServiceCode serviceCode)
        {
            return Njf(serviceCode);
        }

        void ILicensingInfo.ScanUsage()
        {
            Z1s();
        }
    }
}
