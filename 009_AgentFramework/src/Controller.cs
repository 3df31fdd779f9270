/*
 * Serves a controller in both directions. Outbound calls fetch its identity, the agent
 * communication settings it hands out, and its agent installer. The controller's own settings
 * request is answered by OnClientRequest. Every outbound call goes through CallController, which
 * sends NoParams with the operation code and maps an AgentException to ControllerException. The
 * inbound settings come from the OnGetControllerSettings event when it has a subscriber.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace AgentFramework
{
    /// <summary>
    /// A controller (concentrator) itself: its identity, the agent communication settings and
    /// installer it holds; and its own request for its settings.
    /// </summary>
    [ServiceId(2)]
    [CommunicationId(0)]
    public class Controller : DuplexHttpService
    {
        /// <summary>
        /// The timestamp is the controller's current settings time, or DateTime.MinValue if it sent
        /// none. Returning null, or settings with null content, leaves the response without
        /// settings.
        /// </summary>
        public delegate TimedSettings<ControllerSettings> GetControllerSettingsCallback(Guid controllerClient, string policyId, DateTime timestamp);

        public event GetControllerSettingsCallback OnGetControllerSettings;

        private enum OperationCode
        {
            GetInfo = 1,
            GetAgentCommunicationSettings = 2,
            GetAgentInstaller = 3
        }

        /// <summary>
        /// Method ids of the controller's own requests
        /// </summary>
        private enum ServiceCallback
        {
            GetSettings = 1
        }

        private Log log = new Log("Controller");

        public Controller(ICommunicationServer server)
            : base(server)
        {
            onClientRequest = OnClientRequest;
        }

        public Task<ControllerInfo> GetInfo(CancellationToken ct)
        {
            return CallController<ControllerInfo>(OperationCode.GetInfo, ct);
        }

        public Task<AgentCommunicationSettings> GetAgentCommunicationSettings(CancellationToken ct)
        {
            return CallController<AgentCommunicationSettings>(OperationCode.GetAgentCommunicationSettings, ct);
        }

        public Task<AgentInstallerResponse> GetAgentInstaller(CancellationToken ct)
        {
            return CallController<AgentInstallerResponse>(OperationCode.GetAgentInstaller, ct);
        }

        /// <summary>
        /// R is the protobuf type the reply is read as; every operation here takes no input.
        /// </summary>
        private async Task<R> CallController<R>(OperationCode operation, CancellationToken ct)
        {
            try
            {
                return await Call<R, IntegratorController.NoParams>((ushort)operation, new IntegratorController.NoParams(), ct);
            }
            catch (AgentException ex)
            {
                throw new ControllerException((ControllerErrorCode)ex.ErrorCode, ex.HResult);
            }
        }

        private HttpComm.Message OnClientRequest(HttpComm.Message request)
        {
            // Requests carrying another service id are refused with an invalid response before any
            // parsing.
            if (RequestType.GetServiceId(request.type) != GetServiceId())
            {
                return ServiceResponse.CreateInvalid(request);
            }
            try
            {
                // GetSettings is the only accepted method; any other id gets an exception response
                // naming it, such as "Invalid method id:3.".
                if ((ServiceCallback)RequestType.GetMethodId(request.type) != ServiceCallback.GetSettings)
                {
                    return ServiceResponse.CreateException(request, string.Format("Invalid method id:{0}.", RequestType.GetMethodId(request.type)));
                }
                // Null data becomes an empty array, which deserializes to parameters with every
                // field at its default, so currentTimestamp is absent.
                var parameters = ProtoBufDataSerializer.Deserialize<IntegratorController.GetSettingsParameters>(request.data ?? new byte[0]);
                DateTime timestamp = parameters.currentTimestamp.HasValue ? DateTime.FromFileTimeUtc(parameters.currentTimestamp.Value) : DateTime.MinValue;
                // The controller is identified by the request's client id. If that cannot be read
                // as a Guid, the constructor throws and the catch below returns an exception
                // response.
                Guid controller = new Guid(request.clientId);
                var response = new IntegratorController.GetSettingsResult();
                TimedSettings<ControllerSettings> settings = OnGetControllerSettings != null
                    ? OnGetControllerSettings(controller, parameters.policyId, timestamp)
                    : null;
                if (settings != null && settings.settings != null)
                {
                    response.settings = ProtoBufDataSerializer.Serialize(settings.settings);
                    // The settings go back as protobuf bytes and their time as UTC FILETIME, the
                    // same encoding as currentTimestamp.
                    response.timestamp = settings.timestamp.ToFileTimeUtc();
                }
                return ServiceResponse.Create(request, response);
            }
            catch (Exception e)
            {
                // The full exception is logged; only its message reaches the controller.
                log.Error(e.ToString());
                return ServiceResponse.CreateException(request, e.Message);
            }
        }
    }
}
