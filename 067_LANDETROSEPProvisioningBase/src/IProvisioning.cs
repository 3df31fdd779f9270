using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

namespace LANDETRO.SEP.Provisioning.Base
{
    /// <summary>
    /// Overloads need distinct Name values in OperationContract because WCF needs a unique name for
    /// each operation; AddTenant, DeleteTenant and IsSingleTenant each use one.
    /// </summary>
    [ServiceContract]
    public interface IProvisioning : IDisposable
    {
        #region Public Methods

        /// <summary>
        /// Returns true of a <see cref="Tenant"/> with a given name is already in the <see cref="Provisioning"/>
        /// </summary>
        /// <param name="tenantName"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(SEPProvisioningException))]
        bool TenantExists(string tenantName);
        
        /// <summary>
        /// Used by the Installer to add the master (com.gfilogins) tenant
        /// </summary>
        /// <param name="tenantName"></param>
        [OperationContract(Name = "AddTenantPostInstall")]
        [FaultContract(typeof(SEPProvisioningException))]
        void AddTenant(string tenantName);

        /// <summary>
        /// Adds a tenant to the Provisioning
        /// </summary>
        /// <param name="tenant"><see cref="Tenant">Tenant</see> that will be added to the <see cref="Provisioning"/>.</param>
        /// <param name="suUserName"></param>
        /// <param name="suPassword"></param>
        
        [OperationContract]
        [FaultContract(typeof(SEPProvisioningException))]
        void AddTenant(Tenant tenant, string suUserName, string suPassword, bool hostingOnly);
        
        /// <summary>
        /// Updates an existing tenant with the specified new Display name
        /// </summary>
        /// <param name="tenantName"></param>
        /// <param name="newDisplayName"></param>
        [OperationContract]
        [FaultContract(typeof(SEPProvisioningException))]
        bool EditTenantDisplayName(string tenantName, string newDisplayName);

        /// <summary>
        ///  Deletes the specified <see cref="Tenant"/> from the <see cref="Provisioning"/> 
        /// </summary>
        /// <param name="tenantName"></param>
        [OperationContract]
        [FaultContract(typeof(SEPProvisioningException))]
        bool DeleteTenant(string tenantName);
        
        /// <summary>
        /// Used by the Installer to delete tenants during reconfiguration
        /// </summary>
        /// <param name="tenantName"></param>
        /// <param name="removeDirectoryStructure"></param>
        [OperationContract(Name = "DeleteTenantPostInstall")]
        [FaultContract(typeof(SEPProvisioningException))]
        bool DeleteTenant(string tenantName,bool removeDirectoryStructure);

        /// <summary>
        /// Returns true is there is only one <see cref="Tenant"/> in the config
        /// </summary>
        /// <param name="tenant">The Single <see cref="Tenant"/> if <see cref="IsSingleTenant"/> returns true</param>
        /// <returns></returns>
        [OperationContract]
        bool IsSingleTenant(out Tenant tenant);
        
        /// <summary>
        /// Returns true is there is only one <see cref="Tenant"/> in the config
        /// </summary>
        /// <param name="tenantName">The Single <see cref="Tenant"/> name if <see cref="IsSingleTenant"/> returns true</param>
        /// <returns></returns>
        [OperationContract(Name="IsSingleTenantName")]
        bool IsSingleTenant(out string tenantName);

        /// <summary>
        /// Returns an <see cref="IEnumerable<string>"/> of tenant names
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        IEnumerable<string> GetTenantNames();
        
        /// <summary>
        /// Returns a list of tenants
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        IEnumerable<Tenant> GetTenants();
        /// <summary>
        /// Returns a give tenant
        /// </summary>
        /// <param name="tenantName"></param>
        /// <returns></returns>
        
        [OperationContract]
        [FaultContract(typeof(SEPProvisioningException))]
        Tenant GetTenant(string tenantName);
        /// <summary>
        /// This identifies the tenant by using a handshake key
        /// </summary>
        /// <param name="key">The Handshake key</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(SEPProvisioningException))]
        Tenant GetTenantForKey(string key);

        /// <summary>
        /// Returns the tenant SU Guid
        /// </summary>
        /// <param name="tenantName"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(SEPProvisioningException))]
        Guid GetSuperUserGroupGuid(string tenantName);

        /// <summary>
        /// Per the Provisioning contract, the master tenant name is null in a single-domain setup.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SEPProvisioningException))]
        string GetMasterTenantName();
        
        /// <summary>
        /// Failures reach the client as faults carrying SEPProvisioningException.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SEPProvisioningException))]
        void SwitchToMspEnvironment();
        /// <summary>
        /// Dispose is exposed as a service operation as well as through IDisposable, so calling it
        /// on a proxy sends a message to the service.
        /// </summary>
        [OperationContract]
        void Dispose();
        #endregion
    }
}
