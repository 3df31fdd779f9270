/*
 * Holds public delegates for authentication results that unit tests can overwrite. The constructor
 * gives each a default: a new SEPPrincipal from both principal delegates, true from
 * MockSetActiveCompany, and a no-op reset.
 */
using System;
using System.ServiceModel;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Base;
using LANDETRO.SEP.Core.Authentication.Base;
using LANDETRO.SEP.WCF.Client;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
    public class MockRemoteAuthentication
    {
        public Func<SEPPrincipal> MockAuthenticate;
        public Func<SEPPrincipal> MockRefreshAuthenticateClaims;
        public Func<bool> MockSetActiveCompany;
        public Action MockResetPassword;

        public MockRemoteAuthentication()
        {
            this.MockAuthenticate = () => { return new SEPPrincipal(); };
            this.MockRefreshAuthenticateClaims = () => { return new SEPPrincipal(); };
            this.MockSetActiveCompany = () => { return true; };
            this.MockResetPassword = () => { };
        }
    }
}
