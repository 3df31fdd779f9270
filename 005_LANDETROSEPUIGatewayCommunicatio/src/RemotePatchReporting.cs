/*
 * Forwards patch reporting reads and writes to a remote IPatchReporting service. Each public
 * method first checks a static mock object. When that mock and its delegate for the method are
 * set, the mock answers and the arguments are ignored. Otherwise the method opens a fresh
 * SEPClient inside a using block and runs the call through SingletonManagement.RemoteActionCall or
 * RemoteFuncCall, handing over the authenticate callback given at construction. Singleton can also
 * redirect WCF client settings to the web application's Settings folder before it builds the
 * instance.
 */
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Store.API;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.WCF.Client;
using System;
using System.Collections.Generic;
using System.Web;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
    public class RemotePatchReporting : IDisposable
    {
        private const string Instance = "Instance_PR";
        private const string RemoteObj = "PRRemote";

        /// <summary>
        /// Static, so a mock set here applies to every instance in the process until it is
        /// replaced; null sends all calls to the service.
        /// </summary>
        private static MockRemotePatchReporting _mockObj;

        /// <summary>
        /// Replaces the shared mock. Passing null, or a mock whose delegate for a method is null,
        /// makes that method call the service again.
        /// </summary>
        internal static void SetupMocksForUnitTests(MockRemotePatchReporting mockObj)
        {
            RemotePatchReporting._mockObj = mockObj;
        }

        /// <summary>
        /// Returns a new RemotePatchReporting instance
        /// </summary>
        /// <param name="authenticateCallback"></param>
        /// <returns></returns>
        public static RemotePatchReporting Singleton(Func<bool> authenticateCallback)
        {
            //this will allow the ASP.NET 4.0 server calls to work
            if (HttpContext.Current != null && HttpContext.Current.Request.PhysicalApplicationPath != null)
            {
                // The settings path changes only inside an ASP.NET request with a known physical
                // root. For a root of C:\inetpub\app the client settings are read from
                // C:\inetpub\app\Settings; otherwise the existing path is left as it is.
                WCFEnvironment.ClientSettingsPath = System.IO.Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath, "Settings");
            }

            // Each call builds a new instance; nothing is cached.
            return new RemotePatchReporting(authenticateCallback);
        }

        /// <summary>
        /// Handed unchanged to SingletonManagement with every remote call; this class never invokes
        /// it itself.
        /// </summary>
        private Func<bool> AuthenticateCallback;

        /// <summary>
        /// constructor for class RemotePatchReporting
        /// </summary>
        /// <param name="authenticateCallback"></param>
        public RemotePatchReporting(Func<bool> authenticateCallback)
        {
            this.AuthenticateCallback = authenticateCallback;
        }

        #region IDisposable Members

        /// <summary>
        /// Empty because the class holds no client between calls: each method creates and disposes
        /// its own.
        /// </summary>
        void IDisposable.Dispose()
        {
        }


        #endregion

        public void AddPatchesInfo(List<PatchInfo> patchInfo, bool append)
        {
            // The mock runs instead of the service, and neither argument reaches it.
            if (_mockObj != null && _mockObj.MockAddPatchesInfo != null)
            {
                _mockObj.MockAddPatchesInfo();
                return;
            }

            // Uses RemoteActionCall with only the callback and no integer argument, unlike the
            // query methods below.
            SingletonManagement.RemoteActionCall(() =>
            {
                using (var client = new SEPClient<IPatchReporting, SEPReauthFormsInspector>(Authentication.Windows))
                {
                    client.Client.AddPatchesInfo(patchInfo, append);
                }
            }, AuthenticateCallback);
        }

        /// <summary>
        /// The client is built with Forms authentication while (int)Authentication.Windows is
        /// handed to RemoteFuncCall; the other Forms-based queries repeat this pairing.
        /// </summary>
        public Tuple<List<PatchDescription>, List<PatchInfo>> GetPatchesInfo(PatchSearch patchSearch)
        {
            if (_mockObj != null && _mockObj.MockGetPatchesInfo != null)
            {
                return _mockObj.MockGetPatchesInfo();
            }

            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IPatchReporting, SEPReauthFormsInspector>(Authentication.Forms))
                {
                    return client.Client.GetPatchesInfo(patchSearch);
                }
            }, AuthenticateCallback, (int)Authentication.Windows);
        }

        /// <summary>
        /// Both patchSearch and hostName are ignored by the mock, which takes no parameters.
        /// </summary>
        public PatchInfo GetPatchInfoForDevice(PatchSearch patchSearch, string hostName)
        {
            if (_mockObj != null && _mockObj.MockGetPatchInfoForDevice != null)
            {
                return _mockObj.MockGetPatchInfoForDevice();
            }

            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IPatchReporting, SEPReauthFormsInspector>(Authentication.Forms))
                {
                    return client.Client.GetPatchInfoForDevice(patchSearch, hostName);
                }
            }, AuthenticateCallback, (int)Authentication.Windows);
        }

        public List<PatchInfo> GetPatchesStatus()
        {
            if (_mockObj != null && _mockObj.MockGetPatchesStatus != null)
            {
                return _mockObj.MockGetPatchesStatus();
            }

            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IPatchReporting, SEPReauthFormsInspector>(Authentication.Forms))
                {
                    return client.Client.GetPatchesStatus();
                }
            }, AuthenticateCallback, (int)Authentication.Windows);
        }

        /// <summary>
        /// Builds its client with Windows authentication, as do GetPatchInfo, GetPatchesSummary and
        /// both write methods; the remaining queries use Forms.
        /// </summary>
        public List<PatchInfo> GetPatchesInfoForGroup(string groupGuid)
        {
            if (_mockObj != null && _mockObj.MockGetPatchesInfoForGroup != null)
            {
                return _mockObj.MockGetPatchesInfoForGroup();
            }

            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IPatchReporting, SEPReauthFormsInspector>(Authentication.Windows))
                {
                    return client.Client.GetPatchesInfoForGroup(groupGuid);
                }
            }, AuthenticateCallback, (int)Authentication.Windows);
        }

        /// <summary>
        /// Returns a list for a device name, whereas GetPatchInfoForDevice takes a search plus a
        /// host name and returns a single PatchInfo.
        /// </summary>
        public List<PatchInfo> GetPatchesInfoForDevice(string deviceName)
        {
            if (_mockObj != null && _mockObj.MockGetPatchesInfoForDevice != null)
            {
                return _mockObj.MockGetPatchesInfoForDevice();
            }

            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IPatchReporting, SEPReauthFormsInspector>(Authentication.Forms))
                {
                    return client.Client.GetPatchesInfoForDevice(deviceName);
                }
            }, AuthenticateCallback, (int)Authentication.Windows);
        }

        public PatchInfo GetPatchInfo(PatchSearch patchSearch)
        {
            if (_mockObj != null && _mockObj.MockGetPatchInfo != null)
            {
                return _mockObj.MockGetPatchInfo();
            }

            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IPatchReporting, SEPReauthFormsInspector>(Authentication.Windows))
                {
                    return client.Client.GetPatchInfo(patchSearch);
                }
            }, AuthenticateCallback, (int)Authentication.Windows);
        }

        /// <summary>
        /// The tenant name is passed through as is; the mock ignores it.
        /// </summary>
        public List<PatchSummary> GetPatchesSummary(string tenantName)
        {
            if (_mockObj != null && _mockObj.MockGetPatchesSummary != null)
            {
                return _mockObj.MockGetPatchesSummary();
            }

            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IPatchReporting, SEPReauthFormsInspector>(Authentication.Windows))
                {
                    return client.Client.GetPatchesSummary(tenantName);
                }
            }, AuthenticateCallback, (int)Authentication.Windows);
        }

        /// <summary>
        /// Calls the service operation AddPatchDeviceSummary, whose name differs from this
        /// method's; the tenant name and summary go through unchanged.
        /// </summary>
        public void AddPatchSummary(string tenantName, PatchDeviceSummary patchSummary)
        {
            if (_mockObj != null && _mockObj.MockAddPatchSummary != null)
            {
                _mockObj.MockAddPatchSummary();
                return;
            }

            SingletonManagement.RemoteActionCall(() =>
            {
                using (var client = new SEPClient<IPatchReporting, SEPReauthFormsInspector>(Authentication.Windows))
                {
                    client.Client.AddPatchDeviceSummary(tenantName, patchSummary);
                }
            }, AuthenticateCallback);
        }
    }
}
