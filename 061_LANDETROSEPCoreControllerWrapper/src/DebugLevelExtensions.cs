/*
 * Extension methods that pass the service's DebugLevel to the agent and controller debug services
 * and convert agent levels back. Every conversion casts through int, so it depends on both enums
 * using the same number for each level; a number with no matching member passes through unchanged
 * instead of failing.
 */
using AgentFramework;
using LANDETRO.SEP.Core.ControllerManager.Base;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace LANDETRO.SEP.Core.ControllerWrapper
{
    /// <summary>
    /// Converts between the service's DebugLevel and the agents' debug severity level (same
    /// numbers: Error 0, Info 1, Debug 2).
    /// </summary>
    public static class DebugLevelExtensions
    {
        public static DebugLevel ConvertToLocal(this AgentFramework.Common.DebugSeverityLevelType level)
        {
            return (DebugLevel)(int)level;
        }

        /// <summary>
        /// Each SetLevel or SetDebugLevel overload only converts the level and returns the service
        /// call's task as it is; awaiting it and cancelling through ct are left to the caller and
        /// the service.
        /// </summary>
        public static Task<List<AgentResult>> SetLevel(this AgentDebugService service, DebugLevel level, CancellationToken ct)
        {
            return service.SetLevel((AgentFramework.Common.DebugSeverityLevelType)(int)level, ct);
        }

        public static Task<List<AgentResult>> SetLevel(this LanGuardDebugService service, DebugLevel level, CancellationToken ct)
        {
            return service.SetLevel((AgentFramework.Common.DebugSeverityLevelType)(int)level, ct);
        }

        public static Task<List<AgentResult>> SetDebugLevel(this AntivirusAgent service, DebugLevel level, CancellationToken ct)
        {
            return service.SetDebugLevel((AgentFramework.Common.DebugSeverityLevelType)(int)level, ct);
        }

        public static Task<List<AgentResult>> SetDebugLevel(this EndPointSecurityAgent service, DebugLevel level, CancellationToken ct)
        {
            return service.SetDebugLevel((AgentFramework.Common.DebugSeverityLevelType)(int)level, ct);
        }

        /// <summary>
        /// Unlike the agent overloads, the controller's call returns a plain Task with no list of
        /// per-agent results.
        /// </summary>
        public static Task SetLevel(this ControllerDebugService service, DebugLevel level, CancellationToken ct)
        {
            return service.SetLevel((AgentFramework.Common.DebugSeverityLevelType)(int)level, ct);
        }
    }
}
