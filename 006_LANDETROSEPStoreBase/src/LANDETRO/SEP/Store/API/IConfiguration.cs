namespace LANDETRO.SEP.Store.API
{
    using System.ServiceModel;
    using System.Threading.Tasks;
    using LANDETRO.SEP.Store.Base;

    /// <summary>
    /// Inteface for the Configuration store.
    /// </summary>
    [ServiceContract]
    public interface IConfiguration
    {
        /// <summary>
        /// Delete all the objects for the specified tenant. Used when deleting an entire tenant.
        /// </summary>
        /// <param name="tenantName">The tenant name.</param>
        [OperationContract]
        [FaultContract(typeof(SEPStoreException))]
        void DeleteAllStoresForTenant(string tenantName);

        /// <summary>
        /// Delete all the objects for the specified tenant. Used when deleting an entire tenant.
        /// </summary>
        /// <param name="tenantName">The tenant name.</param>
        [OperationContract(Name = "DeleteAllStoresForTenantAsync")]
        [FaultContract(typeof(SEPStoreException))]
        Task DeleteAllStoresForTenantAsync(string tenantName);
    }
}
