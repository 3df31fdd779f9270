using System;
using System.Collections.Generic;
using System.ServiceModel;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Provisioning.Base;
using LANDETRO.SEP.WCF.Client;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
    /// <summary>
    /// The default mocks return empty collections and an empty master tenant name.
    /// </summary>
    public class MockRemoteProvisioning
    {
        public Func<IEnumerable<string>> MockGetTenantNames;
        public Func<string> MockGetMasterTenantName;
        public Func<IEnumerable<Tenant>> MockGetTenants;
        public Action MockAddTenant;

        public MockRemoteProvisioning()
        {
            this.MockGetTenantNames = () => { return new List<string>(); };
            this.MockGetMasterTenantName = () => { return ""; };
            this.MockGetTenants = () => { return new List<Tenant>(); };
            this.MockAddTenant = () => {};
        }
    }

    /// <summary>
    /// Singleton wrapper for Provisioning
    /// on the gateway.
    /// </summary>
    public class RemoteProvisioning : IDisposable
    {
        //private constants to be used as key in adding/removing this singleton from cache 
        private const string Instance = "Instance_Provisioning";
        private const string RemoteObj = "ProvisioningRemote";

        static MockRemoteProvisioning _mockObj;
        internal static void SetupMocksForUnitTests(MockRemoteProvisioning mockObj)
        {
            _mockObj = mockObj;
        }

        /// <summary>
        /// This property returns a new instance on each read, and it has no callback.
        /// </summary>
        public static RemoteProvisioning Singleton
        {
            get
            {
                if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Request.PhysicalApplicationPath != null)
                {
                    // Set the location of the WCF Client settings.
                    // (The Gateway may be called also without VPath being present (like during installation) - set the Path only when available.)
                    WCFEnvironment.ClientSettingsPath = System.IO.Path.Combine(System.Web.HttpContext.Current.Request.PhysicalApplicationPath, "Settings");
                }

                return new RemoteProvisioning();
            }
        }

        void IDisposable.Dispose()
        {
        }

        public IEnumerable<string> GetTenantNames()
        {
            if (_mockObj != null && _mockObj.MockGetTenantNames != null) { return _mockObj.MockGetTenantNames(); }
            // No authenticate callback is passed, so an authentication fault is retried once
            // without re-authenticating.
            return SingletonManagement.RemoteFuncCall(() => // In case the singleton expires during the call - a fresh one will be created.
            {
                // Provisioning uses Windows authentication, unlike the other gateways, which use
                // Forms.
                using (SEPClient<IProvisioning, SEPReauthFormsInspector> client = new SEPClient<IProvisioning, SEPReauthFormsInspector>(Authentication.Windows))
                {
                    return client.Client.GetTenantNames();
                }
            });
        }

        public string GetMasterTenantName()
        {
            if (_mockObj != null && _mockObj.MockGetMasterTenantName != null) { return _mockObj.MockGetMasterTenantName(); }
            return SingletonManagement.RemoteFuncCall(() => // In case the singleton expires during the call - a fresh one will be created.
            {
                using (SEPClient<IProvisioning, SEPReauthFormsInspector> client = new SEPClient<IProvisioning, SEPReauthFormsInspector>(Authentication.Windows))
                {
                    return client.Client.GetMasterTenantName();
                }
            });
        }

        public IEnumerable<Tenant> GetTenants()
        {
            if (_mockObj != null && _mockObj.MockGetTenants != null) { return _mockObj.MockGetTenants(); }

            return SingletonManagement.RemoteFuncCall(() => // In case the singleton expires during the call - a fresh one will be created.
            {
                using (SEPClient<IProvisioning, SEPReauthFormsInspector> client = new SEPClient<IProvisioning, SEPReauthFormsInspector>(Authentication.Windows))
                {
                    return client.Client.GetTenants();
                }
            });
        }

        /// <summary>
        /// Builds the tenant in DirectoryMode.SMO with the handshake key set, then forwards the
        /// credentials to the service.
        /// </summary>
        public void AddTenant(string tenantLDAPURL, string tenanatDisplayName, string tenanatName, string username, string password, string handshakeKey)
        {
            if (_mockObj != null && _mockObj.MockAddTenant != null) { _mockObj.MockAddTenant(); return; }
            // RemoteActionCall may retry after a fault, so AddTenant can reach the service twice.
            SingletonManagement.RemoteActionCall(() => // In case the singleton expires during the call - a fresh one will be created.
            {
                using (SEPClient<IProvisioning, SEPReauthFormsInspector> client = new SEPClient<IProvisioning, SEPReauthFormsInspector>(Authentication.Windows))
                {
                    client.Client.AddTenant(new Tenant(tenanatName, tenanatDisplayName, tenantLDAPURL, DirectoryMode.SMO) { HandshakeKey = handshakeKey }, username, password, false);
                }
            });
        }
    }
}
