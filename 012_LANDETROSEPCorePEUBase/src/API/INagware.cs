/*
 * Offers one WCF call that returns a tenant's nag messages in the requested notification language,
 * or else a SEPPEUException fault.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.NotificationServices.Base;

namespace LANDETRO.SEP.Core.PEU.API
{
    /// <summary>
    /// Service contract of the PEU nag-message service.
    /// </summary>
    [ServiceContract]
    public interface INagware
    {
        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        NagwareMessage GetMessages(NotificationLanguage language, string tenantName);

    }
}
