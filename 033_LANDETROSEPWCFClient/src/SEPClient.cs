using System;
using System.ServiceModel;
using LANDETRO.Common.WCF.Base;

namespace LANDETRO.SEP.WCF.Client
{
    /// <summary>
    /// WCF client to be used when interacting with the SEP Services using SEP Forms authentication
    /// </summary>
    /// <typeparam name="T">Type of the service endpoint</typeparam>
    /// <typeparam name="M">Type of the service callback</typeparam>
    public class SEPClient<T, M> : WCFClient<T, M>, IDisposable
        where T : class
        where M : class
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public SEPClient() : base(null, Authentication.SEP_FORMS, ClientLifeTime.CreateClientForCall, null)
        {
        }

        /// <summary>
        /// See WCFClient.WCFClient(int,long)
        /// </summary>
        public SEPClient(int numRetries, long retryTimeout) : base(null, Authentication.SEP_FORMS, ClientLifeTime.CreateClientForCall, null, numRetries, retryTimeout)
        {
        }

        /// <summary>
        /// See ServiceClientBase.ServiceClientBase(Authentication, ClientCredentials)
        /// </summary>
        /// <param name="authentication"></param>
        /// <param name="credentials"></param>
        public SEPClient(Authentication authentication, ClientCredentials credentials)
            : base(null, authentication, ClientLifeTime.CreateClientForCall, credentials)
        {
        }
        /// <summary>
        /// See ServiceClientBase.ServiceClientBase(Authentication)
        /// </summary>
        /// <param name="authentication"></param>
        public SEPClient(Authentication authentication) : base(null, authentication, ClientLifeTime.CreateClientForCall, null)
        {
        }
        /// <summary>
        /// See WCFClient.WCFClient(object)
        /// </summary>
        public SEPClient(object callback) : base(callback, Authentication.SEP_FORMS, ClientLifeTime.CreateClientForCall, null)
        {
        }
        /// <summary>
        /// See ServiceClientBase.ServiceClientBase(DuplexChannelFactory,Authentication,ClientLifeTime,ClientConfiguration)
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="authentication"></param>
        /// <param name="clientLifeTime"></param>
        public SEPClient(object callback, Authentication authentication, ClientLifeTime clientLifeTime = ClientLifeTime.CreateClientForCall)
            : base(callback, authentication, clientLifeTime, null)
        {
        }

        /// <summary>
        /// See ServiceClientBase.ServiceClientBase(Authentication)
        /// </summary>
        /// <param name="authentication"></param>
        /// <param name="numRetries"></param>
        /// <param name="retryTimeout"></param>
        public SEPClient(Authentication authentication, int numRetries, long retryTimeout) : base(null, authentication, ClientLifeTime.CreateClientForCall, null, numRetries, retryTimeout)
        {
        }

        /// <summary>
        /// Constructor to be used when Authentication.SEPFormsAuthentication authentication is being used
        /// </summary>
        /// <param name="credentials">Credentials to use with the service</param>
        public SEPClient(ClientCredentials credentials) : base(null, Authentication.SEP_FORMS, ClientLifeTime.CreateClientForCall, credentials)
        {
        }

        /// <summary>
        /// Constructor to be used when Authentication.SEPFormsAuthentication authentication is being used
        /// </summary>
        /// <param name="callback">WCF client callback instance</param>
        /// <param name="credentials">Credentials to use with the service</param>
        /// <param name="clientLifeTime"></param>
        public SEPClient(object callback, ClientCredentials credentials, ClientLifeTime clientLifeTime = ClientLifeTime.CreateClientForCall) : base(callback, Authentication.SEP_FORMS, clientLifeTime, credentials)
        {
        }

        /// <summary>
        /// Constructor to be used when Authentication.SEPFormsAuthentication needs to connect to a specific company
        /// controlled silo
        /// </summary>
        /// <param name="companyName">CompanyName of the silo to use</param>
        public SEPClient(string companyName) : base(null, Authentication.SEP_FORMS, ClientLifeTime.CreateClientForCall, new ClientCredentials(companyName))
        {
        }

        /// <summary>
        /// Constructor to be used when Authentication.SEPFormsAuthentication needs to connect to a specific company
        /// controlled silo
        /// </summary>
        /// <param name="callback">WCF client callback instance</param>
        /// <param name="companyName">CompanyName of the silo to use</param>
        public SEPClient(object callback, string companyName) : base(callback, Authentication.SEP_FORMS, ClientLifeTime.CreateClientForCall, new ClientCredentials(companyName))
        {
        }

        /// <summary>
        /// Constructor to be used when Authentication.SEPFormsAuthentication needs to connect to a specific company
        /// controlled silo
        /// </summary>
        /// <param name="callback">WCF client callback instance</param>
        /// <param name="companyName">CompanyName of the silo to use</param>
        /// <param name="numRetries">See ServiceClientBase.ServiceClientBase(Authentication,ClientCredentials,int,long)</param>
        /// <param name="retryTimeout">See ServiceClientBase.ServiceClientBase(Authentication,ClientCredentials,int,long)</param>
        /// <param name="clientLifeTime"></param>
        public SEPClient(object callback, string companyName, int numRetries, long retryTimeout, ClientLifeTime clientLifeTime = ClientLifeTime.CreateClientForCall) 
            : base(callback, Authentication.SEP_FORMS, clientLifeTime, new ClientCredentials(companyName), numRetries, retryTimeout)
        {
        }

        /// <summary>
        /// See ServiceClientBase.ServiceClientBase(Authentication,int,long)
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="numRetries"></param>
        /// <param name="retryTimeout"></param>
        public SEPClient(object callback, int numRetries, long retryTimeout) : base (callback, numRetries, retryTimeout)
        {
        }

        /// <summary>
        /// See WCFClient.WCFClient(int,long)
        /// </summary>
        /// <param name="companyName"></param>
        /// <param name="numRetries"></param>
        /// <param name="retryTimeout"></param>
        public SEPClient(string companyName, int numRetries, long retryTimeout) : this(null, companyName, numRetries, retryTimeout)
        {
        }

        /// <summary>
        /// See WCFClient.WCFClient(int,long)
        /// </summary>
        /// <param name="credentials"></param>
        /// <param name="numRetries"></param>
        /// <param name="retryTimeout"></param>
        public SEPClient(ClientCredentials credentials, int numRetries, long retryTimeout) 
            : this(null, credentials, numRetries, retryTimeout)
        {
        }

        /// <summary>
        /// Target of the (ClientCredentials, int, long) overload, which reaches it with a null
        /// callback and the default CreateClientForCall lifetime. It always uses SEP_FORMS,
        /// whatever authentication the credentials imply.
        /// </summary>
        public SEPClient(object callback, ClientCredentials credentials, int numRetries, long retryTimeout, ClientLifeTime clientLifeTime = ClientLifeTime.CreateClientForCall)
            : base(callback, Authentication.SEP_FORMS, clientLifeTime, credentials, numRetries, retryTimeout)
        {
        }

        /// <summary>
        /// Like the constructor above, but the caller picks the authentication and no credentials
        /// are passed. The (string, int, long) overload goes to the companyName form instead, which
        /// builds ClientCredentials from the company name.
        /// </summary>
        public SEPClient(object callback, Authentication authentication, int numRetries, long retryTimeout, ClientLifeTime clientLifeTime = ClientLifeTime.CreateClientForCall) : base(callback, authentication, clientLifeTime
            , null, numRetries, retryTimeout)
        {
        }

        /// <summary>
        /// Adds nothing to the base disposal. Any override that releases its own resources should
        /// call the base as well, so the base client still gets closed.
        /// </summary>
        protected override void Dispose(bool disposeManagedResources)
        {
            base.Dispose(disposeManagedResources);
        }
    }
}
