/*
 * Gets and sets the debug level and collects logs, for master agents through the forwarding base
 * class and for a controller directly. The agent side sends each operation through CallAll and
 * returns one AgentResult per reply, so each agent's success and data are checked separately. The
 * controller side returns the level itself, or a result list for logs. On both sides an
 * AgentException becomes an agent or controller exception with the same code and HResult.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace AgentFramework
{
    /// <summary>
    /// Debug level and logs of the master agents, reached through their controller.
    /// </summary>
    [ServiceId(12)]
    [CommunicationId(0)]
    public class AgentDebugService : ForwardService
    {
        private enum OperationCode
        {
            GetLevel = 1,
            SetLevel = 2,
            CollectLogs = 3
        }

        public AgentDebugService(ICommunicationServer server)
            : base(server)
        {
        }

        public async Task<List<AgentResult>> GetLevel(CancellationToken ct)
        {
            // Each agent's level comes back inside its own result data rather than as a typed
            // value.
            return await CallAll((ushort)OperationCode.GetLevel, new IntegratorController.NoParams(), ct);
        }

        public async Task<List<AgentResult>> SetLevel(Common.DebugSeverityLevelType level, CancellationToken ct)
        {
            // The level travels as its number: Error 0, Info 1, Debug 2.
            return await CallAll((ushort)OperationCode.SetLevel, new IntegratorController.DebugSeverityLevel() { severityLevel = (int)level }, ct);
        }

        public async Task<List<AgentResult>> CollectLogs(CancellationToken ct)
        {
            return await CallAll((ushort)OperationCode.CollectLogs, new IntegratorController.NoParams(), ct);
        }

        private async Task<List<AgentResult>> CallAll<T>(ushort methodId, T parameters, CancellationToken ct)
        {
            try
            {
                var results = await Call<IntegratorController.ResultsList, T>(methodId, parameters, ct);
                // Cancellation is checked after the reply arrives, so a late cancel still discards
                // the results.
                ct.ThrowIfCancellationRequested();
                // A failure on a single agent does not throw here; callers read Succeded on each
                // result.
                return Common.ExtractAgentResultList(results);
            }
            catch (AgentException ex)
            {
                throw new AgentServiceException((AgentErrorCode)ex.ErrorCode, ex.HResult);
            }
        }
    }

    /// <summary>
    /// Debug level and logs of a controller (Destination) itself.
    /// </summary>
    [ServiceId(7)]
    [CommunicationId(0)]
    public class ControllerDebugService : DuplexHttpService
    {
        private enum OperationCode
        {
            GetLevel = 1,
            SetLevel = 2,
            CollectLogs = 3
        }

        public ControllerDebugService(ICommunicationServer server)
            : base(server)
        {
        }

        public async Task<Common.DebugSeverityLevelType> GetLevel(CancellationToken ct)
        {
            try
            {
                var level = await Call<IntegratorController.DebugSeverityLevel, IntegratorController.NoParams>((ushort)OperationCode.GetLevel, new IntegratorController.NoParams(), ct);
                // The int is cast without a range check, so a level outside 0 to 2 comes back as
                // an undefined enum value; for example, 5 stays 5.
                return (Common.DebugSeverityLevelType)level.severityLevel;
            }
            catch (AgentException ex)
            {
                throw new ControllerException((ControllerErrorCode)ex.ErrorCode, ex.HResult);
            }
        }

        public async Task SetLevel(Common.DebugSeverityLevelType level, CancellationToken ct)
        {
            try
            {
                // No reply body is read; success means the call returned without an
                // AgentException.
                await Call((ushort)OperationCode.SetLevel, new IntegratorController.DebugSeverityLevel() { severityLevel = (int)level }, ct);
            }
            catch (AgentException ex)
            {
                throw new ControllerException((ControllerErrorCode)ex.ErrorCode, ex.HResult);
            }
        }

        /// <summary>
        /// The controller's logs, as one result named after the controller
        /// </summary>
        public async Task<List<AgentResult>> CollectLogs(CancellationToken ct)
        {
            try
            {
                // The controller's logs arrive as a results list and are converted the same way as
                // agent results, one AgentResult per entry.
                var results = await Call<IntegratorController.ResultsList, IntegratorController.NoParams>((ushort)OperationCode.CollectLogs, new IntegratorController.NoParams(), ct);
                return Common.ExtractAgentResultList(results);
            }
            catch (AgentException ex)
            {
                throw new ControllerException((ControllerErrorCode)ex.ErrorCode, ex.HResult);
            }
        }
    }
}
