using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace AgentFramework
{
    /// <summary>
    /// Handler of a request that an agent sent through its controller
    /// </summary>
    public delegate HttpComm.Message AgentRequestEvent(HttpComm.Message request, ClientInfo clientInfo);

    /// <summary>
    /// Service whose calls go to the agents behind a controller: the controller (Destination) gets
    /// the request wrapped in a ForwardMessage, passes it on to every agent in agentDestinations
    /// and answers with one result per agent (IntegratorController.ResultsList).
    /// </summary>
    public class ForwardService : DuplexHttpService
    {
        /// <summary>
        /// Service and method ids of the controller's forwarding service
        /// </summary>
        public const ushort ForwardServiceId = 1;
        public const ushort ForwardMethodId = 1;

        /// <summary>
        /// Agents (ids or names) the next call goes to
        /// </summary>
        public List<string> agentDestinations = new List<string>();

        public ForwardService(ICommunicationServer server)
            : base(server)
        {
        }

        /// <summary>
        /// Sets the handler of the requests that agents send to this service; the request reaches
        /// it with the agent's own data and the agent's identity in ClientInfo.
        /// </summary>
        public new AgentRequestEvent onClientRequest
        {
            set
            {
                base.onClientRequest = request => OnForwardedRequest(request, value);
            }
        }

        /// <summary>
        /// Wraps the request for the agents in agentDestinations and sends it to the controller
        /// </summary>
        protected override async Task<R> Call<R, T>(Guid destination, ushort methodId, T parameters, CancellationToken ct)
        {
            HttpComm.Message agentRequest = ServiceRequest.Create<T>(GetCommunicationId(), GetServiceId(), methodId, parameters);
            HttpComm.ForwardMessage forward = new HttpComm.ForwardMessage()
            {
                aggregateResult = true,
                wrappedMessage = agentRequest
            };
            forward.destinations.AddRange(agentDestinations);

            HttpComm.Message request = ServiceRequest.Create<HttpComm.ForwardMessage>(GetCommunicationId(), ForwardServiceId, ForwardMethodId, forward);
            HttpComm.Message response = await SendRequestAsync(destination, request, ct);
            ct.ThrowIfCancellationRequested();
            return ProtoBufDataSerializer.Deserialize<R>(response.data);
        }

        private HttpComm.Message OnForwardedRequest(HttpComm.Message request, AgentRequestEvent handler)
        {
            if (RequestType.GetServiceId(request.type) != GetServiceId())
            {
                return ServiceResponse.CreateInvalid(request);
            }

            HttpComm.AgentRequest agentRequest = ProtoBufDataSerializer.Deserialize<HttpComm.AgentRequest>(request.data ?? new byte[0]);
            ClientInfo clientInfo = new ClientInfo()
            {
                controllerId = request.clientId != null ? new Guid(request.clientId) : Guid.Empty,
                agentId = agentRequest.agentId,
                agentName = agentRequest.agentName
            };
            byte[] data = agentRequest.data ?? new byte[0];
            HttpComm.Message agentMessage = new HttpComm.Message()
            {
                id = request.id,
                type = request.type,
                flags = request.flags,
                tag = request.tag,
                clientId = request.clientId,
                dataLength = (uint)data.Length,
                data = data
            };
            return handler(agentMessage, clientInfo);
        }
    }
}
