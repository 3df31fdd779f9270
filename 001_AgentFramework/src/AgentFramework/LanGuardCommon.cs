using ProtoBuf;
using System.Security.AccessControl;

// LanGuard common definitions

namespace AgentFramework
{
    internal class LanGuardCommon
    {
        /// <summary>
        /// Both services share this id, so they are routed to the same agent endpoint.
        /// </summary>
        public const byte LanGuardAgentCommId = 1;      // LanGuard agent communication Id
    }
}
