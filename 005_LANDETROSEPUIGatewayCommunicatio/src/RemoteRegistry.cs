/*
 * Fetches registry messages from a remote WCF service, or from a static mock when one is
 * installed. Singleton sets the WCF client settings path to the Settings folder when running
 * inside an ASP.NET request, then returns a new instance holding the authentication callback.
 * GetRegistryMessages returns the mock's result or passes SingletonManagement.RemoteFuncCall a
 * delegate that opens a forms-authenticated client and calls GetMessages.
 */
using System;

using System.Web;
using System.IO;

using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.PEU.API;
using LANDETRO.SEP.WCF.Client;
using LANDETRO.SEP.Core.PEU.Base.Misc;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
    public class RemoteRegistry : IDisposable
    {
        #region private

        private const string Instance = "Instance_CS";
        private const string RemoteObj = "CSRemote";

        private Func<bool> AuthenticateCallback = null;

        /// <summary>
        /// Static, so one installed mock affects every instance and stays in place until it is
        /// replaced or set back to null.
        /// </summary>
        private static MockRemoteRegistry _mockObj = null;

        #endregion

        #region internal

        internal static void SetupMocksForUnitTests(MockRemoteRegistry mockObj)
        {

            _mockObj = mockObj;
        }

        #endregion

        #region public

        public RemoteRegistry(Func<bool> authenticateCallback)
        {

            AuthenticateCallback = authenticateCallback; 
        }

        void IDisposable.Dispose()
        {
        }


        /// <summary>
        /// Every call builds a new instance, and each call made under a request rewrites the static
        /// settings path.
        /// </summary>
        public static RemoteRegistry Singleton(Func<bool> authenticateCallback)
        {

            if (HttpContext.Current != null && HttpContext.Current.Request.PhysicalApplicationPath != null)
            {
                WCFEnvironment.ClientSettingsPath = Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath, "Settings");
            }

            return new RemoteRegistry(authenticateCallback);
        }

        
        public RegistryMessage GetRegistryMessages()
        {
            // The mock is used only when both the object and its delegate are set; otherwise the
            // real remote call runs.
            if (_mockObj != null && _mockObj.MockGetRegistryMessages != null)
            {
                return _mockObj.MockGetRegistryMessages();
            }
            return SingletonManagement.RemoteFuncCall<RegistryMessage>(
                delegate()
                {
                    using (SEPClient<IRegistry, SEPReauthFormsInspector> client = new SEPClient<IRegistry, SEPReauthFormsInspector>(Authentication.Forms))
                    {
                        return client.Client.GetMessages();
                    }
                }, AuthenticateCallback, 1);
        }

       
        #endregion
    }
}
