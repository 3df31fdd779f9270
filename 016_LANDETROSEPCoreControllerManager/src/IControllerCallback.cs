using System.Collections.Generic;
using System.ServiceModel;

namespace LANDETRO.SEP.Core.ControllerManager.Base
{
    /// <summary>
    /// Callbacks the manager sends to a connected client.
    /// </summary>
    public interface IControllerCallback
    {
        /// <summary>
        /// Not one-way, so the sender waits for the client to answer. A slow or failing client
        /// holds up or faults the call.
        /// </summary>
        [OperationContract(IsOneWay = false)]
        void OnAntivirusNotification(List<AntivirusEvent> changes);

        [OperationContract(IsOneWay = false)]
        void OnAntivirusStatusChange(AntivirusStatus status);

        [OperationContract(IsOneWay = false)]
        void OnEndPointSecurityNotification(List<EndPointSecurityEvent> events);
    }
}
