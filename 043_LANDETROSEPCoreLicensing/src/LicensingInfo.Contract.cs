using System;
using System.Linq;
using System.Threading.Tasks;
using LANDETRO.SEP.Core.Licensing.Base;

namespace LANDETRO.SEP.Core.Licensing
{
    /// <summary>
    /// The operations of <see cref="ILicensingInfo"/>, each answered by the method of this service
    /// that does what the operation's name and doc say (its Debug line names it).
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

        /// <summary>Valid while the trial is not expired and a service of the tenant has a valid licence.</summary>
        bool ILicensingInfo.IsValidEmbeddedLicenses(string tenantName)
        {
            return !Na2(tenantName) && ((ServiceCode[])Enum.GetValues(typeof(ServiceCode))).Any(code => U3s(code, tenantName));
        }

        bool ILicensingInfo.IsTrialExpired(string tenantName)
        {
            return Na2(tenantName);
        }

        /// <summary>Retrieves the caller's licensing information from the server again.</summary>
        void ILicensingInfo.ResetAccountInfo()
        {
            var tenantName = ValidateTenantName(null);
            if (tenantName != null)
                Task.Run(() => UpdateLicenseInformationAsync(tenantName, null, false)).Wait();
        }

        /// <summary>True while the caller's account has failed to reach the licensing server since a date.</summary>
        bool ILicensingInfo.IsFailedToConnectWithLANDETRO()
        {
            var tenantName = ValidateTenantName(null);
            var account = tenantName == null ? null : Accounts.Get(tenantName);
            return account != null && account.FailedConnectUnicornStartDate != DateTime.MaxValue;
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

        async Task<ReturnResult> ILicensingInfo.GetShoppingCartUrlAsync(ServiceCode serviceCode)
        {
            return await X54();
        }

        Task<ShoppingCart> ILicensingInfo.GetSubscriptionManagementCartUrlAsync()
        {
            return X54();
        }

        /// <summary>Retrieves the tenant's licensing information from the server, then answers the tenant's client id.</summary>
        string ILicensingInfo.UpdateLicensingInformationBasedOnEvaluationTenantName(string tenantName)
        {
            var validTenantName = ValidateTenantName(tenantName);
            if (validTenantName != null)
                Task.Run(() => UpdateLicenseInformationAsync(validTenantName, null, false)).Wait();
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
