/*
 * Client side of two controller services that install, remove and query software on a named
 * device. The master agent service (id 4) sends the device name and credentials, and the subagent
 * service (id 5) sends the device name and subagent type. Each public method calls its class's
 * private Run, which fills one DeploymentParameters message, calls the controller with the
 * operation code as the method id and returns the single string in DeploymentResult. The info
 * calls parse that string into a Version. An AgentException from the call is rethrown as the
 * class's own exception type, and other exceptions pass through.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ProtoBuf;

namespace AgentFramework
{
    /// <summary>
    /// Both services use this one message shape, and each Run sets only its own fields, leaving the
    /// rest unset.
    /// </summary>
    [ProtoContract(Name = @"DeploymentParameters")]
    public class DeploymentParameters
    {
        [ProtoMember(1)] public string deviceName;
        [ProtoMember(2)] public string userName;
        [ProtoMember(3)] public string password;
        /// <summary>
        /// The subagent service sets tag 4 and the master agent service never does, so master agent
        /// calls leave it at its default.
        /// </summary>
        [ProtoMember(4)] public SubagentType subagent;
    }

    [ProtoContract(Name = @"DeploymentResult")]
    public class DeploymentResult
    {
        /// <summary>
        /// Agent id or version, by operation
        /// </summary>
        [ProtoMember(1)] public string value;
    }

    /// <summary>
    /// Installation of master agents, run by the controller (Destination) on its network.
    /// </summary>
    [ServiceId(4)]
    [CommunicationId(0)]
    public class DeploymentService : DuplexHttpService
    {
        private enum OperationCode
        {
            /// <summary>
            /// These numbers are cast to ushort and sent as the method id, so Install goes out as 1
            /// and renumbering changes what the controller receives.
            /// </summary>
            Install = 1,
            Uninstall = 2,
            GetAgentInfo = 3
        }

        public DeploymentService(ICommunicationServer server)
            : base(server)
        {
        }

        /// <summary>
        /// Installs the agent; returns the new agent's id
        /// </summary>
        public Task<string> Install(string deviceName, string userName, string password, CancellationToken ct)
        {
            return Run(OperationCode.Install, deviceName, userName, password, ct);
        }

        public Task<string> Uninstall(string deviceName, string userName, string password, CancellationToken ct)
        {
            return Run(OperationCode.Uninstall, deviceName, userName, password, ct);
        }

        public async Task<Version> GetAgentInfo(string deviceName, string userName, string password, CancellationToken ct)
        {
            return new Version(await Run(OperationCode.GetAgentInfo, deviceName, userName, password, ct));
        }

        private async Task<string> Run(OperationCode operation, string deviceName, string userName, string password, CancellationToken ct)
        {
            try
            {
                var parameters = new DeploymentParameters() { deviceName = deviceName, userName = userName, password = password };
                var result = await Call<DeploymentResult, DeploymentParameters>((ushort)operation, parameters, ct);
                return result.value;
            }
            catch (AgentException ex)
            {
                // The casts only relabel the number, so an error code with no matching
                // ControllerErrorCode member still passes through as that raw value.
                throw new ControllerException((ControllerErrorCode)ex.ErrorCode, ex.HResult);
            }
        }
    }

    /// <summary>
    /// Installation of subagents next to a master agent, run by the controller (Destination).
    /// </summary>
    [ServiceId(5)]
    [CommunicationId(0)]
    public class SubagentDeploymentService : DuplexHttpService
    {
        private enum OperationCode
        {
            Install = 1,
            Uninstall = 2,
            GetSubagentInfo = 3
        }

        public SubagentDeploymentService(ICommunicationServer server)
            : base(server)
        {
        }

        public Task Install(string deviceName, SubagentType type, CancellationToken ct)
        {
            return Run(OperationCode.Install, deviceName, type, ct);
        }

        public Task Uninstall(string deviceName, SubagentType type, CancellationToken ct)
        {
            return Run(OperationCode.Uninstall, deviceName, type, ct);
        }

        public async Task<Version> GetSubagentInfo(string deviceName, SubagentType type, CancellationToken ct)
        {
            return new Version(await Run(OperationCode.GetSubagentInfo, deviceName, type, ct));
        }

        private async Task<string> Run(OperationCode operation, string deviceName, SubagentType type, CancellationToken ct)
        {
            try
            {
                // No credentials are set here, so userName and password stay null on subagent
                // calls.
                var parameters = new DeploymentParameters() { deviceName = deviceName, subagent = type };
                var result = await Call<DeploymentResult, DeploymentParameters>((ushort)operation, parameters, ct);
                return result.value;
            }
            catch (AgentException ex)
            {
                // This uses the same rethrow pattern as the master agent service, but with the
                // agent-side exception and error-code types.
                throw new AgentServiceException((AgentErrorCode)ex.ErrorCode, ex.HResult);
            }
        }
    }
}
