/*
 * Holds one replaceable instance of each configuration object type plus a proxy-test delegate. All
 * of them are set to default-constructed objects, so any field reads as non-null until a caller
 * assigns something else.
 */
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.PEU.Base.Proxy;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
    public class MockRemoteConfiguration
    {
        public CSDevices MockCsDevices;
        public CSGroups MockCsGroups;
        public CSPlatform MockCsPlatform;
        public CSPolicies MockCsPolicies;
        public CSRoleBasedAccess MockCsRoleAccess;
        public CSServices MockCsServices;
        public CSSettings MockCsSettings;
        public System.Func<SEPProxyTestResult> MockTestProxySettings;

        public MockRemoteConfiguration()
        {
            MockCsDevices = new CSDevices();
            MockCsGroups = new CSGroups();
            MockCsPlatform = new CSPlatform();
            MockCsPolicies = new CSPolicies();
            MockCsRoleAccess = new CSRoleBasedAccess();
            MockCsServices = new CSServices();
            MockCsSettings = new CSSettings();
            // The default delegate builds a new result on each call rather than returning one
            // shared object.
            MockTestProxySettings = () => new SEPProxyTestResult();
        }
    }
}
