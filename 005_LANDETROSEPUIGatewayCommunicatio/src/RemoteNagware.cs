/*
 * Fetches nagware messages for a language and tenant. MockRemoteNagware holds a replaceable
 * delegate that by default returns a new empty NagwareMessage. RemoteNagware returns that
 * delegate's result when a static mock is set and its delegate is non-null. Otherwise it creates a
 * new SEPClient for INagware per call and runs the request through
 * SingletonManagement.RemoteFuncCall with the constructor's authenticate callback.
 */
using System;
using System.IO;
using System.Web;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Core.PEU.API;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.WCF.Client;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
    public class MockRemoteNagware
    {
        public Func<NagwareMessage> MockGetNagwareMessages = () => { return new NagwareMessage(); };

        public MockRemoteNagware()
        {
        }
    }

    public class RemoteNagware : IDisposable
    {
        private const string Instance = "Instance_CS";
        private const string RemoteObj = "CSRemote";

        /// <summary>
        /// Shared by all instances; stays in effect until SetupMocksForUnitTests is called again,
        /// with null restoring remote calls.
        /// </summary>
        private static MockRemoteNagware _mockObj;

        private Func<bool> AuthenticateCallback;

        internal static void SetupMocksForUnitTests(MockRemoteNagware mockObj)
        {
            _mockObj = mockObj;
        }

        public RemoteNagware(Func<bool> authenticateCallback)
        {
            AuthenticateCallback = authenticateCallback;
        }

        void IDisposable.Dispose()
        {
        }

        /// <summary>
        /// Creates a new instance each call and, during a web request with a physical path, resets
        /// the process-wide client settings path to its Settings folder.
        /// </summary>
        public static RemoteNagware Singleton(Func<bool> authenticateCallback)
        {
            if (HttpContext.Current != null && HttpContext.Current.Request.PhysicalApplicationPath != null)
            {
                WCFEnvironment.ClientSettingsPath = Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath, "Settings");
            }

            return new RemoteNagware(authenticateCallback);
        }

        public NagwareMessage GetNagwareMessages(NotificationLanguage language, string tenantName)
        {
            if (_mockObj != null && _mockObj.MockGetNagwareMessages != null)
            {
                // The mock ignores language and tenantName, so every call gets the same message
                // object.
                return _mockObj.MockGetNagwareMessages();
            }

            return SingletonManagement.RemoteFuncCall(() =>
            {
                // This client is built without an Authentication argument, unlike the
                // Windows-authenticated licensing client.
                using (var client = new SEPClient<INagware, SEPReauthFormsInspector>())
                {
                    return client.Client.GetMessages(language, tenantName);
                }
            }, AuthenticateCallback);
        }
    }
}
