/*
 * Callback contract that SEPDuplexBase.Register uses to ask a subscriber for its tenant name.
 */
using System.ServiceModel;
using LANDETRO.SEP.WCF.Base.Elements;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Base;

namespace LANDETRO.SEP.WCF.Base
{
    public interface ISEPDuplexSubscriber
    {
        [OperationContract]
        string TenantName();

    }
}
