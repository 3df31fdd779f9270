using LANDETRO.SEP.Core.PEU.Base.Proxy;
using System.ServiceModel;

namespace LANDETRO.SEP.Core.PostInstall.Base
{
    /// <summary>
    /// Post Installation Service
    /// </summary>
    [ServiceContract]
    public interface IPostInstall
    {
        /// <summary>
        /// Test Internet Connection
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SEPPostInstallException))]
        SEPProxyTestResult CheckInternetConnection(SEPProxySettings proxySettings);

        /// <summary>
        /// /Returns the Domain Bios name where this server is running in
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SEPPostInstallException))]
        string GetDomainBiosName();

        /// <summary>
        /// Validation for certain database's connection string in the current server
        /// </summary>  
        [OperationContract]
        [FaultContract(typeof(SEPPostInstallException))]
        ConnectionStringResult ValidateDbConnectionString(DbConString dbConStr, DbConString[] otherConStrings);

        /// <summary>
        /// Setup Local DB
        /// </summary>  
        [OperationContract]
        bool SetupLocalDb();

        /// <summary>
        /// Restart Local DB
        /// </summary>  
        [OperationContract]
        bool RestartLocalDb();

        /// <summary>
        /// Delete Local DB
        /// </summary>  
        [OperationContract]
        bool DeleteLocalDb();  
    }
}
