using System;

namespace AgentFramework
{
    /// <summary>
    /// Sender of a request that came from an agent: the controller it reached the server through
    /// and the agent's id and name
    /// </summary>
    public class ClientInfo
    {
        public Guid controllerId;
        public string agentId;
        public string agentName;
    }
}
