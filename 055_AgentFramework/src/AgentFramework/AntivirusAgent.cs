/*
 * Links the server to antivirus agents in both directions. Most outgoing commands have two forms.
 * The list form sends through Call with a numeric method id and wraps each reply in AgentResult.
 * The per-agent form first sets the agentDestinations list to one agent, then checks only the
 * first result and throws if it failed. Incoming agent requests reach OnClientRequest, which
 * checks the service id and dispatches by method id. The handlers decode protobuf payloads and
 * either raise the public events or ask OnGetAntivirusSettings for settings. Failures become
 * exceptions for outgoing calls and exception responses for incoming requests.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using HttpComm;

namespace AgentFramework
{
    using IntegratorAntivirus = global::IntegratorAntivirus;
    using IntegratorController = global::IntegratorController;
    using static AgentFramework.Common;

    [ServiceId(15)]
    [CommunicationId(communicationId)]
    public class AntivirusAgent : ForwardService, IAgentSettings
    {
        /// <summary>
        /// Values are cast by number to and from the protobuf list type in QuarantineOperation,
        /// GetAddedListItems and GetRemovedListItems, so each number here must match the agent's
        /// numbering.
        /// </summary>
        public enum ListType
        {
            Quarantine  = 1,
            Backup      = 2,
            UnprocessedFiles = 3
        }

        /// <summary>
        /// Filled by casting the item's objectStatus in GetAddedListItems; a number with no member
        /// here still casts and prints as the bare number.
        /// </summary>
        public enum ObjectStatus
        {
            NotAvailable     = 0,
            Infected         = 1,
            Warning          = 2,
            Suspicious       = 3,
            ByUser           = 4,
            FalseAlarm       = 5,
            Cured            = 6,
            Clean            = 7,
            PasswordProtected= 8,
            Deleted          = 9,
            NeedSendToKL     = 10
        }

        /// <summary>
        /// Cast by number to the protobuf QuarantineParams operation, so these values must match
        /// that enum's numbering.
        /// </summary>
        public enum QuarantineOperations
        {
            Scan    = 1,
            Delete  = 2,
            Restore = 3,
            Get     = 4
        }

        /// <summary>
        /// Built by GetAddedListItems from one protobuf item; storeTime and lastCheckDataBase
        /// arrive as UTC file-time ticks and are converted with DateTime.FromFileTimeUtc.
        /// </summary>
        public class AddedListItem
        {
            public string id;
            public ListType listType;
            public DateTime storeTime;
            public DateTime lastCheckDataBase;
            public string virusName;
            public ObjectStatus status;
            public string description;
            public string fileTitle;
            public string restorePath;
            public string user;
        }

        /// <summary>
        /// lastAVUpdateTime is DateTime.MinValue and StatusChange is an empty string when the agent
        /// did not send that field.
        /// </summary>
        public class SubagentStatus
        {
            public DateTime lastAVUpdateTime;
            public string StatusChange;
        }

        /// <summary>
        /// Carries only the item's id and the list it left, with no timestamps or status.
        /// </summary>
        public class RemovedListItem
        {
            public string id;
            public ListType listType;
        }

        // public interface
        public const byte communicationId = 2;

        /// <summary>
        /// The host's answer to an agent's settings request; returning null reports nothing newer
        /// than the given timestamp, and the reply then carries no settings.
        /// </summary>
        public delegate TimedSettings<AntivirusSettingsPolicy> GetAntivirusSettingsCallback(Guid controllerClient, string agentId, string agentKnownName, string policyId, DateTime timestamp);
        /// <summary>
        /// Invoked directly by NotifyGetAntivirusSettings; if it is unset, the resulting
        /// NullReferenceException is caught in OnGetSettings and sent back as an exception
        /// response.
        /// </summary>
        public GetAntivirusSettingsCallback OnGetAntivirusSettings;

        public delegate void ItemsAddedEventHandler(ClientInfo clientInfo, List<AddedListItem> addedItems);
        /// <summary>
        /// Raised synchronously from NotifyItemsAdded before the empty reply; with no subscriber
        /// the invocation throws, and OnClientRequest turns that into an exception response.
        /// </summary>
        public event ItemsAddedEventHandler AddedItemsEvent;

        public delegate void StatusChangedEventHandler(ClientInfo clientInfo, SubagentStatus subagentStatus);
        /// <summary>
        /// Raised synchronously from NotifyAgentStatusChanges, with the same exception-response
        /// outcome when nothing is subscribed.
        /// </summary>
        public event StatusChangedEventHandler StatusChangedEvent;

        public delegate void ItemsRemovedEventHandler(ClientInfo clientInfo, List<RemovedListItem> removedItems);
        /// <summary>
        /// Raised synchronously from NotifyItemsRemoved after the removed items are mapped.
        /// </summary>
        public event ItemsRemovedEventHandler RemovedItemsEvent;

        /// <summary>
        /// Unlike the other per-agent wrappers, this one throws AgentServiceException rather than
        /// AntivirusAgentException, both for a failed first result and for an AgentException thrown
        /// by the call.
        /// </summary>
        public async Task NewSettings(string agent, string policyId, CancellationToken ct)
        {
            try
            {
                // Replaces the destination list with this single agent; the entry stays in the
                // list until the next per-agent call clears it.
                agentDestinations.Clear();
                agentDestinations.Add(agent);
                var results = await NewSettings(policyId, ct);
                // Only the first result is checked, matching the single destination set just
                // above.
                var result = results[0];
                if (!result.Succeded)
                {
                    throw new AgentServiceException((AgentErrorCode) result.ErrorCode, result.SystemErrorCode);
                }
            }
            catch (AgentException agentException)
            {
                throw new AgentServiceException((AgentErrorCode) agentException.ErrorCode,
                    agentException.HResult);
            }
        }

        /// <summary>
        /// Sends the new-settings notice for the given policy to the current destinations. Results
        /// are converted by Common.ExtractAgentResultList, and AgentException is left for the
        /// caller to handle.
        /// </summary>
        public async Task<IList<AgentResult>> NewSettings(string policyId, CancellationToken ct)
        {
            log.Info("Notify agent on new Antivirus settings.");
            // The settings kind sent here is the same antivirusSettings kind that OnGetSettings
            // accepts when the agent later asks for the data.
            var parameters = new IntegratorController.NewSettingsParameters() {policyId = policyId, settingsId = (int)SettingsId.antivirusSettings};
            var results = await Call<IntegratorController.ResultsList, IntegratorController.NewSettingsParameters>(
                    NewAntivirusSettingsMethodId, parameters, ct);

            // If cancellation was requested by the time the reply arrived, this throws
            // OperationCanceledException and the results are dropped rather than returned.
            ct.ThrowIfCancellationRequested();
            log.Info("Agent notified.");
            return Common.ExtractAgentResultList(results);
        }

        public async Task<DebugSeverityLevelType> GetDebugLevel(string agent, CancellationToken ct)
        {
            agentDestinations.Clear();
            agentDestinations.Add(agent);
            var results = await GetDebugLevel(ct);
            var result = results[0];
            if (!result.Succeded)
            {
                throw new AntivirusAgentException((AntivirusErrorCode)result.ErrorCode, result.SystemErrorCode);
            }
            // The payload is parsed by Convert.ToInt32 as a decimal string, so "2" becomes 2 and
            // is cast to the DebugSeverityLevelType with that value. Non-numeric text throws
            // FormatException.
            return (DebugSeverityLevelType)Convert.ToInt32(result.Get<string>());
        }

        /// <summary>
        /// Sends method id 1 with empty parameters and wraps each returned agent result in order;
        /// cancellation after the reply throws instead of returning.
        /// </summary>
        public async Task<List<AgentResult>> GetDebugLevel(CancellationToken ct)
        {
            log.Info("GetDebugLevel ...");
            try
            {
                var results = await Call<IntegratorController.ResultsList, IntegratorAntivirus.NoParams>(
                            1, new IntegratorAntivirus.NoParams(), ct);
                ct.ThrowIfCancellationRequested();

                var agentResults = new List<AgentResult>();
                foreach (IntegratorController.ResultsList.AgentResult result in results.agentresult)
                {
                    agentResults.Add(new AgentResult(result));
                }
                log.Info("GetDebugLevel finished.");
                return agentResults;
            }
            catch (AgentException agentException)
            {
                // Call failures surface as AntivirusAgentException carrying the original error
                // code and HResult.
                throw new AntivirusAgentException((AntivirusErrorCode)agentException.ErrorCode, agentException.HResult);
            }
        }

        public async Task SetDebugLevel(string agent, DebugSeverityLevelType debugSeverityLevelType, CancellationToken ct)
        {
            agentDestinations.Clear();
            agentDestinations.Add(agent);
            var results = await SetDebugLevel(debugSeverityLevelType, ct);
            var result = results[0];
            if (!result.Succeded)
            {
                throw new AntivirusAgentException((AntivirusErrorCode)result.ErrorCode, result.SystemErrorCode);
            }
        }

        /// <summary>
        /// Sends method id 2 with the requested level and wraps every agent's result in the order
        /// received.
        /// </summary>
        public async Task<List<AgentResult>> SetDebugLevel(DebugSeverityLevelType debugSeverityLevelType, CancellationToken ct)
        {
            log.Info("SetDebugLevel ...");
            // The enum's underlying number is what is sent; a level whose value is 3 goes out as
            // severityLevel 3.
            var param = new IntegratorController.DebugSeverityLevel { severityLevel = Convert.ToInt32(debugSeverityLevelType)};

            try
            {
                var results = await Call<IntegratorController.ResultsList, IntegratorController.DebugSeverityLevel>(
                            2, param, ct);
                ct.ThrowIfCancellationRequested();

                var agentResults = new List<AgentResult>();
                foreach (IntegratorController.ResultsList.AgentResult result in results.agentresult)
                {
                    agentResults.Add(new AgentResult(result));
                }
                log.Info("SetDebugLevel finished.");
                return agentResults;
            }
            catch (AgentException agentException)
            {
                throw new AntivirusAgentException((AntivirusErrorCode)agentException.ErrorCode, agentException.HResult);
            }
        }

        /// <summary>
        /// On success the first result's payload is returned as raw bytes, with no further
        /// decoding.
        /// </summary>
        public async Task<byte[]> CollectDebugLogs(string agent, CancellationToken ct)
        {
            agentDestinations.Clear();
            agentDestinations.Add(agent);
            var results = await CollectDebugLogs(ct);
            var result = results[0];
            if (!result.Succeded)
            {
                throw new AntivirusAgentException((AntivirusErrorCode)result.ErrorCode, result.SystemErrorCode);
            }
            return result.Get<byte[]>();
        }

        /// <summary>
        /// Sends method id 3 with empty parameters; the returned results hold each agent's log
        /// bytes, which the per-agent overload extracts.
        /// </summary>
        public async Task<List<AgentResult>> CollectDebugLogs(CancellationToken ct)
        {
            log.Info("CollectDebugLogs ...");
            try
            {
                var results = await Call<IntegratorController.ResultsList, IntegratorAntivirus.NoParams>(
                            3, new IntegratorAntivirus.NoParams(), ct);
                ct.ThrowIfCancellationRequested();
                log.Info("CollectDebugLogs finished.");
                var agentResults = new List<AgentResult>();
                foreach (IntegratorController.ResultsList.AgentResult result in results.agentresult)
                {
                    agentResults.Add(new AgentResult(result));
                }
                return agentResults;
            }
            catch (AgentException agentException)
            {
                throw new AntivirusAgentException((AntivirusErrorCode)agentException.ErrorCode, agentException.HResult);
            }
        }

        public async Task QuickScan(string agent, CancellationToken ct)
        {
            agentDestinations.Clear();
            agentDestinations.Add(agent);
            var results = await QuickScan(ct);
            var result = results[0];
            if (!result.Succeded)
            {
                // On failure the result's payload is read as text and becomes the exception's
                // ErrorDescription.
                throw new AntivirusAgentException((AntivirusErrorCode)result.ErrorCode, result.SystemErrorCode, result.Get<string>());
            }
        }

        /// <summary>
        /// Sends method id 4 with empty parameters and returns one wrapped result per reply entry.
        /// </summary>
        public async Task<List<AgentResult>> QuickScan(CancellationToken ct)
        {
            log.Info("QuickScan ...");
            try
            {
                var results = await Call<IntegratorController.ResultsList, IntegratorAntivirus.NoParams>(
                            4, new IntegratorAntivirus.NoParams(), ct);
                ct.ThrowIfCancellationRequested();

                var agentResults = new List<AgentResult>();
                foreach (IntegratorController.ResultsList.AgentResult result in results.agentresult)
                {
                    agentResults.Add(new AgentResult(result));
                }
                log.Info("QuickScan finished.");
                return agentResults;
            }
            catch (AgentException agentException)
            {
                throw new AntivirusAgentException((AntivirusErrorCode)agentException.ErrorCode, agentException.HResult);
            }
        }

        public async Task FullScan(string agent, CancellationToken ct)
        {
            agentDestinations.Clear();
            agentDestinations.Add(agent);
            var results = await FullScan(ct);
            var result = results[0];
            if (!result.Succeded)
            {
                // As with QuickScan, the failed result's text payload becomes the exception
                // description.
                throw new AntivirusAgentException((AntivirusErrorCode)result.ErrorCode, result.SystemErrorCode, result.Get<string>());
            }
        }

        /// <summary>
        /// Sends method id 5 with empty parameters and returns one wrapped result per reply entry.
        /// </summary>
        public async Task<List<AgentResult>> FullScan(CancellationToken ct)
        {
            log.Info("FullScan ...");
            try
            {
                var results = await Call<IntegratorController.ResultsList, IntegratorAntivirus.NoParams>(
                            5, new IntegratorAntivirus.NoParams(), ct);
                ct.ThrowIfCancellationRequested();

                var agentResults = new List<AgentResult>();
                foreach (IntegratorController.ResultsList.AgentResult result in results.agentresult)
                {
                    agentResults.Add(new AgentResult(result));
                }
                log.Info("FullScan finished.");
                return agentResults;
            }
            catch (AgentException agentException)
            {
                throw new AntivirusAgentException((AntivirusErrorCode)agentException.ErrorCode, agentException.HResult);
            }
        }

        public async Task Update(string agent, CancellationToken ct)
        {
            agentDestinations.Clear();
            agentDestinations.Add(agent);
            var results = await Update(ct);
            var result = results[0];
            if (!result.Succeded)
            {
                // The failure text from the agent is kept as the exception description.
                throw new AntivirusAgentException((AntivirusErrorCode)result.ErrorCode, result.SystemErrorCode, result.Get<string>());
            }
        }

        /// <summary>
        /// Sends method id 6 with empty parameters and returns one wrapped result per reply entry.
        /// </summary>
        public async Task<List<AgentResult>> Update(CancellationToken ct)
        {
            log.Info("Update ...");
            try
            {
                var results = await Call<IntegratorController.ResultsList, IntegratorAntivirus.NoParams>(
                            6, new IntegratorAntivirus.NoParams(), ct);
                ct.ThrowIfCancellationRequested();

                var agentResults = new List<AgentResult>();
                foreach (IntegratorController.ResultsList.AgentResult result in results.agentresult)
                {
                    agentResults.Add(new AgentResult(result));
                }
                log.Info("Update finished.");
                return agentResults;
            }
            catch (AgentException agentException)
            {
                throw new AntivirusAgentException((AntivirusErrorCode)agentException.ErrorCode, agentException.HResult);
            }
        }

        /// <summary>
        /// Runs one operation on a quarantine, backup or unprocessed-files entry of one agent and
        /// returns the items the agent sends back. It sends method id 7 and reads only the first
        /// result. On failure that result's text payload becomes the exception description; on
        /// success its byte payload is decoded as AddedListItems and mapped.
        /// </summary>
        public async Task<List<AddedListItem>> QuarantineOperation(string agent, QuarantineOperations operation,
            ListType listType, string id, CancellationToken ct)
        {
            log.Info("QuarantineOperation ...");
            agentDestinations.Clear();
            agentDestinations.Add(agent);
            try
            {
                // Both enums are cast by number into the protobuf parameter types.
                var param = new IntegratorAntivirus.QuarantineParams()
                {
                    operation = (IntegratorAntivirus.QuarantineParams.Operation)operation,
                    listType =  (IntegratorAntivirus.QuarantineParams.ListType)listType,
                    id = id
                };
                var results = await Call<IntegratorController.ResultsList, IntegratorAntivirus.QuarantineParams>(
                            7, param, ct);
                ct.ThrowIfCancellationRequested();

                var agentResult = new AgentResult(results.agentresult[0]);

                if (!agentResult.Succeded)
                {
                    throw new AntivirusAgentException((AntivirusErrorCode)agentResult.ErrorCode, agentResult.SystemErrorCode, 
                        agentResult.Get<string>());
                }
                // An empty item list in the payload yields an empty returned list.
                var addedListItems = ProtoBufDataSerializer.Deserialize<IntegratorAntivirus.AddedListItems>(agentResult.Get<byte[]>());
                log.Info("QuarantineOperation finished.");
                return GetAddedListItems(addedListItems);
            }
            catch (AgentException agentException)
            {
                throw new AntivirusAgentException((AntivirusErrorCode)agentException.ErrorCode, agentException.HResult);
            }
        }

        // public interface end

        // private data members

        private Log log = new Log("AntivirusAgent");

        // private data members end

        // private class members

        private const ushort NewAntivirusSettingsMethodId = 12;

        // constructor for internal use
        public AntivirusAgent(ICommunicationServer server) :
           base(server)
        {
            // The only place in this class where OnClientRequest is assigned to the inherited
            // onClientRequest handler.
            onClientRequest = OnClientRequest;
        }

        // agent settings
        private HttpComm.Message OnGetSettings(HttpComm.Message request, ClientInfo clientInfo)
        {
            // Answers an agent's settings request. Only the antivirus settings kind is accepted,
            // and the data comes from NotifyGetAntivirusSettings. Any exception becomes an
            // exception response containing the full exception text, including a missing type
            // field, since Nullable.Value throws.
            HttpComm.Message responce;
            try
            {
                var requestParameters = ProtoBufDataSerializer.Deserialize<IntegratorController.GetSettingsParameters>(request.data);
                var settingsType = (SettingsId)requestParameters.type.Value;
                // The agent's timestamp is in UTC file-time ticks; when it is absent,
                // DateTime.MinValue is passed, which is earlier than any real timestamp.
                DateTime agentSettingsTimestamp = requestParameters.currentTimestamp.HasValue ? DateTime.FromFileTimeUtc(requestParameters.currentTimestamp.Value) : DateTime.MinValue;
                TimedSettings<byte[]> settings = null;
                switch (settingsType)
                {
                    case SettingsId.antivirusSettings:
                        settings = NotifyGetAntivirusSettings(clientInfo.controllerId, clientInfo.agentId,
                                clientInfo.agentName, requestParameters.policyId, agentSettingsTimestamp);
                        break;
                    default:
                        // Any other settings kind returns early with an exception response that
                        // names the raw type value.
                        responce = CreateException(request, string.Format("Unknown settings type {0}", requestParameters.type));
                        return responce;
                }

                IntegratorController.GetSettingsResult response = new IntegratorController.GetSettingsResult();
                // A null result leaves settings and timestamp unset in the reply, so the agent
                // receives no new settings.
                if (settings != null)
                {
                    response.settings = settings.settings;
                    // Converted back to UTC file-time ticks, the same unit the agent sent in
                    // currentTimestamp.
                    response.timestamp = settings.timestamp.ToFileTimeUtc();
                }
                responce = ServiceResponse.Create<IntegratorController.GetSettingsResult>(request, response);
            }
            catch (Exception exc)
            {
                responce = CreateException(request, string.Format("Get agent settings failed: {0}.", exc.ToString()));
            }
            return responce;
        }

        /// <summary>
        /// Calls the host callback, converts the returned policy to its protobuf form and
        /// serializes it to bytes while keeping the callback's timestamp; a null callback result is
        /// passed straight through.
        /// </summary>
        private TimedSettings<byte[]> NotifyGetAntivirusSettings(Guid controllerClient, string agentId, string agentKnownName, string policyId, DateTime timestamp)
        {
            log.Info("Get Antivirus settings for agent {0} - {1} ...", agentId, agentKnownName);
            var settingsPolicy = OnGetAntivirusSettings(controllerClient, agentId, agentKnownName, policyId, timestamp);
            if (settingsPolicy == null) // not modified timestamp
                return null;
            var policy = GetProtobufAntivirusSettingsPolicy(settingsPolicy.settings);
            var settings = new TimedSettings<byte[]>()
            {
                settings = ProtoBufDataSerializer.Serialize<IntegratorAntivirus.AntivirusSettingsPolicy>(policy),
                timestamp = settingsPolicy.timestamp
            };
            return settings;
        }

        /// <summary>
        /// Copies every field into the protobuf policy. Flag enums become uint bit masks:
        /// AdWare|PackedFiles (0x2|0x10) becomes 18. Single-choice enums are cast by number, so
        /// both sets of enums must be numbered alike. Exclusions are appended in list order.
        /// </summary>
        private IntegratorAntivirus.AntivirusSettingsPolicy GetProtobufAntivirusSettingsPolicy(AntivirusSettingsPolicy settings)
        {
            var policy = new IntegratorAntivirus.AntivirusSettingsPolicy();
            policy.detectedObjects = (uint)settings.detectedObjects;
            policy.detectionActions = (uint)settings.detectionActions;
            policy.securityLevel = (IntegratorAntivirus.AntivirusSettingsPolicy.SecurityLevel)settings.securityLevel;
            policy.fileScanType = (IntegratorAntivirus.AntivirusSettingsPolicy.FileScanType)settings.fileScanType;
            policy.heuristic = (IntegratorAntivirus.AntivirusSettingsPolicy.Heuristic)settings.heuristic;
            policy.compoundScanning = (uint)settings.compoundScanning;
            policy.scanMode = (IntegratorAntivirus.AntivirusSettingsPolicy.ScanMode)settings.scanMode;
            policy.protectionScope = (uint)settings.protectionScope;
            policy.notifications = (uint)settings.notifications;
            policy.realTimeProtection = settings.realTimeProtection;
            policy.idleScan = settings.idleScan;
            policy.selfDefense = settings.selfDefense;
            policy.advancedDisinfection = settings.advancedDisinfection;
            policy.conserveBattery = settings.conserveBattery;
            policy.showTrayIcon = settings.showTrayIcon;
            policy.checkUpdateIntervalHours = settings.checkUpdateIntervalHours;
            policy.quarantineRestartAfterUpdate = settings.quarantineRestartAfterUpdate;
            policy.quarantineStoreSpanDays = settings.quarantineStoreSpanDays;
            policy.quarantineStoreSizeMB = settings.quarantineStoreSizeMB;
            foreach (AntivirusExclusion exclusion in settings.exclusionList)
            {
                var protoExclusion = new IntegratorAntivirus.AntivirusSettingsPolicy.AntivirusExclusion();
                protoExclusion.path = exclusion.path;
                protoExclusion.includeSubfolder = exclusion.includeSubfolder;
                protoExclusion.objName = exclusion.objName;
                policy.antivirusexclusion.Add(protoExclusion);
            }
            return policy;
        }


        // process incoming requests from agent
        private HttpComm.Message OnClientRequest(HttpComm.Message request, ClientInfo clientInfo)
        {
            // Starts as an invalid-request reply, which is what a request for a different service
            // gets back.
            HttpComm.Message response = ServiceResponse.CreateInvalid(request);

            if (!IsAddressedToThisService(request))
                return response;

            // Any exception from a handler is logged in full and returned as an exception response
            // with only its message. This covers an unknown method id, a bad payload and an event
            // with no subscriber, and none of them escapes this method.
            try
            {
                response = DispatchAgentRequest(request, clientInfo);
            }
            catch (Exception e)
            {
                log.Error(e.ToString());
                response = ServiceResponse.CreateException(request, e.Message);
            }
            return response;
        }

        private bool IsAddressedToThisService(HttpComm.Message request)
        {
            // Compares the service id carried in the request type with this service's own id.
            return RequestType.GetServiceId(request.type) == GetServiceId();
        }

        /// <summary>
        /// The numbers are the method ids an agent puts in the request type; DispatchAgentRequest
        /// casts that id straight to this enum.
        /// </summary>
        private enum ServiceCallback
        {
            ItemsAdded = 1,
            ItemsRemoved = 2,
            StatusChanged = 3,
            GetSettings = 4,
        }

        private HttpComm.Message DispatchAgentRequest(HttpComm.Message request, ClientInfo clientInfo)
        {
            // An id outside the listed values still casts and falls to the default branch; its
            // message shows the bare number, for example "Invalid method id:9.".
            var method = (ServiceCallback)RequestType.GetMethodId(request.type);

            switch (method)
            {
                case ServiceCallback.ItemsAdded:
                    return NotifyItemsAdded(request, clientInfo);

                case ServiceCallback.ItemsRemoved:
                    return NotifyItemsRemoved(request, clientInfo);

                case ServiceCallback.StatusChanged:
                    return NotifyAgentStatusChanges(request, clientInfo);

                case ServiceCallback.GetSettings:
                    return OnGetSettings(request, clientInfo);

                default:
                    throw new AntivirusAgentException(AntivirusErrorCode.UnknownError,
                             (int)HResult.E_FAIL, string.Format("Invalid method id:{0}.", method.ToString()));
            }
        }

        /// <summary>
        /// Decodes the agent's status, fills in defaults for missing fields, raises
        /// StatusChangedEvent and then answers with an empty reply.
        /// </summary>
        private HttpComm.Message NotifyAgentStatusChanges(HttpComm.Message request, ClientInfo clientInfo)
        {
            IntegratorController.SubagentStatus subagentStatus = ProtoBufDataSerializer.Deserialize<IntegratorController.SubagentStatus>(request.data);
            var notifyingSubagentStatus = new SubagentStatus()
            {
                lastAVUpdateTime = subagentStatus.lastAVUpdateTime.HasValue ? DateTime.FromFileTimeUtc(subagentStatus.lastAVUpdateTime.Value) : DateTime.MinValue,
                StatusChange = subagentStatus.StatusChangeSpecified ? subagentStatus.StatusChange : ""
            };
            StatusChangedEvent(clientInfo, notifyingSubagentStatus);
            return ServiceResponse.CreateEmpty(request);
        }

        /// <summary>
        /// Decodes and maps the added items, raises AddedItemsEvent, then replies empty; an
        /// exception thrown by a subscriber becomes an exception response in OnClientRequest.
        /// </summary>
        private HttpComm.Message NotifyItemsAdded(HttpComm.Message request, ClientInfo clientInfo)
        {
            var addedListItems = ProtoBufDataSerializer.Deserialize<IntegratorAntivirus.AddedListItems>(request.data);
            AddedItemsEvent(clientInfo, GetAddedListItems(addedListItems));
            return ServiceResponse.CreateEmpty(request);
        }

        /// <summary>
        /// Decodes and maps the removed items, raises RemovedItemsEvent, then replies empty.
        /// </summary>
        private HttpComm.Message NotifyItemsRemoved(HttpComm.Message request, ClientInfo clientInfo)
        {
            var removedListItems = ProtoBufDataSerializer.Deserialize<IntegratorAntivirus.RemovedListItems>(request.data);
            RemovedItemsEvent(clientInfo, GetRemovedListItems(removedListItems));
            return ServiceResponse.CreateEmpty(request);
        }

        /// <summary>
        /// Maps each protobuf item to an AddedListItem in order, and an empty input gives an empty
        /// list. Times are converted from UTC file-time ticks with DateTime.FromFileTimeUtc, which
        /// throws for negative values.
        /// </summary>
        private List<AddedListItem> GetAddedListItems(IntegratorAntivirus.AddedListItems data)
        {
            var addedItems = new List<AddedListItem>();

            foreach (var item in data.addedlistitem)
            {
                addedItems.Add(new AddedListItem()
                {
                    id = item.id,
                    listType = (ListType)item.listType,
                    storeTime = DateTime.FromFileTimeUtc(item.storeTime),
                    lastCheckDataBase = DateTime.FromFileTimeUtc(item.lastCheckDataBase),
                    virusName = item.virusName,
                    status = (ObjectStatus)item.objectStatus,
                    description = item.description,
                    fileTitle = item.fileTitle,
                    restorePath = item.restorePath,
                    user = item.user
                });
            }

            return addedItems;
        }

        /// <summary>
        /// Maps each protobuf entry to a RemovedListItem in order, casting its list type by number.
        /// </summary>
        private List<RemovedListItem> GetRemovedListItems(IntegratorAntivirus.RemovedListItems data)
        {
            var removedItems = new List<RemovedListItem>();

            foreach (var item in data.removedlistitem)
            {
                removedItems.Add(new RemovedListItem()
                {
                    id = item.id,
                    listType = (ListType)item.listType
                });
            }

            return removedItems;
        }

        /// <summary>
        /// Logs the message as an error and wraps it in an exception response for the same request.
        /// </summary>
        private HttpComm.Message CreateException(HttpComm.Message request, string errorMessage)
        {
            log.Error(errorMessage);
            return ServiceResponse.CreateException(request, errorMessage);
        }
        // private members end
    }
}
