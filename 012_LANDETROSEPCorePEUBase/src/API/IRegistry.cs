using System;
using System.Collections.Generic;
using System.ServiceModel;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.PEU.Base.Misc;

namespace LANDETRO.SEP.Core.PEU.API
{
    /// <summary>
    /// Service contract of the PEU registry messages.
    /// </summary>
    [ServiceContract]
    public interface IRegistry
    {
        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        RegistryMessage GetMessages();

    }
}
