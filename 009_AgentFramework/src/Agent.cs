/*
 * Exposes the master agents' operations to server code and answers the requests agents send back.
 * The outbound calls (info, reboot, shutdown, message, system info) each go through CallOne.
 * CallOne points the agentDestinations list at one agent and sends the operation code with a
 * protobuf parameter object. A failed AgentResult or a transport AgentException then becomes an
 * agent-error exception. Inbound requests reach OnClientRequest, which the constructor registers;
 * it picks a branch by method id and calls the Awake event or the settings and licence callbacks
 * when they are set.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ProtoBuf;

namespace AgentFramework
{
    /// <summary>
    /// The master agent on a managed computer, reached through its controller: system
    /// information, messages, reboot and shutdown; and the agent's own requests (it announces
    /// itself, asks for its settings and for its subagents' licences).
    /// </summary>
    [ServiceId(11)]
    [CommunicationId(0)]
    public class Agent : ForwardService
    {
        /// <summary>
        /// Wrapper that carries one licence object as protobuf field 1; the licence callbacks
        /// return it and OnClientRequest sends it as the response body.
        /// </summary>
        [ProtoContract(Name = @"AgentLicense")]
        [Serializable]
        public class AgentLicense<T>
        {
            [ProtoMember(1)] public T license;
        }

        /// <summary>
        /// Raised for an Awake request. The agent id and name come from the request's ClientInfo,
        /// and the domain name and addresses come from the request body. The controller id is
        /// passed as its Guid string.
        /// </summary>
        public delegate void AwakeAgentEvent(string agentId, string agentName, string agentFullyQualifiedDomainName, List<string> agentIpAddresses, string controllerGuid);
        /// <summary>
        /// The timestamp is the agent's current settings time converted from FILETIME, or
        /// DateTime.MinValue when the agent sent none. Returning null, or settings whose content is
        /// null, yields a response with no settings.
        /// </summary>
        public delegate TimedSettings<AgentSettings> GetAgentSettingsCallback(Guid controllerClient, string agentId, string agentKnownName, string policyId, DateTime timestamp);
        public delegate AgentLicense<AntivirusLicense> AntivirusLicenseCallback(Guid controllerClient, string agentId, string agentKnownName);
        public delegate AgentLicense<EndPointSecurityLicense> EndPointSecurityLicenseCallback(Guid controllerClient, string agentId, string agentKnownName);

        /// <summary>
        /// An agent announced itself (started, or installed by hand).
        /// </summary>
        public event AwakeAgentEvent AwakeAgent;
        public event GetAgentSettingsCallback OnGetAgentSettings;
        /// <summary>
        /// A plain delegate field, not an event; when it is null, OnClientRequest replies with a
        /// licence whose valid flag is false, the bool default.
        /// </summary>
        public AntivirusLicenseCallback OnGetAntivirusLicense;
        /// <summary>
        /// When this is null, or when it returns null, the agent gets an EndPointSecurityLicense
        /// with valid false.
        /// </summary>
        public EndPointSecurityLicenseCallback OnGetEndPointSecurityLicense;

        [ProtoContract(Name = @"AwakeParameters")]
        public class AwakeParameters
        {
            [ProtoMember(1)] public string fullyQualifiedDomainName;
            /// <summary>
            /// Initialised so that a message with no addresses reads back as an empty list rather
            /// than null.
            /// </summary>
            [ProtoMember(2)] public List<string> ipAddresses = new List<string>();
        }

        /// <summary>
        /// Shared by Reboot and Shutdown; the only difference between them is the operation code
        /// the parameters travel with.
        /// </summary>
        [ProtoContract(Name = @"ShutdownParameters")]
        public class ShutdownParameters
        {
            [ProtoMember(1)] public bool forced;
            [ProtoMember(2)] public int minutes;
            [ProtoMember(3)] public string headerText;
            [ProtoMember(4)] public string messageText;
        }

        [ProtoContract(Name = @"MessageParameters")]
        public class MessageParameters
        {
            [ProtoMember(1)] public string messageText;
        }

        [ProtoContract(Name = @"SystemInfoParameters")]
        public class SystemInfoParameters
        {
            [ProtoMember(1)] public SystemInfoType type;
        }

        /// <summary>
        /// Method ids of the agent's operations
        /// </summary>
        public enum OperationCode
        {
            /// <summary>
            /// Each value is cast to ushort and sent as the method id of the outgoing call in
            /// CallOne.
            /// </summary>
            GetAgentInfo = 1,
            Reboot = 2,
            Shutdown = 3,
            SendMessage = 4,
            GetSystemInfo = 5
        }

        /// <summary>
        /// Method ids of the agent's own requests to this service
        /// </summary>
        public enum ServiceCallback
        {
            /// <summary>
            /// Matched against the method id taken from an incoming request's type in
            /// OnClientRequest; any other id gets an exception response.
            /// </summary>
            Awake = 1,
            GetSettings = 2,
            GetAntivirusLicense = 3,
            GetEndPointSecurityLicense = 4
        }

        private Log log = new Log("Agent");

        public Agent(ICommunicationServer server)
            : base(server)
        {
            // Hooks OnClientRequest into onClientRequest, so requests the agents send to this
            // service are answered here.
            onClientRequest = OnClientRequest;
        }

        public async Task<Version> GetAgentInfo(string agent, CancellationToken ct)
        {
            // NoParams is sent because the operation needs no input; the agent's reply data is
            // read as UTF-8 text.
            AgentResult result = await CallOne<IntegratorController.NoParams>(agent, OperationCode.GetAgentInfo, new IntegratorController.NoParams(), ct);
            if (!result.Succeded)
            {
                throw new AgentServiceException((AgentErrorCode)result.ErrorCode, result.SystemErrorCode);
            }
            return new Version(result.Get<string>());
        }

        public async Task Reboot(string agent, bool forced, int minutes, string headerText, string messageText, CancellationToken ct)
        {
            // Reboot and Shutdown differ only in the operation code they pass to the private
            // Shutdown.
            await Shutdown(agent, OperationCode.Reboot, forced, minutes, headerText, messageText, ct);
        }

        public async Task Shutdown(string agent, bool forced, int minutes, string headerText, string messageText, CancellationToken ct)
        {
            await Shutdown(agent, OperationCode.Shutdown, forced, minutes, headerText, messageText, ct);
        }

        public async Task SendMessage(string agent, string messageText, CancellationToken ct)
        {
            AgentResult result = await CallOne(agent, OperationCode.SendMessage, new MessageParameters() { messageText = messageText }, ct);
            if (!result.Succeded)
            {
                // A failed send surfaces as SendMessageException with the same error and system
                // codes. Transport failures still arrive from CallOne as AgentServiceException.
                throw new SendMessageException((AgentErrorCode)result.ErrorCode, result.SystemErrorCode);
            }
        }

        public async Task<SystemInfo> GetAgentSystemInfo(string agent, SystemInfoType type, CancellationToken ct)
        {
            AgentResult result = await CallOne(agent, OperationCode.GetSystemInfo, new SystemInfoParameters() { type = type }, ct);
            if (!result.Succeded)
            {
                throw new AgentServiceException((AgentErrorCode)result.ErrorCode, result.SystemErrorCode);
            }
            // The reply bytes are deserialized as a protobuf SystemInfo.
            return result.Get<SystemInfo>();
        }

        private async Task Shutdown(string agent, OperationCode operation, bool forced, int minutes, string headerText, string messageText, CancellationToken ct)
        {
            var parameters = new ShutdownParameters() { forced = forced, minutes = minutes, headerText = headerText, messageText = messageText };
            AgentResult result = await CallOne(agent, operation, parameters, ct);
            if (!result.Succeded)
            {
                // Both reboot and shutdown failures surface as ShutdownException.
                throw new ShutdownException((AgentErrorCode)result.ErrorCode, result.SystemErrorCode);
            }
        }

        /// <summary>
        /// Sends the operation to the one agent; transport failures keep the agent's error code.
        /// </summary>
        private async Task<AgentResult> CallOne<T>(string agent, OperationCode operation, T parameters, CancellationToken ct)
        {
            log.Info("{0} on {1}", operation, agent);
            // The list is cleared and then filled with this one agent, so it holds exactly this
            // destination when Call runs. It lives on the instance, so its contents carry over
            // between calls.
            agentDestinations.Clear();
            agentDestinations.Add(agent);
            IntegratorController.ResultsList results;
            try
            {
                results = await Call<IntegratorController.ResultsList, T>((ushort)operation, parameters, ct);
            }
            catch (AgentException ex)
            {
                // A transport-level failure is rewrapped, keeping its numeric error code as
                // AgentErrorCode and its HResult.
                throw new AgentServiceException((AgentErrorCode)ex.ErrorCode, ex.HResult);
            }
            // Checked after the reply arrives, so a cancellation that comes during the wait wins
            // over a result.
            ct.ThrowIfCancellationRequested();
            // An empty result list means no agent answered and is reported as AgentNotFound with
            // E_FAIL. When there is more than one result, only the first is used.
            if (results.agentresult.Count == 0)
            {
                throw new AgentServiceException(AgentErrorCode.AgentNotFound, (int)HResult.E_FAIL);
            }
            return new AgentResult(results.agentresult[0]);
        }

        private HttpComm.Message OnClientRequest(HttpComm.Message request, ClientInfo clientInfo)
        {
            try
            {
                // The cast does not validate the id, so an unknown method id falls through to the
                // default branch.
                switch ((ServiceCallback)RequestType.GetMethodId(request.type))
                {
                    case ServiceCallback.Awake:
                        var awake = ProtoBufDataSerializer.Deserialize<AwakeParameters>(request.data);
                        if (AwakeAgent != null)
                        {
                            // Subscribers run synchronously inside the request; if one throws, the
                            // catch below turns it into an exception response.
                            AwakeAgent(clientInfo.agentId, clientInfo.agentName, awake.fullyQualifiedDomainName, awake.ipAddresses, clientInfo.controllerId.ToString());
                        }
                        return ServiceResponse.CreateEmpty(request);

                    case ServiceCallback.GetSettings:
                        var parameters = ProtoBufDataSerializer.Deserialize<IntegratorController.GetSettingsParameters>(request.data);
                        // FILETIME ticks become a UTC DateTime; a missing currentTimestamp gives
                        // DateTime.MinValue.
                        DateTime timestamp = parameters.currentTimestamp.HasValue ? DateTime.FromFileTimeUtc(parameters.currentTimestamp.Value) : DateTime.MinValue;
                        var response = new IntegratorController.GetSettingsResult();
                        TimedSettings<AgentSettings> settings = OnGetAgentSettings != null
                            ? OnGetAgentSettings(clientInfo.controllerId, clientInfo.agentId, clientInfo.agentName, parameters.policyId, timestamp)
                            : null;
                        if (settings != null && settings.settings != null)
                        {
                            // The settings go back as protobuf bytes inside GetSettingsResult, and
                            // their time as UTC FILETIME, the same encoding the request's
                            // currentTimestamp uses.
                            response.settings = ProtoBufDataSerializer.Serialize(settings.settings);
                            response.timestamp = settings.timestamp.ToFileTimeUtc();
                        }
                        return ServiceResponse.Create(request, response);

                    case ServiceCallback.GetAntivirusLicense:
                        return ServiceResponse.Create(request, OnGetAntivirusLicense != null
                            ? OnGetAntivirusLicense(clientInfo.controllerId, clientInfo.agentId, clientInfo.agentName)
                            : new AgentLicense<AntivirusLicense>() { license = new AntivirusLicense() });

                    case ServiceCallback.GetEndPointSecurityLicense:
                        return ServiceResponse.Create(request, (OnGetEndPointSecurityLicense != null
                            ? OnGetEndPointSecurityLicense(clientInfo.controllerId, clientInfo.agentId, clientInfo.agentName)
                            : null) ?? new AgentLicense<EndPointSecurityLicense>() { license = new EndPointSecurityLicense() });

                    default:
                        // For example, a request with method id 7 gets the text "Invalid method
                        // id:7.".
                        return ServiceResponse.CreateException(request, string.Format("Invalid method id:{0}.", RequestType.GetMethodId(request.type)));
                }
            }
            catch (Exception e)
            {
                // Every failure, including unreadable request data, is logged in full, but only
                // its message goes back to the agent.
                log.Error(e.ToString());
                return ServiceResponse.CreateException(request, e.Message);
            }
        }
    }

    /// <summary>
    /// Reboot or shutdown of an agent's computer failed.
    /// </summary>
    public class ShutdownException : DerivedAgentException<AgentErrorCode>
    {
        public ShutdownException(AgentErrorCode errorCode, int hresult)
            : base(errorCode, hresult) { }
    }

    /// <summary>
    /// A message could not be shown on an agent's computer.
    /// </summary>
    public class SendMessageException : DerivedAgentException<AgentErrorCode>
    {
        public SendMessageException(AgentErrorCode errorCode, int hresult)
            : base(errorCode, hresult) { }
    }
}
