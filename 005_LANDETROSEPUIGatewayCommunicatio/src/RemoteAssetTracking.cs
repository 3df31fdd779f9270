using System;
using System.IO;
using System.ServiceModel;
using System.Web;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.WCF.Client;
using SEPCoreData = LANDETRO.SEP.Store.Base.Data;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
    /// <summary>
    /// The default mock returns a null ticket, so callers under test must handle null.
    /// </summary>
    public class MockRemoteAssetTracking
    {
        public Func<SEPJobTicket> MockStartScanAssetTracking;

        public MockRemoteAssetTracking()
        {
            this.MockStartScanAssetTracking = () => { return null; };
        }
    }

    /// <summary>
    /// Inherits AuthenticateCallback from RemoteBase and passes it to every call for the one
    /// re-authentication retry.
    /// </summary>
    public class RemoteAssetTracking : RemoteBase
    {
        static MockRemoteAssetTracking _mockObj;
        internal static void SetupMocksForUnitTests(MockRemoteAssetTracking mockObj)
        {
            _mockObj = mockObj;
        }

        public static RemoteAssetTracking Singleton(Func<bool> authenticateCallback)
        {
            if (HttpContext.Current != null && HttpContext.Current.Request.PhysicalApplicationPath != null)
            {
                // Set the location of the WCF Client settings.
                // (The Gateway may be called also without VPath being present (like during installation) - set the Path only when available.)
                WCFEnvironment.ClientSettingsPath = Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath, "Settings");
            }

            return new RemoteAssetTracking(authenticateCallback);
        }

        public RemoteAssetTracking(Func<bool> authenticateCallback)
            : base(authenticateCallback)
        {

        }

        /// <summary>
        /// No mock hook; this always calls the asset-tracking service.
        /// </summary>
        public SEPCoreData.AssetTrackingInfo GetAssetTrackingInfo(string deviceName, string tenantName)
        {
            return SingletonManagement.RemoteFuncCall(() => // In case the singleton expires during the call - a fresh one will be created.
            {
                using (SEPClient<LANDETRO.SEP.Core.PEU.API.IAssetTracking, SEPReauthFormsInspector> client = new SEPClient<LANDETRO.SEP.Core.PEU.API.IAssetTracking, SEPReauthFormsInspector>(Authentication.Forms))
                {
                    return client.Client.GetAssetTrackingInfo(deviceName, tenantName);
                }
            }, AuthenticateCallback);
        }

        /// <summary>
        /// Starts a back-end scan and returns its job ticket; a retry after re-authentication may
        /// make the request twice.
        /// </summary>
        public SEPJobTicket StartScanAssetTracking(string device, string tenantName)
        {
            if (_mockObj != null && _mockObj.MockStartScanAssetTracking != null) { return _mockObj.MockStartScanAssetTracking(); }

            return SingletonManagement.RemoteFuncCall(() => // In case the singleton expires during the call - a fresh one will be created.
            {
                using (SEPClient<LANDETRO.SEP.Core.PEU.API.IAssetTracking, SEPReauthFormsInspector> client = new SEPClient<LANDETRO.SEP.Core.PEU.API.IAssetTracking, SEPReauthFormsInspector>(Authentication.Forms))
                {
                    return client.Client.StartScanAssetTracking(device, tenantName);
                }
            }, AuthenticateCallback);
        }

        /// <summary>
        /// These two calls pass no tenant or device, so what they cover is decided by the service.
        /// </summary>
        public SEPCoreData.DeviceMemory GetRamInfo()
        {
            return SingletonManagement.RemoteFuncCall(() => // In case the singleton expires during the call - a fresh one will be created.
            {
                using (SEPClient<LANDETRO.SEP.Core.PEU.API.IAssetTracking, SEPReauthFormsInspector> client = new SEPClient<LANDETRO.SEP.Core.PEU.API.IAssetTracking, SEPReauthFormsInspector>(Authentication.Forms))
                {
                    return client.Client.GetRamInfo();
                }
            }, AuthenticateCallback);
        }

        public SEPCoreData.SoftwareAverageInfo GetSoftwareAverageInfo()
        {
            return SingletonManagement.RemoteFuncCall(() => // In case the singleton expires during the call - a fresh one will be created.
            {
                using (SEPClient<LANDETRO.SEP.Core.PEU.API.IAssetTracking, SEPReauthFormsInspector> client = new SEPClient<LANDETRO.SEP.Core.PEU.API.IAssetTracking, SEPReauthFormsInspector>(Authentication.Forms))
                {
                    return client.Client.GetSoftwareAverageInfo();
                }
            }, AuthenticateCallback);
        }
    }
}
