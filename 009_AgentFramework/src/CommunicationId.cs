using System;

namespace AgentFramework
{
    /// <summary>
    /// CommunicationId attribute that sets the communication id of the service class
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CommunicationId: Attribute
    {
        private byte id;
        public CommunicationId(byte id)
        {
            this.id = id;
        }
        /// <summary>
        /// Gets the communication id
        /// </summary>
        public byte Id { get { return id; } }
    }
}
