using System.ServiceModel;
using System.Threading.Tasks;

namespace LANDETRO.SEP.Core.Licensing.Base
{
    /// <summary>
    /// WCF contract for licensing queries. Overloads share a C# name, so each extra overload sets
    /// an explicit OperationContract Name. WCF needs unique operation names, and renaming one
    /// breaks clients bound to the old name.
    /// </summary>
    [ServiceContract]
    public interface ILicensingInfo
    {
        /// <summary>
        /// Retrieve the account details for all supported services, as validated
        /// by the current device.
        /// </summary>
        /// <returns>An combined AccountInfo and ReturnResult object</returns>
        [OperationContract]
        Task<ReturnResult> UpdateDeviceLicenseStatusForGroupAsync();

        /// <summary>
        /// Retrieve the account details for all supported services, as validated
        /// by the current device.
        /// </summary>
        /// <returns>An combined AccountInfo and ReturnResult object</returns>
        [OperationContract(Name = "UpdateDeviceLicenseStatusForGroup")]
        Task<ReturnResult> UpdateDeviceLicenseStatusForGroupAsync(string groupGuid);

        /// <summary>
        /// Retrieve the account details for all supported services, as validated
        /// by the current device. Only the licenses for the specified tenant are retrieved.
        /// </summary>
        /// <returns>An combined AccountInfo and ReturnResult object</returns>
        [OperationContract(Name = "UpdateDeviceLicenseStatusForGroupAndTenant")]
        Task<ReturnResult> UpdateDeviceLicenseStatusForGroupAsync(string groupGuid, string tenantName);

        /// <summary>
        /// Gets the account information for the account and licenses.
        /// </summary>
        /// <param name="forceRefresh">
        ///     Forces a refresh in case that the call to WCF service was failing before
        ///     so that we don't get a cached version (without updated licensing information)
        /// </param>
        /// <returns>An combined AccountInfo and ReturnResult object</returns>
        [OperationContract]
        Task<AccountInfo> GetAccountInfoAsync(bool forceRefresh);

        /// <summary>
        /// Check if the license for a service is valid or not.
        /// </summary>
        /// <param name="serviceCode">Service to check license for.</param>
        /// <param name="tenantName">Name of tenant (in the embedded scenario).</param>
        /// <returns>true if valid, false otherwise.</returns>
        [OperationContract]
        bool IsValidLicense(ServiceCode serviceCode, string tenantName);

        /// <summary>
        /// Returns the status of the embedded license.
        /// </summary>
        /// <param name="tenantName">Name of tenant (in the embedded scenario).</param>
        /// <returns>true if valid, false otherwise.</returns>
        [OperationContract]
        bool IsValidEmbeddedLicenses(string tenantName);

        /// <summary>
        /// Returns whether the tenant's trial has expired (its licence is forced to expire).
        /// </summary>
        /// <param name="tenantName">Name of tenant (in the embedded scenario).</param>
        /// <returns>true if expired, or if the tenant has no account; false otherwise.</returns>
        [OperationContract]
        bool IsTrialExpired(string tenantName);

        /// <summary>
        /// Forces a reset of the retrieved accoun This will then force a subsequent update to retrieve new licensing information from the server.
        /// </summary>
        [OperationContract]
        void ResetAccountInfo();

        /// <summary>
        ///  Determines whether the licensing retrieval failed to connect to the licensing endpoint. Used by the client to display the appropriate error message.
        /// </summary>
        [OperationContract]
        bool IsFailedToConnectWithLANDETRO();

        /// <summary>
        /// Checks if the username/password is valid against the LANDETRO Cloud login service.
        /// </summary>
        /// <param name="userName">Username to verify.</param>
        /// <param name="password">Password to verify.</param>
        /// <returns>
        /// Items upon success.
        ///     Success
        /// Items upon failure.
        ///     FailedToConnectToLANDETROCloud
        ///     AuthenticationFailed
        ///     ContactSupport
        /// </returns>
        [OperationContract]
        Task<ReturnResult> ValidateUserAsync(string userName, string password);

        /// <summary>
        /// Checks if the username/password is valid against the LANDETRO Cloud login service.
        /// </summary>
        /// <param name="userName">Username to verify.</param>
        /// <param name="password">Password to verify.</param>
        /// <param name="proxySettings">Proxy settings to use for the connection.</param>
        /// <returns>
        /// Items upon success.
        ///     Success
        /// Items upon failure.
        ///     FailedToConnectToLANDETROCloud
        ///     AuthenticationFailed
        ///     ContactSupport
        /// </returns>
        [OperationContract]
        ReturnResult ValidateUser(string userName, string password, LicensingProxySettings proxySettings);

        /// <summary>
        /// Checks if the username/password is valid against the LANDETRO Cloud login service.
        /// </summary>
        /// <param name="userName">Username to verify.</param>
        /// <param name="password">Password to verify.</param>
        /// <param name="tenantName">Name of tenant (Server Admin User Name) that the license for is restricted to.</param>
        /// <param name="proxySettings">Proxy settings to use for the connection.</param>
        /// <returns>
        /// Items upon success.
        ///     Success
        /// Items upon failure.
        ///     ProxyRequired
        ///     FailedToConnectToLANDETROCloud
        ///     AuthenticationFailed
        ///     ContactSupport
        /// </returns>
        [OperationContract(Name = "ValidateUserPostInstallAsync")]
        Task<ReturnResult> ValidateUserAsync(string userName, string password, string tenantName, LicensingProxySettings proxySettings);

        /// <summary>
        /// Get a url to a shopping cart.
        /// </summary>
        /// <param name="serviceCode">Service we wish to purchase.</param>
        /// <returns>A shopping cart with success result, or a return result with error message.</returns>
        [OperationContract]
        Task<ReturnResult> GetShoppingCartUrlAsync(ServiceCode serviceCode);

        /// <summary>
        /// Get a url to the service subscription management page.
        /// </summary>
        /// <returns>A shopping cart with success result, or a return result with error message.</returns>
        [OperationContract]
        Task<ShoppingCart> GetSubscriptionManagementCartUrlAsync();

        /// <summary>
        /// Updates the licensing information retrieved from the server based on the new tenant. Should be used in a SetupPost scenario.
        /// </summary>
        /// <param name="tenantName">Name of tenant (in the embedded scenario).</param>
        [OperationContract]
        string UpdateLicensingInformationBasedOnEvaluationTenantName(string tenantName);

        /// <summary>
        /// Registers the service for the current tenant (starts its evaluation).
        /// </summary>
        /// <param name="serviceCode">Service to register.</param>
        /// <returns>Success, or the failure returned by the licensing server.</returns>
        [OperationContract]
        Task<ReturnResult> RegisterServiceAsync(ServiceCode serviceCode);

        /// <summary>
        /// Starts a recount of the devices used per service.
        /// </summary>
        [OperationContract]
        void ScanUsage();
    }

    /// <summary>
    /// Helps unify outcome and description when communicating via the service interface.
    /// Tries to not bloat the return value count with ids to much.
    /// </summary>
    public enum ReturnCode
    {
        //
        // Summary:
        //     Includes several generic positive outcomes, like true, true but..., success withs.
        Success = 0,
        //
        // Summary:
        //     Generic failure, when the call could not be executed.
        GeneralFailure = 1,
        //
        // Summary:
        //     When authentication against LANDETRO Cloud fails.
        AuthorizationFailed = 2,
        //
        // Summary:
        //     When working in embedded mode, the name of the tenant was not determined.
        TenantNameMissing = 3,
        //
        // Summary:
        //     Catch all when the source of the error is unknown.
        ContactSupport = 4
    }

    /// <summary>
    /// Values are implicit, starting at 0, and reach the wire through LicenseInfo and contract
    /// parameters. Reordering or inserting members changes their numbers for any peer still on the
    /// old order.
    /// </summary>
    public enum ServiceCode
    {
        PatchManagement,
        Antivirus,
        EndPointControl,
        eFirewall,
        ThirdPartySoftwarePatchManagement
    }
}
