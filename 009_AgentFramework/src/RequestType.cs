using System.Linq;

namespace AgentFramework
{
    /// <summary>
    /// Helper for requests types
    /// </summary>
    public class RequestType
    {
        /// <summary>
        /// Makes client request typed from the service class and method
        /// </summary>
        /// <param name="serviceId">id of service class on client</param>
        /// <param name="methodId">method id on the service</param>
        /// <returns></returns>
        public static int MakeType(ushort serviceId, ushort methodId)
        {
            return (serviceId << 16) | methodId;
        }

        /// <summary>
        /// Gets service class id from the request type
        /// </summary>
        /// <param name="type">request type</param>
        /// <returns>service class id</returns>
        public static ushort GetServiceId(int type)
        {
            return (ushort)(type >> 16);
        }

        /// <summary>
        /// Gets method id from the request type
        /// </summary>
        /// <param name="type">request type</param>
        /// <returns>method id</returns>
        public static ushort GetMethodId(int type)
        {
            return (ushort)type;
        }
    }
}
