using System;

namespace AgentFramework
{
    /// <summary>
    /// ServiceId attribute that marks the class as communication service class
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceId: Attribute
    {
        private ushort id;
        public ServiceId(ushort id)
        {
            this.id = id;
        }
        /// <summary>
        /// Gets the id of the service
        /// </summary>
        public ushort Id { get { return id; } }
    }
}
