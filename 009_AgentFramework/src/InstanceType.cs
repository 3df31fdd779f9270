using System;
using System.Linq;

namespace AgentFramework
{
    /// <summary>
    /// Defines service instance type
    /// </summary>
    public enum ServiceInstanceType
    { 
        /// <summary>
        /// Just one instance of the service accross the agent
        /// </summary>
        Singleton,
        /// <summary>
        /// One instance of the service per client connected to the agent
        /// </summary>
        Session,
        /// <summary>
        /// New instance of the service per call from the client to the agent
        /// </summary>
        Call
    };

    /// <summary>
    /// ServiceInstance attribute that indicates the service instance type
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class InstanceType: Attribute
    {
        private ServiceInstanceType type;
        public InstanceType(ServiceInstanceType type)
        {
            this.type = type;
        }
        /// <summary>
        /// Gets the service instance type
        /// </summary>
        public ServiceInstanceType Type { get { return type; } }
    }
}
