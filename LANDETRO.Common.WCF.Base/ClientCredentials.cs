namespace LANDETRO.Common.WCF.Base
{
    /// <summary>
    /// What a WCFClient signs in with: a user name and password, a tenant (company), or both.
    /// </summary>
    public class ClientCredentials
    {
        public ClientCredentials(string companyName)
        {
            CompanyName = companyName;
        }

        public ClientCredentials(string userName, string password)
        {
            Username = userName;
            Password = password;
        }

        public ClientCredentials(string userName, string password, string companyName)
            : this(userName, password)
        {
            CompanyName = companyName;
        }

        public string Username { get; set; }

        public string Password { get; set; }

        public string CompanyName { get; set; }
    }
}
