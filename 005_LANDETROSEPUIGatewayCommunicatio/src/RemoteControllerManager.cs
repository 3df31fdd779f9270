/*
 * Gives the gateway access to remote controller data (agent communication settings and agent
 * installer) for a given controller id. Each call first looks at a static mock object. If that
 * mock is set and has the matching delegate, the canned value is returned with no remote call.
 * Otherwise the request runs inside SingletonManagement.RemoteFuncCall, which gets the instance's
 * authentication callback and the Forms authentication mode. A new SEPClient over the IAgent
 * contract is opened and disposed for each request.
 */
using System;
using System.IO;
using System.Web;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Core.PEU.API;
using LANDETRO.SEP.WCF.Client;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
	/// <summary>
	/// to help with testing, a static instance is set with 
	/// some mocked up input
	/// </summary>
	public class MockRemoteControllerManager
    {
        public Func<AgentCommunicationSettings> MockGetAgentCommunicationSettings;
        public Func<AgentInstallerResponse> MockGetAgentInstaller;

        public MockRemoteControllerManager()
        {
            // Defaults are fresh, empty response objects rather than null.
            MockGetAgentCommunicationSettings = () => new AgentCommunicationSettings();
            MockGetAgentInstaller = () => new AgentInstallerResponse();
        }
    }

    public class RemoteControllerManager : RemoteBase
    {
        /// <summary>
        /// Static, so one mock set by a test affects every instance in the process until it is
        /// replaced.
        /// </summary>
        private static MockRemoteControllerManager _mockObj;

        /// <summary>
        /// Call this method before calling any other methods on this class. 
        /// This is used by the unit tests.  They are always run prior to 
        /// execution of any methods
        /// </summary>
        internal static void SetupMocksForUnitTests(MockRemoteControllerManager mockObj)
        {
            _mockObj = mockObj;
        }

        public static RemoteControllerManager Singleton(Func<bool> authenticateCallback)
        {
            // Outside a web request there is no HttpContext, and the client settings path is left
            // as it was.
            if (HttpContext.Current != null && HttpContext.Current.Request.PhysicalApplicationPath != null)
            {
                WCFEnvironment.ClientSettingsPath = Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath, "Settings");
            }

            // Despite the method name, a new instance is returned on every call; only the settings
            // path is global.
            return new RemoteControllerManager(authenticateCallback);
        }

        public RemoteControllerManager(Func<bool> authenticateCallback)
            : base(authenticateCallback)
        {
        }

        public AgentCommunicationSettings GetAgentCommunicationSettings(string controllerId)
        {
            // A non-null mock whose delegate was set to null falls through to the real remote
            // call.
            if (_mockObj != null && _mockObj.MockGetAgentCommunicationSettings != null)
                return _mockObj.MockGetAgentCommunicationSettings();

            return SingletonManagement.RemoteFuncCall(() =>
            {
                // The client is disposed as soon as the single call returns, so no connection
                // outlives the request.
                using (var remoteControllerManager = new SEPClient<IAgent, SEPReauthFormsInspector>(Authentication.Forms))
                    return remoteControllerManager.Client.GetAgentCommunicationSettings(controllerId);
            }, AuthenticateCallback, (int)Authentication.Forms);
        }

        public AgentInstallerResponse GetAgentInstaller(string controllerId)
        {
            if (_mockObj != null && _mockObj.MockGetAgentInstaller != null)
                return _mockObj.MockGetAgentInstaller();

            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var remoteControllerManager = new SEPClient<IAgent, SEPReauthFormsInspector>(Authentication.Forms))
                    return remoteControllerManager.Client.GetAgentInstaller(controllerId);
            }, AuthenticateCallback, (int)Authentication.Forms);
        }
    }
}
