using System;
using System.IO;
using System.Text;
using ProtoBuf;

namespace AgentFramework
{
    public delegate Stream SourceStreamEvent(HttpComm.Message response);

    public class ProtoBufDataSerializer
    {
        /// <summary>
        /// Encodes the specified data using protobuf.NET library
        /// </summary>
        /// <typeparam name="T">data type to encode</typeparam>
        /// <param name="data">data to encode</param>
        /// <returns>protobuf encoded data</returns>
        public static byte[] Serialize<T>(T data)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                ProtoBuf.Serializer.Serialize<T>(memoryStream, data);
                memoryStream.Position = 0;
                using (BinaryReader reader = new BinaryReader(memoryStream))
                {
                    byte[] readData = new Byte[memoryStream.Length];
                    reader.Read(readData, 0, (int)memoryStream.Length);
                    return readData;
                }
            }
        }

        /// <summary>
        /// Decodes the specified data using protobuf.NET library
        /// </summary>
        /// <typeparam name="T">data type to decode</typeparam>
        /// <param name="data">protobuf encoded data</param>
        /// <returns>decoded data</returns>
        public static T Deserialize<T>(byte[] data)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream, new UTF8Encoding(), true))
                {
                    binaryWriter.Write(data);
                    binaryWriter.Flush();
                }
                memoryStream.Position = 0;
                return ProtoBuf.Serializer.Deserialize<T>(memoryStream);
            }
        }
    }
}
