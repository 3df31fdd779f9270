// Stands in for the client interface of the maker's accounts and licensing web-service client.
namespace Unicorn.AccountsApi.Client.Interfaces
{
    using System.Threading.Tasks;
    using Unicorn.AccountsApi.Client.Helpers;
    using Unicorn.AccountsApi.Client.Models;

    /// <summary>
    /// The calls a product makes to the accounts service: sign in and register, refresh the
    /// authorization, read the registration and its licences, change the registration, ask for the
    /// purchase page and report usage.
    /// </summary>
    public interface IAccountsApiClient
    {
        string ClientId { get; }

        IConfiguration Configuration { get; }

        Task<AuthorizationResponse> RegisterProductAndAuthorizeAsync(string userName, string password);

        Task<AuthorizationResponse> RefreshAuthorizationAsync(RefreshAuthorizationRequest request);

        Task<GetRegistrationOverviewResponse> GetRegistrationOverviewAsync(GetRegistrationOverviewRequest request);

        Task<ResponseBase> ModifyRegistrationAsync(ModifyRegistrationRequest request);

        Task<GetPurchaseUrlResponse> GetPurchaseUrlAsync(GetPurchaseUrlRequest request);

        Task<ResponseBase> PostSingleUsageAsync(PostSingleUsageRequest request);
    }
}
