// Stands in for the maker's accounts and licensing web-service client. The licence server it talks
// to is not here, so it refuses every request: no sign-in or registration, no token, no licence,
// no purchase page, no usage accepted.
namespace Unicorn.AccountsApi.Client
{
    using System.Threading.Tasks;
    using Unicorn.AccountsApi.Client.Helpers;
    using Unicorn.AccountsApi.Client.Interfaces;
    using Unicorn.AccountsApi.Client.LicensingService.Model;
    using Unicorn.AccountsApi.Client.Models;
    using Unicorn.AccountsApi.Client.Models.Dto;

    /// <summary>
    /// A client of the accounts service for one client id and product code.
    /// </summary>
    public class AccountsApiClient : IAccountsApiClient
    {
        /// <summary>
        /// A null configuration means the service's default settings (no address here).
        /// </summary>
        public AccountsApiClient(string clientId, string productCode, string productVersion, IConfiguration configuration)
        {
            ClientId = clientId;
            ProductCode = productCode;
            Configuration = configuration ?? new ConfigurationBase(null, null, 60000);
        }

        public string ClientId { get; private set; }

        public string ProductCode { get; private set; }

        public IConfiguration Configuration { get; private set; }

        public Task<AuthorizationResponse> RegisterProductAndAuthorizeAsync(string userName, string password)
        {
            return Task.FromResult(new AuthorizationResponse { Result = Refused("registration and authorization of " + ProductCode) });
        }

        public Task<AuthorizationResponse> RefreshAuthorizationAsync(RefreshAuthorizationRequest request)
        {
            return Task.FromResult(new AuthorizationResponse { Result = Refused("authorization refresh") });
        }

        public Task<GetRegistrationOverviewResponse> GetRegistrationOverviewAsync(GetRegistrationOverviewRequest request)
        {
            return Task.FromResult(new GetRegistrationOverviewResponse
            {
                Result = Refused("registration overview"),
                RegistrationOverview = new RegistrationOverview(),
            });
        }

        public Task<ResponseBase> ModifyRegistrationAsync(ModifyRegistrationRequest request)
        {
            return Task.FromResult(new ResponseBase { Result = Refused("registration change") });
        }

        public Task<GetPurchaseUrlResponse> GetPurchaseUrlAsync(GetPurchaseUrlRequest request)
        {
            return Task.FromResult(new GetPurchaseUrlResponse { Result = Refused("purchase page") });
        }

        public Task<ResponseBase> PostSingleUsageAsync(PostSingleUsageRequest request)
        {
            return Task.FromResult(new ResponseBase { Result = Refused("usage report") });
        }

        private static Result Refused(string what)
        {
            return new Result
            {
                IsSuccess = false,
                Code = ResultCode.AuthorizationFailed,
                Message = "The licensing service is not available: " + what + " refused.",
            };
        }
    }
}
