using System;
using System.Text;

namespace AgentFramework
{
    /// <summary>
    /// Result of one agent in a forwarded call
    /// </summary>
    public class AgentResult
    {
        private IntegratorController.ResultsList.AgentResult result;

        public AgentResult(IntegratorController.ResultsList.AgentResult result)
        {
            this.result = result;
        }

        /// <summary>
        /// Name of the agent that gave the result
        /// </summary>
        public string Name { get { return result.name; } }

        public bool Succeded { get { return result.errorCode == (int)GeneralSuccessCode.Success; } }

        public int ErrorCode { get { return result.errorCode; } }

        public int SystemErrorCode { get { return result.systemErrorCode; } }

        /// <summary>
        /// Result data: the raw bytes, UTF-8 text (the error text on failure) or a protobuf message
        /// </summary>
        public T Get<T>()
        {
            byte[] data = result.data ?? new byte[0];
            if (typeof(T) == typeof(byte[]))
            {
                return (T)(object)data;
            }
            if (typeof(T) == typeof(string))
            {
                return (T)(object)Encoding.UTF8.GetString(data);
            }
            return ProtoBufDataSerializer.Deserialize<T>(data);
        }
    }
}
