/*
 * Offers two proxy checks over WCF: one tests internet access with the proxy settings passed in,
 * the other takes only a tenant name. Both report through a SEPProxyTestResult or a
 * SEPPEUException fault.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.PEU.Base.Proxy;

namespace LANDETRO.SEP.Core.PEU.API
{
    /// <summary>
    /// Service contract of the PEU proxy test.
    /// </summary>
    [ServiceContract]
    public interface IProxy
    {
        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPProxyTestResult TestInternetAccessibility(SEPProxySettings proxySettings);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPProxyTestResult TestProxy(string tenantName);

    }
}
