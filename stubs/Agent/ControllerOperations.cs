// Stands in for the concentrator's own services (controller settings and installer, agent and subagent
// deployment, user search, controller logs): answers each from what the stand-in knows and keeps.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using AgentFramework;
using IntegratorController;

namespace StandInAgent
{
    public partial class AgentOperations
    {
        public const ushort DeploymentService = 4;
        public const ushort SubagentDeploymentService = 5;
        public const ushort UserSearchService = 6;

        // computers the concentrator installed the agent on, and the subagents of this agent
        private readonly HashSet<string> agentsInstalled = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<SubagentType> subagentsInstalled = new HashSet<SubagentType>
            { SubagentType.LangaurdSubagent, SubagentType.AntivirusSubagent, SubagentType.EndpointSecuritySubagent };

        private static string Version { get { return typeof(AgentOperations).Assembly.GetName().Version.ToString(); } }

        /// <summary>
        /// The answer of the concentrator's own service, or null for a request it doesn't answer here.
        /// </summary>
        private HttpComm.Message AnswerController(HttpComm.Message request, ushort service, ushort method)
        {
            try
            {
                if (service == ControllerService && method == 2)
                {
                    return ServiceResponse.Create(request, new AgentCommunicationSettings() { serverAddress = client.ServerUrl, serverAddressesList = client.ServerUrl });
                }
                if (service == ControllerService && method == 3)
                {
                    // the agent's installer: the stand-in's own executable
                    byte[] installer = File.ReadAllBytes(typeof(AgentOperations).Assembly.Location);
                    string checksum;
                    using (var sha = SHA256.Create()) { checksum = BitConverter.ToString(sha.ComputeHash(installer)).Replace("-", ""); }
                    return ServiceResponse.Create(request, new AgentInstallerResponse() { InstallerVersion = Version, InstallerSize = installer.Length, InstallerCheckSum = checksum, InstallerData = installer.ToList() });
                }
                if (service == ControllerDebugService && method == 3)
                {
                    var results = new ResultsList();
                    results.agentresult.Add(new ResultsList.AgentResult() { name = Environment.MachineName, data = CollectLogs() });
                    return ServiceResponse.Create(request, results);
                }
                if (service == UserSearchService && method == 1)
                {
                    var parameters = ProtoBufDataSerializer.Deserialize<UserSearchParameters>(request.data ?? new byte[0]);
                    var result = new UserSearchResult();
                    result.users.AddRange(new global::UserSearcher.UserSearcher().SearchForUser(parameters.pattern, parameters.maxResults).Select(u => new UserObject()
                    {
                        Name = u.Name ?? "", DisplayName = u.DisplayName ?? "", Description = u.Description ?? "", FirstName = u.FirstName ?? "",
                        LastName = u.LastName ?? "", Guid = u.Guid ?? "", SID = u.SID ?? "", Domain = u.Domain ?? "", IsGroup = u.IsGroup
                    }));
                    return ServiceResponse.Create(request, result);
                }
                if (service == DeploymentService)
                {
                    return ServiceResponse.Create(request, new DeploymentResult() { value = Deploy(method, ProtoBufDataSerializer.Deserialize<DeploymentParameters>(request.data ?? new byte[0])) });
                }
                if (service == SubagentDeploymentService)
                {
                    return ServiceResponse.Create(request, new DeploymentResult() { value = DeploySubagent(method, ProtoBufDataSerializer.Deserialize<DeploymentParameters>(request.data ?? new byte[0])) });
                }
            }
            catch (StandInError error)
            {
                client.WriteLog("request " + request.id + " refused: " + error.Code);
                return MessageHelper.CreateExceptionMessage(request.id, error.Code, (int)HResult.E_FAIL);
            }
            return null;
        }

        /// <summary>
        /// Agent deployment on a computer of the concentrator's network: the agent behind the stand-in
        /// counts as installed; install and uninstall are recorded.
        /// </summary>
        private string Deploy(ushort method, DeploymentParameters parameters)
        {
            lock (agentsInstalled)
            {
                bool installed = IsThisAgent(parameters.deviceName) || agentsInstalled.Contains(parameters.deviceName);
                switch (method)
                {
                    case 1:
                        if (installed) throw new StandInError((int)ControllerErrorCode.AlreadyExists);
                        agentsInstalled.Add(parameters.deviceName);
                        client.WriteLog("agent installed on " + parameters.deviceName);
                        return parameters.deviceName;
                    case 2:
                        if (!installed || IsThisAgent(parameters.deviceName)) throw new StandInError((int)ControllerErrorCode.AgentNotInstalled);
                        agentsInstalled.Remove(parameters.deviceName);
                        client.WriteLog("agent uninstalled from " + parameters.deviceName);
                        return parameters.deviceName;
                    default:
                        if (!installed) throw new StandInError((int)ControllerErrorCode.AgentNotInstalled);
                        return Version;
                }
            }
        }

        /// <summary>
        /// Subagent deployment on the agent behind the stand-in.
        /// </summary>
        private string DeploySubagent(ushort method, DeploymentParameters parameters)
        {
            if (!IsThisAgent(parameters.deviceName)) throw new StandInError((int)AgentErrorCode.AgentNotFound);
            lock (subagentsInstalled)
            {
                bool installed = subagentsInstalled.Contains(parameters.subagent);
                switch (method)
                {
                    case 1:
                        if (installed) throw new StandInError((int)AgentErrorCode.AlreadyExists);
                        subagentsInstalled.Add(parameters.subagent);
                        client.WriteLog(parameters.subagent + " installed");
                        return "";
                    case 2:
                        if (!installed) throw new StandInError((int)AgentErrorCode.SubAgentNotInstalled);
                        subagentsInstalled.Remove(parameters.subagent);
                        client.WriteLog(parameters.subagent + " uninstalled");
                        return "";
                    default:
                        if (!installed) throw new StandInError((int)AgentErrorCode.SubAgentNotInstalled);
                        return Version;
                }
            }
        }

        private class StandInError : Exception
        {
            public int Code { get; private set; }
            public StandInError(int code) { Code = code; }
        }
    }
}
