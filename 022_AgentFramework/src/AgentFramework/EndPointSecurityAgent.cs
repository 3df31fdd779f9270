/*
 * Serves endpoint security agents in both directions. For outgoing calls, the public methods send
 * debug-level, debug-log and new-settings requests through the inherited Call to the agents held
 * in agentDestinations. They wrap each reply as an AgentResult and turn AgentException failures
 * into typed exceptions. The single-agent overloads first narrow agentDestinations to one agent,
 * then unwrap the first result. For incoming calls, the constructor hooks OnClientRequest, which
 * checks the request's service id and dispatches by method id to handlers that deserialize
 * protobuf payloads. A settings request is answered through the OnGetEndPointSecuritySettings
 * callback, and uploaded logs are converted and raised through AgentLogsEvent.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace AgentFramework
{
    [ServiceId(18)]
    [CommunicationId(EndPointSecurityAgent.communicationId)]
    public class EndPointSecurityAgent : ForwardService, IAgentSettings
    {
        #region Public members
        /// <summary>
        /// Public constant so the CommunicationId attribute above can refer to it, since attribute
        /// arguments must be compile-time constants.
        /// </summary>
        public const byte communicationId = 3;

        /// <summary>
        /// Signature the host implements to supply a policy for one requesting agent; returning
        /// null makes OnGetSettings reply with an empty GetSettingsResult.
        /// </summary>
        public delegate TimedSettings<EndPointSecuritySettingsPolicy> GetEndPointSecuritySettingsCallback(
            Guid controllerClient, string agentId, string agentKnownName, string userName, string domainName);

        /// <summary>
        /// Invoked without a null check in NotifyGetEndPointSecuritySettings, so it must be
        /// assigned before agents ask for settings; otherwise the NullReferenceException is caught
        /// in OnGetSettings and sent back as an exception response.
        /// </summary>
        public GetEndPointSecuritySettingsCallback OnGetEndPointSecuritySettings;

		/// <summary>
		/// Starts with an empty handler so raising it never needs a null check. Handlers run
		/// synchronously inside OnSetAgentLogs with the sending controller's id, and any exception
		/// they throw becomes that request's exception response.
		/// </summary>
		public event Action<Guid, List<AgentLogsItem>> AgentLogsEvent = (at, dafs) => { };

	    /// <summary>
	    /// Plain copy of one log entry, built by FromProtobuf from AgentLogsEntry. Its enums are
	    /// cast by number from the protobuf enums, so each value here must stay equal to the
	    /// matching AgentLogsEntry value or entries get the wrong label.
	    /// </summary>
	    public class AgentLogsItem
	    {
		    public enum Destination
		    {
			    None = 0,
				Database = 1,
				Allerting = 2,
				DatabaseAndAlerting = 3
		    }

			public enum DeviceCategory
			{
				FloppyDisk = 0,
				CDDVD = 1,
				StorageDevices = 2,
				Printers = 3,
				PDA = 4,
				NetworkAdapters = 5,
				Modems = 6,
				ImagingDevices = 7,
				HID = 8,
				Others = 9
			}

			public enum DevicePort
			{
				USB = 0,
				FireWire = 1,
				PCMCIA = 2,
				Bluetooth = 3,
				SerialParallel = 4,
				Infrared = 5,
				SD = 6,
				Internal = 7
			}

			public enum MessageType
			{
				ServiceStarted = 1000,
				ServiceStopped = 1001,
				ServiceShutdown = 1002,
				ServiceError = 1003,

				ReadOnlyAllowed = 2000,
				ReadOnlyDenied = 2001,
				FullAccessAlowed = 2002,
				FullAccessDenied = 2003,

				DeviceInserted = 3000,
				DeviceRemoved = 3001,

				InvalidEncryptionPassword = 4000,
				EncryptedDeviceMounted = 4001
			}

		    public string computerName;
		    public double messageTimestamp;
		    public MessageType messageType;
		    /// <summary>
		    /// Binary digits of the wire integer, so 5 arrives as "101".
		    /// </summary>
		    public string requestedAccess;
		    public int processId;
		    public Destination destination;
			public string userName;
		    public string devicePath;
		    public string applicationName;
		    public string deviceClassName;
		    public string deviceClassDescription;
		    public DeviceCategory categoryName;
		    public string deviceDescription;
		    public DevicePort connectivityPort;
		    public string productVendorName;
			public string productId;
			public string productSerial;
		    public string productName;
		    public string policyGuid;
		}

		#endregion

		#region Private members
		private Log log = new Log("EndPointSecurityAgent");

		/// <summary>
		/// Method id sent with new-settings notifications; it is passed to Call directly rather
		/// than taken from IntegratorEndPointSecurity.ServiceCallback like the other outgoing
		/// calls.
		/// </summary>
		private const ushort NewEndPointSecuritySettingsMethodId = 4;

		/// <summary>
		/// Method ids that agents put in request.type for calls into this service;
		/// DispatchAgentRequest casts the id to this enum, and any id not listed here is rejected.
		/// </summary>
		private enum ServiceCallback
        {
            GetSettings = 1,
            Plugged = 2,
            SetAgentLogs = 3,
        }
       
        #endregion

        #region AgentService methods

        public EndPointSecurityAgent(ICommunicationServer server) : base(server)
        {
            // Registers the dispatcher with the base class so incoming agent requests reach this
            // service.
            onClientRequest = OnClientRequest;
        }

        /// <summary>
        /// Works on one agent: replaces the shared destination list with that agent, runs the list
        /// overload and reads only results[0], relying on the call returning an entry for that
        /// agent. The reply is a string parsed with Convert.ToInt32 and cast, so "2" gives the
        /// level whose value is 2, and a non-numeric string throws FormatException.
        /// </summary>
        public async Task<Common.DebugSeverityLevelType> GetDebugLevel(string agent, CancellationToken ct)
        {
            agentDestinations.Clear();
            agentDestinations.Add(agent);

			List<AgentResult> results = await GetDebugLevel(ct);
			AgentResult result = results[0];
			// A failed agent result is raised with its error code and system code instead of being
			// returned.
			if (!result.Succeded)
				throw new EndPointSecurityAgentException((EndPointSecurityErrorCode)result.ErrorCode, result.SystemErrorCode);

            return (Common.DebugSeverityLevelType)Convert.ToInt32(result.Get<string>());
        }

        /// <summary>
        /// Sends to every agent currently in agentDestinations and returns one AgentResult per
        /// entry of the reply, in reply order.
        /// </summary>
        public async Task<List<AgentResult>> GetDebugLevel(CancellationToken ct)
        {
            log.Info("GetDebugLevel ...");

            try
            {
                IntegratorController.ResultsList results = await Call<IntegratorController.ResultsList, IntegratorEndPointSecurity.NoParams>(
                    (ushort)IntegratorEndPointSecurity.ServiceCallback.GetDebugLevel,
                    new IntegratorEndPointSecurity.NoParams(),
                    ct);

                // A cancellation requested while the call was in flight discards the replies with
                // OperationCanceledException, which the AgentException catch below does not
                // intercept.
                ct.ThrowIfCancellationRequested();

                List<AgentResult> resultsList = new List<AgentResult>();

                foreach(var agentResult in results.agentresult)
                {
                    resultsList.Add(new AgentResult(agentResult));
                }

                log.Info("GetDebugLevel finished.");

                return resultsList;
            }
            catch (AgentException e)
            {
                // Call failures are rethrown with the error code reinterpreted as an
                // EndPointSecurityErrorCode and the HResult carried as the system code.
                throw new EndPointSecurityAgentException((EndPointSecurityErrorCode)e.ErrorCode, e.HResult);
            }
        }

        /// <summary>
        /// Same one-agent pattern as GetDebugLevel; success returns nothing.
        /// </summary>
        public async Task SetDebugLevel(string agent, Common.DebugSeverityLevelType debugSeverityLevelType, CancellationToken ct)
        {
            agentDestinations.Clear();
            agentDestinations.Add(agent);

            List<AgentResult> results = await SetDebugLevel(debugSeverityLevelType, ct);
            AgentResult result = results[0];
            if (!result.Succeded)
                throw new EndPointSecurityAgentException((EndPointSecurityErrorCode)result.ErrorCode, result.SystemErrorCode);
        }

        public async Task<List<AgentResult>> SetDebugLevel(Common.DebugSeverityLevelType debugSeverityLevelType, CancellationToken ct)
        {
            log.Info("SetDebugLevel ...");

            try
            {
                // The level travels as its integer value.
                IntegratorController.DebugSeverityLevel req = new IntegratorController.DebugSeverityLevel
                {
                    severityLevel = Convert.ToInt32(debugSeverityLevelType)
                };

                IntegratorController.ResultsList results = await Call<IntegratorController.ResultsList, IntegratorController.DebugSeverityLevel>(
                    (ushort)IntegratorEndPointSecurity.ServiceCallback.SetDebugLevel,
                    req,
                    ct);

                ct.ThrowIfCancellationRequested();

                List<AgentResult> resultsList = new List<AgentResult>();

                foreach (var agentResult in results.agentresult)
                {
                    resultsList.Add(new AgentResult(agentResult));
                }

                log.Info("SetDebugLevel finished.");

                return resultsList;
            }
            catch (AgentException e)
            {
                throw new EndPointSecurityAgentException((EndPointSecurityErrorCode)e.ErrorCode, e.HResult);
            }
        }

        /// <summary>
        /// One-agent form; on success the reply payload is returned as raw bytes.
        /// </summary>
        public async Task<byte[]> CollectDebugLogs(string agent, CancellationToken ct)
        {
            agentDestinations.Clear();
            agentDestinations.Add(agent);

            List<AgentResult> results = await CollectDebugLogs(ct);
            AgentResult result = results[0];
            if (!result.Succeded)
                throw new EndPointSecurityAgentException((EndPointSecurityErrorCode)result.ErrorCode, result.SystemErrorCode);

            return result.Get<byte[]>();
        }

        public async Task<List<AgentResult>> CollectDebugLogs(CancellationToken ct)
        {

            log.Info("CollectDebugLogs ...");

            try
            {
                IntegratorController.ResultsList results = 
                    await Call<IntegratorController.ResultsList, IntegratorEndPointSecurity.NoParams>(
                        (ushort)IntegratorEndPointSecurity.ServiceCallback.CollectDebugLogs, 
                        new IntegratorEndPointSecurity.NoParams(),
                        ct);
                ct.ThrowIfCancellationRequested();

                log.Info("CollectDebugLogs finished.");

				List<AgentResult> resultsList = new List<AgentResult>();

				foreach (var agentResult in results.agentresult)
				{
					resultsList.Add(new AgentResult(agentResult));
				}

				return resultsList;
            }
            catch (AgentException e)
            {
                throw new EndPointSecurityAgentException((EndPointSecurityErrorCode)e.ErrorCode, e.HResult);
            }
        }

        /// <summary>
        /// One-agent form. The list overload does not catch AgentException itself, so it is caught
        /// here, and failures become AgentServiceException with AgentErrorCode rather than the
        /// EndPointSecurity types used by the debug methods.
        /// </summary>
        public async Task NewSettings(string agent, string policyId, CancellationToken ct)
        {
            try
            {
                agentDestinations.Clear();
                agentDestinations.Add(agent);

                IList<AgentResult> results = await NewSettings(policyId, ct);
                AgentResult result = results[0];
                if (!result.Succeded)
                    throw new AgentServiceException((AgentErrorCode)result.ErrorCode, result.SystemErrorCode);
            }
            catch (AgentException aex)
            {
                throw new AgentServiceException((AgentErrorCode)aex.ErrorCode, aex.HResult);
            }
        }

        public async Task<IList<AgentResult>> NewSettings(string policyId, CancellationToken ct)
        {
            log.Info("Notify agent on new EndPointSecurity settings.");

            // settingsId marks the notification as concerning endpoint security settings; policyId
            // is passed through as given.
            IntegratorController.NewSettingsParameters args = new IntegratorController.NewSettingsParameters { 
                policyId = policyId,
                settingsId = (int)SettingsId.endPointSecuritySettings,
            };

            IntegratorController.ResultsList results = await Call<IntegratorController.ResultsList, IntegratorController.NewSettingsParameters>(
                NewEndPointSecuritySettingsMethodId, args, ct);

            ct.ThrowIfCancellationRequested();

            log.Info("Agent notified.");

            // Unlike the debug methods, results are extracted by Common.ExtractAgentResultList.
            return Common.ExtractAgentResultList(results);
        }


        #endregion

        #region Private methods

        /// <summary>
        /// Agent identity comes from clientInfo, not from the payload: only userName and domainName
        /// are read from GetSettingsParameters, and its agentId and agentKnownName are ignored.
        /// </summary>
        private HttpComm.Message OnGetSettings(HttpComm.Message request, ClientInfo clientInfo)
        {
            try
            {
                var args = ProtoBufDataSerializer.Deserialize<IntegratorEndPointSecurity.GetSettingsParameters>(request.data);
                TimedSettings<byte[]> result = NotifyGetEndPointSecuritySettings(
                    clientInfo.controllerId,
                    clientInfo.agentId,
                    clientInfo.agentName,
                    args.userName,
                    args.domainName);

                IntegratorController.GetSettingsResult res = new IntegratorController.GetSettingsResult();

                // With no policy, the result goes out with settings and timestamp left at their
                // defaults.
                if (result != null)
                {
                    res.settings = result.settings;
                    // The timestamp is sent as a Windows file time count in UTC.
                    res.timestamp = result.timestamp.ToFileTimeUtc();
                }

                return ServiceResponse.Create(request, res);
            }
            catch (Exception e)
            {
                // The full exception text, stack included, goes into the logged and returned
                // message.
                return CreateException(request, String.Format("Get agent settings failed: {0}.", e.ToString()));
            }
        }

        /// <summary>
        /// Turns the host's policy into bytes: the callback's TimedSettings is mapped to the
        /// protobuf EndPointSecuritySettings, serialized, and repackaged with the original
        /// timestamp. GetSettingsResult.settings therefore holds a nested serialized message, not
        /// the raw zipped config.
        /// </summary>
        private TimedSettings<byte[]> NotifyGetEndPointSecuritySettings(Guid controllerClient, string agentId,
            string agentKnownName, string userName, string domainName)
        {
            log.Info("NotifyGetEndPointSecuritySettings() agentId: {0}, agentKnownName: {1}, userName: {2}, domainName: {3} ",
                new object[] { agentId, agentKnownName, userName, domainName });
           
            TimedSettings<EndPointSecuritySettingsPolicy> ts = OnGetEndPointSecuritySettings(
                controllerClient,
                agentId,
                agentKnownName,
                userName,
                domainName);

            if (ts == null)
                return null;

            // The mapper dereferences ts.settings, so a non-null TimedSettings must carry a
            // non-null policy.
            IntegratorEndPointSecurity.EndPointSecuritySettings settings = GetProtobufEndPointSecuritySettingsPolicy(ts.settings);
            
            return new TimedSettings<byte[]>
            {
                settings = ProtoBufDataSerializer.Serialize(settings),
                timestamp = ts.timestamp
            };

        }

        /// <summary>
        /// Copies only zippedconfig; the array reference is shared, not cloned.
        /// </summary>
        private IntegratorEndPointSecurity.EndPointSecuritySettings GetProtobufEndPointSecuritySettingsPolicy(
            EndPointSecuritySettingsPolicy settings)
        {
            return new IntegratorEndPointSecurity.EndPointSecuritySettings
            {
                zippedconfig = settings.zippedconfig,
            };
        }

        /// <summary>
        /// Deserializes the uploaded batch, converts it with FromProtobuf and raises AgentLogsEvent
        /// tagged with the sender's controllerId, then acknowledges with an empty response.
        /// </summary>
        private HttpComm.Message OnSetAgentLogs(HttpComm.Message request, ClientInfo clientInfo)
        {
            try
            {
                var agentLogs = ProtoBufDataSerializer.Deserialize<IntegratorEndPointSecurity.AgentLogs>(request.data);
                AgentLogsEvent(clientInfo.controllerId, agentLogs.FromProtobuf());
                return ServiceResponse.CreateEmpty(request);
            }
            catch (Exception e)
            {
                return CreateException(request, String.Format("Set agent logs failed: {0}.", e.ToString()));
            }
        }

        /// <summary>
        /// Requests for another service get an invalid response without running any handler.
        /// Handlers catch their own errors, so the catch here mostly sees the unknown-method
        /// exception from DispatchAgentRequest; only e.Message is returned, while the full text is
        /// logged.
        /// </summary>
        private HttpComm.Message OnClientRequest(HttpComm.Message request, ClientInfo clientInfo)
        {
            var response = ServiceResponse.CreateInvalid(request);

            if (!IsAddressedToThisService(request))
                return response;

            try
            {
                return DispatchAgentRequest(request, clientInfo);
            }
            catch (Exception e)
            {
                log.Error(e.ToString());
                return ServiceResponse.CreateException(request, e.Message);
            }
        }

        private bool IsAddressedToThisService(HttpComm.Message request)
        {
            return RequestType.GetServiceId(request.type) == GetServiceId();
        }

        private HttpComm.Message DispatchAgentRequest(HttpComm.Message request, ClientInfo clientInfo)
        {
            // Method ids come from request.type; an id outside ServiceCallback still casts,
            // reaches the default branch and throws with the numeric id in the message.
            var serviceCallback = (ServiceCallback)RequestType.GetMethodId(request.type);
            switch (serviceCallback)
            {
                case ServiceCallback.GetSettings:
                    return OnGetSettings(request, clientInfo);
                case ServiceCallback.Plugged:
                    return OnPlugged(request, clientInfo);
                case ServiceCallback.SetAgentLogs:
                    return OnSetAgentLogs(request, clientInfo);
                default:
                    throw new EndPointSecurityAgentException(EndPointSecurityErrorCode.UnknownError,
                        (int)HResult.E_FAIL, String.Format("Invalid method id:{0}.", serviceCallback.ToString()));
            }
        }

        /// <summary>
        /// Acknowledges a plugged notification without reading its payload.
        /// </summary>
        private HttpComm.Message OnPlugged(HttpComm.Message request, ClientInfo clientInfo)
        {
            return ServiceResponse.CreateEmpty(request);
        }

        /// <summary>
        /// Logs the message at error level and wraps it in an exception response for the caller.
        /// </summary>
        private HttpComm.Message CreateException(HttpComm.Message request, string errorMessage)
        {
            log.Error(errorMessage);
            return ServiceResponse.CreateException(request, errorMessage);
        }

        #endregion
    }

    /// <summary>
    /// Host-side policy; its zipped configuration is forwarded byte for byte and never unzipped
    /// here.
    /// </summary>
    public class EndPointSecuritySettingsPolicy
    {
        public byte[] zippedconfig;
    }
}
