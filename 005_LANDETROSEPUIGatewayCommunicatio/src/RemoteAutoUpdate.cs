/*
 * Gives the UI gateway access to the remote auto-update service: listing available and installed
 * updates, starting installation, polling whether it finished and fetching manual major upgrade
 * info. Each method returns a static test mock's result when its delegate is set. Otherwise it
 * opens an SEPClient for IAutoUpdate inside a lambda and hands that to
 * SingletonManagement.RemoteFuncCall or RemoteActionCall, together with the authenticate callback
 * kept by RemoteBase. Singleton points the WCF client settings at the web app's Settings folder
 * before building a new instance.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.Web;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Base;
using LANDETRO.SEP.Core.PEU.API;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.WCF.Client;


namespace LANDETRO.SEP.UI.Gateway.Communication
{
    /// <summary>
    /// Test doubles: a non-null delegate replaces the matching service call.
    /// </summary>
    public class MockRemoteAutoUpdate
    {
        //LANDETRO.SEP.Core.PEU.Base
        public Func<UpdatesListMessage> MockGetAvailableUpdates;
        public Func<UpdatesListMessage> MockGetInstalledUpdates;
        public Func<ManualMajorUpgrade> MockGetManualMajorUpgrade;
        public Action MockInstallAvailableUpdates;
        public Func<bool> MockInstallationFinished;

        /// <summary>
        /// The defaults return empty update lists, do nothing on install and report installation as
        /// not finished. MockGetManualMajorUpgrade stays null, so GetManualMajorUpgrade still calls
        /// the service unless a test assigns it.
        /// </summary>
        public MockRemoteAutoUpdate()
        {
            MockGetAvailableUpdates = () => new UpdatesListMessage();
            MockGetInstalledUpdates = () => new UpdatesListMessage();

            MockInstallAvailableUpdates = () => { };

            MockInstallationFinished = () => false;
        }
    }

    public class RemoteAutoUpdate : RemoteBase
    {
        /// <summary>
        /// Static, so one mock applies to every instance; passing null restores the real calls.
        /// </summary>
        private static MockRemoteAutoUpdate _mockObj = null;
        internal static void SetupMocksForUnitTests(MockRemoteAutoUpdate mockObj)
        {
            _mockObj = mockObj;
        }

        /// <summary>
        /// Each call returns a new instance bound to the given callback; the settings path is
        /// updated only inside a web request with a known physical path.
        /// </summary>
        public static RemoteAutoUpdate Singleton(Func<bool> authenticateCallback)
        {
            if ((HttpContext.Current != null) &&
                (HttpContext.Current.Request.PhysicalApplicationPath != null))
            {
                WCFEnvironment.ClientSettingsPath = Path.Combine(
                    HttpContext.Current.Request.PhysicalApplicationPath, "Settings");
            }
            return new RemoteAutoUpdate(authenticateCallback);
        }

        public RemoteAutoUpdate(Func<bool> authenticateCallback)
            : base(authenticateCallback)
        {
        }

        public UpdatesListMessage GetAvailableUpdates()
        {
            if (_mockObj != null && _mockObj.MockGetAvailableUpdates != null)
            {
                return _mockObj.MockGetAvailableUpdates();
            }

            return SingletonManagement.RemoteFuncCall( () =>
            {
                // The client is built with Authentication.None and disposed before the result is
                // returned.
                using (var serviceClient = new SEPClient<IAutoUpdate, SEPReauthFormsInspector>(Authentication.None))
                {
                    var res = serviceClient.Client.GetAvailableUpdates();

                    return res;
                }
            }, this.AuthenticateCallback);
        }

        public UpdatesListMessage GetInstalledUpdates()
        {

            if (_mockObj != null && _mockObj.MockGetInstalledUpdates != null)
            {
                return _mockObj.MockGetInstalledUpdates();
            }

            return SingletonManagement.RemoteFuncCall( () =>
            {
                using (var serviceClient = new SEPClient<IAutoUpdate, SEPReauthFormsInspector>(Authentication.None))
                {
                    var res = serviceClient.Client.GetInstalledUpdates();

                    return res;
                }
            }, this.AuthenticateCallback);
        }

        public void InstallAvailableUpdates()
        {
            if (_mockObj != null && _mockObj.MockInstallAvailableUpdates != null)
            {
                _mockObj.MockInstallAvailableUpdates();
                return;
            }

            // Void calls go through RemoteActionCall instead of RemoteFuncCall.
            SingletonManagement.RemoteActionCall( () =>
            {
                using (var serviceClient = new SEPClient<IAutoUpdate, SEPReauthFormsInspector>(Authentication.None))
                {
                    serviceClient.Client.InstallAvailableUpdates();
                }
            }, this.AuthenticateCallback);
        }

        public bool InstallationFinished()
        {
            if (_mockObj != null && _mockObj.MockInstallationFinished != null)
            {
                return _mockObj.MockInstallationFinished();
            }

            return SingletonManagement.RemoteFuncCall( () =>
            {
                // This client uses the parameterless constructor, not Authentication.None like the
                // other calls in this class.
                using (var serviceClient = new SEPClient<IAutoUpdate, SEPReauthFormsInspector>())
                {
                    return serviceClient.Client.InstallationFinished();
                }
            }, this.AuthenticateCallback);
        }

        public ManualMajorUpgrade GetManualMajorUpgrade()
        {
            if (_mockObj != null && _mockObj.MockGetManualMajorUpgrade != null)
            {
                return _mockObj.MockGetManualMajorUpgrade();
            }

            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var serviceClient = new SEPClient<IAutoUpdate, SEPReauthFormsInspector>(Authentication.None))
                {
                    var res = serviceClient.Client.GetManualMajorUpgrade();

                    return res;
                }
            }, this.AuthenticateCallback);
        }
    }

}
