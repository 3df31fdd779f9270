/*
 * Builds outgoing request messages. The payload is serialized with protobuf, the service and
 * method ids are packed into type, the communication id goes into tag, and each message gets a
 * process-wide id. From copies an existing message under a fresh id.
 */
using ProtoBuf;

namespace AgentFramework
{
    /// <summary>
    /// Client RPC service methods helper
    /// </summary>
    public class ServiceRequest
    {
        /// <summary>
        /// Shared across threads; Interlocked.Increment yields 1, 2, 3 and so on without duplicates
        /// until the int wraps around.
        /// </summary>
        private static int uniqueId;

        public static HttpComm.Message Create<T>(byte communicationId, ushort serviceId, ushort methodId, T data)
        {
            byte[] serializedData = ProtoBufDataSerializer.Serialize<T>(data);
            return Create(communicationId, serviceId, methodId, serializedData);
        }

        /// <summary>
        /// A null data array gives dataLength 0.
        /// </summary>
        public static HttpComm.Message Create(byte communicationId, ushort serviceId, ushort methodId, byte[] data)
        {
            return new HttpComm.Message() 
            { 
                id = GenerateUniqueId(), 
                type = RequestType.MakeType(serviceId, methodId),
                dataLength = (uint)(data != null ? data.Length : 0),
                flags = (int)MessageFlags.RequestMessageFlag, 
                tag = communicationId,
                data = data
            };
        }

        /// <summary>
        /// The fresh id keys the copy separately from its source in DuplexHttpService's pending
        /// table.
        /// </summary>
        public static HttpComm.Message From(HttpComm.Message source)
        {
            return new HttpComm.Message()
            {
                id = GenerateUniqueId(),
                type = source.type,
                dataLength = source.dataLength,
                flags = source.flags,
                tag = source.tag,
                data = source.data
            };
        }

        private static int GenerateUniqueId()
        {
            return System.Threading.Interlocked.Increment(ref uniqueId);
        }
    }
}
