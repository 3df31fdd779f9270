using System;
using System.Linq;
using System.Text;
using ProtoBuf;

namespace AgentFramework
{
    public class ServiceResponse
    {
        /// <summary>
        /// Creates response message from the service with empty exception
        /// </summary>
        /// <param name="request">Request that service method received</param>
        /// <param name="responseData">Response data</param>
        /// <returns>New message ready be sent</returns>
        public static HttpComm.Message Create<T>(HttpComm.Message request, T responseData)
        {
            byte[] serializedData = ProtoBufDataSerializer.Serialize<T>(responseData);

            return new HttpComm.Message()
            {
                id = request.id,
                flags = (int)MessageFlags.ResponseMessageFlag,
                dataLength = (uint)serializedData.Length,
                data = serializedData,
            };
        }

        /// <summary>
        /// Creates response message from the service with specified exception info
        /// </summary>
        /// <param name="request">Request that service method received</param>
        /// <param name="exceptionMessage">Exception message</param>
        /// <returns>New message ready be sent</returns>
        public static HttpComm.Message CreateException(HttpComm.Message request, string exceptionMessage)
        {
            return new HttpComm.Message()
            {
                id = request.id,
                flags = (int)MessageFlags.ExceptionMessageFlag,
                dataLength = (uint)Encoding.Unicode.GetByteCount(exceptionMessage),
                data = Encoding.Unicode.GetBytes(exceptionMessage)
            };
        }

        /// <summary>
        /// Creates response message from the service with empty result and no exceptions
        /// </summary>
        /// <param name="request">Request that service method received</param>
        /// <returns>New message ready be sent</returns>
        public static HttpComm.Message CreateEmpty(HttpComm.Message request)
        {
            return new HttpComm.Message()
            {
                id = request.id,
                flags = (int)MessageFlags.ResponseMessageFlag,
            };
        }

        /// <summary>
        /// Creates response message from the service for the oneway message with no exceptions
        /// </summary>
        /// <param name="request">Request that service method received</param>
        /// <returns>New message ready be sent</returns>
        public static HttpComm.Message CreateInvalid(HttpComm.Message request)
        {
            return new HttpComm.Message()
            {
                id = 0,
                flags = (int)MessageFlags.ResponseMessageFlag,
            };
        }
    }
}
