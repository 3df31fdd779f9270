// Stands in for the connection settings of the maker's accounts and licensing web-service client.
namespace Unicorn.AccountsApi.Client.Helpers
{
    /// <summary>
    /// Where the accounts service is and how it is reached.
    /// </summary>
    public interface IConfiguration
    {
        string ServiceBaseUrl { get; }

        bool UseProxy { get; set; }

        bool ProxyRequiresAuth { get; set; }

        string ProxyServerAddress { get; set; }

        int ProxyServerPort { get; set; }

        string ProxyUserName { get; set; }

        string ProxyPassword { get; set; }
    }
}
