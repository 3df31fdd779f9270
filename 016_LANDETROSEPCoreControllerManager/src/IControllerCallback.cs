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
        /// One-way: the sender doesn't wait for the client (Mono's service side never takes a
        /// callback's reply, so a two-way callback held the sender until it timed out).
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void OnAntivirusNotification(List<AntivirusEvent> changes);

        [OperationContract(IsOneWay = true)]
        void OnAntivirusStatusChange(AntivirusStatus status);

        [OperationContract(IsOneWay = true)]
        void OnEndPointSecurityNotification(List<EndPointSecurityEvent> events);
    }
}
