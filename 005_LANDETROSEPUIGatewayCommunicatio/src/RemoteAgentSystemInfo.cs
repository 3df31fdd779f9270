using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.Web;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.WCF.Client;
using SEPCoreData = LANDETRO.SEP.Store.Base.Data;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
    /// <summary>
    /// Test doubles: each delegate set to non-null replaces the real back-end call for the matching
    /// method.
    /// </summary>
    public class MockRemoteAgentSystemInfo
    {
        public Func<List<string>> MockGetActivelyUpdatedDevices;
        public Func<List<SEPCoreData.AgentSystemInfo>> MockGetAgentSystemInfoList;
        public Func<SEPCoreData.AgentSystemInfo> MockGetAgentSystemInfo;

        public MockRemoteAgentSystemInfo()
        {
            this.MockGetActivelyUpdatedDevices = () => { return new List<string>(); };
            this.MockGetAgentSystemInfoList = () => { return new List<SEPCoreData.AgentSystemInfo>(); };
            this.MockGetAgentSystemInfo = () => { return new SEPCoreData.AgentSystemInfo(); };
        }
    }

    /// <summary>
    /// Singleton wrapper for AgentSystemInfo
    /// </summary>
    public class RemoteAgentSystemInfo : IDisposable
    {
        //private constants to be used as key in adding/removing this singleton from cache 
        private const string Instance = "Instance_ASI";
        private const string RemoteObj = "ASIRemote";

        static MockRemoteAgentSystemInfo _mockObj;
        /// <summary>
        /// Static and process-wide; once set, every instance in the AppDomain returns the mock
        /// results until it is cleared with null.
        /// </summary>
        internal static void SetupMocksForUnitTests(MockRemoteAgentSystemInfo mockObj)
        {
            _mockObj = mockObj;
        }

        // Called when invocation of an operation is not authorized (Unauthorized).
        // Authentication/Authorization must be handled from the outside.
        private Func<bool> AuthenticateCallback;

        public RemoteAgentSystemInfo(Func<bool> authenticateCallback)
        {
            this.AuthenticateCallback = authenticateCallback;
        }

        void IDisposable.Dispose()
        {
        }

        /// <summary>
        /// Despite the name, this returns a new instance on each call; nothing is cached.
        /// </summary>
        public static RemoteAgentSystemInfo Singleton(Func<bool> authenticateCallback)
        {
            // Installation and other non-web callers have no HttpContext, so the settings path is
            // left unchanged.
            if (HttpContext.Current != null && HttpContext.Current.Request.PhysicalApplicationPath != null)
            {
                // Set the location of the WCF Client settings.
                // (The Gateway may be called also without VPath being present (like during installation) - set the Path only when available.)
                WCFEnvironment.ClientSettingsPath = Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath, "Settings");
            }

            return new RemoteAgentSystemInfo(authenticateCallback);
        }

        /// <summary>
        /// A fresh client is created and disposed on every attempt, so the retry after
        /// re-authentication uses a new proxy.
        /// </summary>
        public List<string> GetActivelyUpdatedDevices(TimeSpan period)
        {
            if (_mockObj != null && _mockObj.MockGetActivelyUpdatedDevices != null) { return _mockObj.MockGetActivelyUpdatedDevices(); }

            return SingletonManagement.RemoteFuncCall(() => // In case the singleton expires during the call - a fresh one will be created.
            {
                using (SEPClient<LANDETRO.SEP.Store.API.IAgentSystemInfo, SEPReauthFormsInspector> client = new SEPClient<LANDETRO.SEP.Store.API.IAgentSystemInfo, SEPReauthFormsInspector>(Authentication.Forms))
                {
                    return client.Client.GetActivelyUpdatedDevices(period);
                }
            }, AuthenticateCallback);
        }

        /// <summary>
        /// This method and the next two have no mock hook, so they always reach the back end even
        /// under unit tests.
        /// </summary>
        public SEPCoreData.StorageStatistics GetStorageStatistics(string tenantName)
        {
            return SingletonManagement.RemoteFuncCall(() => // In case the singleton expires during the call - a fresh one will be created.
            {
                using (SEPClient<LANDETRO.SEP.Store.API.IAgentSystemInfo, SEPReauthFormsInspector> client = new SEPClient<LANDETRO.SEP.Store.API.IAgentSystemInfo, SEPReauthFormsInspector>(Authentication.Forms))
                {
                    return client.Client.GetStorageStatistics(tenantName);
                }
            }, AuthenticateCallback);
        }

        public Dictionary<string, int> GetOsDistribution(string tenantName)
        {
            return SingletonManagement.RemoteFuncCall(() => // In case the singleton expires during the call - a fresh one will be created.
            {
                using (SEPClient<LANDETRO.SEP.Store.API.IAgentSystemInfo, SEPReauthFormsInspector> client = new SEPClient<LANDETRO.SEP.Store.API.IAgentSystemInfo, SEPReauthFormsInspector>(Authentication.Forms))
                {
                    return client.Client.GetAgentSystemInfoOsDistribution(tenantName);
                }
            }, AuthenticateCallback);
        }

        public Tuple<int, int> GetManagedNetworkConfigCount(string tenantName)
        {
            return SingletonManagement.RemoteFuncCall(() => // In case the singleton expires during the call - a fresh one will be created.
            {
                using (SEPClient<LANDETRO.SEP.Store.API.IAgentSystemInfo, SEPReauthFormsInspector> client = new SEPClient<LANDETRO.SEP.Store.API.IAgentSystemInfo, SEPReauthFormsInspector>(Authentication.Forms))
                {
                    return client.Client.GetManagedNetworkConfigCount(tenantName);
                }
            }, AuthenticateCallback);
        }
        
        /// <summary>
        /// The mock returns its list regardless of which host names are passed.
        /// </summary>
        public List<SEPCoreData.AgentSystemInfo> GetAgentSystemInfo(List<string> hostNames)
        {
            if (_mockObj != null && _mockObj.MockGetAgentSystemInfoList != null) { return _mockObj.MockGetAgentSystemInfoList(); }

            return SingletonManagement.RemoteFuncCall(() => // In case the singleton expires during the call - a fresh one will be created.
            {
                using (SEPClient<LANDETRO.SEP.Store.API.IAgentSystemInfo, SEPReauthFormsInspector> client = new SEPClient<LANDETRO.SEP.Store.API.IAgentSystemInfo, SEPReauthFormsInspector>(Authentication.Forms))
                {
                    return client.Client.GetAgentSystemInfo(hostNames);
                }
            }, AuthenticateCallback);
        }

        public SEPCoreData.AgentSystemInfo GetAgentSystemInfo(string hostName)
        {
            if (_mockObj != null && _mockObj.MockGetAgentSystemInfo != null) { return _mockObj.MockGetAgentSystemInfo(); }

            return SingletonManagement.RemoteFuncCall(() => // In case the singleton expires during the call - a fresh one will be created.
            {
                using (SEPClient<LANDETRO.SEP.Store.API.IAgentSystemInfo, SEPReauthFormsInspector> client = new SEPClient<LANDETRO.SEP.Store.API.IAgentSystemInfo, SEPReauthFormsInspector>(Authentication.Forms))
                {
                    return client.Client.GetAgentSystemInfo(hostName);
                }
            }, AuthenticateCallback);
        }
    }

}
