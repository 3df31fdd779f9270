// Stands in for the request and response types of the maker's accounts and licensing web-service client.
namespace Unicorn.AccountsApi.Client.Models
{
    using System;
    using Unicorn.AccountsApi.Client.Models.Dto;

    /// <summary>
    /// How the service answered a request.
    /// </summary>
    public enum ResultCode
    {
        Success,
        AuthorizationFailed,
    }

    /// <summary>
    /// The outcome of a request: success, or the code and message of the refusal.
    /// </summary>
    public class Result
    {
        public bool IsSuccess { get; set; }

        public ResultCode Code { get; set; }

        public string Message { get; set; }
    }

    public class ResponseBase
    {
        public Result Result { get; set; }
    }

    public class AuthorizationResponse : ResponseBase
    {
        public string AuthorizationToken { get; set; }

        public string RefreshToken { get; set; }
    }

    public class RefreshAuthorizationRequest
    {
        public string ClientId { get; set; }

        public string RefreshToken { get; set; }
    }

    public class GetRegistrationOverviewRequest
    {
        public string AuthorizationToken { get; set; }
    }

    public class GetRegistrationOverviewResponse : ResponseBase
    {
        public RegistrationOverview RegistrationOverview { get; set; }

        /// <summary>
        /// The service's clock when it answered.
        /// </summary>
        public DateTime? ServiceDateTime { get; set; }
    }

    public class ModifyRegistrationRequest
    {
        public string AuthorizationToken { get; set; }

        public string ModificationCode { get; set; }

        public DateTime StartDate { get; set; }
    }

    public class GetPurchaseUrlRequest
    {
        public string AuthorizationToken { get; set; }
    }

    public class GetPurchaseUrlResponse : ResponseBase
    {
        public string PurchaseUrl { get; set; }
    }

    public class PostSingleUsageRequest
    {
        public string AuthorizationToken { get; set; }

        public Usage Usage { get; set; }
    }
}
