/*
 * Gives the gateway endpoint-control reporting (alert counts, device usage, alert lists and hiding
 * alerts) plus temporary-access code lookups. Unlike the directory and controller wrappers, there
 * is no mock hook, so every method always makes a remote call. Each call runs inside
 * SingletonManagement.RemoteFuncCall or RemoteActionCall with the stored authentication callback.
 * Each one opens its own SEPClient with SEPFormsInspector over either IEndpointControlStore or
 * ITempAccess.
 */
using System;
using System.Collections.Generic;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.TempAccess.Base;
using LANDETRO.SEP.Store.API;
using LANDETRO.SEP.Store.Base.Data.EndpointControl;
using LANDETRO.SEP.WCF.Client;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
    public class RemoteEndpointControlReporting : IDisposable
    {
        private const string Instance = "Instance_EPSRep";
        private const string RemoteObj = "EPSRepRemote";
        /// <summary>
        /// This is the only per-instance state, and every remote call below uses it.
        /// </summary>
        private readonly Func<bool> AuthenticateCallback;

        public RemoteEndpointControlReporting(Func<bool> authenticateCallback)
        {
            AuthenticateCallback = authenticateCallback;
        }

        /// <summary>
        /// Same setup as the other gateway wrappers: it sets the settings path when an HttpContext
        /// exists, then returns a new instance.
        /// </summary>
        public static RemoteEndpointControlReporting Singleton(Func<bool> authenticateCallback)
        {
            if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Request.PhysicalApplicationPath != null)
            {
                WCFEnvironment.ClientSettingsPath = System.IO.Path.Combine(System.Web.HttpContext.Current.Request.PhysicalApplicationPath, "Settings");
            }
            return new RemoteEndpointControlReporting(authenticateCallback);
        }

        /// <summary>
        /// The result is a count per access status, as computed by the store service.
        /// </summary>
        public Dictionary<AccessStatus, int> GetAccessAlertCount()
        {
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var remoteEPSReporting = new SEPClient<IEndpointControlStore, SEPFormsInspector>(Authentication.Forms))
                    return remoteEPSReporting.Client.GetAccessAlertCount();
            }, AuthenticateCallback, (int)Authentication.Forms);
        }

        public Dictionary<DeviceCategory, int> GetDeviceUsageCount()
        {
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var remoteEPSReporting = new SEPClient<IEndpointControlStore, SEPFormsInspector>(Authentication.Forms))
                    return remoteEPSReporting.Client.GetDeviceUsageCount();
            }, AuthenticateCallback, (int)Authentication.Forms);
        }

        /// <summary>
        /// Void operations go through RemoteActionCall, which takes only the callback and no
        /// authentication mode argument.
        /// </summary>
        public void HideDeviceAlerts(List<int> deviceAlertIds)
        {
            SingletonManagement.RemoteActionCall(() =>
            {
                // The whole id list is sent in one service call. Handling of empty lists or
                // unknown ids is left to the store.
                using (var remoteEPSReporting = new SEPClient<IEndpointControlStore, SEPFormsInspector>(Authentication.Forms))
                    remoteEPSReporting.Client.HideDeviceAlert(deviceAlertIds);
            }, AuthenticateCallback);
        }

        /// <summary>
        /// No caller-supplied range. The start is local time 22 years back and the end is the
        /// current UTC time, so the window reaches from then to the present.
        /// </summary>
        public List<DeviceAlertSummary> GetDeviceAlertSummary()
        {
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var remoteEPSReporting = new SEPClient<IEndpointControlStore, SEPFormsInspector>(Authentication.Forms))
                    return remoteEPSReporting.Client.GetDeviceAlertSummary(DateTime.Now.AddYears(-22), DateTime.UtcNow);
            }, AuthenticateCallback, (int)Authentication.Forms);
        }

        /// <summary>
        /// Returns whatever enumerable the service produces. The client is already disposed by the
        /// time the caller enumerates it.
        /// </summary>
        public IEnumerable<DeviceAccessAlert> GetAllAlerts()
        {
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var remoteEPSReporting = new SEPClient<IEndpointControlStore, SEPFormsInspector>(Authentication.Forms))
                    return remoteEPSReporting.Client.GetAllAlerts();
            }, AuthenticateCallback, (int)Authentication.Forms);
        }


        /// <summary>
        /// The local id is sent as the device alert id to the store's GetDeviceAlert.
        /// </summary>
        public DeviceAccessAlert GetAlert(int id)
        {
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var remoteEPSReporting = new SEPClient<IEndpointControlStore, SEPFormsInspector>(Authentication.Forms))
                    return remoteEPSReporting.Client.GetDeviceAlert(id);
            }, AuthenticateCallback, (int)Authentication.Forms);
        }

        /// <summary>
        /// Uses the ITempAccess contract rather than the endpoint store, but with the same
        /// inspector and authentication mode.
        /// </summary>
        public RequestKeyInfo GetRequestKeyInfo(string requestKey)
        {
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var remoteTempAccess = new SEPClient<ITempAccess, SEPFormsInspector>(Authentication.Forms))
                    return remoteTempAccess.Client.GetRequestCodeInfo(requestKey);
            }, AuthenticateCallback, (int)Authentication.Forms);
        }

        /// <summary>
        /// The service takes the request key first and the key structure second, the reverse of
        /// this method's own parameter order.
        /// </summary>
        public string GetAccessCode(KeyStructure keyStructure, string requestKey)
        {
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var remoteTempAccess = new SEPClient<ITempAccess, SEPFormsInspector>(Authentication.Forms))
                    return remoteTempAccess.Client.GetTempAccessCode(requestKey, keyStructure);
            }, AuthenticateCallback, (int)Authentication.Forms);
        }


        /// <summary>
        /// Empty, because every client is scoped to its own method call.
        /// </summary>
        void IDisposable.Dispose()
        {
        }
    }
}
