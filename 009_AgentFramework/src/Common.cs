using System.Collections.Generic;

namespace AgentFramework
{
    /// <summary>
    /// Helpers shared by the agent services
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// Debug log level of an agent component; sent as its number
        /// </summary>
        public enum DebugSeverityLevelType
        {
            Error = 0,
            Info = 1,
            Debug = 2
        }

        /// <summary>
        /// One AgentResult per agent, in reply order
        /// </summary>
        public static List<AgentResult> ExtractAgentResultList(IntegratorController.ResultsList results)
        {
            var list = new List<AgentResult>();
            foreach (var ar in results.agentresult)
            {
                list.Add(new AgentResult(ar));
            }
            return list;
        }
    }
}
